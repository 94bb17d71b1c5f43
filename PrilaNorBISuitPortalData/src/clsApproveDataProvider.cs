/*
 * Saves a submitted approval form as a new workflow application-form record. clsApproveForm
 * carries the submitted values. Set_ApproveFormData copies them onto a fresh record and inserts it
 * through the data provider and user inherited from clsBasicBizOpr. It returns the new record's
 * ID.
 */
using System;
using PrilaNor.BISuit.Framework;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.Comm;
using PrilaNor.BISuit.BizLogic.BizData;

namespace PrilaNor.BISuit.Portal.Data
{
    public class clsApproveDataProvider : clsBasicBizOpr
    {
        public string Set_ApproveFormData(clsApproveForm formData, out string errMsg)
        {
            string retVal = string.Empty;
            errMsg = string.Empty;
            if (formData != null)
            {
                formData.SubmittedDateTime = System.DateTime.Now;
                // The operator is built around its own record object, while the separately created
                // form below is the one passed to Insert.
                var oprForm = new dtBaseOpr(new dtWFApplicationForms(this._CurUserInfo), this._CurDataProvider);
                dtWFApplicationForms form = new dtWFApplicationForms(this._CurUserInfo);
                form.New();
                form.mPackageID = formData.PackageID;
                form.mTaskGroupID = formData.TaskGroupID;
                form.mFormNo = formData.FormNo;
                form.mFormName = formData.FormName;
                form.mFormName_EN = formData.FormNameEn;
                // The stored submission time comes from clsDateTimeOpr, not from
                // formData.SubmittedDateTime set above.
                form.mSubmittedDateTime = clsDateTimeOpr.GetFullDateTime();
                form.mFormContent = formData.FormContent;
                form.mSubmitterID = formData.SubmitterID;
                form.mApplicantID = formData.AppliantID;
                form.mApplicantDeptID = formData.AppliantDeptID;
                // New records are always stored as enabled and not deleted.
                form.mIsEnabled = 1;
                form.mIsDeleted = 0;
                // If the insert affects no rows, retVal stays empty while errMsg is also empty, so
                // callers must test for an empty ID rather than for an error message.
                if (oprForm.Insert(form) > 0)
                {
                    retVal = form.mApplicationFormID;
                }
            }
            else
            {
                errMsg = "Invalid applicantion form";
            }
            return retVal;
        }
    }

    public class clsApproveForm
    {
        public string PackageID { get; set; }
        public string TaskGroupID { get; set; }
        public string FormNo { get; set; }
        public string FormName { get; set; }
        public string FormNameEn { get; set; }
        public DateTime SubmittedDateTime { get; set; }
        public string SubmitterID { get; set; }
        public string AppliantID { get; set; }
        public string AppliantDeptID { get; set; }
        public string FormContent { get; set; }
    }
}

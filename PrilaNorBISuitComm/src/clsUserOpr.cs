/*
 * Looks up one user in the user view by any of several identifiers and copies the first row
 * returned into a typLoginUserInfo. The constructor keeps the data provider and a dtCOMMUserVw
 * query source. GetUserLoginInfo builds a top-1 query from that source, compares five identity
 * columns with the same input as one grouped condition, runs the query through the provider and
 * maps the selected columns onto the result. When the input is null or empty, or no row comes
 * back, it returns an empty result object, not null.
 */
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.DataAccess;
using System;
using System.Data;

namespace PrilaNor.BISuit.Comm
{
    /// <summary>
    /// [公元函数] 工具1--用户信息查询
    /// </summary>
    public class clsUserOpr
    {
        clsMSSqlAccessOpr _CurDataProvider;
        dtCOMMUserVw _CurDataInfo;

        /// <summary>
        /// 工具1--构造函数
        /// </summary>
        public clsUserOpr(clsDataAccessOpr dataProvider)
        {
            // Callers must pass a clsMSSqlAccessOpr. Any other provider type becomes null through
            // the as cast, and the later ExecuteTable call then throws.
            this._CurDataProvider = dataProvider as clsMSSqlAccessOpr;
            this._CurDataInfo = new dtCOMMUserVw(null);
        }

        /// <summary>
        /// [工具1] -- GetUserLoginInfo 获取用户信息
        /// 不支持姓名，以及NTAccount 中的前缀[GPS]等；或者Email的邮箱的前缀等
        /// </summary>
        /// <param name="ntAccountOrEmail"></param>
        /// <returns></returns>
        public typLoginUserInfo GetUserLoginInfo(string ntAccountOrEmail)
        {
            typLoginUserInfo returnData = new typLoginUserInfo();

            if (string.IsNullOrEmpty(ntAccountOrEmail) == false)
            {
                clsQuery curQuery = this._CurDataInfo.GetQuerySet();

                // Only one row is requested and no ordering is set here, so if the input matches
                // several users, the database decides which of them is returned.
                curQuery.mSelectSet.mTopNum = 1;
                curQuery.mSelectSet.AddSelItem("UserID");   //var[38]
                curQuery.mSelectSet.AddSelItem("NTAccount");   //var[100]
                curQuery.mSelectSet.AddSelItem("Name");   //var[255]
                curQuery.mSelectSet.AddSelItem("EmployeeNo");   //var[20]
                curQuery.mSelectSet.AddSelItem("Email");   //var[50]
                curQuery.mSelectSet.AddSelItem("DepartmentMgrName");   //var[230]
                curQuery.mSelectSet.AddSelItem("DepartmentMgrEmail");   //var[50]
                curQuery.mSelectSet.AddSelItem("PictureURL");   //var[500]
                curQuery.mSelectSet.AddSelItem("DepartmentStructurePath");

                // Comparing the same input with all five columns means a user can be found by NT
                // account, email, supplemental account, employee number or user ID alike. The set
                // is then added to the query as a single condition.
                clsWhereSet wsTmp = new clsWhereSet(false);
                wsTmp.AddItem("NTAccount", ntAccountOrEmail);
                wsTmp.AddItem("Email", ntAccountOrEmail);
                wsTmp.AddItem("SupplementalAccount", ntAccountOrEmail);
                wsTmp.AddItem("EmployeeNo", ntAccountOrEmail);
                wsTmp.AddItem("UserID", ntAccountOrEmail);
                curQuery.mWhereSet.AddItem(wsTmp);

                DataTable dtTemp = _CurDataProvider.ExecuteTable(curQuery);

                // If no table or no rows come back, returnData keeps its default field values.
                if (dtTemp != null && dtTemp.Rows.Count > 0)
                {
                    // The as String casts turn DBNull column values into null instead of throwing.
                    returnData.mUserID = dtTemp.Rows[0]["UserID"] as String;
                    returnData.mEmail = dtTemp.Rows[0]["Email"] as String;
                    returnData.mNTAccount = dtTemp.Rows[0]["NTAccount"] as String;
                    returnData.mUserNo = dtTemp.Rows[0]["EmployeeNo"] as String;
                    returnData.mUserName = dtTemp.Rows[0]["Name"] as String;
                    returnData.mUserImgageUrl = dtTemp.Rows[0]["PictureURL"] as String;
                    //用户直接主管的信息
                    returnData.mDirectManagerEmail = dtTemp.Rows[0]["DepartmentMgrEmail"] as String;
                    returnData.mDepartmentStructurePath = dtTemp.Rows[0]["DepartmentStructurePath"] as String;
                }
            }
            return returnData;
        }
    }
}

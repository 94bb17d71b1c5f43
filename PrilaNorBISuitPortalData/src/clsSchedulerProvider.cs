/*
 * Controls scheduled packages and execution cases from the portal. Activation reads the chosen
 * schedule rows and finds the schedule service endpoint through clsServiceBasicDataOpr. It then
 * calls that service over a basic HTTP WCF channel to run, register or remove each schedule, and
 * writes IsActivated back for recurring ones. Rerun and cancel both change the case status through
 * a stored procedure first; rerun then asks the schedule service to queue the case's next step.
 * Before a recurring schedule is registered, AuthenticationValidation compares the count of active
 * recurring schedules with the value from GetAuthenticatedLimitation.
 */
#region 命名空间引用
using System;
using System.Collections;
using System.ServiceModel;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.Framework;
#endregion
using PrilaNor.BISuit.Service.Interface;
using System.ServiceModel.Channels;
using PrilaNor.BISuit.BizLogic.ServiceManagement;
using PrilaNor.BISuit.Comm;

namespace PrilaNor.BISuit.Portal.Data
{
    public class clsSchedulerProvider : clsBasicBizOpr
    {
        #region 计划任务

        public ArrayList Activity_Activate_Scheduler(ArrayList scheduleIDs, bool isActive,bool runIt, out string errMsg)
        {
            ArrayList arrRes = new ArrayList();
            errMsg = string.Empty;
            // A null or empty list returns an empty result with an empty errMsg.
            if (scheduleIDs != null && scheduleIDs.Count > 0)
            {

                try
                {

                    clsServiceBasicDataOpr basic = new clsServiceBasicDataOpr();
                    string masterEndPointURL = string.Empty;
                    // If no endpoint is found for the RegisterSchedule task, nothing is run, and
                    // the empty list comes back with no error text.
                    if (!string.IsNullOrWhiteSpace(basic.Get_Slave_Service(enuServiceCategory.ScheduleService.ToString(), enuTaskCategory_Schedule.RegisterSchedule.ToString(), string.Empty, out masterEndPointURL)))
                    {
                        if (!string.IsNullOrWhiteSpace(masterEndPointURL))
                        {

                            dtBaseOpr opr = new dtBaseOpr(new dtPKGSchedule(_CurUserInfo), _CurDataProvider);
                            clsQuery query = opr.mCurDataInfo.GetQuerySet();
                            // Only the ID, the cron or interval value, and the timing fields are
                            // selected.
                            query.mSelectSet.AddSelItem(AllField.ScheduleID);
                            query.mSelectSet.AddSelItem(AllField.CronOrSimpleIntervalVal);
                            query.mSelectSet.AddSelItem(AllField.CronFrequency);
                            query.mSelectSet.AddSelItem(AllField.CronStartDate);
                            query.mSelectSet.AddSelItem(AllField.CronTimePoint);

                            clsWhereSet set = new clsWhereSet(false);
                            foreach (Hashtable item in scheduleIDs)
                            {
                                string scheduleID = clsArrayOpr.GetHashTableString(item, AllField.ScheduleID);
                                string key = clsArrayOpr.GetHashTableString(item, AllField.SYS_UpdatedKey);

                                // Each requested row is matched by its ID together with its
                                // SYS_UpdatedKey, so a schedule changed since the caller read it
                                // is not returned and is skipped without error.
                                clsWhereSet set2 = new clsWhereSet(true);
                                set2.AddItem(AllField.ScheduleID, scheduleID);
                                set2.AddItem(AllField.SYS_UpdatedKey, key);
                                set.AddItem(set2);

                            }
                            query.mWhereSet.AddItem(set);

                            ArrayList arrList = opr.SearchIntoArrayList(query);
                            foreach (Hashtable item in arrList)
                            {
                                string scheduleID = clsArrayOpr.GetHashTableString(item, AllField.ScheduleID);
                                string cronOrIntervalVal = clsArrayOpr.GetHashTableString(item, AllField.CronOrSimpleIntervalVal);
                                string scheduleCategory = clsArrayOpr.GetHashTableString(item, AllField.CronFrequency);
                                string cronActualStartDate = clsArrayOpr.GetHashTableString(item, AllField.CronStartDate);
                                string cronTimePoint = clsArrayOpr.GetHashTableString(item, AllField.CronTimePoint);

                                // A new channel factory and channel are built for each row and
                                // released at the end of the using block.
                                using (ChannelFactory<IScheduleCenterServiceContract> channelFactory = new ChannelFactory<IScheduleCenterServiceContract>(new BasicHttpBinding(), masterEndPointURL))
                                {
                                    IScheduleCenterServiceContract masterSchedulerClient = channelFactory.CreateChannel();

                                    // runIt registers the schedule to run now, whatever its
                                    // frequency, and leaves IsActivated untouched.
                                    if (runIt)
                                    {
                                        masterSchedulerClient.RegisterInTimeSchedule(enuServiceCategory.ScheduleService.ToString(), scheduleID);

                                    }
                                    else if (string.Equals(scheduleCategory, enuScheduleCategory.InTime.ToString(), StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        masterSchedulerClient.RegisterInTimeSchedule(enuServiceCategory.ScheduleService.ToString(), scheduleID);
                                    }
                                    else
                                    {
                                        if (isActive)
                                        {
                                            // The limit is checked before every recurring
                                            // registration. Since each row's IsActivated is
                                            // written before the next row is checked, rows
                                            // activated earlier in the same call are counted.
                                            if (AuthenticationValidation())
                                            {
                                                masterSchedulerClient.RegisterRecurringSchedule(enuServiceCategory.ScheduleService.ToString(), scheduleID, cronOrIntervalVal);
                                            }
                                            else {
                                                throw new clsException("ActivateScheduler","", "The recurrent task setting exceeds the upper limit(10), please upgrade to enterprise edition");
                                            }

                                        }
                                        else
                                        {
                                            masterSchedulerClient.RemoveScheduleIfExists(scheduleID);
                                        }

                                        // A fresh query set is taken so that the select and where
                                        // items of the search do not carry into the update.
                                        query = opr.mCurDataInfo.GetQuerySet();
                                        query.mUpdateSet.AddItem(AllField.IsActivated, isActive ? 1 : 0);
                                        query.mWhereSet.AddItem(AllField.ScheduleID, scheduleID);
                                        opr.Update(query.ToString(enuQueryOperate.enuUpdate));
                                    }
                                }

                                // An ID is added only after its row is handled. If a later row
                                // throws, the IDs already added are still returned, and their
                                // changes on the schedule service stay in place.
                                arrRes.Add(scheduleID);
                            }

                        }
                    }


                }
                catch (clsException ex) {
                    // A clsException reaches the caller as its action name, a hyphen and its
                    // message, for example "ActivateScheduler-" followed by the limit text.
                    errMsg = string.Format("{0}-{1}",ex.mActionName,ex.Message);
                }
                catch (Exception ex)
                {
                    errMsg = ex.Message;
                }

            }

            return arrRes;

        }

        #endregion

        public bool Activity_ExecCase_Rerun(string execCaseID, out string errMsg)
        {
            string masterEndPointURL = string.Empty;

            bool isSucc =true;
            errMsg = string.Empty;
            if (!string.IsNullOrEmpty(execCaseID))
            {
                try
                {
                    procEXECUpdateExecCaseStatus proc = new procEXECUpdateExecCaseStatus(_CurDataProvider);
                    proc.mExecCaseID = execCaseID;
                    // "rerun" tells the status procedure which kind of retry to apply to the case.
                    proc.mReTryType = "rerun";
                    // The status update runs before the endpoint lookup, so with no control host
                    // the case is reset but not queued, and false is returned.
                    proc.ProcExecute();

                    clsServiceBasicDataOpr basic = new clsServiceBasicDataOpr();
                    
                    // This lookup uses the GetNextStep task category, not the RegisterSchedule
                    // category that activation uses.
                    if (!string.IsNullOrWhiteSpace(basic.Get_Slave_Service(enuServiceCategory.ScheduleService.ToString(), enuTaskCategory_Schedule.GetNextStep.ToString(), string.Empty, out masterEndPointURL)))
                    {
                        if (!string.IsNullOrWhiteSpace(masterEndPointURL))
                        {
                            using (ChannelFactory<IScheduleCenterServiceContract> channelFactory = new ChannelFactory<IScheduleCenterServiceContract>(new BasicHttpBinding(), masterEndPointURL))
                            {

                                IScheduleCenterServiceContract masterSchedulerClient = channelFactory.CreateChannel();
                                // The service is given only the case ID.
                                masterSchedulerClient.RegisterNextStepTask(execCaseID);

                            }
                        }
                    }
                    if (string.IsNullOrWhiteSpace(masterEndPointURL))
                    {
                        isSucc = false;
                        errMsg = "No schedule service is registered to rerun the case";
                    }


                }
                catch (Exception ex)
                {
                    // An exception from the procedure or the service call gives false, with its
                    // message in errMsg.
                    isSucc = false;
                    errMsg = ex.Message;

                }
            }
            else {
                isSucc = false;
                errMsg = "The ExecCaseID is empty";

            }

            return isSucc;
        }

        /// <summary>
        /// Cancelling only updates the case status through the procedure; no schedule service is
        /// called.
        /// </summary>
        public bool Activity_ExecCase_Cancel(string execCaseID, out string errMsg)
        {
            bool isSucc = true;
            errMsg = string.Empty;
            if (!string.IsNullOrEmpty(execCaseID))
            {
                try
                {
                    procEXECUpdateExecCaseStatus proc = new procEXECUpdateExecCaseStatus(_CurDataProvider);
                    proc.mExecCaseID = execCaseID;
                    proc.mReTryType = "cancel";
                    proc.ProcExecute();


                }
                catch (Exception ex)
                {
                    isSucc = false;
                    errMsg = ex.Message;

                }
            }
            else
            {
                isSucc = false;
                errMsg = "The ExecCaseID is empty";

            }

            return isSucc;
        }

        /// <summary>
        /// 计划任务数量验证
        /// </summary>
        /// <returns></returns>
        private bool AuthenticationValidation() {

            // A limit of zero or less means recurring schedules are not counted, and true is
            // returned.
            int activatedCount = GetAuthenticatedLimitation();
            if (activatedCount > 0)
            {
                typLoginUserInfo userInfo = new typLoginUserInfo();
                // The schedule data class is built with a new, empty typLoginUserInfo, not with
                // _CurUserInfo.
                dtBaseOpr opr = new dtBaseOpr(new dtPKGSchedule(userInfo), _CurDataProvider);
                clsQuery query = opr.mCurDataInfo.GetQuerySet();

                query.mWhereSet.AddItem(AllField.IsDeleted, 0);
                query.mWhereSet.AddItem(AllField.IsEnabled, 1);
                query.mWhereSet.AddItem(AllField.IsActivated, 1);
                // Only enabled, activated, non-deleted schedules whose frequency is not InTime are
                // counted.
                query.mWhereSet.AddItem(AllField.CronFrequency, enuSQLCompare.enuNotEqual, enuScheduleCategory.InTime.ToString());

                int iCount = _CurDataProvider.ExecuteCount(query);
                // With a limit of 10, a count of 10 gives false and blocks the registration, while
                // a count of 9 gives true.
                if (iCount >= activatedCount) {
                    return false;
                }
                else {
                    return true;
                }
                
            }
            else
            {
                return true;
            }
        }

    }
}

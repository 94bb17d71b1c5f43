using System.ServiceModel;

namespace PrilaNor.BISuit.Service.Interface
{
    /// <summary>
    /// The schedule centre: the suite's service that registers schedules and runs the next steps
    /// of execution cases on its slave machines.
    /// </summary>
    [ServiceContract]
    public interface IScheduleCenterServiceContract
    {
        /// <summary>Liveness check; a failing call marks the slave failed.</summary>
        [OperationContract]
        void Touch();

        [OperationContract]
        void RegisterNextStepTask(string execCaseID);

        [OperationContract]
        void RegisterInTimeSchedule(string serviceCategory, string scheduleID);

        [OperationContract]
        void RegisterRecurringSchedule(string serviceCategory, string scheduleID, string cronOrIntervalValue);

        [OperationContract]
        void RemoveScheduleIfExists(string scheduleID);
    }
}

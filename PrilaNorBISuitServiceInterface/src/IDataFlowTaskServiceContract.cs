using System.ServiceModel;

namespace PrilaNor.BISuit.Service.Interface
{
    /// <summary>
    /// The suite's data flow service that runs the tasks of execution cases.
    /// </summary>
    [ServiceContract]
    public interface IDataFlowTaskServiceContract
    {
        /// <summary>Liveness check; a failing call marks the slave failed.</summary>
        [OperationContract]
        void Touch();
    }
}

using System.ServiceModel;

namespace PrilaNor.BISuit.Service.Interface
{
    /// <summary>
    /// The suite's service that talks to WeChat for the tasks that push messages.
    /// </summary>
    [ServiceContract]
    public interface IWeiXinServiceContract
    {
        /// <summary>Liveness check; a failing call marks the slave failed.</summary>
        [OperationContract]
        void Touch();
    }
}

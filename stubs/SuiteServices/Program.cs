// Stand-in for the suite's services that run on other machines and that the portal and its
// library call over WCF (BasicHttpBinding): the schedule centre (IScheduleCenterServiceContract),
// the data flow task service (IDataFlowTaskServiceContract) and the WeChat service
// (IWeiXinServiceContract). It is not the suite's service: it runs no schedule, no task and sends
// no message. It answers Touch, keeps the schedules and next steps it is given in memory and
// writes each call as a line to its log (standard output), so the portal's code runs through
// them. It listens on 127.0.0.1 only.
// Usage: mono SuiteServices.exe [port]   (default 8091); endpoints:
//   http://127.0.0.1:PORT/ScheduleCenter, /DataFlow, /WeiXin
using System;
using System.Collections.Generic;
using System.ServiceModel;
using PrilaNor.BISuit.Service.Interface;

namespace SuiteServices
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class SuiteService : IScheduleCenterServiceContract, IDataFlowTaskServiceContract, IWeiXinServiceContract
    {
        private readonly Dictionary<string, string> _schedules = new Dictionary<string, string>();
        private readonly List<string> _nextSteps = new List<string>();

        private static void Log(string call)
        {
            Console.WriteLine("{0:yyyy-MM-dd HH:mm:ss} {1}", DateTime.Now, call);
        }

        public void Touch()
        {
            Log("Touch");
        }

        public void RegisterNextStepTask(string execCaseID)
        {
            _nextSteps.Add(execCaseID);
            Log("RegisterNextStepTask " + execCaseID);
        }

        public void RegisterInTimeSchedule(string serviceCategory, string scheduleID)
        {
            _schedules[scheduleID] = "InTime";
            Log("RegisterInTimeSchedule " + serviceCategory + " " + scheduleID);
        }

        public void RegisterRecurringSchedule(string serviceCategory, string scheduleID, string cronOrIntervalValue)
        {
            _schedules[scheduleID] = cronOrIntervalValue;
            Log("RegisterRecurringSchedule " + serviceCategory + " " + scheduleID + " " + cronOrIntervalValue);
        }

        public void RemoveScheduleIfExists(string scheduleID)
        {
            Log("RemoveScheduleIfExists " + scheduleID + (_schedules.Remove(scheduleID) ? "" : " (none)"));
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : "8091";
            using (ServiceHost host = new ServiceHost(new SuiteService(), new Uri("http://127.0.0.1:" + port + "/")))
            {
                host.AddServiceEndpoint(typeof(IScheduleCenterServiceContract), new BasicHttpBinding(), "ScheduleCenter");
                host.AddServiceEndpoint(typeof(IDataFlowTaskServiceContract), new BasicHttpBinding(), "DataFlow");
                host.AddServiceEndpoint(typeof(IWeiXinServiceContract), new BasicHttpBinding(), "WeiXin");
                host.Open();
                Console.WriteLine("listening on http://127.0.0.1:{0}/", port);
                Console.Out.Flush();
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }
    }
}

using System;

namespace PrilaNor.BISuit.Framework
{
    /// <summary>
    /// Exception of a suite action: the action's name and the data it was working on travel with
    /// the message into the service logs.
    /// </summary>
    public class clsException : Exception
    {
        public string mActionName { get; set; }
        public string mActionData { get; set; }

        public clsException(string actionName, string actionData, string message)
            : base(message)
        {
            mActionName = actionName;
            mActionData = actionData;
        }

        /// <summary>
        /// Wraps a failure of the action; its message becomes this one's.
        /// </summary>
        public clsException(string actionName, string actionData, Exception innerException)
            : base(innerException.Message, innerException)
        {
            mActionName = actionName;
            mActionData = actionData;
        }
    }
}

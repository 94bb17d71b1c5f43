using System;

namespace PrilaNor.BISuit.Framework
{
    public class clsGUIDOpr
    {
        /// <summary>
        /// A new GUID in its 32 character form (no dashes), as record keys are stored.
        /// </summary>
        public static string GetGUID()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}

/*
 * Impersonates the account taken from a clsConnectionCredential or from an explicit user, domain
 * and password, choosing the logon type by account category. BeginImpersonate sends
 * NTServiceAccount to an interactive logon and LocalServiceAccount to a new-credentials logon; any
 * other category leaves the thread's identity unchanged. The optional Provider and LogonType app
 * settings override the provider and logon type. Dispose reverts the impersonation, so the object
 * fits a using block around the work done as the other account.
 */
using System;
using System.Configuration;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Security.Permissions;


namespace PrilaNor.BISuit.DataAccess
{
    public class clsSecurityManagerExt : IDisposable
    {

        #region "Private variable"

        const int LOGON32_PROVIDER_DEFAULT = 0;
        //This parameter causes LogonUser to create a primary token.
        const int LOGON32_LOGON_INTERACTIVE = 2;
        const int LOGON32_LOGON_NETWORK_CLEARTEXT = 8;
        /// <summary>
        /// With this logon type Windows keeps the caller's identity locally and presents the given
        /// credentials only on outbound network connections.
        /// </summary>
        const int LOGON32_LOGON_NEW_CREDENTIALS = 9;
        WindowsImpersonationContext m_CurrentImpersonationContext;
        /// <summary>
        /// Receives the logon token from LogonUser; it is closed again once the impersonation
        /// context exists.
        /// </summary>
        private IntPtr tokenHandle = new IntPtr(0);
        #endregion

        #region "Declare Dll"

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword,
             int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern Boolean CloseHandle(IntPtr handle);

        #endregion

        #region Constructor
        public enuAccountCategory AccountCategory { get; set; }

        public string UserName { get; set; }

        public string Domain { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Provider and LogonType hold raw Win32 integers; LogonType 0 means none was configured,
        /// and each method then picks its own default.
        /// </summary>
        public int Provider { get; set; }

        public int LogonType { get; set; }

        /// <summary>
        /// Leaves the three credential strings empty.
        /// </summary>
        public clsSecurityManagerExt()
            : this(string.Empty, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// The credential's fields are copied once, so later changes to connCred are not seen here.
        /// </summary>
        public clsSecurityManagerExt(clsConnectionCredential connCred)
        {
            this.AccountCategory = connCred.AccountCategory;
            this.UserName = connCred.AccountName;
            this.Domain = connCred.AccountDomain;
            this.Password = connCred.AccountPwd;

            // A Provider or LogonType setting that is not a whole number makes Convert.ToInt32
            // throw here, in the constructor.
            if (ConfigurationManager.AppSettings["Provider"] != null)
            {
                Provider = Convert.ToInt32(ConfigurationManager.AppSettings["Provider"]);
            }
            else
            {
                Provider = LOGON32_PROVIDER_DEFAULT;
            }

            if (ConfigurationManager.AppSettings["LogonType"] != null)
            {
                LogonType = Convert.ToInt32(ConfigurationManager.AppSettings["LogonType"]);
            }
            else
            {
                LogonType = 0;
            }
        }

        /// <summary>
        /// Reads the same app settings as the credential constructor but does not set
        /// AccountCategory, so BeginImpersonate() without an argument uses the enum's default
        /// value.
        /// </summary>
        public clsSecurityManagerExt(string userName, string domain, string password)
        {
            this.UserName = userName;
            this.Domain = domain;
            this.Password = password;

            if (ConfigurationManager.AppSettings["Provider"] != null)
            {
                Provider = Convert.ToInt32(ConfigurationManager.AppSettings["Provider"]);
            }
            else
            {
                Provider = LOGON32_PROVIDER_DEFAULT;
            }

            if (ConfigurationManager.AppSettings["LogonType"] != null)
            {
                LogonType = Convert.ToInt32(ConfigurationManager.AppSettings["LogonType"]);
            }
            else
            {
                LogonType = 0;
            }
        }

        #endregion

        #region "Method"

        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        public void ImpersonateDomainAccount()
        {
            bool ret = false;
            // With neither setting given, the logon is interactive with the default provider.
            if (this.Provider == LOGON32_PROVIDER_DEFAULT && this.LogonType == 0)
            {
                ret = LogonUser(this.UserName, this.Domain, this.Password, LOGON32_LOGON_INTERACTIVE, LOGON32_PROVIDER_DEFAULT, ref tokenHandle);
            }
            else
            {
                // A provider set without a logon type keeps the interactive logon.
                ret = LogonUser(this.UserName, this.Domain, this.Password, (this.LogonType == 0) ? LOGON32_LOGON_INTERACTIVE : this.LogonType, this.Provider, ref tokenHandle);
            }

            if (!ret)
            {
                // Win32Exception turns the error number into the system's message text.
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
            }

            // The identity holds its own copy of the token, so it can be disposed and the handle
            // closed while the impersonation continues.
            System.Security.Principal.WindowsIdentity windowsID = new System.Security.Principal.WindowsIdentity(tokenHandle);
            this.m_CurrentImpersonationContext = windowsID.Impersonate();
            windowsID.Dispose();

            if (tokenHandle != IntPtr.Zero)
            {
                CloseHandle(tokenHandle);
            }
        }

        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        public void ImpersonateRemoteServerLocalAccount()
        {
            bool ret = false;
            string machineName = Environment.MachineName;
            // Both branches make the same LogonUser call; the one taken when Domain, trimmed of
            // spaces and backslashes, equals this machine's name skips the zero-token check the
            // other branch makes. For example, a Domain of \\HOST on machine HOST takes this first
            // branch.
            if (this.Domain.Trim(' ', '\\').Equals(machineName, StringComparison.CurrentCultureIgnoreCase))
            {
                if (this.Provider == LOGON32_PROVIDER_DEFAULT && this.LogonType == 0)
                {
                    ret = LogonUser(this.UserName, this.Domain, this.Password, LOGON32_LOGON_NEW_CREDENTIALS, 
                        LOGON32_PROVIDER_DEFAULT, ref tokenHandle);
                }
                else
                {
                    // A provider set without a logon type keeps the new-credentials logon.
                    ret = LogonUser(this.UserName, this.Domain, this.Password, (this.LogonType == 0) ? LOGON32_LOGON_NEW_CREDENTIALS : this.LogonType, this.Provider, ref tokenHandle);
                }

                if (!ret)
                {
                    throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
                }
            }
            else
            {
                if (this.Provider == LOGON32_PROVIDER_DEFAULT && this.LogonType == 0)
                {
                    ret = LogonUser(this.UserName, this.Domain, this.Password, 
                        LOGON32_LOGON_NEW_CREDENTIALS, LOGON32_PROVIDER_DEFAULT, ref tokenHandle);
                }
                else
                {
                    ret = LogonUser(this.UserName, this.Domain, this.Password, (this.LogonType == 0) ? LOGON32_LOGON_NEW_CREDENTIALS : this.LogonType,
                        this.Provider, ref tokenHandle);
                }

                if (!ret || tokenHandle == IntPtr.Zero)
                {
                    throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
                }
            }

            

            System.Security.Principal.WindowsIdentity windowsID = new System.Security.Principal.WindowsIdentity(tokenHandle);
            this.m_CurrentImpersonationContext = windowsID.Impersonate();
            windowsID.Dispose();
            
            if (tokenHandle != IntPtr.Zero)
            {
                CloseHandle(tokenHandle);
            }
        }

        public void BeginImpersonate()
        {
            BeginImpersonate(this.AccountCategory);
        }

        public void BeginImpersonate(enuAccountCategory accountCategory)
        {
            // Categories other than these two do nothing, so no context is stored and Dispose has
            // nothing to undo.
            switch (accountCategory)
            {
                case enuAccountCategory.NTServiceAccount:
                    this.ImpersonateDomainAccount();
                    break;
                case enuAccountCategory.LocalServiceAccount:
                    this.ImpersonateRemoteServerLocalAccount();
                    break;
                default:
                    break;
            }
        }

        public void Dispose()
        {
            // Does nothing when no impersonation was started.
            if (this.m_CurrentImpersonationContext != null)
            {
                this.m_CurrentImpersonationContext.Undo();
            }
        } 
        #endregion
    }
}

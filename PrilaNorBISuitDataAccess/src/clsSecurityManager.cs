/*
 * Impersonates a Windows account on the current thread: StartImpersonation logs on with Domain,
 * UserName and Password through LogonUser and switches to that identity, and EndImpersonation
 * switches back. The two must be called in that order, since EndImpersonation uses the context
 * that StartImpersonation stored.
 */
using System;
using System.Security.Principal;
using System.Security.Permissions;
using System.Runtime.InteropServices;


namespace PrilaNor.BISuit.DataAccess
{
    public class clsSecurityManager
    {
        private WindowsImpersonationContext m_CurrentImpersonationContext;
        public string Domain { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }

        #region DLL Imported Method

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool LogonUser(string lpszUsername, string lpszDomain,
        string lpszPassword, int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern bool CloseHandle(IntPtr handle);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool DuplicateToken(IntPtr ExistingTokenHandle, int SECURITY_IMPERSONATION_LEVEL, ref IntPtr DuplicateTokenHandle);

        #endregion

        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        public void StartImpersonation()
        {
            IntPtr tokenHandle = IntPtr.Zero;
            // 2 and 0 are the Win32 interactive logon type and default provider; a failed logon
            // throws with the Win32 error number.
            bool isOK = LogonUser(UserName, Domain, Password, 2, 0, ref tokenHandle);
            if (!isOK)
            {
                throw new Exception(string.Format("Logon failed with error number {0}", Marshal.GetLastWin32Error()));
            }

            WindowsIdentity newId = new WindowsIdentity(tokenHandle);
            // WindowsIdentity keeps its own duplicate of the token, so the logon handle can be
            // closed once it is built; the identity itself is no longer needed once impersonating.
            m_CurrentImpersonationContext = newId.Impersonate();
            newId.Dispose();

            if (tokenHandle != IntPtr.Zero)
            {
                CloseHandle(tokenHandle);
            }
        }

        public void EndImpersonation()
        {
            // Calling this before a successful StartImpersonation throws, because the stored
            // context is still null.
            m_CurrentImpersonationContext.Undo();
        }
    }
}

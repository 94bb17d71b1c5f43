/*
 * Stand-in for the Windows logon (advapi32's LogonUser and DuplicateToken, kernel32's
 * CloseHandle), which Mono on Linux doesn't have. 005's clsSecurityManager and
 * clsSecurityManagerExt call these through DllImport; PrilaNor.BISuit.Portal.dll.config maps
 * advapi32.dll and kernel32.dll here.
 *
 * There are no Windows accounts on this host: LogonUser accepts any non-empty user name and hands
 * back this process's own user id as the token (Mono's WindowsIdentity on Linux takes a token as
 * a user id, so Impersonate and Undo run as that same user). An empty user name fails with
 * ERROR_LOGON_FAILURE as the last error, as Windows does.
 */
#include <errno.h>
#include <stdint.h>
#include <unistd.h>

#define ERROR_LOGON_FAILURE 1326

/* Strings come as UTF-16 (CharSet.Unicode). */
int LogonUser(const uint16_t *user, const uint16_t *domain, const uint16_t *password,
              int logonType, int logonProvider, intptr_t *token)
{
    if (user == 0 || user[0] == 0) {
        errno = ERROR_LOGON_FAILURE;
        return 0;
    }
    *token = (intptr_t)getuid();
    return 1;
}

int DuplicateToken(intptr_t existingToken, int impersonationLevel, intptr_t *duplicateToken)
{
    *duplicateToken = existingToken;
    return 1;
}

int CloseHandle(intptr_t handle)
{
    return 1;
}

/*
 * Decides whether the application may start, returning false with a localized message when the
 * install mode and the user's admin rights disagree, or when a non-admin user cannot write to the
 * startup folder.
 */
using System;
using System.IO;
using System.Windows.Forms;
using XMAT.Properties;

namespace XMAT
{
    public static class InitProcess
    {
        public static bool IsLaunchable(out string message)
        {
            message = string.Empty;
            bool isStandardUserMode = !File.Exists(Path.Combine(Application.StartupPath, "StandardUserMode"));
            bool isLocalAdministrator = Util.WindowsAPI.IsUserAnAdmin();

            // The check continues only when the two flags are equal.
            if (isStandardUserMode != isLocalAdministrator)
            {
                message = String.Format(Resources.MessageInstallMode, Resources.TitlePCPro, (isStandardUserMode) ? Resources.AdministratorMode : Resources.StandardUserMode) + Environment.NewLine + String.Format(Resources.MessageStartFailedUnmatchedParmission, (isStandardUserMode) ? Resources.StandardUserPermission : Resources.AdministratorPermission);
                return false;
            }

            if (!isLocalAdministrator)
            {
                try
                {
                    // Creating and deleting a randomly named file probes write access; only
                    // UnauthorizedAccessException becomes a message, and other IO errors
                    // propagate.
                    string filePath = Path.Combine(Application.StartupPath, Path.GetRandomFileName());
                    File.Create(filePath).Close();
                    File.Delete(filePath);
                }
                catch (UnauthorizedAccessException)
                {
                    message = String.Format(Resources.AuthorityError, Resources.TitlePCPro);
                    return false;
                }
            }

            return true;
        }
    }
}

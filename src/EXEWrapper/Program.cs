/*
 * Command-line wrapper that runs only with administrator rights and dispatches on its first
 * argument: it pings the agent service, starts or restarts it, shows an about screen, runs a
 * registration check, or writes and runs a batch script that installs the agent. The next one or
 * two arguments are joined into a product name for the about and registration calls. AgentControl
 * relies on Ping to tell when the service has reached the requested state. Exit codes are 0 for
 * success, 1 for failure and -1 otherwise.
 */
using FunctionCore;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.ServiceProcess;
using System.Threading;
using static FunctionCore.Constants;
using static FunctionCore.ManagedMethods;
using static FunctionCore.ServiceInterface;

namespace QUALERIO
{
    internal class Program
    {
        /// <summary>
        /// Cached admin check; null until IsAnAdministrator is first read.
        /// </summary>
        private static bool? _isAdministrator;

        private static int Main(string[] args)
        {
            if (IsAnAdministrator)
            {
                string Command = args.Length > 0 ? args[0] : "";
                // Only two words are kept: args {"/ABOUT","A","B","C"} give "A B", and a lone
                // command gives "".
                string ProductName = string.Join(" ", args.Skip(1).Take(2));
                // Matching ignores case, so "/ping" also selects this branch.
                if (Command.Equals("/PING", StringComparison.CurrentCultureIgnoreCase))
                {
                    AgentControl(true);
                    if (!Ping())
                        return 1;
                    else
                        return 0;
                }
                else if (Command.Equals("/ABOUT", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (!ShowAbout(ProductName))
                        return 1;
                    else
                        return 0;
                }
                else if (Command.Equals("/REGWIZ", StringComparison.CurrentCultureIgnoreCase))
                {
                    return CheckRegistration(ProductName);
                }
                else if (Command.Equals("/RESTART", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Each call retries until Ping matches or its retry limit runs out, so the
                    // start begins only after the stop has been confirmed or given up.
                    AgentControl(false);
                    AgentControl(true);
                    if (!Ping())
                        return 1;
                    else
                        return 0;
                }
                else if (Command.Equals("/INSTALL", StringComparison.CurrentCultureIgnoreCase))
                {
                    // The script runs InstallUtil on the agent executable at fixed x: paths, then
                    // pauses so its window waits for a key.
                    string Buffer = $"START /MIN{Environment.NewLine}";
                    Buffer += $"x:\\Windows\\Microsoft.Net\\Framework\\v4.0.30319\\InstallUtil.exe \"x:\\Program Files\\Shared\\SafeEraseAgent\\safeeraseagent.exe\"{Environment.NewLine}";
                    Buffer += "pause";
                    // A GUID name with FileMode.CreateNew gives a fresh file; CreateNew throws if
                    // the path already exists.
                    string CMD = Path.Combine(Path.GetTempPath(), "start_" + Guid.NewGuid().ToString("N") + ".cmd");
                    using (FileStream stream = new FileStream(CMD, FileMode.CreateNew, FileAccess.Write, FileShare.None))
                    using (StreamWriter writer = new StreamWriter(stream))
                    {
                        writer.Write(Buffer);
                    }
                    // Shell execution lets Windows run the .cmd file through its file association.
                    Process process = new Process {
                        StartInfo = {
                        FileName = CMD,
                        UseShellExecute = true
                    }
                    };
                    process.Start();
                    // The script is deleted only after the process exits, and its exit code
                    // decides the result.
                    process.WaitForExit();
                    File.Delete(CMD);
                    if (process.ExitCode != 0)
                        return 1;
                    else
                        return 0;
                }
            }
            // Reached when the caller is not an administrator or the command is empty or unknown.
            return -1;
        }

        /// <summary>
        /// Each pass fetches the service again, issues Start or Stop, ignores any exception, and
        /// sleeps one second. It ends when Ping equals start or after 30 passes (about 30 s), or at
        /// once if the service is missing.
        /// </summary>
        private static void AgentControl(bool start)
        {
            ServiceController service = null;
            int restartcounter = 0;
            do
            {
                service = GetAgent();
                if (service == null)
                    return;
                if (!start)
                {
                    try
                    {
                        service.Stop();
                    }
                    catch { }
                }
                else
                {
                    try
                    {
                        service.Start();
                    }
                    catch { }
                }
                restartcounter++;
                Thread.Sleep(1000);
            } while (Ping() != start && restartcounter != 30);
        }

        private static ServiceController GetAgent()
        {
            try
            {
                // First throws when no service has this name, which the catch turns into null.
                return ServiceController.GetServices().Where(q => q.ServiceName == "OO SafeEraseAgent").First();
            }
            catch { return null; }
        }

        private static int CheckRegistration(string ProductName)
        {
            // The result goes to the shared RegistrationData; pbCanContinue false gives exit code
            // 1.
            RegistrationData = CheckForRegistration(false, false, ProductName);
            if (!RegistrationData.pbCanContinue)
            {
                return 1;
            }
            return 0;
        }

        public static bool IsAnAdministrator
        {
            get
            {
                if (!_isAdministrator.HasValue)
                {
                    WindowsPrincipal wp = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                    _isAdministrator = wp.IsInRole(WindowsBuiltInRole.Administrator);
                }
                return _isAdministrator.Value;
            }
        }
    }
}

/*
 * Entry point of the client process. It refuses to run when another process of the same name is in
 * the same session. It then parses arguments into the shared context, makes sure both configured
 * folders exist, starts the sync controller and blocks until the stop signal is set or the time to
 * live plus five seconds has passed. A one-second timer watches the docs process named by "-pid"
 * and stops the controller once that process is gone. Each failing step returns its own
 * ReturnCode.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Timers;
using DocSearchIntegration.Client.Helper;
using Timer = System.Timers.Timer;

namespace DocSearchIntegration.Client {
    internal class Entry {
        public Entry() {}

        private static readonly object checkProcLock = new object();

        private static Timer checkProcTimer;

        private static DocSearchSyncController controller;

        private static int Main(string[] args) {
            // The check compares process name and session id only, so copies running in other
            // sessions do not block this one.
            if (!CanRun()) {
                Console.WriteLine("another instance already running in the same session.");
                return ReturnCode.AnotherInstanceAlreadyRunning;
            }
            CommandLineArguments commandLine;

            try {
                // Until Arguments is stored, LogHelper sees null and logs everything. After that,
                // it follows IsDebugMode.
                commandLine = new CommandLineArguments(args);
                ClientContext.GetInstance.Arguments = commandLine;

                LogHelper.LogInfo(string.Format("DSI args: {0}" , commandLine));

                // Besides checking the settings, this fills MovedFolder and SearchFileFolder in
                // the shared context.
                var returnCode = EnsureDirectories();

                if (returnCode != ReturnCode.Success) {
                    return returnCode;
                }
            } catch (ArgumentException argEx) {
                LogHelper.LogError(argEx);
                return ReturnCode.WrongArgs;
            }

            checkProcTimer = new Timer();
            checkProcTimer.Elapsed += Checkpoint;
            checkProcTimer.Interval = 1000;
            checkProcTimer.AutoReset = true;
            checkProcTimer.Start();

            LogHelper.LogInfo(string.Format("DSI start: {0}" , DateTime.Now.ToString("s")));

            try {
                controller = new DocSearchSyncController();
                controller.Start();

                // For example, "-t 60" waits up to 65000 ms. The controller's stop timer fires at
                // 60 s and sets the signal, so the wait normally ends there.
                var wait = (ClientContext.GetInstance.Arguments.TimeToLiveInSeconds + 5) * 1000;
                // The wait's result is not checked, so ending by timeout still returns Success.
                ClientContext.StopSignal.WaitOne(wait, true);

                LogHelper.LogInfo(string.Format("DSI ended : {0}" , DateTime.Now.ToString("s")));
            } catch (Exception ex) {
                LogHelper.LogError(ex);
                return ReturnCode.Fatal;
            }

            return ReturnCode.Success;
        }

        private static int EnsureDirectories() {
            var movedToFolder = ConfigurationManager.AppSettings["movedFolder"];
            var searchFileFolder = ConfigurationManager.AppSettings["searchFileFolder"];

            // A missing setting returns Fatal before any folder is created.
            if (string.IsNullOrEmpty(movedToFolder)) {
                LogHelper.LogError(new ConfigurationErrorsException("missing movedToFolder in appSettings in your configuration"));
                return ReturnCode.Fatal;
            }

            if (string.IsNullOrEmpty(searchFileFolder)) {
                LogHelper.LogError(new ConfigurationErrorsException("missing searchFileFolder in appSettings in your configuration"));
                return ReturnCode.Fatal;
            }

            if (!System.IO.Directory.Exists(movedToFolder)) {
                System.IO.Directory.CreateDirectory(movedToFolder);
            }

            if (!System.IO.Directory.Exists(searchFileFolder)) {
                System.IO.Directory.CreateDirectory(searchFileFolder);
            }

            ClientContext.GetInstance.MovedFolder = movedToFolder;
            ClientContext.GetInstance.SearchFileFolder = searchFileFolder;

            return ReturnCode.Success;
        }

        private static void Checkpoint(object sender , ElapsedEventArgs e) {
            // TryEnter makes a tick that finds the previous check still running return at once
            // instead of queueing.
            if (Monitor.TryEnter(checkProcLock)) {
                try {
                    if (ProcessHelper.IsProcessRunning(ClientContext.GetInstance.Arguments.DocsProcessId)) {
                        return;
                    }
                    // supervisor process ain't running so i ain't have to either.

                    LogHelper.LogInfo(string.Format("dependent process {0} not running. I can't work without my supervisor." , ClientContext.GetInstance.Arguments.DocsProcessId));
                    // The timer is not stopped here, so Stop runs again on every later tick while
                    // the process stays gone.
                    controller.Stop();
                } catch (Exception ex) {
                    LogHelper.LogError(ex);
                } finally {
                    Monitor.Exit(checkProcLock);
                }
            }
        }

        private static bool CanRun() {
            var currentProc = Process.GetCurrentProcess();
            var potentialProcesses = Process.GetProcessesByName(currentProc.ProcessName);

            // The current process is excluded by Id, so only other instances in the same session
            // count.
            return !potentialProcesses.Any(i => (i.SessionId == currentProc.SessionId) && !(i.Id == currentProc.Id));
        }
    }
}

using System;
using System.Diagnostics;
using System.Linq;

namespace DocSearchIntegration.Client.Helper {
    internal static class ProcessHelper {
        public static bool IsProcessRunning(string processName) {
            if (string.IsNullOrEmpty(processName)) {
                throw new ArgumentException("process name may not be null or empty.");
            }

            var processes = Process.GetProcessesByName(processName);
            return processes.Count() > 0;
        }

        /// <summary>
        /// Returns true for any live process with this id, even if it is an unrelated process that
        /// reuses the id.
        /// </summary>
        public static bool IsProcessRunning(int processId) {
            try {
                // Mono keeps finding a process that has ended until it is asked whether it has
                // exited.
                return !Process.GetProcessById(processId).HasExited;
            } catch (ArgumentException) {
                return false;
            }
        }
    }
}

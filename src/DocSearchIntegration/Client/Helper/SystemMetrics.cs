/*
 * Wraps the Windows GetSystemMetrics call from user32.dll to report whether the session is remote,
 * whether a network is present, and whether the machine is flagged as slow.
 */
using System.Runtime.InteropServices;

namespace DocSearchIntegration.Client.Helper {
    public class SystemMetrics {


        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int GetSystemMetrics(SystemMetricIndex metricIndex);

        public static bool IsRemoteSession()
        {
            var systemMetricValue = GetSystemMetrics(SystemMetricIndex.SM_REMOTESESSION);
            return systemMetricValue != 0;
        }

        public static bool IsNetworkPresent() {
            var systemMetricValue = GetSystemMetrics(SystemMetricIndex.SM_NETWORK);
            // Only the lowest bit of the SM_NETWORK value tells whether a network is present, so
            // the other bits are masked off.
            return (systemMetricValue & 1) != 0;
        }

        public static bool IsSlowMachine() {
            var systemMetricValue = GetSystemMetrics(SystemMetricIndex.SM_SLOWMACHINE);
            return systemMetricValue > 0;
        }
    }
}

/*
 * Reads the "port" and "maxReceivedMessageSize" app settings as integers. A missing or non-numeric
 * value makes int.Parse throw.
 */
using System.Configuration;
using System.Net.NetworkInformation;

namespace DocSearchIntegration.Client.Helper {
    internal static class ChannelSettingHelper {
        public static int GetPortNumber() {
            return int.Parse(ConfigurationManager.AppSettings["port"]);
        }

        public static int GetMaxMessageSize() {
            return int.Parse(ConfigurationManager.AppSettings["maxReceivedMessageSize"]);
        }
    }
}

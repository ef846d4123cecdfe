/*
 * Forwards info, error and transaction messages to the loggers held by ClientContext. Messages are
 * written only while Arguments is unset or IsDebugMode is true. Because CommandLineArguments
 * starts with debug mode on, every message is written unless IsDebugMode is later set to false.
 */
using System;

namespace DocSearchIntegration.Client.Helper {
    internal static class LogHelper {
        public static void LogInfo(string message) {
            if (ClientContext.GetInstance.Arguments == null || ClientContext.GetInstance.Arguments.IsDebugMode) {
                ClientContext.GetLogger().Info(message);
            }
        }

        public static void LogError(Exception ex) {
            if (ClientContext.GetInstance.Arguments == null || ClientContext.GetInstance.Arguments.IsDebugMode) {
                ClientContext.GetLogger().Error(ex);
            }
        }

        public static void LogTransaction(string message) {
            if (ClientContext.GetInstance.Arguments == null || ClientContext.GetInstance.Arguments.IsDebugMode) {
                ClientContext.GetTransactionLogger().Info(message);
            }
        }
    }
}

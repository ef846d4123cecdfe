// Stand-in for the maker's logging library Leap.Logging, which no registry serves. It holds only
// the members that DocSearchIntegration.Client calls and hands each message on to NLog's logger
// of the same name.
using System;
using NLog;

namespace Leap.Logging {
    public class Log {
        private readonly Logger logger;

        internal Log(Logger logger) {
            this.logger = logger;
        }

        public void Info(string message) {
            logger.Info(message);
        }

        public void Error(Exception exception) {
            logger.Error(exception, exception.Message);
        }
    }

    public static class LogHelper {
        public static Log GetLogger(string name) {
            return new Log(LogManager.GetLogger(name));
        }
    }
}

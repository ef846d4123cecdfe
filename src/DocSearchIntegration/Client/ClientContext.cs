/*
 * Holds process-wide client state and parses the command line. One shared ClientContext instance
 * carries the parsed arguments, a timeout flag and the two working folders, alongside two named
 * loggers and a static stop signal. CommandLineArguments turns the flags into a firm id, a docs
 * process id and a time to live. It rejects any input that fails to parse or leaves one of those
 * values at zero or below. The entry point stores the parsed arguments in the context before the
 * controller starts, and the logging helpers treat a null Arguments as "log everything".
 */
using System;
using Leap.Logging;

namespace DocSearchIntegration.Client {
    public class ClientContext {
        #region Static Fields

        /// <summary>
        /// Created eagerly when the type loads, and the private constructor keeps it the only
        /// instance.
        /// </summary>
        private static readonly ClientContext instance = new ClientContext();

        private static readonly Log logger = LogHelper.GetLogger("DocSearchIntegration");
        private static readonly Log transactionLogger = LogHelper.GetLogger("TransactionLog");

        #endregion

        /// <summary>
        /// The controller sets this event when it stops, and the entry point waits on it. Being an
        /// AutoResetEvent, it releases one waiter and then resets itself.
        /// </summary>
        public static System.Threading.AutoResetEvent StopSignal = new System.Threading.AutoResetEvent(false);

        #region Properties

        public static ClientContext GetInstance {
            get { return instance; }
        }

        #endregion

        private ClientContext() {}

        public CommandLineArguments Arguments { get; set; }

        public bool IsTimedOut { get; set; }

        public string SearchFileFolder { get; set; }

        public string MovedFolder { get; set; }


        public static Log GetLogger() {
            return logger;
        }

        public static Log GetTransactionLogger() {
            return transactionLogger;
        }
    }

    public class CommandLineArguments {
        private readonly string[] args;

        public CommandLineArguments(string[] args) {
            try {
                this.args = args;
                // Debug mode is switched on before parsing, so no combination of flags can leave
                // it off.
                IsDebugMode = true;
                ParseArguments();
            } catch (Exception ex) {
                // Parse failures arrive here and are rethrown as ArgumentException, which Main
                // catches. A non-numeric value raises FormatException. A flag at the end with no
                // value raises IndexOutOfRangeException. A null array fails when its Length is
                // read.
                throw new ArgumentException("argument is not valid" , ex);
            }

            // For example, "-f 12 -pid 400" leaves TimeToLiveInSeconds at 0, so the check fails
            // and the message includes ToString's summary.
            if (!IsValid()) {
                throw new ArgumentException(string.Format("argument is not valid {0}", this));
            }
        }


        public bool IsDebugMode { get; set; }

        private bool IsValid() {
            // An int property defaults to 0, so a flag that was never given fails here just as a
            // zero or negative value does.
            return FirmId > 0 && DocsProcessId > 0 && TimeToLiveInSeconds > 0;
        }

        private void ParseArguments() {
            // Steps by two, so every flag but "-d" must be followed by a value. "-d" may stand
            // alone: when a flag follows it, the loop steps back by one.
            for (var i = 0; i < args.Length; i+=2) {
                if (args[i].ToLower() == "-f") {
                    FirmId = int.Parse(args[i + 1]);
                } else if (args[i].ToLower() == "-pid") {
                    DocsProcessId = int.Parse(args[i + 1]);
                } else if (args[i].ToLower() == "-t") {
                    TimeToLiveInSeconds = int.Parse(args[i + 1]);
                } else if (args[i].ToLower() == "-d") {
                    IsDebugMode = true;
                    if (i + 1 < args.Length && args[i + 1].StartsWith("-")) {
                        i--;
                    }
                }
            }
        }

        public int FirmId { get; private set; }

        public int DocsProcessId { get; private set; }

        public int TimeToLiveInSeconds { get; private set; }

        public override string ToString() {
            // Uses the same flag letters it parses, and it appears in the "DSI args" log line and
            // in the validation error.
            return string.Format("-f {0} -d {1} -pid {2} -t {3}" , FirmId , IsDebugMode , DocsProcessId , TimeToLiveInSeconds);
        }
    }
}

/*
 * Parses the same four flags as CommandLineArguments, but scans one token at a time and matches
 * flags by prefix. Each value is checked with TryParse, and each bad value gets its own
 * ArgumentException message. Only the firm id and docs process id must be non-zero; the time to
 * live may be left unset.
 */
using System;

namespace DocSearchIntegration.Client {
    public class CommandLineArgumentsOLD {
        #region Constants

        private const string FirmIdArg = "-f";

        private const string ProcessIdArg = "-pid";

        private const string DebugArg = "-d";

        private const string TimeToLiveArg = "-t";

        #endregion

        #region Properties

        public bool IsDebugMode { get; private set; }

        public int FirmId { get; private set; }

        public int DocsProcessId { get; private set; }

        public int TimeToLiveInSeconds { get; private set; }

        #endregion

        private readonly string[] args;

        #region Methods

        public CommandLineArgumentsOLD(string[] args) {
            this.args = args;
            // Debug mode is on whether or not "-d" is passed.
            IsDebugMode = true;
            ParseCommandLine();
        }

        private void ParseCommandLine() {
            // A null array, or one with fewer than two tokens, is rejected before any scanning.
            if (args == null || args.Length < 2) {
                throw new ArgumentException("expected argments not passed in");
            }

            // Every token, values included, is tested against the flags, so a value that itself
            // begins with a flag prefix is also handled as that flag.
            for (int i = 0; i < args.Length; i++) {
                string arg = args[i];

                // Matching is by StartsWith, so "-firm" counts as "-f" and "-debug" as "-d". "-d"
                // is tested before "-pid", but "-pid" does not start with "-d".
                if (arg.StartsWith(FirmIdArg)) {
                    // If the flag is the last token, this index throws IndexOutOfRangeException
                    // instead of an ArgumentException.
                    var firmIdString = args[i + 1].Trim();

                    if (string.IsNullOrEmpty(firmIdString)) {
                        throw new ArgumentException("firm id not specified");
                    }

                    int firmId;

                    if (!int.TryParse(firmIdString , out firmId)) {
                        throw new ArgumentException(string.Format("firm id {0} is not a number." , firmIdString));
                    }

                    FirmId = firmId;
                } else if (arg.StartsWith(DebugArg)) {
                    IsDebugMode = true;
                } else if (arg.StartsWith(ProcessIdArg)) {
                    var pidString = args[i + 1].Trim();
                    int pid;

                    if (!int.TryParse(pidString , out pid)) {
                        throw new ArgumentException("Process Id must be a number");
                    }

                    DocsProcessId = pid;
                } else if (arg.StartsWith(TimeToLiveArg)) {
                    var timeString = args[i + 1].Trim();
                    int time;

                    if (!int.TryParse(timeString , out time)) {
                        throw new ArgumentException("time to live must be a number");
                    }

                    TimeToLiveInSeconds = time;
                }
            }

            // Zero means "not given". Negative ids pass this check, and a zero time to live is
            // accepted.
            if (FirmId == 0 || DocsProcessId == 0) {
                throw new ArgumentException("must specify firm id and docs process id through command line.");
            }
        }

        public override string ToString() {
            return string.Format("-f {0} -d {1} -pid {2} -t {3}" , FirmId , IsDebugMode , DocsProcessId , TimeToLiveInSeconds);
        }

        #endregion
    }
}

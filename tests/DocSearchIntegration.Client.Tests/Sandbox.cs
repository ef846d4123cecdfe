/*
 * Gives each integration test a private copy of the built client and a folder for the server stub,
 * both under a fresh temporary folder, and runs both programs under mono with their standard
 * output redirected. Only the server's output is kept, in a StringBuilder that is locked on every
 * read and write, and tests poll it through WaitFor to learn when the server is ready or a client
 * has connected. Drop writes a file beside its target and then moves it into place. Dispose kills
 * any process still running, waits for it and then deletes the whole temporary folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace DocSearchIntegration.Client.Tests {
    /// <summary>
    /// A temporary folder with a copy of the built client, started with mono as the README starts
    /// it, and a working folder for the server stand-in.
    /// </summary>
    internal sealed class Sandbox : IDisposable {
        /// <summary>
        /// The configuration name comes from the folder two levels above the test assembly; for
        /// example, bin/Debug/net48/ gives Debug, and that name then finds the client and server
        /// builds.
        /// </summary>
        private static readonly string Configuration = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name;
        private static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);

        public readonly string ClientDir;
        public readonly string ServerDir;
        /// <summary>
        /// The new Guid gives each sandbox its own folder, so sandboxes that exist at the same time
        /// share no files.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "dsi-" + Guid.NewGuid().ToString("N"));
        private readonly StringBuilder serverOutput = new StringBuilder();
        private Process server;
        private Process client;

        public Sandbox() {
            ClientDir = Path.Combine(dir, "client");
            ServerDir = Path.Combine(dir, "server");
            Directory.CreateDirectory(Path.Combine(ServerDir, "files"));
            // The client is copied from the src build of the same configuration, so tests can edit
            // its config and fill its folders without touching the build output.
            var built = Path.Combine(Root, "src", "bin", Configuration, "net48");
            Directory.CreateDirectory(ClientDir);
            foreach (var file in Directory.GetFiles(built)) {
                File.Copy(file, Path.Combine(ClientDir, Path.GetFileName(file)));
            }
        }

        public static string SupervisorId {
            // A client started with the test process's own id has a live supervisor for the whole
            // test.
            get { return Process.GetCurrentProcess().Id.ToString(); }
        }

        public string ServerOutput {
            // This locks the same object as the output handler in Mono, because the Process class
            // delivers the lines on another thread.
            get { lock (serverOutput) { return serverOutput.ToString(); } }
        }

        public string SearchFileFolder {
            get { return Path.Combine(ClientDir, "searchfiles"); }
        }

        public void EditConfig(Action<XDocument> edit) {
            var path = Path.Combine(ClientDir, "DocSearchIntegration.Client.exe.config");
            var config = XDocument.Load(path);
            edit(config);
            config.Save(path);
        }

        public Process StartClient(params string[] args) {
            client = Mono(Path.Combine(ClientDir, "DocSearchIntegration.Client.exe"), ClientDir, args, null);
            return client;
        }

        /// <summary>
        /// Runs the client to its end and returns its exit code as Main returned it.
        /// </summary>
        public int RunClient(int seconds, params string[] args) {
            var process = StartClient(args);
            // On timeout the process is left running; Dispose kills it later.
            if (!process.WaitForExit(seconds * 1000)) {
                throw new TimeoutException("the client still runs after " + seconds + " s");
            }
            // Exit codes are read as one byte, so a Main return of -2 comes back as 254; the sbyte
            // cast turns 254 back into -2.
            return unchecked((sbyte)process.ExitCode);
        }

        public void StartServer(params string[] firmIds) {
            var exe = Path.Combine(Root, "stubs", "DocSearchIntegration.ServerStub", "bin", Configuration, "net48", "DocSearchIntegration.ServerStub.exe");
            // The stub runs in ServerDir with the relative folders push and files, so its push
            // folders, its files folder and its commands.txt all lie in ServerDir.
            server = Mono(exe, ServerDir, new[] { "push", "files" }.Concat(firmIds).ToArray(), serverOutput);
            // The stub prints ready only after host.Open, so once ready appears its endpoints
            // accept connections.
            if (!WaitFor(() => ServerOutput.Contains("ready"), 20)) {
                throw new InvalidOperationException("the server stand-in did not start: " + ServerOutput);
            }
        }

        /// <summary>
        /// Starts the client and waits until the stand-in has accepted it.
        /// </summary>
        public Process StartConnectedClient(string supervisorId, int timeToLive) {
            // The wait matches the stub's Connect line for firm 7, so tests must pass 7 to
            // StartServer.
            var process = StartClient("-f", "7", "-pid", supervisorId, "-t", timeToLive.ToString());
            if (!WaitFor(() => ServerOutput.Contains("Connect 7: accepted"), 20)) {
                throw new InvalidOperationException("the client did not connect: " + ServerOutput);
            }
            return process;
        }

        /// <summary>
        /// Moves a whole file into a folder, so that no reader sees it half written.
        /// </summary>
        public void Drop(string folder, string name, string text) {
            Directory.CreateDirectory(folder);
            // The part file is written inside the sandbox folder, as is every target folder, so
            // File.Move stays on one file system and acts as a rename.
            var temp = Path.Combine(dir, name + ".part");
            File.WriteAllText(temp, text);
            File.Move(temp, Path.Combine(folder, name));
        }

        public void Push(string kind, string xml) {
            // A new Guid names each pushed file, so two pushes never overwrite each other; kind
            // picks the stub's orders or menu folder.
            Drop(Path.Combine(ServerDir, "push", kind), Guid.NewGuid() + ".xml", xml);
        }

        public string[] SearchFiles(string pattern) {
            // A search file folder that does not exist yet gives an empty array rather than an
            // exception.
            return Directory.Exists(SearchFileFolder) ? Directory.GetFiles(SearchFileFolder, pattern) : new string[0];
        }

        public string ClientLogs() {
            var logs = Path.Combine(ClientDir, "logs");
            // Every log file is joined into one string, which tests use as the message of a failed
            // assertion; with no logs folder the result is empty.
            return Directory.Exists(logs) ? string.Concat(Directory.GetFiles(logs).Select(File.ReadAllText)) : "";
        }

        /// <summary>
        /// Counts the established TCP connections of this machine that have the port at either end.
        /// </summary>
        public static int EstablishedConnections(int port) {
            // /proc/net/tcp writes ports as four hex digits after a colon, so port 8733 becomes
            // :221D. Column 3 is the state, and 01 means established. The header line has st in
            // that column, so it is never counted, and a system without these files gives 0.
            var hexPort = ":" + port.ToString("X4");
            return new[] { "/proc/net/tcp", "/proc/net/tcp6" }.Where(File.Exists).SelectMany(File.ReadLines)
                .Select(line => line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                .Count(columns => columns[3] == "01" && (columns[1].EndsWith(hexPort) || columns[2].EndsWith(hexPort)));
        }

        public static bool WaitFor(Func<bool> condition, int seconds) {
            // The condition is checked at least once and then every 200 ms; false comes back only
            // after the deadline has passed.
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition()) {
                if (DateTime.UtcNow > end) {
                    return false;
                }
                Thread.Sleep(200);
            }
            return true;
        }

        public void Dispose() {
            // Each process is waited for before the folder is deleted, so no process is still
            // writing into it.
            foreach (var process in new[] { client, server }.Where(p => p != null)) {
                if (!process.HasExited) {
                    process.Kill();
                }
                process.WaitForExit();
            }
            Directory.Delete(dir, true);
        }

        private static Process Mono(string exe, string workingDir, string[] args, StringBuilder output) {
            // Only the exe path is quoted; the arguments are joined with spaces as they are, so
            // none may contain a space.
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args)) {
                WorkingDirectory = workingDir,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            var process = new Process { StartInfo = info };
            // With a null builder the client's lines are read and dropped; reading still starts,
            // so the redirected output pipe is drained.
            process.OutputDataReceived += (sender, e) => {
                if (output != null && e.Data != null) {
                    lock (output) { output.AppendLine(e.Data); }
                }
            };
            process.Start();
            process.BeginOutputReadLine();
            return process;
        }

        /// <summary>
        /// Trailing separators are trimmed so that each step drops one whole folder. If no folder
        /// up to the root has the solution file, GetDirectoryName returns null and Path.Combine
        /// throws.
        /// </summary>
        private static string FindRoot(string folder) {
            while (!File.Exists(Path.Combine(folder, "DocSearchIntegration.slnx"))) {
                folder = Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar));
            }
            return folder;
        }
    }
}

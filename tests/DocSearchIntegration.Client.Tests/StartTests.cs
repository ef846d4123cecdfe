/*
 * Runs the client with no server process and checks how it ends at startup, through its exit code
 * and its transaction log.
 */
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace DocSearchIntegration.Client.Tests {
    public class StartTests {
        [Fact]
        public void BadArgumentsAndAMissingFolderSettingEndTheStartAtOnce() {
            using (var box = new Sandbox()) {
                // -2 is expected both for firm id 0 and for a final -f with no value after it.
                Assert.Equal(-2, box.RunClient(15, "-f", "0", "-pid", Sandbox.SupervisorId, "-t", "30"));
                Assert.Equal(-2, box.RunClient(15, "-pid", Sandbox.SupervisorId, "-t", "30", "-f"));

                // With the movedFolder setting removed from the copied config, valid arguments
                // must end the client with -1 instead.
                box.EditConfig(config => config.Descendants("add").Single(a => (string)a.Attribute("key") == "movedFolder").Remove());
                Assert.Equal(-1, box.RunClient(15, "-f", "7", "-pid", Sandbox.SupervisorId, "-t", "30"));
            }
        }

        [Fact]
        public void WithoutAServerTheClientEndsAndTheTransactionLogHoldsTheConnection() {
            using (var box = new Sandbox()) {
                var watch = Stopwatch.StartNew();
                // With nothing listening, the client must exit with 0 well before its 60 s time to
                // live runs out.
                Assert.Equal(0, box.RunClient(60, "-f", "7", "-pid", Sandbox.SupervisorId, "-t", "60"));
                Assert.True(watch.Elapsed.TotalSeconds < 60);

                var transactions = System.IO.File.ReadAllText(System.IO.Path.Combine(box.ClientDir, "logs", "Transactions.log"));
                Assert.Contains("FirmId=7|", transactions);
                Assert.Contains("Action=Connection|Unhandled exception trying to connect", transactions);
            }
        }
    }
}

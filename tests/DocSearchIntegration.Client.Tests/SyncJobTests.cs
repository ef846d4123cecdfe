/*
 * Each test starts the server stub with 7 as the only accepted firm and, except where it checks a
 * refusal first, a client connected as firm 7. Most tests then feed work through the stub's push
 * folders or the client's moved folder and poll for the files, commands or output expected. Every
 * wait is bounded by WaitFor, and a failed wait shows the client's logs. Disposing the sandbox
 * kills both processes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace DocSearchIntegration.Client.Tests {
    /// <summary>
    /// Each job through the built client and the server stand-in, as the README starts them.
    /// </summary>
    public class SyncJobTests {
        [Fact]
        public void AnAcceptedFirmStaysUntilItsTimeToLiveAndARefusedOneEndsAtOnce() {
            using (var box = new Sandbox()) {
                box.StartServer("7");
                // Firm 8 is not accepted, so the client must end on its own with 0 inside 15 s
                // rather than after its 60 s time to live.
                Assert.Equal(0, box.RunClient(15, "-f", "8", "-pid", Sandbox.SupervisorId, "-t", "60"));
                Assert.Contains("Connect 8: refused", box.ServerOutput);

                // With a 6 s time to live, the client must still be running after 3 s and must end
                // within the next 15 s; the two waits bracket the 6 s.
                var client = box.StartConnectedClient(Sandbox.SupervisorId, 6);
                Assert.False(client.WaitForExit(3000));
                Assert.True(client.WaitForExit(15000));
                Assert.Equal(0, client.ExitCode);
                Assert.Contains("Disconnect 7", box.ServerOutput);
            }
        }

        [Fact]
        public void ASearchOrderDownloadsEveryFileAndSavesItsXml() {
            using (var box = new Sandbox()) {
                // 150000 bytes of i*7 taken modulo 256 exceed WCF's default message size of 65536
                // bytes, and a truncated or reordered copy fails the comparison.
                var data = Enumerable.Range(0, 150000).Select(i => (byte)(i * 7)).ToArray();
                File.WriteAllBytes(Path.Combine(box.ServerDir, "files", "101.bin"), data);
                File.WriteAllText(Path.Combine(box.ServerDir, "files", "100.pdf"), "pdf");
                box.StartServer("7");
                box.StartConnectedClient(Sandbox.SupervisorId, 60);

                box.Push("orders", "<Order><OrderId>42</OrderId><Files><File><Id>100</Id><Type>pdf</Type></File><File><Id>101</Id><Type>bin</Type></File></Files></Order>");

                // The wait also requires that no lock file remains, so the files are compared only
                // after the lock has been removed.
                Assert.True(Sandbox.WaitFor(() => box.SearchFiles("42_*.xml").Length == 1 && box.SearchFiles("*.lock").Length == 0, 20), box.ClientLogs());
                Assert.Equal(data, File.ReadAllBytes(Path.Combine(box.SearchFileFolder, "101.bin")));
                Assert.Equal("pdf", File.ReadAllText(Path.Combine(box.SearchFileFolder, "100.pdf")));
                Assert.Equal("42", (string)XElement.Load(box.SearchFiles("42_*.xml")[0]).Element("OrderId"));
            }
        }

        [Fact]
        public void AnOrderNamingAMissingFileLeavesNoFilesAndTheNextOrderStillArrives() {
            using (var box = new Sandbox()) {
                File.WriteAllText(Path.Combine(box.ServerDir, "files", "100.pdf"), "pdf");
                File.WriteAllText(Path.Combine(box.ServerDir, "files", "101.txt"), "txt");
                box.StartServer("7");
                box.StartConnectedClient(Sandbox.SupervisorId, 60);

                // File 999 is absent from the stub's files folder, so GetSearchFile faults for it
                // while 100.pdf downloads.
                box.Push("orders", "<Order><OrderId>43</OrderId><Files><File><Id>100</Id><Type>pdf</Type></File><File><Id>999</Id><Type>pdf</Type></File></Files></Order>");
                Assert.True(Sandbox.WaitFor(() => box.ClientLogs().Contains("Error downloading files"), 20), box.ClientLogs());
                // The second order is pushed only after the error is logged, so its arrival shows
                // that the client keeps working after a failed order.
                box.Push("orders", "<Order><OrderId>44</OrderId><Files><File><Id>101</Id><Type>txt</Type></File></Files></Order>");

                Assert.True(Sandbox.WaitFor(() => box.SearchFiles("44_*.xml").Length == 1, 20), box.ClientLogs());
                // The failed order is expected to leave neither its xml nor the 100.pdf that did
                // download.
                Assert.Empty(box.SearchFiles("43_*.xml"));
                Assert.Empty(box.SearchFiles("100.pdf"));
                Assert.Contains("999.pdf", box.ClientLogs());
            }
        }

        [Fact]
        public void AMenuFileUpdateSavesItsSearchDetails() {
            using (var box = new Sandbox()) {
                box.StartServer("7");
                box.StartConnectedClient(Sandbox.SupervisorId, 60);

                box.Push("menu", "<Message><Header>h</Header><SearchDetails><Item>x</Item></SearchDetails></Message>");

                Assert.True(Sandbox.WaitFor(() => box.SearchFiles("MenuFileUpdate_*.xml").Length == 1, 20), box.ClientLogs());
                var file = box.SearchFiles("MenuFileUpdate_*.xml")[0];
                // The saved name carries the message id that the stub made and printed, which ties
                // the file to this push.
                var messageId = Path.GetFileNameWithoutExtension(file).Substring("MenuFileUpdate_".Length);
                Assert.Contains("SaveUpdateMessage " + messageId, box.ServerOutput);
                var saved = XElement.Load(file);
                // Only the SearchDetails part of the message is expected to be saved, as the root
                // of the file.
                Assert.Equal("SearchDetails", saved.Name.LocalName);
                Assert.Equal("x", (string)saved.Element("Item"));
            }
        }

        [Fact]
        public void FilesMovedByTheSupervisorAreDeletedAtTheServerAndRemoved() {
            using (var box = new Sandbox()) {
                box.StartServer("7");
                box.StartConnectedClient(Sandbox.SupervisorId, 60);
                var moved = Path.Combine(box.ClientDir, "moved");
                var version = Guid.NewGuid();
                var messageId = Guid.NewGuid();

                // These are an order with a version attribute, an order without one and a menu
                // update; each must produce its own delete command and then leave the moved
                // folder.
                box.Drop(moved, "42_" + Guid.NewGuid() + ".xml", "<Order version=\"" + version + "\"><OrderId>42</OrderId></Order>");
                box.Drop(moved, "43_" + Guid.NewGuid() + ".xml", "<Order><OrderId>43</OrderId></Order>");
                box.Drop(moved, "MenuFileUpdate_" + messageId + ".xml", "<SearchDetails />");

                var commands = Path.Combine(box.ServerDir, "commands.txt");
                // The lines are sorted before the comparison because they arrive in no fixed
                // order. The versioned order must use the versioned delete, and the plain order
                // the plain one.
                Assert.True(Sandbox.WaitFor(() => File.Exists(commands) && File.ReadAllLines(commands).Length == 3 && Directory.GetFiles(moved).Length == 0, 30), box.ClientLogs());
                Assert.Equal(
                    new[] { "DeleteSearchOrder 43", "DeleteSearchOrderByVersionAndOrderId 42 " + version, "DeleteUpdateMessage " + messageId },
                    File.ReadAllLines(commands).OrderBy(line => line));
                // Port 8733 is the command service's port, so zero established connections means
                // every command channel was closed.
                Assert.True(Sandbox.WaitFor(() => Sandbox.EstablishedConnections(8733) == 0, 5), "a command client was left open");
            }
        }

        [Fact]
        public void TheClientStopsWhenItsSupervisorExits() {
            using (var box = new Sandbox()) {
                box.StartServer("7");
                // A sleep process serves as a supervisor that the test can kill; its id is passed
                // to the client as -pid.
                var supervisor = Process.Start(new ProcessStartInfo("sleep", "60") { UseShellExecute = false });
                var client = box.StartConnectedClient(supervisor.Id.ToString(), 60);

                supervisor.Kill();
                supervisor.WaitForExit();

                // Within 10 s of the supervisor's exit, the client must exit with 0 after
                // disconnecting from the stub.
                Assert.True(client.WaitForExit(10000));
                Assert.Equal(0, client.ExitCode);
                Assert.Contains("Disconnect 7", box.ServerOutput);
            }
        }
    }
}

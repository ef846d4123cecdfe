// Stand-in for the search integration server, which can't be had here. It hosts the three
// services that DocSearchIntegration.Client calls on the localhost net.tcp addresses of the
// client's App.config, with only the members the client calls:
//   ServerStub.exe <pushFolder> <filesFolder> <firmId> [<firmId> ...]
// Connect accepts the firm ids given and keeps their callback channels. An XML put into
// <pushFolder>/orders is sent to them as SaveSearchInfo, one put into <pushFolder>/menu as a
// MenuFileUpdate SaveUpdateMessage; each file is deleted once sent. GetSearchFile streams files
// from <filesFolder>. The delete commands are printed and appended to commands.txt in the folder
// the stand-in is started from.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Xml.Linq;
using DocSearchIntegration.Services;
using DocSearchIntegration.Services.Contracts;

namespace DocSearchIntegration.ServerStub {
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class StubServer : ISearchIntegrationService, ISearchFileService, ICommandService {
        private readonly string filesFolder;
        private readonly int[] firmIds;
        private readonly Dictionary<int, ISearchIntegrationServiceCallback> callbacks = new Dictionary<int, ISearchIntegrationServiceCallback>();

        public StubServer(string filesFolder, int[] firmIds) {
            this.filesFolder = filesFolder;
            this.firmIds = firmIds;
        }

        private static int Main(string[] args) {
            if (args.Length < 3) {
                Console.WriteLine("usage: DocSearchIntegration.ServerStub.exe <pushFolder> <filesFolder> <firmId> [<firmId> ...]");
                return -2;
            }

            var server = new StubServer(args[1], args.Skip(2).Select(int.Parse).ToArray());
            var host = new ServiceHost(server);
            host.AddServiceEndpoint(typeof(ISearchIntegrationService), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:8731/SearchIntegrationService");
            var streamed = new NetTcpBinding(SecurityMode.None) { TransferMode = TransferMode.Streamed, MaxReceivedMessageSize = int.MaxValue };
            host.AddServiceEndpoint(typeof(ISearchFileService), streamed, "net.tcp://localhost:8732/SearchFileService");
            host.AddServiceEndpoint(typeof(ICommandService), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:8733/CommandService");
            host.Open();
            Console.WriteLine("ready");

            var orders = Directory.CreateDirectory(Path.Combine(args[0], "orders")).FullName;
            var menu = Directory.CreateDirectory(Path.Combine(args[0], "menu")).FullName;
            while (true) {
                server.Push(orders, text => {
                    var orderId = int.Parse((string)XElement.Parse(text).Descendants("OrderId").First());
                    return (firmId, callback) => {
                        Console.WriteLine("SaveSearchInfo order {0} to firm {1}", orderId, firmId);
                        callback.SaveSearchInfo(new SearchInfo { FirmId = firmId, SearchOrderId = orderId, SearchXml = text });
                    };
                });
                server.Push(menu, text => {
                    var messageId = Guid.NewGuid();
                    return (firmId, callback) => {
                        Console.WriteLine("SaveUpdateMessage {0} to firm {1}", messageId, firmId);
                        callback.SaveUpdateMessage(new UpdateMessage { FirmId = firmId, MessageId = messageId, MessageType = UpdateMessageType.MenuFileUpdate, MessageBody = text });
                    };
                });
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Sends each XML file of the folder to every connected firm, then deletes it. Files wait
        /// while no firm is connected.
        /// </summary>
        private void Push(string folder, Func<string, Action<int, ISearchIntegrationServiceCallback>> makeSend) {
            KeyValuePair<int, ISearchIntegrationServiceCallback>[] connected;
            lock (callbacks) {
                connected = callbacks.ToArray();
            }
            if (connected.Length == 0) {
                return;
            }

            foreach (var file in Directory.GetFiles(folder, "*.xml")) {
                try {
                    var send = makeSend(File.ReadAllText(file));
                    foreach (var firm in connected) {
                        try {
                            send(firm.Key, firm.Value);
                        } catch (Exception ex) {
                            Console.WriteLine("firm {0} is gone: {1}", firm.Key, ex.Message);
                            lock (callbacks) {
                                callbacks.Remove(firm.Key);
                            }
                        }
                    }
                } catch (Exception ex) {
                    Console.WriteLine("{0} not sent: {1}", file, ex.Message);
                }
                File.Delete(file);
            }
        }

        public bool Connect(int firmId) {
            var accepted = firmIds.Contains(firmId);
            Console.WriteLine("Connect {0}: {1}", firmId, accepted ? "accepted" : "refused");
            if (accepted) {
                lock (callbacks) {
                    callbacks[firmId] = OperationContext.Current.GetCallbackChannel<ISearchIntegrationServiceCallback>();
                }
            }
            return accepted;
        }

        public void Disconnect(int firmId) {
            Console.WriteLine("Disconnect {0}", firmId);
            lock (callbacks) {
                callbacks.Remove(firmId);
            }
        }

        public void HeartbeatWithConnectivityCheck() {
            Console.WriteLine("HeartbeatWithConnectivityCheck");
        }

        public void Heartbeat() {
            throw new NotSupportedException();
        }

        public Guid OpenSession(int firmId) {
            throw new NotSupportedException();
        }

        public void CloseSession(Guid sessionId) {
            throw new NotSupportedException();
        }

        public Stream GetSearchFile(string fileName) {
            var path = Path.Combine(filesFolder, Path.GetFileName(fileName));
            if (!File.Exists(path)) {
                Console.WriteLine("GetSearchFile {0}: not found", fileName);
                throw new FaultException<FileNotFoundException>(new FileNotFoundException("search file not found", fileName), fileName + " not found");
            }
            Console.WriteLine("GetSearchFile {0}", fileName);
            return File.OpenRead(path);
        }

        public void DeleteSearchOrder(int searchOrderId) {
            Record(string.Format("DeleteSearchOrder {0}", searchOrderId));
        }

        public void DeleteUpdateMessage(Guid messageId) {
            Record(string.Format("DeleteUpdateMessage {0}", messageId));
        }

        public void DeleteSearchOrderByVersionAndOrderId(int searchOrderId, Guid version) {
            Record(string.Format("DeleteSearchOrderByVersionAndOrderId {0} {1}", searchOrderId, version));
        }

        private void Record(string command) {
            Console.WriteLine(command);
            lock (callbacks) {
                File.AppendAllText("commands.txt", command + Environment.NewLine);
            }
        }
    }
}

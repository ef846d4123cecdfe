using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.ServiceModel.Channels;
using System.Xml.Linq;
using DocSearchIntegration.Client.Helper;
using DocSearchIntegration.Client.TransactionsLogging;
using DocSearchIntegration.Services;
using DocSearchIntegration.Services.Contracts;
using NLog;

namespace DocSearchIntegration.Client
{
    /// <summary>
    /// Handles one search order: writes a .lock file, downloads every result file into the
    /// search folder, then saves the order XML and deletes the lock. It also passes update messages
    /// to the registered handlers.
    /// </summary>
    internal class SearchInfoHandler : ISearchInfoHandler
    {
        public SearchInfoHandler()
            : this(null)
        {
        }

        public SearchInfoHandler(string searchFileFolder)
        {
            // Only null falls back to the "searchFileFolder" app setting. An empty string is kept
            // as given.
            SearchFileFolder = searchFileFolder ?? ConfigurationManager.AppSettings["searchFileFolder"];

            // Each download copies through one buffer of this size, 65536 bytes (64 KiB).
            BufferSize = 65536;
            bufferManager = BufferManager.CreateBufferManager(10L, BufferSize);

            handlers.Add(new MenuFileUpdateMessageHandler());
        }

        public int BufferSize { get; private set; }
        public string SearchFileFolder { get; private set; }

        private readonly BufferManager bufferManager;
        private readonly IList<IUpdateMessageHandler> handlers = new List<IUpdateMessageHandler>();

        public void HandleSearchInfo(SearchInfo searchInfo)
        {
            IFileHelper fileHelper = new FileHelper();
            TransactionLoggingManager loggingManager = new TransactionLoggingManager();

            loggingManager.LogTransaction(
                searchInfo,
                TransactionGroupActionType.DocSearch,
                ClientContext.GetInstance.Arguments,
                null,
                GetType().ToString(),
                "Xml received",
                LogLevel.Debug);

            LogHelper.LogInfo(String.Format("received order {0}", searchInfo.SearchOrderId));
            // generate an id for this order
            string orderId = Guid.NewGuid().ToString();
            string lockFileName;
            string xmlFileName;
            // generate file names for the xml and zip files
            fileHelper.GetDocSearchUpdateMessageFileName(searchInfo.SearchOrderId, orderId, out lockFileName,
                                                         out xmlFileName);
            // write the .lock file before processing begins
            string lockFile = Path.Combine(SearchFileFolder, lockFileName);
            // File.Create returns an open stream. Closing it at once leaves an empty .lock file on
            // disk and releases the handle, so the later File.Delete is not blocked.
            File.Create(lockFile).Close();

            List<string> fullPath = new List<string>();
            SearchFileServiceClient fileClient = null;
            try
            {
                // now we got the ids, let's get the files from the webservice
                IEnumerable<string> files = SearchInfoHelper.GetFiles(searchInfo);

                foreach (string file in files)
                {
                    // A streamed net.tcp channel carries one request under Mono, so each file gets
                    // its own client, closed once its file is written.
                    fileClient = new SearchFileServiceClient();
                    using (Stream incomingFileStream = fileClient.GetSearchFile(file))
                    {
                        // Path.GetFileName drops any directory part of the remote name. Two remote
                        // files with the same bare name map to one local file, and FileMode.Create
                        // overwrites it.
                        string localName = Path.Combine(SearchFileFolder, Path.GetFileName(file));
                        // The path is recorded before the file is opened, so the catch also
                        // deletes a file that failed partway through the copy.
                        fullPath.Add(localName);
                        using (FileStream localFileStream = File.Open(localName, FileMode.Create, FileAccess.Write, FileShare.None))
                        {
                            var writeBuffer = bufferManager.TakeBuffer(BufferSize);
                            int bytesRead;
                            // Read returns 0 only at the end of the stream, and the last chunk can
                            // be short. For example, a 150000-byte file arrives as 65536, 65536
                            // and 18928 bytes.
                            while ((bytesRead = incomingFileStream.Read(writeBuffer, 0, writeBuffer.Length)) > 0)
                            {
                                localFileStream.Write(writeBuffer, 0, bytesRead);
                            }
                            bufferManager.ReturnBuffer(writeBuffer);
                        }
                    }
                    fileClient.Close();
                }

                loggingManager.LogTransaction(
                    searchInfo,
                    TransactionGroupActionType.FileDownload,
                    ClientContext.GetInstance.Arguments,
                    null,
                    GetType().ToString(),
                    "Files Downloaded",
                    LogLevel.Debug);
            }
            catch (Exception ex)
            {
                // Any failure aborts the open client and removes every file already written for
                // this order and its lock file. The bare throw then rethrows the same exception
                // with its original stack.
                if (fileClient != null)
                {
                    fileClient.Abort();
                }
                foreach (string toDelete in fullPath)
                {
                    fileHelper.SafeDelete(toDelete);
                }
                fileHelper.SafeDelete(lockFile);
                loggingManager.LogTransaction(
                    searchInfo,
                    TransactionGroupActionType.FileDownload,
                    ClientContext.GetInstance.Arguments,
                    ex,
                    GetType().ToString(),
                    "Error downloading files",
                    LogLevel.Error);
                throw;
            }

            // Parse throws XmlException on malformed SearchXml. At that point the downloaded files
            // are already on disk.
            XElement xmlContent = XElement.Parse(searchInfo.SearchXml);
            {
                string fileName = Path.Combine(SearchFileFolder, xmlFileName);
                new SafeXmlWriter().SaveWithLock(xmlContent, fileName);

                loggingManager.LogTransaction(
                    searchInfo,
                    TransactionGroupActionType.DocSearch,
                    ClientContext.GetInstance.Arguments,
                    null,
                    GetType().ToString(),
                    "The XML has been saved on disk",
                    LogLevel.Debug);
                // delete the lock file after the tmp keyword has been changed to xml
                LogHelper.LogTransaction(String.Format("Order update {0} received, message {1}",
                                                       searchInfo.SearchOrderId, searchInfo.SearchXml));
                // The lock goes only after the XML has been saved and logged.
                File.Delete(lockFile); // done with the file, delete the lockfile
            }
        }

        public void HandleUpdateMessage(UpdateMessage message)
        {
            // Every handler whose CanHandle matches gets the message, so one message can be
            // handled more than once. If no handler matches, the message is ignored.
            foreach (IUpdateMessageHandler handler in handlers)
            {
                if (!handler.CanHandle(message.MessageType))
                {
                    continue;
                }

                handler.Handle(message);
                ClientContext.GetLogger().Info(String.Format("handling {0} {1}", message.MessageType, message.MessageId));
            }
        }
    }
}

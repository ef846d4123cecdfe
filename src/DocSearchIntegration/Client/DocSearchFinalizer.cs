/*
 * Sweeps the moved-to folder for XML files, asks the command service to drop the pending work each
 * file stands for, then deletes the file. Order files, whose names begin with digits, supply an
 * order id and an optional version GUID that pick which delete command is sent. Other files whose
 * names carry a GUID after an underscore supply an update message id. A CommunicationException is
 * logged and the file is deleted anyway. The folder comes from the constructor or, failing that,
 * the "movedFolder" app setting.
 */
using System.Configuration;
using System.IO;
using System.ServiceModel;
using DocSearchIntegration.Client.Helper;
using DocSearchIntegration.Client.TransactionsLogging;

namespace DocSearchIntegration.Client {
    public class DocSearchFinalizer : IDocSearchFinalizer {
        private readonly string movedToFolder;

        public DocSearchFinalizer() : this(null) {}

        /// <summary>
        /// A null or empty argument falls back to the app setting, and if both are missing
        /// construction throws ConfigurationErrorsException.
        /// </summary>
        public DocSearchFinalizer(string movedToFolder) {
            this.movedToFolder = movedToFolder;
            if (string.IsNullOrEmpty(this.movedToFolder)) {
                this.movedToFolder = ConfigurationManager.AppSettings["movedFolder"];
                if (string.IsNullOrEmpty(this.movedToFolder)) {
                    throw new ConfigurationErrorsException("missing movedToFolder in configuration.");
                }
            }
        }

        public void FinalizeDocSearch() {
            var fileHelper = new FileHelper();
            var transactionLogger = new TransactionLoggingManager();

            // Throws InvalidOperationException if the folder is gone, so that pass sends no
            // commands and deletes nothing.
            var files = GetFiles();

            int? versionOrderId;
            foreach (var f in files) {
                System.Guid? version;
                // Returns true for any digit-named file, even when its XML cannot be loaded. In
                // that case versionOrderId stays null, no command is sent, but the file is still
                // deleted below.
                if (fileHelper.TryGetVersionAndOrderId(f, out versionOrderId, out version)) {
                // delete order file. it could be in the handling.
                    CommandServiceClient commandClient = null;
                    try {
                        if (versionOrderId.HasValue) {
                            // A new client is made for each file and closed after its command, or
                            // aborted when it failed. Only CommunicationException is caught, so
                            // other errors stop the loop for the remaining files.
                            commandClient = new CommandServiceClient();
                            // For example, "123.xml" holding <OrderId>123</OrderId> and a root
                            // version attribute is sent as
                            // DeleteSearchOrderByVersionAndOrderId(123, that GUID). Without the
                            // attribute it is sent as DeleteSearchOrder(123).
                            if (version.HasValue) {
                                commandClient.DeleteSearchOrderByVersionAndOrderId(versionOrderId.Value, version.Value);
                            } else {
                                commandClient.DeleteSearchOrder(versionOrderId.Value);
                            }
                            commandClient.Close();

                            // The debug-level transaction record is written only after Close
                            // returns without error.
                            transactionLogger.LogTransaction(
                                versionOrderId
                                , TransactionGroupActionType.DocSearch
                                , ClientContext.GetInstance.Arguments
                                , null
                                , GetType().ToString()
                                , string.Format("Sent command to delete order {0}" , versionOrderId.Value)
                                , NLog.LogLevel.Debug
                                );
                        }
                    } catch (CommunicationException cex) {
                        transactionLogger.LogTransaction(
                            versionOrderId
                            , TransactionGroupActionType.DocSearch
                            , ClientContext.GetInstance.Arguments
                            , cex
                            , GetType().ToString()
                            , string.Format("failed to send command to delete order {0}" , versionOrderId.Value)
                            , NLog.LogLevel.Error
                            );
                        // The same failure also goes to the general log, which is in addition to
                        // the error-level transaction record above.
                        LogHelper.LogError(cex);
                    } finally {
                        if (commandClient != null) {
                            commandClient.Abort();
                        }
                    }

                } else {
                    System.Guid? messageId;
                    // Only tried for names that are not order files, for example "Type_" followed
                    // by a GUID. Failures on this path are written to the general log only.
                    if (fileHelper.TryUpdateMessageId(f, out messageId)) {
                        // delete menu update file. it could be in the handling.
                        CommandServiceClient commandClient = null;
                        try {
                            if (messageId.HasValue) {
                                commandClient = new CommandServiceClient();
                                commandClient.DeleteUpdateMessage(messageId.Value);
                                commandClient.Close();
                            }
                        } catch (CommunicationException cex) {
                            LogHelper.LogError(cex);
                        } finally {
                            if (commandClient != null) {
                                commandClient.Abort();
                            }
                        }
                    }
                }

                // Runs after either branch whatever the command's outcome. SafeDelete ignores a
                // missing or locked file.
                fileHelper.SafeDelete(f);
            }
        }

        private string[] GetFiles() {
            if (!System.IO.Directory.Exists(movedToFolder)) {
                throw new System.InvalidOperationException(string.Format("Specified moved to folder {0} does not exist." , movedToFolder));
            }

            // Only "*.xml" files at the top level of the folder are returned, not those in
            // subfolders.
            return System.IO.Directory.GetFiles(movedToFolder, "*.xml");
        }
    }
}

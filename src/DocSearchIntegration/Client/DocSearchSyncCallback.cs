/*
 * Receives service callbacks and passes them on. Search info goes to a single ISearchInfoHandler.
 * Each update message goes to every registered handler whose CanHandle accepts its type. Handler
 * exceptions are caught and logged, so one failure does not break the callback or stop the other
 * handlers.
 */
using DocSearchIntegration.Services;
using DocSearchIntegration.Services.Contracts;
using System;
using System.Collections.Generic;
using DocSearchIntegration.Client.Helper;
using DocSearchIntegration.Client.TransactionsLogging;

namespace DocSearchIntegration.Client {
	internal class DocSearchSyncCallback : ISearchIntegrationServiceCallback {
        #region Properties

        /// <summary>
        /// Gets the handler.
        /// </summary>
        /// <value>The handler.</value>
		public ISearchInfoHandler Handler {
			get;
			private set;
		}

        #endregion
        private readonly List<IUpdateMessageHandler> updateMessageHandlers = new List<IUpdateMessageHandler>();

		public DocSearchSyncCallback()
            : this(null, null) {

		}

        public DocSearchSyncCallback(ISearchInfoHandler handler, params IUpdateMessageHandler[] messageHandlers ) {
			Handler = handler ?? new SearchInfoHandler();
            // The parameterless constructor passes null here, which installs the default menu file
            // handler. An empty array instead leaves no handlers at all.
            if(null == messageHandlers){
				updateMessageHandlers.Add(new MenuFileUpdateMessageHandler());
		    } else {
				updateMessageHandlers.AddRange(messageHandlers);
			}
		}

		public void SaveSearchInfo(SearchInfo searchInfo) {
			try {
				Handler.HandleSearchInfo(searchInfo);
			} catch (System.Exception e) {
                var transactionLogger = new TransactionLoggingManager();
                // Besides the general log, the failure is written to the transaction log under the
                // Error group with the current arguments.
                transactionLogger.LogTransaction(searchInfo
                    , TransactionGroupActionType.Error
                    , ClientContext.GetInstance.Arguments
                    , e
                    , GetType().ToString()
                    , "Unhandled exception"
                    , NLog.LogLevel.Error);
                
				LogHelper.LogError(e);
			}
		}

		public void SaveUpdateMessage(UpdateMessage message) {

			foreach (var handler in updateMessageHandlers) {
				try {
					// Every handler that accepts the type receives the message, not only the
					// first, and each is guarded on its own.
					if (handler.CanHandle(message.MessageType)){
						handler.Handle(message);
						LogHelper.LogInfo(string.Format("handling {0} {1}" , message.MessageType , message.MessageId));
					}
				} catch (System.Exception ex) {
					LogHelper.LogError(ex);
				}
			}
		}
	}
}

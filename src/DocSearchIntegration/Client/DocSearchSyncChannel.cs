/*
 * Keeps a duplex connection to the search integration service open for the firm id in
 * ClientContext arguments, on top of the network tracking in NetworkChannel. Open calls Connect.
 * Connect builds a client around the callback object and asks the server to accept the firm. An
 * accepted connection gets Faulted and Closed handlers. A refused or failed connection sets
 * ClientContext.StopSignal. A fault aborts the client and reconnects if the network is up.
 * Heartbeat pings only an Opened client. Close disconnects or aborts the client and drops it.
 */
using System;
using System.ServiceModel;
using DocSearchIntegration.Client.Helper;
using DocSearchIntegration.Client.TransactionsLogging;
using NLog;

namespace DocSearchIntegration.Client
{
    public class DocSearchSyncChannel : NetworkChannel
    {
        /// <summary>
        /// Passing null makes the other constructor fall back to a new DocSearchSyncCallback.
        /// </summary>
        public DocSearchSyncChannel()
            : this(null)
        {
        }

        public DocSearchSyncChannel(ISearchIntegrationServiceCallback callback)
        {
            // The same callback object is wrapped in a fresh InstanceContext on every Connect, so
            // server calls after a reconnect reach the same handler.
            this.callback = callback ?? new DocSearchSyncCallback();
        }

        /// <summary>
        /// Replaces the client field on every call. Results go out through logs and the stop
        /// signal, not a return value, and no exception leaves this method.
        /// </summary>
        private void Connect()
        {
            TransactionLoggingManager loggingManager = new TransactionLoggingManager();
            try
            {
                client = new SearchIntegrationServiceClient(new InstanceContext(callback));



                // A false reply means the server refused the firm id. Handlers are attached only
                // after acceptance, so a refused client is never reconnected by
                // InnerChannelFaulted.
                if (client.Connect(ClientContext.GetInstance.Arguments.FirmId))
                {
                    client.InnerChannel.Faulted += InnerChannelFaulted;
                    client.InnerChannel.Closed += InnerChannelClosed;
                    
                    LogHelper.LogInfo(String.Format("DSI connected with firm id {0} ", ClientContext.GetInstance.Arguments.FirmId));
                    loggingManager.LogConnectionTransaction(
                       ClientContext.GetInstance.Arguments.FirmId,
                       TransactionGroupActionType.Connection,
                       ClientContext.GetInstance.Arguments,
                       null,
                       GetType().ToString(),
                       "Client connected",
                       LogLevel.Info);
                    

                }
                else
                {

                    loggingManager.LogConnectionTransaction(
                       ClientContext.GetInstance.Arguments.FirmId,
                       TransactionGroupActionType.Connection,
                       ClientContext.GetInstance.Arguments,
                       null,
                       GetType().ToString(),
                       "Server did not allow connection",
                       LogLevel.Info);
                    
                    // A refusal is not retried; it raises the shared stop signal instead.
                    ClientContext.StopSignal.Set();
                }
                
            }
            catch (Exception ex)
            {
                loggingManager.LogConnectionTransaction(
                                       ClientContext.GetInstance.Arguments.FirmId,
                                       TransactionGroupActionType.Connection,
                                       ClientContext.GetInstance.Arguments,
                                       ex,
                                       GetType().ToString(),
                                       "Unhandled exception trying to connect", 
                                       LogLevel.Info);
                LogHelper.LogError(ex);
                // An exception while connecting ends the same way as a refusal.
                ClientContext.StopSignal.Set();
            }
        }

        /// <summary>
        /// Closed also fires after a deliberate Close, so this handler only logs. Reconnection
        /// happens only on Faulted.
        /// </summary>
        private static void InnerChannelClosed(object sender, EventArgs e)
        {
            LogHelper.LogInfo("DSI channel closed.");
        }

        /// <summary>
        /// Abort releases the faulted channel before Connect overwrites the field. With no network
        /// nothing reconnects here; NetworkChannel calls Open once availability returns.
        /// </summary>
        private void InnerChannelFaulted(object sender, EventArgs e)
        {
            LogHelper.LogInfo("DSI channel faulted.");
            if (client != null)
            {
                client.Abort();
            }
            if (IsNetworkAvailable)
            {
                Connect();
            }
            else
            {
                LogHelper.LogInfo("DSI::no network"); 
            }
        }

        /// <summary>
        /// Does nothing when no client exists or the client is not Opened, for example after a
        /// refusal. A failed ping raises the stop signal.
        /// </summary>
        public override void Heartbeat()
        {
            if (client != null && client.State == CommunicationState.Opened)
            {
                try
                {
                    client.HeartbeatWithConnectivityCheck();
                    LogHelper.LogInfo("DSI heartbeat"); 
                }
                catch (Exception ex)
                {
                    LogHelper.LogError(ex);
                    ClientContext.StopSignal.Set();
                }
            }
        }

        /// <summary>
        /// Connect catches its own exceptions, so connection failures surface through StopSignal
        /// rather than this catch.
        /// </summary>
        public override bool Open()
        {
            try
            {
                Connect();
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// A null client makes repeated Close calls no-ops.
        /// </summary>
        public override void Close()
        {
            LogHelper.LogInfo("DocSearchSyncChannel.Close");
            if (client == null)
            {
                return;
            }

            try
            {
                // Disconnect is sent only on an Opened channel. Otherwise the client is aborted,
                // which releases a faulted or never opened channel.
                if (client.State == CommunicationState.Opened)
                {
                    client.Disconnect(ClientContext.GetInstance.Arguments.FirmId);
                    // Under Mono a duplex client never finishes closing, and Close() without a
                    // timeout waits a minute, so the binding's closeTimeout bounds it.
                    ((ICommunicationObject)client).Close(client.Endpoint.Binding.CloseTimeout);
                }
                else
                {
                    client.Abort();
                }

                // Clearing the field makes Heartbeat and a later Close skip it until Open builds a
                // new client.
                client = null;
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex);
                // If Disconnect or the bounded Close throws, for example on timeout, the client is
                // aborted and dropped anyway.
                if (client != null)
                {
                    client.Abort();
                    client = null;
                }
            }
        }

        private readonly ISearchIntegrationServiceCallback callback;
        /// <summary>
        /// Null before Open and after Close; replaced by each Connect.
        /// </summary>
        private SearchIntegrationServiceClient client;
    }
}

/*
 * Base for channels that follow network availability. The constructor reads the current state and
 * subscribes to the static NetworkChange event. Each change raises NetworkResumed or
 * NetworkDropped and then calls the subclass's Open or Close. Dispose removes that subscription.
 */
using System;
using System.Configuration;
using System.Net.NetworkInformation;
using DocSearchIntegration.Client.Helper;

namespace DocSearchIntegration.Client
{
    public abstract class NetworkChannel : IDisposable
    {
        public event EventHandler NetworkDropped;
        public event EventHandler NetworkResumed;

        public bool IsNetworkAvailable { get; private set; }

        protected NetworkChannel()
            : this(null)
        {
        }

        /// <summary>
        /// The URL is only checked, not stored. A missing serverUrl setting makes constructing any
        /// subclass throw ConfigurationErrorsException.
        /// </summary>
        protected NetworkChannel(string serverUrl)
        {
            if (string.IsNullOrEmpty(serverUrl))
            {
                serverUrl = ConfigurationManager.AppSettings["serverUrl"];
                if (string.IsNullOrEmpty(serverUrl))
                {
                    throw new ConfigurationErrorsException("missing serverUrl in configuration file.");
                }
            }

            // Read once here; after that only OnNetworkAvailabilityChanged updates it.
            IsNetworkAvailable = NetworkInterface.GetIsNetworkAvailable();
            NetworkChange.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;
        }

        /// <summary>
        /// Subscribers are notified before Open or Close runs, so they see the change before the
        /// reconnect or teardown.
        /// </summary>
        private void OnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            IsNetworkAvailable = e.IsAvailable;

            if (IsNetworkAvailable)
            {
                if (NetworkResumed != null)
                {
                    NetworkResumed(this, EventArgs.Empty);
                }

                // The bool from Open is not checked here.
                Open();
            }
            else
            {
                if (NetworkDropped != null)
                {
                    NetworkDropped(this, EventArgs.Empty);
                }

                Close();
            }
        }

        public abstract bool Open();

        public abstract void Close();

        public abstract void Heartbeat();

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes the unsubscription happen once, whether Dispose or the finalizer
        /// runs first.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Note disposing has been done.
            if (!disposed)
            {
                // Remove event handlers attached to NetworkChange.
                NetworkChange.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;
                disposed = true;
            }
        }

        ~NetworkChannel()
        {
            Dispose(false);
        }

        private bool disposed;

    }
}

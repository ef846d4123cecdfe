/*
 * Runs a client session around a sync channel. Start opens the channel, then starts three timers:
 * finalization every five seconds, a heartbeat every five minutes, and a stop timer set to the
 * time to live. Stopping, whether by timer or by Stop, runs a last finalization pass, closes the
 * channel and always sets the shared stop signal that releases the entry point. Two static locks
 * keep finalization passes from overlapping; an overlapping pass is skipped, not queued.
 */
using DocSearchIntegration.Client.Helper;
using DocSearchIntegration.Services;
using System;
using System.Configuration;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;

namespace DocSearchIntegration.Client {
    public class DocSearchSyncController {
        #region Constants

        private const int OneMinute = 60000;

        private const int FiveSeconds = 5000;

        #endregion

        #region Properties

        public string MoveToDirectory { get; private set; }

        #endregion

        #region Fields

        private static readonly object finalizerLocker = new object();

        private Timer finalizerTimer;

        private Timer heartbeatTimer;

        private Timer stopTimer;

        private readonly IDocSearchFinalizer finalizer;

        private static readonly object postProcessLock = new object();

        private readonly NetworkChannel syncChannel;

        #endregion



        #region Methods

        public DocSearchSyncController() : this(null , null) {}

        public DocSearchSyncController(string moveToDirectory , IDocSearchFinalizer finalizer) {
            // This value is used only for the log line. The finalizer gets the raw argument and
            // falls back to the same app setting on its own when it is null.
            MoveToDirectory = moveToDirectory ?? ConfigurationManager.AppSettings["movedFolder"];
            LogHelper.LogInfo(string.Format("processed folder: {0}" , MoveToDirectory));

            this.finalizer = finalizer ?? new DocSearchFinalizer(moveToDirectory);

            // The channel is created here but opened only in Start.
            syncChannel = new DocSearchSyncChannel();
        }


        public void Start() {

            syncChannel.Open();
            // do finalization
            finalizerTimer = new Timer();
            finalizerTimer.Elapsed += PostProcess;
            finalizerTimer.Interval = FiveSeconds;
            finalizerTimer.AutoReset = true;
            finalizerTimer.Start();

            // do heartbeat

            heartbeatTimer = new Timer();
            heartbeatTimer.Elapsed += DoHeartbeat;
            heartbeatTimer.Interval = 5*OneMinute;
            heartbeatTimer.AutoReset = true;
            heartbeatTimer.Start();

            // do stop

            stopTimer = new Timer();
            stopTimer.Elapsed += TimeToStop;
            // Reads Arguments from the shared context, so it must already be set. For example, "-t
            // 300" gives 300000 ms.
            stopTimer.Interval = ClientContext.GetInstance.Arguments.TimeToLiveInSeconds*1000;
            stopTimer.Start();

        }

        public void Stop() {
            // Shares its path with the timer, so a stop triggered by the supervisor check also
            // finalizes and releases Main.
            TimeToStop(null, null);
        }

        // this will be called by timeout;
        private void TimeToStop(object sender , ElapsedEventArgs e) {
            try {
                PostProcess(sender, e);
                syncChannel.Close();
            } catch (Exception ex) {
                LogHelper.LogError(ex);
            } finally {
                // Set in finally so that Main's wait ends even when finalization or closing
                // throws.
                ClientContext.StopSignal.Set();
            }
        }

        private void DoHeartbeat(object sender , ElapsedEventArgs e) {
            syncChannel.Heartbeat();
        }

        private void PostProcess(object sender , ElapsedEventArgs e) {
            // Both locks are static and taken with TryEnter. A pass that finds either one held
            // returns at once, even the final pass run by TimeToStop.
            if (Monitor.TryEnter(postProcessLock)) {
                try {
                    if (Monitor.TryEnter(finalizerLocker)) {
                        try {
                            finalizer.FinalizeDocSearch();
                        } finally {
                            Monitor.Exit(finalizerLocker);
                        }
                    }   
                } catch (Exception ex) {
                    LogHelper.LogError(ex);
                } finally {
                    Monitor.Exit(postProcessLock);
                }
            }
        }

        #endregion
    }
}

namespace DocSearchIntegration.Client.Helper {
    /// <summary>
    /// Indexes that user32's GetSystemMetrics takes.
    /// </summary>
    public enum SystemMetricIndex {
        SM_NETWORK = 63,
        SM_SLOWMACHINE = 73,
        SM_REMOTESESSION = 0x1000
    }
}

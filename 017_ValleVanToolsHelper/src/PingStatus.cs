namespace ValleVan.ToolsHelper
{
    /// <summary>
    /// State of a ping tester endpoint; Unknown until its first ping comes back.
    /// </summary>
    enum PingStatus
    {
        Unknown,
        Online,
        Offline
    }
}

namespace Core.Platform
{
    /// <summary>
    /// What an entry is found by when a host is selected.
    /// </summary>
    public enum HostValue
    {
        Host = 0
    }
}

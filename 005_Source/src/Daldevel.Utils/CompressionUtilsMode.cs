namespace Daldevel.Utils
{
    /// <summary>
    /// How hard <see cref="CompressionUtils"/> compresses: Lite favours speed.
    /// </summary>
    public enum CompressionUtilsMode
    {
        Lite
    }
}

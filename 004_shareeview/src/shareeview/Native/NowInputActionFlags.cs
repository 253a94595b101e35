namespace Daldevel.Wayk.Native
{
    /// <summary>
    /// Flags of an input action event.
    /// </summary>
    public enum NowInputActionFlags
    {
    }
}

namespace Core
{
    /// <summary>
    /// The window that shows the profiling measures; the platform hands one in when it has one.
    /// </summary>
    public interface IProfilingViewer
    {
    }
}

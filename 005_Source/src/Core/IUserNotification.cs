using Core.Graphics;

namespace Core
{
    /// <summary>
    /// A notice shown to the user outside of a dialog (a status tool tip).
    /// </summary>
    public interface IUserNotification
    {
        string Title { get; }

        string Message { get; }

        IImage Image { get; }
    }
}

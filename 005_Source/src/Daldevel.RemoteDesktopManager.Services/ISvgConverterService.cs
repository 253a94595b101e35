using Daldevel.Drawing;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Draws an SVG text into an image of the given size, named <c>name</c>.
    /// </summary>
    public interface ISvgConverterService
    {
        Image Convert(string svgText, string name, int size);
    }
}

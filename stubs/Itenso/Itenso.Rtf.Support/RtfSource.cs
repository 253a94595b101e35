// Stand-in for the Itenso RTF parser library (not on NuGet): reads RTF into groups, tags and text.
namespace Itenso.Rtf.Support
{
    /// <summary>
    /// The RTF text to parse.
    /// </summary>
    public class RtfSource
    {
        public RtfSource(string rtf)
        {
            this.Text = rtf ?? string.Empty;
        }

        public string Text { get; }
    }
}

namespace Daldevel.Drawing
{
    /// <summary>
    /// An opaque RGB color, as the platforms draw it.
    /// </summary>
    public struct Color
    {
        public Color(byte r, byte g, byte b)
        {
            R = r;
            G = g;
            B = b;
        }

        public byte R { get; }

        public byte G { get; }

        public byte B { get; }

        public static Color FromRgb(byte r, byte g, byte b)
        {
            return new Color(r, g, b);
        }
    }
}

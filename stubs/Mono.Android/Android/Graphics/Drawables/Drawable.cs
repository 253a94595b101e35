// Stand-in for Mono.Android's Android.Graphics.Drawables.Drawable: something drawn into its bounds on a canvas.
namespace Android.Graphics.Drawables
{
	public abstract class Drawable
	{
		internal int Bottom { get; private set; }

		internal int Left { get; private set; }

		internal int Right { get; private set; }

		internal int Top { get; private set; }

		public abstract void Draw(Canvas canvas);

		public void SetBounds(int left, int top, int right, int bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}
	}
}

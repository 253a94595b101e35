using Com.Caverock.Androidsvg;
using Xunit;

namespace Daldevel.Tests.Androidsvg
{
	public class PreserveAspectRatioTests
	{
		[Fact]
		public void ConstantsResolveToOneBoundPeerEach()
		{
			Assert.Same(PreserveAspectRatio.Letterbox, PreserveAspectRatio.Letterbox);
			Assert.NotSame(PreserveAspectRatio.Letterbox, PreserveAspectRatio.Stretch);
			Assert.IsType<PreserveAspectRatio.Alignment>(PreserveAspectRatio.Alignment.XMidYMid);
			Assert.NotEqual(System.IntPtr.Zero, new BuildConfig().Handle);
		}

		[Fact]
		public void OfParsesTheAttributeAndTheConstantsCarryTheirAlignmentAndScale()
		{
			var ratio = PreserveAspectRatio.Of(" xMinYMax  slice");
			Assert.Same(PreserveAspectRatio.Alignment.XMinYMax, ratio.GetAlignment());
			Assert.Same(PreserveAspectRatio.Scale.Slice, ratio.GetScale());
			Assert.Null(PreserveAspectRatio.Of("none").GetScale());
			Assert.Same(PreserveAspectRatio.Alignment.XMidYMid, PreserveAspectRatio.Letterbox.GetAlignment());
			Assert.Same(PreserveAspectRatio.Scale.Meet, PreserveAspectRatio.Letterbox.GetScale());
			Assert.Same(PreserveAspectRatio.Alignment.XMaxYMax, PreserveAspectRatio.End.GetAlignment());
			Assert.Null(PreserveAspectRatio.Unscaled.GetAlignment());
			Assert.Equal(10, PreserveAspectRatio.Alignment.Values().Length);
			Assert.Same(PreserveAspectRatio.Alignment.XMaxYMid, PreserveAspectRatio.Alignment.ValueOf("xMaxYMid"));
			Assert.Equal(new[] { PreserveAspectRatio.Scale.Meet, PreserveAspectRatio.Scale.Slice }, PreserveAspectRatio.Scale.Values());
			Assert.Same(PreserveAspectRatio.Scale.Slice, PreserveAspectRatio.Scale.ValueOf("slice"));
			Assert.Throws<SVGParseException>(() => PreserveAspectRatio.Of("xMidYMid stretch"));
		}
	}
}

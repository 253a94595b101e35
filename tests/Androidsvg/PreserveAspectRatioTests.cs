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
	}
}

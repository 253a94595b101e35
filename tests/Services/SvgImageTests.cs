using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Host;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Xunit;

namespace Daldevel.Tests.Services
{
	public class SvgImageTests
	{
		[Fact]
		public void TheStartedConverterDrawsAnSvgAndTheDefaultIcons()
		{
			Program.Start(null);
			const string svg = "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"16\" height=\"16\"><rect width=\"16\" height=\"16\" fill=\"#FF0000\"/></svg>";

			var image = ImageResources.SvgConverterService.Convert(svg, "RedSquare", 32);

			Assert.Equal(32, image.Width);
			Assert.Equal(unchecked((int)0xFFFF0000), image.Bitmap.GetPixel(16, 16));
			Assert.Same(image, Image.ImageNamed("RedSquare"));
			Assert.Equal(32, ImageResources.ContactDefaultLarge.Width);
			Application.Shutdown();
		}
	}
}

using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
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
			Assert.NotNull(ImageManager.GetDefaultLargeImage(ConnectionType.RDP, null));
			Assert.NotNull(ImageManager.GetDefaultSmallImage(ConnectionType.SSHShell, null));
			var entry = new Connection { ConnectionType = ConnectionType.RDP };
			ImageManager.LoadConnectionImages(new[] { entry });
			Assert.NotNull(ImageManager.GetSmallImage(ImageManager.GetImageIndex(entry)));
			Assert.NotNull(ImageManager.GetSmallImage(entry));
			Application.Shutdown();
		}
	}
}

/*
 * Extension methods that adapt platform and library types for the app. They load a URL into an
 * Android WebView, copy a System.Data table into the portable DataTable, map proxy tunnel kinds to
 * protocol proxy types, unwrap an Android bitmap from an image, and build SecretString values from
 * secure or plain strings.
 */
using Android.Webkit;
using Core;
using Core.Graphics;
using Daldevel.Drawing;
using Daldevel.Graphics;
using Daldevel.Protocols;
using Daldevel.Utils;
using System;
using System.Security;

namespace Daldevel.RemoteDesktopManager.Services
{
    public static class Extensions
    {
        public static void Navigate(this WebView browser, string address)
        {
            browser.LoadUrl(address);
        }

        /// <summary>
        /// The schema is copied first, each column by name and type, then each row through its
        /// ItemArray, so row values line up with the columns in the same order. A null table gives
        /// null.
        /// </summary>
        public static DataTable ToPortableDataTable(this System.Data.DataTable dataTable)
        {
            if (dataTable == null)
            {
                return null;
            }
            DataTable portableDataTable = new DataTable();

            foreach (System.Data.DataColumn c in dataTable.Columns)
            {
                portableDataTable.Columns.Add(c.ColumnName, c.DataType);
            }

            foreach (System.Data.DataRow r in dataTable.Rows)
            {
                portableDataTable.Rows.Add(r.ItemArray);
            }

            return portableDataTable;
        }

        public static Daldevel.Protocols.ProxyType ToProtocolsProxyType(this ProxyTunnelType proxyType)
        {
            switch (proxyType)
            {
                case ProxyTunnelType.Http: return Daldevel.Protocols.ProxyType.Http;
                case ProxyTunnelType.Socks5: return Daldevel.Protocols.ProxyType.Socks5;
                case ProxyTunnelType.Socks4: return Daldevel.Protocols.ProxyType.Socks4;
                // Any other tunnel kind maps to None.
                default: return Daldevel.Protocols.ProxyType.None;
            }
        }

        /// <summary>
        /// Returns the wrapped Android bitmap only when the image implements INativeImage; any
        /// other image, and null, gives null.
        /// </summary>
        public static Android.Graphics.Bitmap ToNativeImage(this IImage image)
        {
            INativeImage nativeImage = image as INativeImage;
            if (nativeImage != null)
            {
                return nativeImage.NativeImage;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// First turns the secure string into a string value with StringUtils.FromSecureString,
        /// then converts that value to a SecretString.
        /// </summary>
        public static SecretString ToSecretString(this SecureString secureString)
        {
            return StringUtils.FromSecureString(secureString).ToSecretString();
        }

        public static SecretString ToSecretString(this String plainString)
        {
            return Daldevel.Protocols.SecretStringUtils.FromString(plainString);
        }
    }

}

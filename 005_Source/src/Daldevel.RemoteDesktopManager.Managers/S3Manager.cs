using System.Text.RegularExpressions;
using Amazon;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Amazon S3 helpers of the S3 data source.
    /// </summary>
    public static class S3Manager
    {
        /// <summary>
        /// The AWS region of the option: USEast1 is the region us-east-1.
        /// </summary>
        public static RegionEndpoint AmazonRegionEndpointToRegionEndpoint(AmazonRegionEndpoint amazonRegionEndpoint)
        {
            var words = Regex.Matches(amazonRegionEndpoint.ToString(), "[A-Z]+(?![a-z])|[A-Z][a-z]+|[0-9]+");
            var systemName = string.Empty;
            foreach (Match word in words)
            {
                systemName += (systemName.Length == 0 ? string.Empty : "-") + word.Value.ToLowerInvariant();
            }

            return RegionEndpoint.GetBySystemName(systemName);
        }
    }
}

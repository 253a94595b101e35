using System;
using System.Collections.Generic;

namespace Resources
{
    /// <summary>
    /// String constants of the obfuscated Amazon S3 data source: <c>IntPtrToString(new IntPtr(id))</c> gives the string of an id.
    /// Each id stands for one value, and no two ids hold the same value.
    /// </summary>
    public static class Convertor
    {
        public enum SystemType
        {
            Xamarin
        }

        private static readonly Dictionary<long, string> Strings = new Dictionary<long, string>
        {
            { 82960, "Loading the key {0} from the bucket {1}" },
            { 83020, "https://s3.cloudian.com" },                   // Cloudian HyperStore service URL
            { 83027, "https://s3.wasabisys.com" },                  // Wasabi hot cloud storage service URL
            { 83066, "ListBuckets" },                               // operations, for the error log
            { 83148, "GetObject" },
            { 83162, "PutObject" },
            { 83095, "The Amazon S3 error is missing." },
            { 83133, "InvalidAccessKeyId" },                        // Amazon S3 error codes
            { 83786, "SignatureDoesNotMatch" },
            { 83802, "AccessDenied" },
            { 83812, "NoSuchBucket" },
            { 83831, "InvalidBucketName" },
            { 83717, "NoSuchKey" },
            { 83739, "Amazon S3 error {0} during {1}: {2}" },
            { 83176, "Amazon S3" },                                 // default data source name
            { 83198, "S3ConnectionDataSource" },                    // key of the saved secrets
            { 88013, "The Internet is not available." },
            { 88016, "Connections.xml" }                            // default key name
        };

        public static string IntPtrToString(IntPtr id, SystemType systemType = SystemType.Xamarin)
        {
            string value;

            if (!Strings.TryGetValue(id.ToInt64(), out value))
            {
                throw new ArgumentOutOfRangeException(nameof(id), id, "Unknown string constant.");
            }

            return value;
        }
    }
}

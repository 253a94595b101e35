namespace Resources
{
    /// <summary>
    /// Ids of the Android resources of the application (the generated Resource class of the Android project).
    /// </summary>
    public partial class Resource
    {
        public partial class Array
        {
            // string-array of the sample image names
            public const int SampleImages = 0x7f030000;
        }
    }
}

/*
 * Builds tinted connection icons by recolouring embedded SVG templates, and returns the stock
 * connection-type icons for names keyed by the system prefix. The static constructor fills three
 * pieces of shared state: the colour list, the system-icon table and the colour-name suffix array.
 * Icon loaders first check the system table. Otherwise they split a colour suffix off the
 * requested name, find the template SVG cached in ImageResources, and load it from manifest
 * resources on a cache miss. The result is then converted at a DPI-scaled size.
 * GetCustomLargesImages builds, once, every sample template paired with every colour suffix.
 */
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils.Android;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace Services.Android.Managers
{
    public static class CustomImageManager
    {
        #region Custom Image Color

        /// <summary>
        /// Pairs a colour suffix name with its hex string, which has no leading '#', and with the
        /// matching Color value.
        /// </summary>
        public class CustomImageColorDefinition
        {
            private Color _color;
            private string _colorHex;
            private string _name;

            public CustomImageColorDefinition(string name, string colorHex, Color color)
            {
                Name = name;
                ColorHex = colorHex;
                Color = color;
            }

            public Color Color
            {
                get { return _color; }
                set { _color = value; }
            }

            public string ColorHex
            {
                get { return _colorHex; }
                set { _colorHex = value; }
            }

            public string Name
            {
                get { return _name; }
                set { _name = value; }
            }
        }

        /// <summary>
        /// Searched in order, and the first entry whose Name occurs in an image name decides that
        /// image's colour.
        /// </summary>
        private static readonly List<CustomImageColorDefinition> _colorDefinitions;

        #endregion

        public const string ResourceAssemblyPath = "Resources.Svg.";
        public const string DotSvg = ".svg";
        public const string LargeImageSuffix = "Large";
        public const string SmallImageSuffix = "Small";
        public const string SystemPrefix = "SYS_";

        /// <summary>
        /// Logical pixel sizes, which DpiManager.ScaleSize converts before rendering.
        /// </summary>
        private const int LargeImageSize = 32;
        private const int SmallImageSize = 16;

        private static readonly Hashtable _sysImageTable;
        /// <summary>
        /// Built lazily on the first call to GetCustomLargesImages, then reused.
        /// </summary>
        private static List<CustomImageSet> _sysImageColors;

        /// <summary>
        /// Lists the same suffixes as _colorDefinitions, in the same order, and is used to build
        /// and to strip image-name suffixes.
        /// </summary>
        private static readonly string[] _colorNames;

        public static string DefaultSamplePrefix => SystemPrefix;

        static CustomImageManager()
        {
            _colorDefinitions = new List<CustomImageColorDefinition>();
            _colorDefinitions.Add(new CustomImageColorDefinition(DefaultColorName, "7F7F7F", Color.FromArgb(0x7F, 0x7F, 0x7F)));
            _colorDefinitions.Add(new CustomImageColorDefinition("SYS_LtBlue", "B388FF", Color.FromArgb(0xB3, 0x88, 0xFF)));
            _colorDefinitions.Add(new CustomImageColorDefinition("SYS_Blue", "304FFE", Color.FromArgb(0x30, 0x4F, 0xFE)));
            _colorDefinitions.Add(new CustomImageColorDefinition("SYS_Teal", "69F0AE", Color.FromArgb(0x69, 0xF0, 0xAE)));
            _colorDefinitions.Add(new CustomImageColorDefinition("SYS_Green", "00E676", Color.FromArgb(0x00, 0xE6, 0x76)));
            _colorDefinitions.Add(new CustomImageColorDefinition("SYS_LtGreen", "CCFF90", Color.FromArgb(0xCC, 0xFF, 0x90)));
            _colorDefinitions.Add(new CustomImageColorDefinition("SYS_Yellow", "FFFF00", Color.FromArgb(0xFF, 0xFF, 0x00)));
            _colorDefinitions.Add(new CustomImageColorDefinition("SYS_Orange", "FFAB40", Color.FromArgb(0xFF, 0xAB, 0x40)));
            _colorDefinitions.Add(new CustomImageColorDefinition("SYS_Red", "FF0000", Color.FromArgb(0xFF, 0x00, 0x00)));

            // Keys are SystemPrefix plus a TypeID, and AddDescriptor ignores repeated keys, so a
            // data-entry descriptor takes precedence over a connection descriptor with the same
            // TypeID.
            _sysImageTable = new Hashtable();

            //Registers the default images of all connection types
            foreach (var descriptor in DataEntryConnectionTypeManager.Descriptors)
            {
                AddDescriptor(SystemPrefix + descriptor.TypeID, descriptor);
            }

            foreach (var descriptor in ConnectionTypeManager.Descriptors)
            {
                AddDescriptor(SystemPrefix + descriptor.TypeID, descriptor);
            }

            _colorNames = new[] { DefaultColorName, "SYS_LtBlue", "SYS_Blue", "SYS_Teal", "SYS_Green", "SYS_LtGreen", "SYS_Yellow", "SYS_Orange", "SYS_Red" };
        }

        /// <summary>
        /// Get all large images
        /// </summary>
        /// <returns></returns>
        public static CustomImageSet[] GetCustomLargesImages()
        {
            // The list is built on the first call only, so later calls return a new array copied
            // from the same sets.
            if (_sysImageColors == null)
            {
                _sysImageColors = GetSysImageColorList();
            }

            return _sysImageColors.ToArray();
        }

        static private List<CustomImageSet> GetSysImageColorList()
        {
            var colors = new List<CustomImageSet>();
            var generateImageNames = new List<string>();
            // The sample template names come from the Android string-array resource of the current
            // activity.
            generateImageNames.AddRange(ApplicationUtils.CurrentActivity.Resources.GetStringArray(global::Resources.Resource.Array.SampleImages));

            foreach (var image in generateImageNames)
            {
                foreach (var colorName in _colorNames)
                {
                    // Yields one set per template and suffix, so with nine suffixes a template
                    // such as "Server" gives "Server_Default" through "ServerSYS_Red".
                    var imageName = image + colorName;
                    var imageSet = new CustomImageSet
                    {
                        ImageName = imageName,
                        ImageMD5 = EncryptionManager.CalculateMD5(imageName),
                        SvgImagePath = ResourceAssemblyPath + image + DotSvg
                    };
                    imageSet.LargeImage = LoadCustomLargeImage(imageName);
                    imageSet.SmallImage = LoadCustomSmallImage(imageName);

                    colors.Add(imageSet);
                }

                // The large-image load above usually caches the template already through
                // LoadCustomImage. This check only loads it when that did not happen.
                if (!ImageResources.CustomImageContains(image))
                {
                    LoadCustomSvg(image);
                }
            }

            return colors;
        }

        /// <summary>
        /// Get custom image by name
        /// </summary>
        /// <param name="imageName">Image name</param>
        /// <returns>IImage</returns>
        static public IImage LoadCustomLargeImage(String imageName)
        {
            // Names starting with SYS_ that match a registered descriptor return the descriptor's
            // stock image and are not recoloured. Names that start with the prefix but have no
            // descriptor fall through to the SVG path.
            if (imageName.StartsWith(SystemPrefix))
            {
                var descriptor = _sysImageTable[imageName] as IConnectionTypeDescriptor;
                if (descriptor != null)
                    return descriptor.DefaultLargeImage;
            }

            var img = GetCustomImage(imageName, LargeImageSize);

            // A null result means the template is not cached yet, so LoadCustomImage loads it and
            // renders again.
            return img ?? LoadCustomImage(imageName, LargeImageSize);
        }

        static public IImage LoadCustomSmallImage(String imageName)
        {
            if (imageName.StartsWith(SystemPrefix))
            {
                var descriptor = _sysImageTable[imageName] as IConnectionTypeDescriptor;
                if (descriptor != null)
                    return descriptor.DefaultSmallImage;
            }

            var img = GetCustomImage(imageName, SmallImageSize);

            return img ?? LoadCustomImage(imageName, SmallImageSize);
        }

        static private void LoadCustomSvg(string svgName)
        {
            var stream = GetResourceStream(ResourceAssemblyPath + svgName + DotSvg);

            // A missing resource leaves the cache unchanged, and the caller's render then returns
            // null.
            if (stream == null)
                return;

            string svg;
            // Disposing the reader also disposes the resource stream.
            using (var reader = new StreamReader(stream))
            {
                svg = reader.ReadToEnd();
            }

            ImageResources.AddCustomSvg(svgName, svg);
        }

        private static void AddDescriptor(string key, IConnectionTypeDescriptor descriptor)
        {
            if (_sysImageTable.ContainsKey(key))
                return;
            _sysImageTable.Add(key, descriptor);
        }

        private static Stream GetResourceStream(string svg)
        {
            if (String.IsNullOrEmpty(svg))
                return null;

            // Searches the assembly that defines Resources.Resource first, then the entry
            // assembly, and returns null if neither has the resource.
            Assembly assembly = Assembly.GetAssembly(typeof(Resources.Resource));
            var stream = assembly.GetManifestResourceStream(svg);

            if (stream == null)
            {
                assembly = Assembly.GetEntryAssembly();

                if (assembly == null)
                    return null;

                stream = assembly.GetManifestResourceStream(svg);
            }

            return stream;
        }

        private static IImage LoadCustomImage(String imageName, int scaleSize)
        {
            var svgName = imageName;

            // Removes every colour suffix, unlike GetCustomImage, which removes only the first
            // match. This recovers the template name used as the cache key.
            foreach (var colorName in _colorNames)
            {
                svgName = svgName.Replace(colorName, string.Empty);
            }

            if (!ImageResources.CustomImageContains(svgName))
            {
                LoadCustomSvg(svgName);
            }

            return GetCustomImage(imageName, scaleSize);
        }

        public static string DefaultColorName
        {
            get { return "_Default"; }
        }

        public static string GetCustomImageColorHex(String imageName)
        {
            var imgName = imageName;

            // Returns the hex of the first definition whose name occurs in imageName, or an empty
            // string when none does.
            foreach ( var c in _colorDefinitions )
            {
                if ( !imgName.Contains( c.Name ) ) continue;

                return c.ColorHex;
            }

            //no color found
            return "";
        }

        private static IImage GetCustomImage(String imageName, int scaleSize)
        {
            var name = imageName;
            const string newColorString = @"7F7F7F";
            var newColor = newColorString;

            // Order matters here, because only the first matching suffix is removed and used. An
            // image name with no suffix keeps the grey default.
            foreach (var customColor in _colorDefinitions)
            {
                if (!name.Contains(customColor.Name))
                    continue;

                newColor = customColor.ColorHex;
                name = name.Replace(customColor.Name, string.Empty);
                break;
            }

            var customImage = ImageResources.GetCustomSvg(name);

            if (string.IsNullOrEmpty(customImage))
                return null;

            // Normalises every "#7F7F7F" to "7F7F7F", then turns each "7F7F7F" into "#" plus the
            // chosen hex. For "ServerSYS_Red", template "Server" gets "#FF0000" wherever the grey
            // was.
            customImage = customImage.Replace(@"#7F7F7F", newColorString).Replace(newColorString, $@"#{newColor}");

            // The full image name, with its suffix, is passed to the converter together with the
            // DPI-scaled pixel size.
            return ImageResources.SvgConverterService.Convert(customImage, imageName, DpiManager.ScaleSize(scaleSize));
        }
    }
}

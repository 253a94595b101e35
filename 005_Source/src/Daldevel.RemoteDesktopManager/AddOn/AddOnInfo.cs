/*
 * Holds one add-on's descriptive record (identity, author, links, version data, type, flags and
 * images) in a form that both UI binding and XmlSerializer can use. Every settable property except
 * InstalledVersion and Status stores its backing field and then raises PropertyChanged through
 * NotifyPropertyChanged. XmlSerializer writes only public read-write properties without
 * [XmlIgnore], and it skips those whose value equals their [DefaultValue]. Images travel as byte
 * arrays, and the IImage properties decode those bytes lazily through GetImage and cache the
 * result.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using Core.Graphics;
using System.IO;

namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// Information about an add on.
    /// </summary>
    public class AddOnInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Add on status.
        /// </summary>
        public enum AddOnStatus
        {
            /// <summary>
            /// The numbers are fixed explicitly so that casting from a stored integer keeps mapping
            /// to the same member if members are reordered; 0 is what a new instance's Status holds
            /// before anything assigns it.
            /// </summary>
            Unknown = 0,
            Available = 1,
            Installed = 2,
            Outdated = 3,
            Uninstalled = 4
        }

        /// <summary>
        /// Type of add on.
        /// </summary>
        public enum AddOnType
        {
            /// <summary>
            /// Zero is also the value of a freshly constructed instance's Type, since the
            /// constructor never assigns it.
            /// </summary>
            Unknown = 0,
            SessionAddOn = 1,
            VpnAddOn = 2,
            ImportAddOn = 3,
            SessionToolAddOn = 4,
            ApplicationToolAddOn = 5,
            DatasourceAddOn = 6,
            DataEntryAddOn = 7,
            CustomAddOn = 8,
            LanguageAddOn = 9    
        }

        /// <summary>
        /// Add on version status.
        /// </summary>
        public enum AddOnVersionStatus
        {
            /// <summary>
            /// Default is zero, so a new instance starts with VersionStatus Default until a caller
            /// sets New or Updated.
            /// </summary>
            Default = 0,
            New = 1,
            Updated = 2
        }

        /// <summary>
        /// Left as Guid.Empty by the constructor; callers must assign a real identifier.
        /// </summary>
        private Guid addOnID;
        private string author;
        private string applicationTag;
        private bool autoInstall;
        private string binairiesUrl;
        private string authorEmail;
        private string supportUrl;
        private string description;
        private string changeHistory;
        private string fileName;
        /// <summary>
        /// Decoded image, filled on the first read of ImageLarge and reused afterwards; it stays
        /// null while imageLargeBytes is null.
        /// </summary>
        private IImage imageLarge;
        /// <summary>
        /// Serialized raw image data that ImageLarge decodes; null means no large image.
        /// </summary>
        private byte[] imageLargeBytes;
        private string imageLargeUrl;
        /// <summary>
        /// Decoded counterpart of imageSmallBytes, cached on the first read of ImageSmall just like
        /// imageLarge.
        /// </summary>
        private IImage imageSmall;
        private byte[] imageSmallBytes;
        private string imageSmallUrl;
        private bool isEnterpriseOnly;
        private string languageID;
        private string lastVersion;
        /// <summary>
        /// Left at DateTime.MinValue until set, so LastVersionDateStr shows that date for a new
        /// instance.
        /// </summary>
        private DateTime lastVersionDate;
        private string lastVersionDescription;
        private string name;
        private Guid ownerID;
        private string sourcesUrl;
        private AddOnType type;
        private AddOnVersionStatus versionStatus;
        private string webSiteUrl;

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="RemoteDesktopManager.AddOn.AddOnInfo"/> class.
        /// </summary>
        public AddOnInfo()
        {
            // The string fields start empty rather than null. This makes the [DefaultValue("")]
            // properties equal their defaults, so a fresh object serializes without those
            // elements, and it lets TrackPageView call Trim on Name safely.
            this.binairiesUrl = string.Empty;
            this.author = string.Empty;
            // Starts true to match the [DefaultValue(true)] on AutoInstall, so only a false value
            // is written out.
            this.autoInstall = true;
            this.isEnterpriseOnly = false;
            this.applicationTag = string.Empty;
            this.authorEmail = string.Empty;
            this.supportUrl = string.Empty;
            this.description = string.Empty;
            this.fileName = string.Empty;
            this.lastVersion = string.Empty;
            this.lastVersionDescription = string.Empty;
            this.changeHistory = string.Empty;
            this.languageID = string.Empty;
            // Set through the auto-property because it has no backing field; it is never
            // serialized.
            this.InstalledVersion = string.Empty;
            this.name = string.Empty;
            this.sourcesUrl = string.Empty;
            this.webSiteUrl = string.Empty;
            this.imageLargeUrl = string.Empty;
            this.imageSmallUrl = string.Empty;
        }

        /// <summary>
        /// Raised by NotifyPropertyChanged with the name of the property that changed, after the
        /// new value is already stored.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Add on id.
        /// </summary>
        public Guid AddOnID
        {
            get { return this.addOnID; }
            set { this.addOnID = value; this.NotifyPropertyChanged("AddOnID"); }
        }

        /// <summary>
        /// Application tag.
        /// </summary>
        [DefaultValue("")]
        public string ApplicationTag
        {
            get { return this.applicationTag; }
            set { this.applicationTag = value; NotifyPropertyChanged("ApplicationTag"); }
        }

        /// <summary>
        /// Author of the add on.
        /// </summary>
        [DefaultValue("")]
        public string Author
        {
            get { return this.author; }
            set { this.author = value; this.NotifyPropertyChanged("Author"); }
        }

        /// <summary>
        /// Author email.
        /// </summary>
        [DefaultValue("")]
        public string AuthorEmail
        {
            get { return this.authorEmail; }
            set { this.authorEmail = value; this.NotifyPropertyChanged("AuthorEmail"); }
        }

        /// <summary>
        /// Indicates if the add on is automatically installed.
        /// </summary>
        [DefaultValue(true)]
        public bool AutoInstall
        {
            get { return this.autoInstall; }
            set { this.autoInstall = value; this.NotifyPropertyChanged("AutoInstall"); }
        }

        /// <summary>
        /// Binaries url.
        /// </summary>
        [DefaultValue("")]
        public string BinairiesUrl
        {
            get { return this.binairiesUrl; }
            set { this.binairiesUrl = value; this.NotifyPropertyChanged("BinairiesUrl"); }
        }

        /// <summary>
        /// Add on description.
        /// </summary>
        [DefaultValue("")]
        public string Description
        {
            get { return this.description; }
            set { this.description = value; this.NotifyPropertyChanged("Description"); }
        }

        /// <summary>
        /// History of change
        /// </summary>
        [DefaultValue("")]
        public string ChangeHistory
        {
            get { return this.changeHistory; }
            set { this.changeHistory = value; this.NotifyPropertyChanged("ChangeHistory"); }
        }

        /// <summary>
        /// File name of the zip.
        /// </summary>
        [DefaultValue("")]
        public string FileName
        {
            get { return this.fileName; }
            set { this.fileName = value; this.NotifyPropertyChanged("FileName"); }
        }

        /// <summary>
        /// Large add on image.
        /// </summary>
        [XmlIgnore]
        public IImage ImageLarge
        {
            get
            {
                // A null cache means either not yet decoded or no bytes yet. With null bytes
                // GetImage returns null again, so the decode is retried on each read until bytes
                // exist.
                if (this.imageLarge == null)
                {
                    this.imageLarge = AddOnInfo.GetImage(this.ImageLargeBytes);
                }

                return this.imageLarge;
            }
        }

        /// <summary>
        /// Large image bytes.
        /// </summary>
        public byte[] ImageLargeBytes
        {
            get { return this.imageLargeBytes; }
            // Raises the event for ImageLarge as well, so bound views re-read the image property,
            // which decodes from these bytes only while the cache is empty.
            set { this.imageLargeBytes = value; this.NotifyPropertyChanged("ImageLarge"); this.NotifyPropertyChanged("ImageLargeBytes"); }
        }

        [DefaultValue("")]
        public string ImageLargeUrl
        {
            get { return this.imageLargeUrl; }
            set { this.imageLargeUrl = value; this.NotifyPropertyChanged("ImageLargeUrl"); }
        }

        /// <summary>
        /// Small add on image.
        /// </summary>
        [XmlIgnore]
        public IImage ImageSmall
        {
            get
            {
                // Same lazy pattern as ImageLarge: decode once from ImageSmallBytes, then reuse
                // the cached object.
                if (this.imageSmall == null)
                {
                    this.imageSmall = AddOnInfo.GetImage(this.ImageSmallBytes);
                }

                return this.imageSmall;
            }
        }

        /// <summary>
        /// Small image bytes.
        /// </summary>
        public byte[] ImageSmallBytes
        {
            get { return this.imageSmallBytes; }
            // Notifies both the image and its byte property, mirroring ImageLargeBytes.
            set { this.imageSmallBytes = value; this.NotifyPropertyChanged("ImageSmall");  this.NotifyPropertyChanged("ImageSmallBytes"); }
        }

        [DefaultValue("")]
        public string ImageSmallUrl
        {
            get { return this.imageSmallUrl; }
            set { this.imageSmallUrl = value; this.NotifyPropertyChanged("ImageSmallUrl"); }
        }

        /// <summary>
        /// Installed version.
        /// </summary>
        [XmlIgnore]
        public string InstalledVersion { get; set; }

        [DefaultValue(false)]
        public bool IsEnterpriseOnly
        {
            get { return this.isEnterpriseOnly; }
            // The event carries the name "EnterpriseOnly", so listeners have to match that string
            // to see changes to this flag.
            set { this.isEnterpriseOnly = value; this.NotifyPropertyChanged("EnterpriseOnly"); }
        }
        

        /// <summary>
        /// Preferred language.
        /// </summary>
        [DefaultValue("EN")]
        public string LanguageID
        {
            // The getter returns whatever was stored; a new instance holds an empty string, which
            // differs from the "EN" default declared on the attribute.
            get { return this.languageID; }
            set { this.languageID = value; this.NotifyPropertyChanged("LanguageID"); }
        }

        /// <summary>
        /// Last add on version.
        /// </summary>
        [DefaultValue("")]
        public string LastVersion
        {
            get { return this.lastVersion; }
            set { this.lastVersion = value; this.NotifyPropertyChanged("LastVersion"); }
        }

        /// <summary>
        /// Last add on version date.
        /// </summary>
        public DateTime LastVersionDate
        {
            get { return this.lastVersionDate; }
            // Changing the date does not raise an event for LastVersionDateStr, which is derived
            // from it.
            set { this.lastVersionDate = value; this.NotifyPropertyChanged("LastVersionDate"); }
        }

        /// <summary>
        /// Last version date as string.
        /// </summary>
        [XmlIgnore]
        public string LastVersionDateStr { get { return this.lastVersionDate.ToShortDateString(); } }
        
        /// <summary>
        /// Last add on version description.
        /// </summary>
        [DefaultValue("")]
        public string LastVersionDescription
        {
            get { return this.lastVersionDescription; }
            set { this.lastVersionDescription = value; this.NotifyPropertyChanged("LastVersionDescription"); }
        }

        /// <summary>
        /// Add on name.
        /// </summary>
        [DefaultValue("")]
        public string Name
        {
            get { return this.name; }
            set { this.name = value; this.NotifyPropertyChanged("Name"); }
        }

        /// <summary>
        /// Excluded from XML, so the owner must be reassigned after deserialization; otherwise it
        /// stays Guid.Empty.
        /// </summary>
        [XmlIgnore]
        public Guid OwnerID
        {
            get { return this.ownerID; }
            set { this.ownerID = value; this.NotifyPropertyChanged("OwnerID"); }
        }

        /// <summary>
        /// Sources url.
        /// </summary>
        [DefaultValue("")]
        public string SourcesUrl
        {
            get { return this.sourcesUrl; }
            set { this.sourcesUrl = value; this.NotifyPropertyChanged("SourcesUrl"); }
        }

        /// <summary>
        /// Status of the add on.
        /// </summary>
        [XmlIgnore]
        public AddOnStatus Status { get; set; }

        /// <summary>
        /// Status of the add on as string.
        /// </summary>
        public string StatusDescription { get { return string.Empty; } }

        /// <summary>
        /// Support url.
        /// </summary>
        [DefaultValue("")]
        public string SupportUrl
        {
            get { return this.supportUrl; }
            set { this.supportUrl = value; this.NotifyPropertyChanged("SupportUrl"); }
        }

        /// <summary>
        /// Track page view.
        /// </summary>
        public string TrackPageView
        {
            // Builds a file-style name from Name. For example, "  My Add On " trims to "My Add On"
            // and becomes "My_Add_On.zip", while an empty Name gives ".zip". Only spaces are
            // replaced; tabs and other characters pass through unchanged. A null Name would make
            // Trim throw.
            get { return this.Name.Trim().Replace(" ", "_") + ".zip"; }
        }

        /// <summary>
        /// Type of add on.
        /// </summary>
        public AddOnType Type
        { 
            // The enum serializes by member name, so renaming a member breaks reading previously
            // stored XML.
            get { return this.type; }
            set { this.type = value; this.NotifyPropertyChanged("Type"); }
        }

        /// <summary>
        /// Add on type as string.
        /// </summary>
        public string TypeDescription { get { return string.Empty; } }

        /// <summary>
        /// Status of the add on version.
        /// </summary>
        public AddOnVersionStatus VersionStatus
        {
            // Raises PropertyChanged with "VersionStatus" after storing the new value.
            get { return this.versionStatus; }
            set { this.versionStatus = value; this.NotifyPropertyChanged("VersionStatus"); }
        }

        /// <summary>
        /// WebSite url.
        /// </summary>
        [DefaultValue("")]
        public string WebSiteUrl
        {
            get { return this.webSiteUrl; }
            set { this.webSiteUrl = value; this.NotifyPropertyChanged("WebSiteUrl"); }
        }

        /// <summary>
        /// Protected so derived classes can raise notifications for their own properties. With no
        /// subscribers the event is null and nothing is raised.
        /// </summary>
        protected void NotifyPropertyChanged(string property)
        {
            // The null check skips raising the event when no handler is attached.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        /// <summary>
        /// Shared by ImageLarge and ImageSmall to turn stored bytes into an IImage.
        /// </summary>
        private static IImage GetImage(byte[] bytes)
        {
            // Null means no image was provided, and the caller then keeps its cache empty.
            if (bytes != null)
            {
                // The MemoryStream wraps the given array directly, and the decoded image is built
                // by BitmapWrapperUtils from that stream.
                return BitmapWrapperUtils.FromStream(new MemoryStream(bytes));
            }

            // Returning null tells the image getters that there is nothing to cache yet.
            return null;
        } 
    }
}

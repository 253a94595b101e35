using System;
using System.IO;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Describes a kind of document entry and the files it holds.
    /// </summary>
    public abstract class DocumentTypeDescriptor : BaseConnectionTypeDescriptor
    {
        public abstract DocumentConnectionType ConnectionType { get; }

        public override object TypeValue
        {
            get { return ConnectionType; }
        }

        /// <summary>Extensions (with the dot) of the files of this kind of document.</summary>
        protected virtual string[] FileExtensions
        {
            get { return new string[0]; }
        }

        public virtual bool IsDocumentFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return false;

            string extension = Path.GetExtension(fileName);
            return FileExtensions.Any(e => string.Equals(e, extension, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Whether the document can be shown in the application.</summary>
        public virtual bool SupportEmbedded
        {
            get { return false; }
        }

        /// <summary>Whether the document can be opened in an outside application.</summary>
        public virtual bool SupportExternal
        {
            get { return true; }
        }
    }
}

/*
 * Registers a Visio document entry in the Document connection category, with display images,
 * file-extension keywords, and embedded and external support. Its editor cannot be created here,
 * because CreateEditor throws PlatformNotSupportedException.
 */
using System;

namespace RemoteDesktopManager.AddOn
{
    public class VisioAddOn : BaseSessionAddOn3
    {
        public const string ADDON_ID = "{AE5119B6-5752-44C0-8AB5-B1C13D3C9645}";

        public override string AddOnDescription
        {
            get
            {
                return "Microsoft Visio File (.vdx .vsd .vss .vst .vsx .vtx)"; 
            }
        }

        /// <summary>
        /// Built from the same text as ADDON_ID, so a new but equal Guid is returned on every read.
        /// </summary>
        public override System.Guid AddOnID
        {
            get { return new Guid("{AE5119B6-5752-44C0-8AB5-B1C13D3C9645}"); }
        }

        public override SessionAddOnConnectionCategory ConnectionCategory
        {
            get
            {
                return SessionAddOnConnectionCategory.Document;
            }
        }

        public override string[] Keywords
        {
            get
            {
                // Lists only .vdx and .vsd of the six extensions named in AddOnDescription, and
                // allocates a new array on each read so callers cannot alter a shared one.
                return new string[2] { ".vdx", ".vsd" };
            }
        }

        public override Core.Graphics.IImage LargeImage
        {
            get
            {
                return Daldevel.RemoteDesktopManager.Managers.ImageResources.DocumentVisioLarge;
            }
        }

        public override string Name
        {
            get { return "Visio document"; }
        }

        public override Core.Graphics.IImage SmallImage
        {
            get
            {
                return Daldevel.RemoteDesktopManager.Managers.ImageResources.DocumentVisioSmall;
            }
        }

        public override bool SupportEmbedded
        {
            get { return true; }
        }

        public override bool SupportExternal
        {
            get { return true; }
        }

        public override ISessionEditorUserControl CreateEditor()
        {
            throw new PlatformNotSupportedException();
        }
    }
}

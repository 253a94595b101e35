using System;
using Core.Graphics;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Describes the sessions of a session add-on: the add-on ID is the sub type and the add-on tells what it supports.
    /// </summary>
    public class AddOnConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public AddOnConnectionTypeDescriptor(ISessionAddOn sessionAddOn)
        {
            if (sessionAddOn == null)
                throw new ArgumentNullException(nameof(sessionAddOn));

            SessionAddOn = sessionAddOn;
        }

        public ISessionAddOn SessionAddOn { get; private set; }

        /// <summary>True for an add-on loaded from a file, false for an add-on built in the application.</summary>
        public bool IsAddOn { get; set; }

        public override ConnectionType ConnectionType
        {
            get { return ConnectionType.AddOn; }
        }

        public override string SubType
        {
            get { return SessionAddOn.AddOnID.ToString(); }
        }

        public override string Name
        {
            get { return SessionAddOn.Name; }
        }

        public override string[] ConnectionSubTypeValues
        {
            get { return new[] { SubType }; }
        }

        public override IImage LargeImage
        {
            get { return SessionAddOn.LargeImage; }
        }

        public override IImage SmallImage
        {
            get { return SessionAddOn.SmallImage; }
        }

        public override bool SupportEmbedded
        {
            get { return SessionAddOn.SupportEmbedded; }
        }

        public override bool SupportExternal
        {
            get { return SessionAddOn.SupportExternal; }
        }

        public override bool SupportCredentials
        {
            get { return SessionAddOn.SupportCredentials; }
        }

        public override bool SupportCredentialRepository
        {
            get { return SessionAddOn.SupportCredentialRepository; }
        }

        public override bool SupportPreConnect
        {
            get { return SessionAddOn.SupportPreConnect; }
        }

        public override bool IsOfType(object typeValue, string subType)
        {
            Guid id;
            return Equals(typeValue, ConnectionType.AddOn) && Guid.TryParse(subType, out id) && id == SessionAddOn.AddOnID;
        }
    }
}

/*
 * Describes a text-management session add-on that is identified by a fixed GUID and reports its
 * name, description, category and embedding support as constant properties. The static IsAddOn
 * check tells whether a stored connection belongs to this add-on, and CreateEditor throws instead
 * of returning an editor.
 */
using System;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class TextAddOn : BaseSessionAddOn3
    {
        public const string ADDON_ID = "{A848EF08-3433-439e-BEE3-D63FE6D69456}";

        public override string AddOnDescription => "Manage text on remote machine";

        public override Guid AddOnID => new Guid(ADDON_ID);

        public override SessionAddOnConnectionCategory ConnectionCategory => SessionAddOnConnectionCategory.Management;

        public override string Name => "Text";

        public override bool SupportEmbedded => true;

        public static bool IsAddOn(Connection connection)
        {
            if (connection == null)
            {
                return false;
            }

            if (connection.ConnectionType != ConnectionType.AddOn)
            {
                return false;
            }

            if (string.IsNullOrEmpty(connection.ConnectionSubType))
            {
                return false;
            }

            // Both sides are upper-cased, so the match ignores case. Guid.ToString() gives the
            // hyphenated form without braces, so a subtype of A848EF08-3433-439E-BEE3-D63FE6D69456
            // matches, but one stored with braces does not.
            var subType = connection.ConnectionSubType.ToUpper();
            if (subType != new Guid(ADDON_ID).ToString().ToUpper())
            {
                return false;
            }

            return true;
        }

        public override ISessionEditorUserControl CreateEditor()
        {
            throw new PlatformNotSupportedException();
        }
    }
}

using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A kind of two-factor authentication: which one it is and whether the information a user saved for it lets the
    /// user log in to a data source.
    /// </summary>
    public abstract class BaseTwoFactorDescriptor
    {
        public abstract TwoFactorAuthenticationType AuthenticationType { get; }

        public virtual string Name
        {
            get { return AuthenticationType.ToString(); }
        }

        /// <summary>
        /// Whether the two-factor information is set up for this kind of authentication.
        /// </summary>
        public virtual bool ValidateDataSourceMode(TwoFactorInfo twoFactorInfo, BaseConnectionDataSource dataSource)
        {
            return twoFactorInfo != null && twoFactorInfo.AuthenticationType == AuthenticationType && twoFactorInfo.IsConfigured;
        }
    }
}

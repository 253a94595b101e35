/*
 * Builds the information panel for a remote data source by writing a header and a table of rows
 * into a StringBuilder through DataSourceInformationManager. AddDetails fetches general info and
 * detail info through the parent data source's client, each call wrapped by HandleWebException. It
 * then emits rows in a fixed order between BeginTable and EndTable. GetProgressDisplayText builds
 * the caption shown beside each bar chart, and GetSubscriptionType builds the localized
 * subscription label.
 */
using System;
using System.Linq;
using System.Text;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class RDMOInformationSubDataSource : InformationSubDataSource
    {
        /// <summary>
        /// Builds a bar caption according to the display type; any type not handled below returns
        /// an empty string. With PercentAndValue, 50 of 200 gives the percentage text for 25. With
        /// KiloByte, the same inputs give the percentage followed by " [50 KB-formatted / 200
        /// KB-formatted]". With Value, 50 of 200 gives "50 / 200". With Count, it gives just "50".
        /// </summary>
        protected static string GetProgressDisplayText(int value, int maxValue, DataSourceInfoUnitDisplayType unitDisplayType)
        {
            string barText = string.Empty;

            if (unitDisplayType == DataSourceInfoUnitDisplayType.PercentAndValue || unitDisplayType == DataSourceInfoUnitDisplayType.KiloByte)
            {
                // Default percentage used when maxValue is zero or negative, so a zero maximum
                // shows "0%" instead of dividing by zero.
                barText = String.Format("{0}%", 0);

                if (maxValue > 0)
                    barText = String.Format("{0}%", ((decimal) value / maxValue) * 100);

                if (unitDisplayType == DataSourceInfoUnitDisplayType.KiloByte)
                {
                    barText += " [";
                }
            }

            // KiloByte reaches both this block and the percentage block above, so its size text is
            // appended inside the bracket opened there.
            if (unitDisplayType == DataSourceInfoUnitDisplayType.FileSizeProgressBar || unitDisplayType == DataSourceInfoUnitDisplayType.KiloByte)
            {
                // A value of zero or below is shown as the literal "0 KB" rather than being passed
                // to the formatter; maxValue is always formatted.
                barText += String.Format("{0} / {1}", value <= 0 ? "0 KB" : StringUtils.FormatKiloByteToString(value),
                    StringUtils.FormatKiloByteToString(maxValue));
                if (unitDisplayType == DataSourceInfoUnitDisplayType.KiloByte)
                {
                    barText += "]";
                }
            }

            if (unitDisplayType == DataSourceInfoUnitDisplayType.Value)
            {
                // Value and Count assign rather than append, replacing whatever the earlier blocks
                // built.
                barText = String.Format("{0} / {1}", value, maxValue);
            }

            if (unitDisplayType == DataSourceInfoUnitDisplayType.Count)
            {
                barText = String.Format("{0}", value);
            }

            return barText;
        }

        /// <summary>
        /// Writes nothing at all if the parent is not an RDMOConnectionDataSource or if the general
        /// info call returns null. Missing detail info only drops the owner and administrator rows.
        /// </summary>
        protected override void AddDetails(StringBuilder sb, OfflineMode offlineMode, string offlineFilePath, string department)
        {
            DataSourceInfoEntity dataSourceInfoEntity = null;
            RDMODataSourceDetailInfo dataSourceDetailInfoEntity = null;

            string prefix = string.Empty;

            double barValue = 0D;
            string barText = string.Empty;

            RDMOConnectionDataSource ds = Parent as RDMOConnectionDataSource;
            if (ds == null)
                return;

            // A null response wrapper is mapped to null here, so a failed or empty response ends
            // the method before any header is written.
            dataSourceInfoEntity = ds.HandleWebException(() =>
            {
                InfoDataEntity<DataSourceInfoEntity> dataSourceInfoData = ds.Client.GetDataSourceInfo();
                if (dataSourceInfoData == null)
                    return null;

                return dataSourceInfoData.Data;
            });

            if (dataSourceInfoEntity == null)
                return;

            // Unlike the general info, a null result here does not stop the method.
            dataSourceDetailInfoEntity = ds.HandleWebException(() =>
            {
                InfoDataEntity<RDMODataSourceDetailInfo> dataSourceDetailInfoData = ds.Client.GetDataSourceDetailInfo();
                if (dataSourceDetailInfoData == null)
                    return null;

                return dataSourceDetailInfoData.Data;
            });

            // Header and BeginTable must come before any AddRow, and EndTable at the end closes
            // the table opened here.
            DataSourceInformationManager.AddHeader(sb, UIResources.mnuMyDataSourceInfo, "offLineDataSourceText");
            DataSourceInformationManager.BeginTable(sb, null, "hoverOffLineRow", "offLineDataSourceTable");

            DataSourceInformationManager.AddRow(sb, UIResources.lblName, dataSourceInfoEntity.Name);
            DataSourceInformationManager.AddRow(sb, UIResources.gbDataSourceType, LocalizationManager.GetEnumText<DataSourceType>(DataSourceManager.DataSource.DataSourceType));
            DataSourceInformationManager.AddRow(sb, UIResources.lblDescription, dataSourceInfoEntity.Description);

            // Shows the effective offline mode together with the formatted size of the parent's
            // offline file and its path.
            DataSourceInformationManager.AddRow(sb, UIResources.lblOfflineMode,
                LocalizationManager.GetEnumText<OfflineMode>(offlineMode),
                FormatManager.FormatFileSize(OfflineManager.OfflineFileSize(Parent)), offlineFilePath);

            // The same prefix is put in front of both the label and the value of each policy and
            // settings row that follows.
            prefix = "x ";

            DataSourceInformationManager.AddRow(sb, prefix + UIResources.lblGroupPolicySettings,
                prefix +
                LocalizationManager.GetEnumText<OfflineMode>(PolicyManager.Policy.OfflineMode));
            DataSourceInformationManager.AddRow(sb, prefix + UIResources.lblDataSourceSettings,
                prefix +
                LocalizationManager.GetEnumText<OfflineMode>(ConnectionManager.DataSourceSettings.OfflineMode));
            DataSourceInformationManager.AddRow(sb, prefix + UIResources.lblUserSettings,
                prefix +
                LocalizationManager.GetEnumText<OfflineMode>(SecurityManager.CustomSecurity.OfflineMode));

            // For Cache or Disable, the config row shows the session caching type; for any other
            // offline mode it shows the offline mode itself.
            if (Parent.OfflineMode == OfflineMode.Cache || Parent.OfflineMode == OfflineMode.Disable)
            {
                DataSourceInformationManager.AddRow(sb, prefix + UIResources.lblDataSourceConfig,
                    prefix +
                    LocalizationManager.GetEnumText<SessionCachingType>(Parent.SessionCachingType));
            }
            else
            {
                DataSourceInformationManager.AddRow(sb, prefix + UIResources.lblDataSourceConfig,
                    prefix +
                    LocalizationManager.GetEnumText<OfflineMode>(Parent.OfflineMode));
            }

            // The integer overload of AddRow is called between each group of rows here and below.
            DataSourceInformationManager.AddRow(sb, 3);

            // The two detail rows are inserted between IsEnabled and AllowSharing only when detail
            // info was returned.
            DataSourceInformationManager.AddRow(sb, UIResources.lblIsEnabled, dataSourceInfoEntity.IsEnabled);
            if (dataSourceDetailInfoEntity != null)
            {
                DataSourceInformationManager.AddRow(sb, UIResources.lblIsOwner, dataSourceDetailInfoEntity.IsOwner);
                DataSourceInformationManager.AddRow(sb, UIResources.lblIsAdministrator, dataSourceDetailInfoEntity.IsAdministrator);
            }
            DataSourceInformationManager.AddRow(sb, UIResources.lblAllowSharing, dataSourceInfoEntity.AllowSharing);
            DataSourceInformationManager.AddRow(sb, UIResources.lblAllowAttachments, dataSourceInfoEntity.AllowAttachments);
            DataSourceInformationManager.AddRow(sb, UIResources.lblAllowConnectionsLogs, dataSourceInfoEntity.AllowConnectionLogs);

            DataSourceInformationManager.AddRow(sb, 3);

            // Bar value is a percentage computed in double arithmetic, for example 30 sessions of
            // a 120 maximum gives 25.
            barValue = dataSourceInfoEntity.ConnectionCount * 100D / dataSourceInfoEntity.MaxConnectionCount;
            barText = GetProgressDisplayText(dataSourceInfoEntity.ConnectionCount, dataSourceInfoEntity.MaxConnectionCount, DataSourceInfoUnitDisplayType.Value);
            DataSourceInformationManager.AddRowBarChart(sb, UIResources.lblSessions, barValue, barText);

            barValue = dataSourceInfoEntity.UserCount * 100D / dataSourceInfoEntity.MaxUserCount;
            barText = GetProgressDisplayText(dataSourceInfoEntity.UserCount, dataSourceInfoEntity.MaxUserCount, DataSourceInfoUnitDisplayType.Value);
            DataSourceInformationManager.AddRowBarChart(sb, UIResources.lblUsers, barValue, barText);

            // Attachments use the KiloByte caption, so the text combines the percentage with the
            // used and maximum sizes in brackets.
            barValue = dataSourceInfoEntity.AttachmentSize * 100D / dataSourceInfoEntity.MaxAttachmentSize;
            barText = GetProgressDisplayText(dataSourceInfoEntity.AttachmentSize, dataSourceInfoEntity.MaxAttachmentSize, DataSourceInfoUnitDisplayType.KiloByte);
            DataSourceInformationManager.AddRowBarChart(sb, UIResources.lblAttachmentsSize, barValue, barText);

            DataSourceInformationManager.AddRow(sb, 3);

            DataSourceInformationManager.AddRow(sb, UIResources.lblSubscription, GetSubscriptionType(dataSourceInfoEntity.SubscriptionType, dataSourceInfoEntity.IsTrial));
            DataSourceInformationManager.AddRow(sb, UIResources.lblSerial, dataSourceInfoEntity.License);

            // When no expiration date is set, the row is still written with an empty value so the
            // table keeps the same rows.
            DateTime? licenseExpiration = dataSourceInfoEntity.LicenseExpiration;
            if (licenseExpiration.HasValue)
            {
                // The date is formatted with the pattern returned by
                // FormatManager.GetDateFormat(false).
                DataSourceInformationManager.AddRow(sb, UIResources.lblExpiration, licenseExpiration.Value.ToString(FormatManager.GetDateFormat(false)));
            }
            else
            {
                DataSourceInformationManager.AddRow(sb, UIResources.lblExpiration, string.Empty);
            }

            DataSourceInformationManager.AddRow(sb, UIResources.lblDataSourceID, dataSourceInfoEntity.ID.ToString());
                
            DataSourceInformationManager.EndTable(sb);
        }

        /// <summary>
        /// Only Basic, Pro and Enterprise get the " (Trial)"-style suffix; any other value falls to
        /// the free label, and the trial flag is ignored in that case.
        /// </summary>
        private static string GetSubscriptionType(SubscriptionProductType subscriptionType, bool isTrial)
        {
            string trialText = string.Empty;
            if (isTrial)
                trialText = String.Format(" ({0})", UIResources.lblTrial);

            switch (subscriptionType)
            {
                case SubscriptionProductType.Basic:
                    return UIResources.lblBasicSubscription + trialText;
                case SubscriptionProductType.Pro:
                    return UIResources.lblProfessionalSubscription + trialText;
                case SubscriptionProductType.Enterprise:
                    return UIResources.lblEnterpriseSubscription + trialText;
                default:
                    return UIResources.lblFreeSubscription;
            }
        }
    }
}

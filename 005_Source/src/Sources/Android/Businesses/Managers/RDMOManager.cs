/*
 * Connects the desktop application to an online account service and sends support, error and
 * schema messages, online backups and registration requests through it. Shared static state holds
 * the login flag, the last login result, a stored password and a lazily created web client.
 * WebProxy builds that client once, with a CloudManagerWrapper that calls back into Login and
 * Logout. Methods that need an account call EnsureLogged first, which runs Login only when not yet
 * logged in. Backups travel as UTF-8 text that is gzipped and then encrypted with one fixed key;
 * Restore reverses those steps in the opposite order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using Daldevel.RemoteDesktopManager.AddOn;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.RDMOProxy;
using Daldevel.Utils;
using Core;
using Daldevel.RemoteDesktopManager.AddOn.Controls;
using Daldevel.RemoteDesktopManager.Services;
using Application = System.Windows.Forms.Application;

namespace Daldevel.RemoteDesktopManager.Managers
{
  public static class RDMOManager
  {
    public static bool DisableGoOfflineFromLucidLogin;
    /// <summary>
    /// Result of the most recent LoginToService call; on success Login hands it to
    /// WebProxy.PersistHeader.
    /// </summary>
    private static RDMOLoginEntity loginEntity;
    /// <summary>
    /// Backing flag for IsLogged: Login sets it true only on a successful result, and both a failed
    /// Login and Logout set it false.
    /// </summary>
    private static bool isLogged;
    /// <summary>
    /// Read by LoggedPassword and cleared by Logout when reset is true.
    /// </summary>
    private static SecureString securePassword;
    /// <summary>
    /// Created on first use of WebProxy. Logout calls it directly rather than through WebProxy, so
    /// it must already exist whenever IsLogged is true.
    /// </summary>
    private static IRDMOClient webClient;

    /// <summary>
    /// Sends without showing a dialog, using the saved company and email. Details comes from a
    /// freshly created SentErrorInfo whose Details is not set here.
    /// </summary>
    public static bool SendErrorMessage(string message)
    {
      SentErrorInfo emailInfo = new SentErrorInfo();
      emailInfo.CompanyName = OptionManager.Options.ErrorCompany;
      emailInfo.Email = OptionManager.Options.ErrorEmail;
      // The content line is the application name, a space, the edition label, the separator
      // resource and "Version: " followed by the assembly version.
      string content = Kernel.ApplicationService.ApplicationName + " "
                       + Kernel.RegistrationService.CurrentEditionLabel + Resources.StringFormatTwoSpaces
                       + string.Format("Version: {0}", (object) SystemManager.AssemblyVersion);
      return RDMOManager.WebProxy.SendErrorMessage(emailInfo.CompanyName, emailInfo.Email, emailInfo.Details, message, content);
    }

    /// <summary>
    /// Follows the same flow as SendSupportMessage, but the error report becomes the body and the
    /// caller's message argument is sent as the text, not the text typed in the dialog.
    /// </summary>
    public static bool SendErrorRepportSupportMessage(string subject, string message, string errorRepport, bool includeInfo = true, List<RDMOEmailAttachment> attachments = null)
    {
      // When offline, the report goes to the clipboard and false tells the caller nothing was
      // sent.
      if (RDMOManager.IsSupportOffline())
      {
        ClipboardManager.SetText(errorRepport);
        return false;
      }
      EmailInfo emailInfo = RDMOManager.CreateEmailInfo();
      List<RDMOEmailAttachment> emailAttachmentList;
      // A cancelled dialog returns false before anything is built or sent.
      if (!RDMOManager.ConfirmSupportMessage(ref emailInfo, includeInfo, errorRepport, out emailAttachmentList))
        return false;
      // The wait cursor covers the whole blocking send.
      using (new WaitCursor())
      {
        string sendMessage = RDMOManager.BuildSendMessage(errorRepport);
        string architectureBit = SystemManager.RunningArchitectureBit;
        if (!string.IsNullOrEmpty(architectureBit))
          architectureBit = Resources.StringFormatTwoSpaces + architectureBit;
        // The information block has two lines: name, separator and trimmed edition on the first,
        // then the version with an optional separator and architecture suffix on the second.
        string information = ApplicationManager.ApplicationName + Resources.StringFormatTwoSpaces + RDMOManager.EditionPrefix.Trim() + Environment.NewLine + "Version: " + SystemManager.AssemblyVersion + architectureBit;
        // A null or empty subject falls back to the default, so "Crash" becomes "AppName - Crash"
        // and null becomes "AppName - Technical Support Request".
        if (string.IsNullOrEmpty(subject))
          subject = "Technical Support Request";
        subject = ApplicationManager.ApplicationName + " - " + subject;
        // Caller attachments come first, followed by the ones the dialog asked for. The service's
        // result is ignored, so true means only that the user confirmed the dialog.
        RDMOManager.WebProxy.SendSupportMessage(emailInfo.CompanyName, emailInfo.Email, subject, message, sendMessage, information, attachments == null ? emailAttachmentList : attachments.Concat(emailAttachmentList).ToList());
      }
      return true;
    }

    /// <summary>
    /// The same message is copied to the clipboard when offline and is wrapped by BuildSendMessage
    /// as the body. The text sent is the one the user entered in the dialog.
    /// </summary>
    public static bool SendSupportMessage(string subject, string message, bool includeInfo = true, List<RDMOEmailAttachment> attachments = null)
    {
      if (RDMOManager.IsSupportOffline())
      {
        ClipboardManager.SetText(message);
        return false;
      }
      EmailInfo emailInfo = RDMOManager.CreateEmailInfo();
      List<RDMOEmailAttachment> emailAttachmentList;
      if (!RDMOManager.ConfirmSupportMessage(ref emailInfo, includeInfo, message, out emailAttachmentList))
        return false;
      using (new WaitCursor())
      {
        string sendMessage = RDMOManager.BuildSendMessage(message);
        string architectureBit = SystemManager.RunningArchitectureBit;
        if (!string.IsNullOrEmpty(architectureBit))
          architectureBit = Resources.StringFormatTwoSpaces + architectureBit;
        string information = ApplicationManager.ApplicationName + Resources.StringFormatTwoSpaces + RDMOManager.EditionPrefix.Trim() + Environment.NewLine + "Version: " + SystemManager.AssemblyVersion + architectureBit;
        if (string.IsNullOrEmpty(subject))
          subject = "Technical Support Request";
        subject = ApplicationManager.ApplicationName + " - " + subject;
        RDMOManager.WebProxy.SendSupportMessage(emailInfo.CompanyName, emailInfo.Email, subject, emailInfo.Message, sendMessage, information, attachments == null ? emailAttachmentList : attachments.Concat(emailAttachmentList).ToList());
      }
      return true;
    }

    /// <summary>
    /// Passes the saved user name unless this is the first login, in which case null is passed. The
    /// call runs under a progress handler for its whole duration.
    /// </summary>
    private static RDMOLoginEntity LoginToService(bool forcePromptLucid, bool isFirstLogin)
    {
      string list = (string) null;
      if (!isFirstLogin)
        list = OptionManager.Options.RDMOUserName;
      using (new WaitProgressHandler(MsgResources.ConnectingToRemoteDesktopManagerOnline, 30000))
        return RDMOManager.WebProxy.Login(list, (string) null, forcePromptLucid, UIResources.lblApplication, "");
    }

    /// <summary>
    /// Concatenates the application name, a MacOS marker on Mac, the separator, EditionPrefix
    /// (empty for the free edition, otherwise already ending with the separator), "v." plus the
    /// version, then the architecture and trial suffixes exactly as the caller built them.
    /// </summary>
    private static string BuildEnvironmentInfo(string architecture, string trialLabel)
    {
      return Kernel.ApplicationService.ApplicationName + (ApplicationManager.IsMac ? " (MacOS)" : string.Empty) + Resources.StringFormatTwoSpaces + RDMOManager.EditionPrefix + string.Format("v.{0}", (object) SystemManager.AssemblyVersion) + architecture + trialLabel;
    }

    /// <summary>
    /// Returns false, so every caller takes its online path and shows a dialog.
    /// </summary>
    private static bool IsSupportOffline()
    {
      return false;
    }

    /// <summary>
    /// Returns false, so SendSchemaMessage leaves the xml unchanged.
    /// </summary>
    private static bool ShouldCleanSchema()
    {
      return false;
    }

    /// <summary>
    /// Always asks for environment info, and takes the dialog's EmailInfo as returned.
    /// ConfirmSupportMessage instead keeps the original EmailInfo when the dialog returns none.
    /// Company and email are saved to options on success.
    /// </summary>
    private static bool ShowTicketDialog(ref EmailInfo emailInfo, out List<RDMOEmailAttachment> attachments)
    {
      ISupportMessageResult supportMessageResult = UIService.ShowRDMOSendSupportMessageView(emailInfo, true, (IWindow) null);
      if (supportMessageResult.Canceled)
      {
        attachments = (List<RDMOEmailAttachment>) null;
        return false;
      }
      emailInfo = supportMessageResult.EmailInfo;
      attachments = RDMOManager.GenerateTicketAttachments(supportMessageResult.SendDataSourceInfo, supportMessageResult.SendDiagnostic);
      OptionManager.Options.ErrorCompany = emailInfo.CompanyName;
      OptionManager.Options.ErrorEmail = emailInfo.Email;
      OptionManager.SaveOptions(false);
      return true;
    }

    /// <summary>
    /// Prefills the saved user name and an empty password. On confirmation it writes the email and
    /// automatic sign-in choice into options but does not call SaveOptions.
    /// </summary>
    private static bool ShowLoginDialog(ref string userName, ref string password, RDMOLoginDialogSource source)
    {
      IRDMOLoginResult rdmoLoginResult = UIService.ShowRDMOLogin(OptionManager.Options.RDMOUserName, string.Empty, RDMOLoginMode.Login, false);
      if (rdmoLoginResult.Canceled)
        return false;
      userName = rdmoLoginResult.Email;
      password = rdmoLoginResult.Password;
      OptionManager.Options.RDMOUserName = rdmoLoginResult.Email;
      OptionManager.Options.RDMOAutomaticSignIn = rdmoLoginResult.AutomaticSignIn;
      return true;
    }

    /// <summary>
    /// A null result means the user cancelled. emailInfo is overwritten with that null before the
    /// check, so the caller's copy is null after a cancel.
    /// </summary>
    private static bool ShowErrorMessageDialog(ref EmailInfo emailInfo)
    {
      EmailInfo result = UIService.ShowRDMOSendErrorMessageView(emailInfo, (IWindow) null);
      emailInfo = result;
      if (result == null)
        return false;
      // Name, company and email are saved so the next CreateEmailInfo prefills them.
      OptionManager.Options.ErrorName = emailInfo.Name;
      OptionManager.Options.ErrorCompany = emailInfo.CompanyName;
      OptionManager.Options.ErrorEmail = emailInfo.Email;
      OptionManager.SaveOptions(false);
      return true;
    }

    /// <summary>
    /// Same pattern as ShowErrorMessageDialog, but body is shown in the dialog and the name is not
    /// saved.
    /// </summary>
    private static bool ShowSchemaMessageDialog(ref EmailInfo emailInfo, string body)
    {
      EmailInfo result = UIService.ShowRDMOSendDBSchemaMessageView(emailInfo, body, (Core.IWindow) null);
      emailInfo = result;
      if (result == null)
        return false;
      OptionManager.Options.ErrorCompany = emailInfo.CompanyName;
      OptionManager.Options.ErrorEmail = emailInfo.Email;
      OptionManager.SaveOptions(false);
      return true;
    }

    /// <summary>
    /// Shared by both support-message senders. The dialog result's EmailInfo replaces the caller's
    /// only when it is not null. The SendDataSourceInfo and SendDiagnostic choices decide which
    /// attachments are generated.
    /// </summary>
    private static bool ConfirmSupportMessage(ref EmailInfo emailInfo, bool includeInfo, string message, out List<RDMOEmailAttachment> attachments)
    {
      ISupportMessageResult supportMessageResult = UIService.ShowRDMOSendSupportMessageView(emailInfo, includeInfo, (IWindow) null);
      if (supportMessageResult.Canceled)
      {
        attachments = (List<RDMOEmailAttachment>) null;
        return false;
      }
      EmailInfo resultEmailInfo = supportMessageResult.EmailInfo;
      if (resultEmailInfo != null)
        emailInfo = resultEmailInfo;
      attachments = RDMOManager.GenerateTicketAttachments(supportMessageResult.SendDataSourceInfo, supportMessageResult.SendDiagnostic);
      OptionManager.Options.ErrorCompany = emailInfo.CompanyName;
      OptionManager.Options.ErrorEmail = emailInfo.Email;
      OptionManager.SaveOptions(false);
      return true;
    }

    /// <summary>
    /// The public setter changes the flag directly without contacting the service. LoggedPassword,
    /// LoggedUserName and CreateEmailInfo all key off this flag.
    /// </summary>
    public static bool IsLogged
    {
      get
      {
        return RDMOManager.isLogged;
      }
      set
      {
        RDMOManager.isLogged = value;
      }
    }

    /// <summary>
    /// Converts the SecureString to a plain string on every read. Returns null when not logged in.
    /// </summary>
    public static string LoggedPassword
    {
      get
      {
        if (!RDMOManager.IsLogged)
          return (string) null;
        return StringUtils.FromSecureString(RDMOManager.securePassword);
      }
    }

    /// <summary>
    /// Returns the saved user name while logged in, otherwise null. CreateEmailInfo uses it as the
    /// locked sender address.
    /// </summary>
    public static string LoggedUserName
    {
      get
      {
        if (!RDMOManager.IsLogged)
          return (string) null;
        return OptionManager.Options.RDMOUserName;
      }
    }

    /// <summary>
    /// Read from options on every access and exposed to the web client through CloudManagerWrapper.
    /// </summary>
    public static string Server
    {
      get
      {
        return OptionManager.Options.RDMOUrl;
      }
    }

    /// <summary>
    /// Created on first access with the user name saved at that moment. The same instance is kept
    /// afterwards: Logout resets it but never replaces it.
    /// </summary>
    public static IRDMOClient WebProxy
    {
      get
      {
        if (RDMOManager.webClient == null)
          RDMOManager.webClient = CloudManager.CreateWebClient((ICloudDataSource) new RDMOManager.CloudManagerWrapper(), OptionManager.Options.RDMOUserName);
        return RDMOManager.webClient;
      }
    }

    /// <summary>
    /// Empty for the free edition; otherwise the edition label followed by the separator resource.
    /// Most callers Trim it, which removes surrounding whitespace.
    /// </summary>
    private static string EditionPrefix
    {
      get
      {
        string str = string.Empty;
        if (!RegistrationManager.IsFreeEdition)
          str = RegistrationManager.CurrentEditionLabel + Resources.StringFormatTwoSpaces;
        return str;
      }
    }

    /// <summary>
    /// A failed login maps to Error. .Result blocks until the service call completes, and ToRDMO
    /// converts its result type.
    /// </summary>
    public static RDMOSaveResult AddCustomInstaller(RDMOCustomInstaller customInstaller, byte[] data)
    {
      if (!RDMOManager.EnsureLogged(false))
        return RDMOSaveResult.Error;
      return RDMOManager.WebProxy.AddCustomInstaller(customInstaller, data).Result.ToRDMO();
    }

    /// <summary>
    /// A failed login returns AccessDenied. A data source with no online backup name returns Error
    /// before any data is encoded.
    /// </summary>
    public static RDMOSaveBackupResult Backup(BaseConnectionDataSource dataSource, string connections, int entryCount, int itemCount, bool manualBackup)
    {
      if (!RDMOManager.EnsureLogged(false))
        return RDMOSaveBackupResult.AccessDenied;
      if (string.IsNullOrEmpty(dataSource.OnlineBackupDataSourceName))
        return RDMOSaveBackupResult.Error;
      // The connection text is UTF-8 encoded, then gzipped and encrypted, and the whole encrypted
      // stream is uploaded as one byte array.
      using (MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(connections)))
      {
        // Star is always false for a new backup; starring is done separately through
        // StarBackupHistory.
        using (Stream stream = RDMOManager.CompressAndEncrypt((Stream) memoryStream))
          return RDMOManager.WebProxy.SaveBackupHistory(new RDMOSaveBackupInfo()
          {
            DataSourceName = dataSource.OnlineBackupDataSourceName,
            Star = false,
            EntryCount = entryCount,
            ItemCount = itemCount,
            UserName = EnvironmentUtils.UserName,
            MachineName = EnvironmentUtils.MachineName,
            ManualBackup = manualBackup
          }, StreamUtils.ToArray(stream));
      }
    }

    /// <summary>
    /// Builds a plain-text header of environment lines and appends the HTML-escaped message after
    /// it. With no data source and an empty architecture, the header starts with the culture line
    /// and ends with the device OS info.
    /// </summary>
    public static string BuildSendMessage(string message)
    {
      // The message is HTML-escaped and formatted with a leading newline before the header is
      // built around it.
      message = string.Format(Resources.StringFormatEqualStrings, (object) Environment.NewLine, (object) StringUtils.StringToHtml(message));
      string routingURL = string.Empty;
      // The data source type line appears only when a data source is open.
      if (ConnectionManager.DataSource != null)
      {
        string str = Resources.UILabelDataSourceType;
        DataSourceType dataSourceType = ConnectionManager.DataSource.DataSourceType;
        string str2 = dataSourceType.ToString();
        string newLine = Environment.NewLine;
        routingURL = str + str2 + newLine;
      }
      routingURL = routingURL + (string.IsNullOrEmpty(SystemManager.RunningArchitectureBit) ? string.Empty : Resources.UILabelArchitecture + SystemManager.RunningArchitectureBit + Environment.NewLine) + Resources.UILabelCulture + Application.CurrentCulture.Name + Environment.NewLine + Resources.UIDevice + Kernel.SystemService.OSInfo;
      // The concat-message format joins header, newline and message, in that order.
      if (!string.IsNullOrEmpty(message))
        routingURL = string.Format(Resources.StringFormatConcatMessage, (object) routingURL, (object) Environment.NewLine, (object) message);
      return routingURL;
    }

    /// <summary>
    /// All three delete methods share one rule: a failed login returns AccessDenied, otherwise the
    /// service result is awaited and converted.
    /// </summary>
    public static RDMODeleteResult DeleteBackup(string dataSourceName)
    {
      if (!RDMOManager.EnsureLogged(false))
        return RDMODeleteResult.AccessDenied;
      return RDMOManager.WebProxy.DeleteBackup(dataSourceName).Result.ToRDMODeleteResult();
    }

    public static RDMODeleteResult DeleteBackupHistory(string dataSourceName, int selectedId)
    {
      if (!RDMOManager.EnsureLogged(false))
        return RDMODeleteResult.AccessDenied;
      return RDMOManager.WebProxy.DeleteBackupHistory(dataSourceName, selectedId).Result.ToRDMODeleteResult();
    }

    public static RDMODeleteResult DeleteCustomInstaller(string customInstallerID)
    {
      if (!RDMOManager.EnsureLogged(false))
        return RDMODeleteResult.AccessDenied;
      return RDMOManager.WebProxy.DeleteCustomInstaller(customInstallerID).Result.ToRDMODeleteResult();
    }

    /// <summary>
    /// Builds at most two attachments, "Config.xml" and "Diag.xml", and skips either one when its
    /// export comes back empty. Any exception is logged, and the list gathered up to that point is
    /// returned, so a failing data source export also drops the diagnostic.
    /// </summary>
    public static List<RDMOEmailAttachment> GenerateTicketAttachments(bool generateDataSource, bool generateDiagnostic)
    {
      string s = (string) null;
      List<RDMOEmailAttachment> emailAttachmentList = new List<RDMOEmailAttachment>();
      try
      {
        if (generateDataSource)
        {
          string export = DataSourceInformationManager.Export(ConnectionManager.DataSource);
          if (!string.IsNullOrEmpty(export))
          {
            byte[] bytes = StringUtils.ToBytes(export);
            emailAttachmentList.Add(new RDMOEmailAttachment()
            {
              Name = "Config.xml",
              Bytes = bytes
            });
          }
        }
        if (generateDiagnostic)
        {
          // s starts null, so the diagnostic report is created here.
          if (string.IsNullOrEmpty(s))
            s = Kernel.DiagnosticService.CreateDiagnosticReport();
          if (!string.IsNullOrEmpty(s))
          {
            byte[] bytes = StringUtils.ToBytes(s);
            emailAttachmentList.Add(new RDMOEmailAttachment()
            {
              Name = "Diag.xml",
              Bytes = bytes
            });
          }
        }
      }
      catch (Exception ex)
      {
        LogManager.LogDebug(ex, false);
      }
      return emailAttachmentList;
    }

    /// <summary>
    /// Unlike the other service calls, this one does not call EnsureLogged first.
    /// </summary>
    public static AccountInfoEntity GetAccountInfo()
    {
      return RDMOManager.WebProxy.GetAccountInfo();
    }

    /// <summary>
    /// When login fails, the data source list and the custom installer list return null, while
    /// history, templates and licenses return empty arrays, so callers must handle both.
    /// </summary>
    public static string[] GetBackupDataSources()
    {
      if (!RDMOManager.EnsureLogged(false))
        return (string[]) null;
      return RDMOManager.WebProxy.GetBackupDataSources();
    }

    public static RDMOBackupHistory[] GetBackupHistory(string dataSourceName)
    {
      if (!RDMOManager.EnsureLogged(false))
        return new RDMOBackupHistory[0];
      return RDMOManager.WebProxy.GetBackupHistory(dataSourceName);
    }

    public static RDMOCustomInstaller[] GetCustomInstallers()
    {
      if (!RDMOManager.EnsureLogged(false))
        return (RDMOCustomInstaller[]) null;
      return RDMOManager.WebProxy.GetCustomInstallers();
    }

    public static RDMOCustomInstallerTemplate[] GetCustomInstallerTemplates()
    {
      if (!RDMOManager.EnsureLogged(false))
        return new RDMOCustomInstallerTemplate[0];
      return RDMOManager.WebProxy.GetCustomInstallerTemplates();
    }

    public static RDMOUserLicense[] GetUserLicenses()
    {
      if (!RDMOManager.EnsureLogged(false))
        return new RDMOUserLicense[0];
      return RDMOManager.WebProxy.GetUserLicenses();
    }

    /// <summary>
    /// Returns at once when already logged in. A null login entity leaves the result at Cancel.
    /// Server messages are shown before the result is checked, so they appear even when login
    /// fails.
    /// </summary>
    public static bool Login(bool forcePromptLucid, bool isFirstLogin = false)
    {
      if (RDMOManager.IsLogged)
        return true;
      RDMOManager.loginEntity = RDMOManager.LoginToService(forcePromptLucid, isFirstLogin);
      RDMOLoginResult rdmoLoginResult = RDMOLoginResult.Cancel;
      if (RDMOManager.loginEntity != null)
      {
        RDMOManager.ProcessMessages(RDMOManager.loginEntity);
        rdmoLoginResult = RDMOManager.loginEntity.Result;
      }
      if (rdmoLoginResult == RDMOLoginResult.RDMOLoginSucceed)
      {
        // The header is persisted on the web client before the flag is set, so code that checks
        // IsLogged sees a client already carrying it.
        RDMOManager.WebProxy.PersistHeader(RDMOManager.loginEntity);
        RDMOManager.IsLogged = true;
        return true;
      }
      RDMOManager.IsLogged = false;
      LogManager.LogDebug(Resources.MsgResourceAccountLogged, DebugLevel.Info, false);
      return false;
    }

    /// <summary>
    /// The service logout and client reset happen only while logged in. reset clears the stored
    /// password whether or not a session was active.
    /// </summary>
    public static void Logout(bool reset)
    {
      if (RDMOManager.IsLogged)
      {
        RDMOManager.webClient.Logout();
        RDMOManager.IsLogged = false;
        RDMOManager.webClient.ResetWebClient();
      }
      if (!reset)
        return;
      RDMOManager.securePassword = (SecureString) null;
    }

    /// <summary>
    /// On the online path the ticket dialog supplies the email details and the attachments, and a
    /// cancel returns false.
    /// </summary>
    public static bool OpenTicket(string subject)
    {
      List<RDMOEmailAttachment> emailAttachmentList = (List<RDMOEmailAttachment>) null;
      bool flag1 = RDMOManager.IsSupportOffline();
      EmailInfo emailInfo = (EmailInfo) null;
      if (!flag1)
      {
        emailInfo = RDMOManager.CreateEmailInfo();
        if (!RDMOManager.ShowTicketDialog(ref emailInfo, out emailAttachmentList))
          return false;
      }
      else
        emailAttachmentList = RDMOManager.GenerateTicketAttachments(true, true);
      using (new WaitCursor())
      {
        EmailInfo email = emailInfo;
        // emailInfo is null only when the offline branch ran; then nothing is sent and false is
        // returned.
        if (email == null)
          return false;
        string str1 = ApplicationManager.ApplicationName;
        // For that descriptor type the subject prefix is the literal string shown, not
        // ApplicationName.
        if (ApplicationManager.Descriptor is RemoteDesktopManagerDescriptor)
          str1 = "RemoteDesktopManagerDescriptor.AppName";
        // Subject is prefix, separator, the subject argument, " - ", then the dialog's subject.
        // The body and information arguments are sent empty.
        string str2 = str1 + Resources.StringFormatTwoSpaces + subject + " - " + emailInfo.Subject;
        RDMOManager.WebProxy.SendSupportMessage(emailInfo.CompanyName, emailInfo.Email, str2, emailInfo.Message, string.Empty, string.Empty, emailAttachmentList);
      }
      return true;
    }

    /// <summary>
    /// A null entity or a null message list shows nothing. Each message opens its own dialog, one
    /// after another, in list order.
    /// </summary>
    public static void ProcessMessages(RDMOLoginEntity rdmoLoginInfo)
    {
      if (rdmoLoginInfo == null || rdmoLoginInfo.Messages == null)
        return;
      foreach (RDMOMessage message in rdmoLoginInfo.Messages)
      {
        switch (message.Code)
        {
          // These three codes all use the expired-subscription view, whatever their priority.
          case RDMOMessageCode.ExpirationWarning:
          case RDMOMessageCode.Expired:
          case RDMOMessageCode.CustomMessage:
            UIService.ShowRDMOExpiredSubscriptionMessage(message.Message);
            continue;
          default:
            // Other codes use priority: High shows an error dialog and anything else a plain
            // message.
            if (message.Priority == RDMOMessagePriority.High)
              UIService.ShowErrorMessage(message.Message, false);
            else
              UIService.ShowRDMOMessage(message.Message);
            continue;
        }
      }
    }

    /// <summary>
    /// Downloads one history entry, then decrypts, decompresses and deserializes it. The as-cast
    /// gives null when the payload is not a Connection array, and a failed login also gives null.
    /// </summary>
    public static Connection[] Restore(string dataSourceName, int historyId)
    {
      if (!RDMOManager.EnsureLogged(false))
        return (Connection[]) null;
      return SerializationManager.LoadObjectFromBytes(RDMOManager.DecryptAndDecompress(RDMOManager.WebProxy.RestoreBackupHistory(dataSourceName, historyId)), typeof (Connection[]), false) as Connection[];
    }

    public static RDMOSaveBackupResult SaveBackupHistoryNote(string dataSourceName, int selectedId, string note)
    {
      if (!RDMOManager.EnsureLogged(false))
        return RDMOSaveBackupResult.Error;
      return RDMOManager.WebProxy.SaveBackupHistoryNote(dataSourceName, selectedId, note);
    }

    public static RDMOSaveResult SaveUserLicense(RDMOUserLicense rdmoUserLicense)
    {
      if (!RDMOManager.EnsureLogged(false))
        return RDMOSaveResult.Error;
      return RDMOManager.WebProxy.SaveUserLicense(rdmoUserLicense).Result.ToRDMO();
    }

    /// <summary>
    /// Shows the error dialog, builds the report content honouring the include-diagnostic option,
    /// and sends it with the environment line from BuildEnvironmentInfo. Cancelling returns false.
    /// </summary>
    public static bool SendErrorMessage(string content, string xml)
    {
      EmailInfo emailInfo = RDMOManager.CreateEmailInfo();
      if (RDMOManager.ShowErrorMessageDialog(ref emailInfo))
      {
        string errorReportContent = ErrorManager.GetErrorReportContent(content, OptionManager.Options.ErrorIncludeDiagnostic, xml);
        string architecture = SystemManager.RunningArchitectureBit;
        // An empty architecture becomes the "32 Bit" label with no separator in front. Otherwise
        // the separator is prepended.
        if (string.IsNullOrEmpty(architecture))
          architecture = "32 Bit";
        else
          architecture = Resources.StringFormatTwoSpaces + architecture;
        string trialLabel = string.Empty;
        if (RegistrationManager.IsTrial)
          trialLabel = " (Trial)";
        string environmentInfo = RDMOManager.BuildEnvironmentInfo(architecture, trialLabel);
        return RDMOManager.WebProxy.SendErrorMessage(emailInfo.CompanyName, emailInfo.Email, emailInfo.Message, errorReportContent, environmentInfo);
      }
      return false;
    }

    /// <summary>
    /// Registers a serial with a GET request whose query carries the edition code, the local date
    /// as yyyyMMdd, the email, a fixed type label, the escaped serial and the installation UUID.
    /// The response body is compared exactly: "1" gives Exists, "ERROR" gives Error, the third
    /// literal gives Overlap, and anything else gives Fail.
    /// </summary>
    public static ValidateLicenseOnlineResult SendRegistrationEnterprise(string serial, string email)
    {
      try
      {
        string str = DateTime.Now.ToString("yyyyMMdd");
        string format = "32 Bit";
        // The email is inserted as given, while the serial goes through EscapeParameter.
        HttpWebRequest httpWebRequest = (HttpWebRequest) WebRequest.Create(string.Format("https://registration.example/register.php?edition={0}&date={1}&email={2}&sdkid={3}&sdkver={4}&source={5}&os={6}&culture={7}&version={8}&type={9}&sn={10}&uuid={11}", (object) "40", (object) str, (object) email, (object) "", (object) "", (object) "", (object) "", (object) "", (object) "", (object) format, RDMOManager.EscapeParameter(serial), (object) OptionManager.OptionExtension.UUID));
        httpWebRequest.KeepAlive = false;
        using (HttpWebResponse response = (HttpWebResponse) httpWebRequest.GetResponse())
        {
          using (Stream responseStream = response.GetResponseStream())
          {
            if (responseStream != null)
            {
              using (StreamReader streamReader = new StreamReader(responseStream))
              {
                string str3 = streamReader.ReadToEnd();
                if (str3 != null)
                {
                  if (str3 == "1")
                  {
                    // Only the exact "1" response marks the UUID as registered.
                    OptionManager.OptionExtension.UUIDRegistered = true;
                    return ValidateLicenseOnlineResult.Exists;
                  }
                  if (str3 == "ERROR")
                    return ValidateLicenseOnlineResult.Error;
                  if (str3 == "1:N‚1:EXPIRED‚1:OVERLAP")
                    return ValidateLicenseOnlineResult.Overlap;
                }
              }
            }
            // Also reached when the response stream is null.
            return ValidateLicenseOnlineResult.Fail;
          }
        }
      }
      catch (Exception ex)
      {
        LogManager.LogDebug(ex, false);
        // Network, HTTP and parsing exceptions all map to Error, not Fail.
        return ValidateLicenseOnlineResult.Error;
      }
    }

    /// <summary>
    /// Uses the same query layout with edition "Standard" and only the date and UUID filled in.
    /// SendRegistrationRequest is true only for a "1" body; any other result logs a silent error
    /// and leaves the UUID unregistered.
    /// </summary>
    public static void SendRegistrationStandard(string email)
    {
      try
      {
        string validationDate = DateTime.Now.ToString("yyyyMMdd");
        string edition = "Standard";
        if (!RDMOManager.SendRegistrationRequest(string.Format("https://registration.example/register.php?edition={0}&date={1}&email={2}&sdkid={3}&sdkver={4}&source={5}&os={6}&culture={7}&version={8}&type={9}&sn={10}&uuid={11}", (object) edition, (object) validationDate, (object) string.Empty, (object) string.Empty, (object) string.Empty, (object) string.Empty, (object) string.Empty, (object) string.Empty, (object) string.Empty, (object) string.Empty, (object) string.Empty, (object) OptionManager.OptionExtension.UUID)))
          LogManager.LogSilentError(MsgResources.UnableToRegisterStandardEdition);
        else
          OptionManager.OptionExtension.UUIDRegistered = true;
      }
      catch (Exception ex)
      {
        LogManager.LogDebug(ex, false);
      }
    }

    /// <summary>
    /// Sends the fixed key, the date and the UUID. The body is read and discarded, so any response
    /// that arrives without an exception marks the UUID registered.
    /// </summary>
    public static void SendRegistrationTrial()
    {
      string str1 = "<TRIAL_REGISTRATION_KEY>";
      try
      {
        string str2 = DateTime.Now.ToString("yyyyMMdd");
        HttpWebRequest httpWebRequest = (HttpWebRequest) WebRequest.Create(string.Format("https://registration.example/register.php?key={0}&date={1}&uuid={2}", (object) str1, (object) str2, (object) OptionManager.OptionExtension.UUID));
        httpWebRequest.KeepAlive = false;
        using (HttpWebResponse response = (HttpWebResponse) httpWebRequest.GetResponse())
        {
          using (Stream responseStream = response.GetResponseStream())
          {
            if (responseStream != null)
            {
              using (StreamReader streamReader = new StreamReader(responseStream))
                streamReader.ReadToEnd();
            }
            OptionManager.OptionExtension.UUIDRegistered = true;
          }
        }
      }
      catch (Exception ex)
      {
        LogManager.LogDebug(ex, false);
      }
    }

    /// <summary>
    /// Pretty-prints the schema xml when it parses, shows the schema dialog, and sends the result
    /// under an "AppName - Schema" subject with no attachments. The header is built in the same way
    /// as BuildSendMessage.
    /// </summary>
    public static bool SendSchemaMessage(string xml, string body = null)
    {
      if (RDMOManager.ShouldCleanSchema())
      {
        string xml1 = xml;
        string oldValue = string.Empty;
        string newValue = string.Empty;
        string str = xml1.Replace(oldValue, newValue);
        xml = str;
      }
      bool online = !RDMOManager.IsSupportOffline();
      EmailInfo emailInfo = (EmailInfo) null;
      if (online)
      {
        emailInfo = RDMOManager.CreateEmailInfo();
        if (!RDMOManager.ShowSchemaMessageDialog(ref emailInfo, body))
          return false;
      }
      using (new WaitCursor())
      {
        string message = xml;
        try
        {
          // Any parse exception leaves message as the raw xml text.
          message = XDocument.Parse(xml).ToString();
        }
        catch
        {
        }
        // The clipboard copy happens inside the wait cursor block, after formatting.
        if (!online)
        {
          ClipboardManager.SetText(message);
          return false;
        }
        // From here on the steps match BuildSendMessage: the HTML-escaped text comes after the
        // environment header lines.
        message = string.Format(Resources.StringFormatEqualStrings, (object) Environment.NewLine, (object) StringUtils.StringToHtml(message));
        string format = SystemManager.RunningArchitectureBit;
        if (!string.IsNullOrEmpty(format))
          format = Resources.StringFormatTwoSpaces + format;
        string information = ApplicationManager.ApplicationName + Resources.StringFormatTwoSpaces + RDMOManager.EditionPrefix.Trim() + Environment.NewLine + "Version: " + SystemManager.AssemblyVersion + format;
        string routingURL = string.Empty;
        if (ConnectionManager.DataSource != null)
        {
          string str = Resources.UILabelDataSourceType;
          DataSourceType dataSourceType = ConnectionManager.DataSource.DataSourceType;
          string str1 = dataSourceType.ToString();
          string newLine = Environment.NewLine;
          routingURL = str + str1 + newLine;
        }
        routingURL += (string.IsNullOrEmpty(SystemManager.RunningArchitectureBit) ? string.Empty : Resources.UILabelArchitecture + SystemManager.RunningArchitectureBit + Environment.NewLine) + Resources.UILabelCulture + Application.CurrentCulture.Name + Environment.NewLine + Resources.UIDevice + Kernel.SystemService.OSInfo;
        if (!string.IsNullOrEmpty(message))
          routingURL = string.Format(Resources.StringFormatConcatMessage, (object) routingURL, (object) Environment.NewLine, (object) message);
        string subject = ApplicationManager.ApplicationName + " - Schema";
        RDMOManager.WebProxy.SendSupportMessage(emailInfo.CompanyName, emailInfo.Email, subject, emailInfo.Message, routingURL, information, (List<RDMOEmailAttachment>) null);
      }
      return true;
    }

    /// <summary>
    /// Casts by underlying value, so each SaveResult member must have the same numeric value as its
    /// RDMOSaveResult counterpart for the right message to appear.
    /// </summary>
    public static void ShowSaveResultError(SaveResult result, string details)
    {
      RDMOManager.ShowSaveResultError((RDMOSaveResult) result, details);
    }

    /// <summary>
    /// Error shows an error dialog and the other listed codes show warnings. Unlisted values,
    /// success included, show nothing.
    /// </summary>
    public static void ShowSaveResultError(RDMOSaveResult result, string details)
    {
      switch (result)
      {
        case RDMOSaveResult.Error:
          UIService.ShowErrorMessage(RDMOManager.AppendDetails(MsgResources.UnableToSaveEntry, details), false);
          break;
        case RDMOSaveResult.Forbidden:
          UIService.ShowWarningMessage(RDMOManager.AppendDetails(MsgResources.UnableToSaveAccessDenied, details), false);
          break;
        case RDMOSaveResult.InvalidEntity:
          UIService.ShowWarningMessage(RDMOManager.AppendDetails(MsgResources.UnableToSaveInvalidData, details), false);
          break;
        case RDMOSaveResult.AlreadyExist:
          UIService.ShowWarningMessage(RDMOManager.AppendDetails(MsgResources.UnableToSaveAlreadyExists, details), false);
          break;
        case RDMOSaveResult.MaxSessionReached:
          UIService.ShowWarningMessage(RDMOManager.AppendDetails(MsgResources.UnableToAddTheSessionYouHaveReachedTheMaximumAllowedForYourSubscription, details), false);
          break;
        case RDMOSaveResult.NotFound:
          UIService.ShowWarningMessage(RDMOManager.AppendDetails(MsgResources.UnableToSaveNotFound, details), false);
          break;
        case RDMOSaveResult.LicenseExpired:
          UIService.ShowWarningMessage(RDMOManager.AppendDetails(MsgResources.UnableToSaveLicenseExpired, details), false);
          break;
        default:
          break;
      }
    }

    public static RDMOSaveBackupResult StarBackupHistory(string dataSourceName, int selectedId, bool star)
    {
      if (!RDMOManager.EnsureLogged(false))
        return RDMOSaveBackupResult.Error;
      return RDMOManager.WebProxy.StarBackupHistory(dataSourceName, selectedId, star);
    }

    /// <summary>
    /// Maps the four known product types one to one; every other value becomes None.
    /// </summary>
    public static RDMOSubscriptionType ToRDMOSubscriptionType(SubscriptionProductType subscriptionType)
    {
      switch (subscriptionType)
      {
        case SubscriptionProductType.RDMOPremium:
          return RDMOSubscriptionType.RDMOPremium;
        case SubscriptionProductType.RDMOStandard:
          return RDMOSubscriptionType.RDMOStandard;
        case SubscriptionProductType.ServerPremium:
          return RDMOSubscriptionType.ServerPremium;
        case SubscriptionProductType.ServerStandard:
          return RDMOSubscriptionType.ServerStandard;
        default:
          return RDMOSubscriptionType.None;
      }
    }

    /// <summary>
    /// Fetches the licenses only to contact the service and discards them. Returns false only when
    /// login fails.
    /// </summary>
    private static bool RefreshUserLicenses()
    {
      if (!RDMOManager.EnsureLogged(false))
        return false;
      RDMOManager.GetUserLicenses();
      return true;
    }

    /// <summary>
    /// Returns the message alone when details is null or empty. Otherwise it returns the message,
    /// the newline resource, then the details.
    /// </summary>
    private static string AppendDetails(string message, string details)
    {
      string str = message;
      if (!string.IsNullOrEmpty(details))
        str += Resources.StringFormatNewLine + details;
      return str;
    }

    /// <summary>
    /// Login runs only when not logged in. Every caller in this class passes false.
    /// </summary>
    private static bool EnsureLogged(bool forcePromptLucid)
    {
      if (!RDMOManager.IsLogged && !RDMOManager.Login(forcePromptLucid, false))
        return false;
      return true;
    }

    /// <summary>
    /// Null or empty becomes an empty string, so the query still carries an empty sn value.
    /// </summary>
    private static object EscapeParameter(string value)
    {
      if (string.IsNullOrEmpty(value))
        return (object) string.Empty;
      return (object) Uri.EscapeUriString(value);
    }

    /// <summary>
    /// Returns true only when the whole body equals "1". A null stream, any other body, or an
    /// exception (which is logged) gives false.
    /// </summary>
    private static bool SendRegistrationRequest(string url)
    {
      HttpWebRequest httpWebRequest = (HttpWebRequest) WebRequest.Create(url);
      httpWebRequest.KeepAlive = false;
      try
      {
        using (HttpWebResponse httpWebResponse = (HttpWebResponse) httpWebRequest.GetResponse())
        {
          using (Stream responseStream = httpWebResponse.GetResponseStream())
          {
            if (responseStream != null)
            {
              using (StreamReader streamReader = new StreamReader(responseStream))
              {
                if (streamReader.ReadToEnd() == "1")
                  return true;
              }
            }
            return false;
          }
        }
      }
      catch (Exception ex)
      {
        LogManager.LogDebug(ex, false);
        return false;
      }
    }

    /// <summary>
    /// One key serves both directions. Backups written under a different key would fail to decrypt
    /// here and show the decrypt error.
    /// </summary>
    private static string GetBackupEncryptionKey()
    {
      return "<BACKUP_ENCRYPTION_KEY>";
    }

    /// <summary>
    /// The sender email is chosen in this order: the logged-in account, locked so it cannot be
    /// edited; the saved error email; the registration email; the standard registration email; then
    /// the saved user name.
    /// </summary>
    private static EmailInfo CreateEmailInfo()
    {
      EmailInfo emailInfo = new EmailInfo();
      emailInfo.Email = OptionManager.Options.ErrorEmail;
      emailInfo.CompanyName = OptionManager.Options.ErrorCompany;
      emailInfo.Name = OptionManager.Options.ErrorName;
      if (RDMOManager.IsLogged)
      {
        emailInfo.LockedEmail = true;
        emailInfo.Email = RDMOManager.LoggedUserName;
      }
      else if (string.IsNullOrEmpty(OptionManager.Options.ErrorEmail))
      {
        if (!string.IsNullOrEmpty(OptionManager.Options.RegistrationEmail))
          emailInfo.Email = OptionManager.Options.RegistrationEmail;
        else if (!string.IsNullOrEmpty(OptionManager.Options.StandardRegistrationEmail))
          emailInfo.Email = OptionManager.Options.StandardRegistrationEmail;
        else
          emailInfo.Email = OptionManager.Options.RDMOUserName;
      }
      // An empty saved name falls back to the registration name.
      if (string.IsNullOrEmpty(OptionManager.Options.ErrorName))
        emailInfo.Name = OptionManager.Options.RegistrationName;
      return emailInfo;
    }

    /// <summary>
    /// The gzip stream is disposed once EncryptBasic returns. The returned encrypted stream belongs
    /// to the caller, which Backup disposes.
    /// </summary>
    private static Stream CompressAndEncrypt(Stream stream)
    {
      using (Stream input = StreamUtils.GetCompressedGZipStream(stream))
        return EncryptionManager.EncryptBasic(input, RDMOManager.GetBackupEncryptionKey());
    }

    /// <summary>
    /// Null or empty input is returned unchanged. A failed decryption shows an error and returns an
    /// empty array, and Restore then deserializes that.
    /// </summary>
    private static byte[] DecryptAndDecompress(byte[] encryptedData)
    {
      if (ArrayUtils.IsNullOrEmpty((Array) encryptedData))
        return encryptedData;
      byte[] data = EncryptionManager.DecryptBasic(encryptedData, RDMOManager.GetBackupEncryptionKey());
      if (data == null)
      {
        UIService.ShowErrorMessage(MsgResources.UnableToDecryptTheData, false);
        return new byte[0];
      }
      using (MemoryStream memoryStream = new MemoryStream(data))
      {
        memoryStream.Position = 0L;
        using (Stream uncompressedGzipStream = StreamUtils.GetUncompressedGZipStream((Stream) memoryStream))
          return StreamUtils.ToArray(uncompressedGzipStream);
      }
    }

    /// <summary>
    /// Adapts this static manager to ICloudDataSource so the web client from WebProxy can read the
    /// server and start a login or logout. The bool result of Login is discarded.
    /// </summary>
    public class CloudManagerWrapper : ICloudDataSource
    {
      string ICloudDataSource.Server => RDMOManager.Server;

      void ICloudDataSource.Login()
      {
        RDMOManager.Login(false, false);
      }

      void ICloudDataSource.Logoff(bool resetCredentials)
      {
        RDMOManager.Logout(resetCredentials);
      }
    }
  }
}

/*
 * Keeps a list of Connection entries as one serialized text object in an S3-compatible bucket,
 * exposed as a deprecated file-style data source. Every read and write goes through one cached
 * IAmazonS3 client. CreateAmazonS3Client builds that client from the provider, the region or
 * service URL and the access keys, then probes it with a bucket listing. GetConnections,
 * SaveConnection and DeleteConnection each read the whole object through LoadConnections, change
 * the list in memory, and write the whole list back with SaveConnectionData.
 * UnhandledAmazonS3Exception splits S3 errors into those shown to the user and swallowed, and
 * those rethrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Xml.Serialization;

using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;

using Daldevel.RemoteDesktopManager.AddOn.Controls;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;
using Resources;
using Amazon;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// SecretAccessKey is marked XmlIgnore, so XML serialization stores the secret key only as the
    /// encrypted SafeSecretAccessKey.
    /// </summary>
    [Serializable, XmlSerializerAssembly("Services.XmlSerializers")]
    public class S3ConnectionDataSource : BaseConnectionDataSource
    {
        /// <summary>
        /// Shared by all reads and writes. While it holds a non-null client, CreateAmazonS3Client
        /// returns it unchanged, so later edits to keys, provider or region do not rebuild it in
        /// this instance.
        /// </summary>
        IAmazonS3 amazonS3Client;
        /// <summary>
        /// The image and SVG properties only select the S3 artwork for the dashboard and lists.
        /// </summary>
        public override Core.Graphics.IImage DashboardImageLarge
        {
            get
            {
                return ImageResources.DashboardS3Large;
            }
        }

        public override Core.Graphics.IImage ImageLarge
        {
            get 
            {
                return ImageResources.DataSourceS3Large;
            }
        }

        public override Core.Graphics.IImage ImageSmall
        {
            get 
            {
                return ImageResources.DataSourceS3Small;
            }
        }

        /// <summary>
        /// Throws before asking the base class for settings when no internet connection is found.
        /// </summary>
        public override DataSourceSettings GetDataSourceSettings()
        {
            if (!IsInternetConnected())
            {
                throw new Exception(Convertor.IntPtrToString(new IntPtr(88013), Convertor.SystemType.Xamarin));
            }

            return base.GetDataSourceSettings();
        }

        /// <summary>
        /// Returns true as soon as PingManager reports a connection. Otherwise it shows an error
        /// only when this source is the selected one and not offline, so checks on other sources
        /// fail silently.
        /// </summary>
        protected bool IsInternetConnected()
        {
            if (PingManager.HasActiveInternetConnection)
            {
                return true;
            }

            if (!IsOffline && DataSourceManager.DataSourceID == this.ID.ToString())
            {
                UIService.ShowErrorMessage(string.Format(MsgResources.XUnableToDetectTheInternet, this.Name));
            }

            return false;
        }

        /// <summary>
        /// The callers block on this with GetAwaiter().GetResult(). It uses the cached field, so
        /// amazonS3Client must already be set.
        /// </summary>
        async Task<PutObjectResponse> PutObjectRequestAsync(PutObjectRequest putObjectRequest)
        {
            return await amazonS3Client.PutObjectAsync(putObjectRequest);
        }

        /// <summary>
        /// Returns the cached client, or builds and probes a new one. Returns null when the probe
        /// fails with a handled S3 error or with any other exception.
        /// </summary>
        private IAmazonS3 CreateAmazonS3Client()
        {
            IAmazonS3 tmpAmazonS3Client;
            if (amazonS3Client != null)
            {
                return amazonS3Client;
            }

            using (WaitCursor waitCursor = new WaitCursor())
            {
                try
                {
                    AmazonS3Config config = new AmazonS3Config();

                    
                    // Amazon maps the stored region through S3Manager, two providers use fixed
                    // service URLs, and Offline uses the user's ServiceURL. Any other value keeps
                    // the config defaults.
                    switch (this.S3Provider)
                    {
                        case S3ProviderType.Amazon:
                            config.RegionEndpoint = Daldevel.RemoteDesktopManager.Managers.S3Manager.AmazonRegionEndpointToRegionEndpoint(this.AmazonRegionEndpoint);
                            break;
                        case S3ProviderType.CloudianHyperStore:
                            config.ServiceURL = Convertor.IntPtrToString(new IntPtr(83020), Convertor.SystemType.Xamarin);
                            break;
                        case S3ProviderType.WasabiHotCloudStorage:
                            config.ServiceURL = Convertor.IntPtrToString(new IntPtr(83027), Convertor.SystemType.Xamarin);
                            break;
                        case S3ProviderType.Offline:
                            config.ServiceURL = this.ServiceURL;
                            break;
                        default:
                            break;
                    }

                    // The field is set before the probe runs. LoadConnectionData and
                    // SaveConnectionData store the return value back into the field, so a null
                    // return after a failed probe clears it again.
                    amazonS3Client = new AmazonS3Client(AccessKeyId, SecretAccessKey, config);

                    // Lists the buckets synchronously to check connectivity and credentials. Any
                    // failure here goes to the catch blocks below.
                    amazonS3Client.ListBucketsAsync(new ListBucketsRequest()).GetAwaiter().GetResult();
                    tmpAmazonS3Client = amazonS3Client;
                    return tmpAmazonS3Client;
                }
                catch (AmazonS3Exception awsExc)
                {
                    // Rethrows only errors classed as unhandled. Handled ones have already shown a
                    // message and yield null.
                    if (UnhandledAmazonS3Exception(awsExc, Convertor.IntPtrToString(new IntPtr(83066), Convertor.SystemType.Xamarin)))
                    {
                        throw;
                    }
                    return null;

                }
                catch (Exception exc)
                {
                    // Any non-S3 failure is logged without UI and reported as null.
                    LogManager.LogSilentError(exc);
                    return null;
                }

            }
        }

        /// <summary>
        /// Returns true when the caller should rethrow. A null exception or an empty error code
        /// counts as unhandled. Three codes show the credentials message, and one code each shows
        /// bucket-not-found or invalid-bucket-name. Another code offers to create the missing
        /// object. Any code not listed is logged silently with the code, the operation and the
        /// message, then treated as unhandled.
        /// </summary>
        private bool UnhandledAmazonS3Exception(AmazonS3Exception awsExc, string perfomedOperation)
        {
            if (awsExc == null)
            {
                LogManager.LogError(Convertor.IntPtrToString(new IntPtr(83095), Convertor.SystemType.Xamarin));
                return true;
            }
            else if (string.IsNullOrEmpty(awsExc.ErrorCode))
                return true;
            else if (awsExc.ErrorCode.Equals(Convertor.IntPtrToString(new IntPtr(83133), Convertor.SystemType.Xamarin))
                || awsExc.ErrorCode.Equals(global::Resources.Convertor.IntPtrToString(new IntPtr(83786), global::Resources.Convertor.SystemType.Xamarin))
                || awsExc.ErrorCode.Equals(Convertor.IntPtrToString(new IntPtr(83802), Convertor.SystemType.Xamarin)))
            {
                UIService.ShowErrorMessage(MsgResources.PleaseCheckTheProvidedAWSCredentials);
                return false;
            }
            else if (awsExc.ErrorCode.Equals(Convertor.IntPtrToString(new IntPtr(83812), Convertor.SystemType.Xamarin)))
            {
                UIService.ShowErrorMessage(MsgResources.S3BucketNotFound);
                return false;

            }
            else if (awsExc.ErrorCode.Equals(Convertor.IntPtrToString(new IntPtr(83831), Convertor.SystemType.Xamarin)))
            {
                UIService.ShowErrorMessage(MsgResources.S3InvalidBucketName);
                return false;
            }
            else if (awsExc.ErrorCode.Equals(Convertor.IntPtrToString(new IntPtr(83717), Convertor.SystemType.Xamarin)))
            {
                // If the user confirms, an empty object is written. The next load then reads empty
                // text and yields an empty list. Errors from that write can propagate out of this
                // method.
                if (UIService.ShowOKCancelConfirmationMessage(MsgResources.S3FileNotFoundDoYouWantUsToCreateIt))
                    SaveConnectionData(string.Empty);
                return false;
            }
            else
            {
                LogManager.LogSilentError(string.Format(Convertor.IntPtrToString(new IntPtr(83739)), awsExc.ErrorCode, perfomedOperation, awsExc.Message));
                return true;
            }
        }

        /// <summary>
        /// Returns the object's text. It returns null when no client could be built, the bucket or
        /// key is blank, or a non-S3 exception occurs. It returns an empty string after a handled
        /// S3 error. LoadConnections reads null as unreadable and empty text as no entries.
        /// </summary>
        private string LoadConnectionData()
        {
            amazonS3Client = CreateAmazonS3Client();
            if (amazonS3Client == null)
                return null;

            using (WaitCursor waitCursor = new WaitCursor())
            {
                try
                {
                    // This check runs after client creation, so the bucket probe still happens
                    // even when bucket or key is blank.
                    if(String.IsNullOrWhiteSpace(this.BucketName) || String.IsNullOrWhiteSpace(this.KeyName))
                        return null;

                    GetObjectRequest getObjectRequest = new GetObjectRequest
                    {
                        BucketName = this.BucketName,
                        Key = this.KeyName
                    };

                    if (OptionManager.Options.IsDebugLevel(DebugLevel.Information))
                        LogManager.LogDebug(string.Format(Convertor.IntPtrToString(new IntPtr(82960)), this.KeyName, this.BucketName), DebugLevel.Information);


                    using (GetObjectResponse response = amazonS3Client.GetObjectAsync(getObjectRequest).GetAwaiter().GetResult())
                    using (Stream responseStream = response.ResponseStream)
                    using (MemoryStream responseMemoryStreams = new MemoryStream())
                    {
                        StreamUtils.Copy(responseStream, responseMemoryStreams);
                        // The copy leaves the memory stream at its end. Without rewinding,
                        // ReadToEnd would return an empty string, which would look like an empty
                        // list.
                        responseMemoryStreams.Position = 0;

                        // StreamReader with no encoding argument defaults to UTF-8 and honours a
                        // byte order mark.
                        using (StreamReader streamReader = new StreamReader(responseMemoryStreams))
                        {
                            return streamReader.ReadToEnd();
                        }
                    }
                }
                catch (AmazonS3Exception awsExc)
                {
                    // A handled error returns empty text, which LoadConnections turns into an
                    // empty list. A following SaveConnection would then write a list holding only
                    // the new entry.
                    if (UnhandledAmazonS3Exception(awsExc, Convertor.IntPtrToString(new IntPtr(83148), Convertor.SystemType.Xamarin)))
                        throw;
                    else
                        return string.Empty;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Overwrites the whole object with the given text. Handled S3 errors are swallowed after
        /// their message, so the caller carries on as if the write worked. Unhandled S3 errors and
        /// all other exceptions propagate, and the other exceptions are also logged.
        /// </summary>
        private void SaveConnectionData(string fileContent)
        {
            amazonS3Client = CreateAmazonS3Client();
            using (WaitCursor waitCursor = new WaitCursor())
            {
                try
                {
                    var request = new PutObjectRequest();
                    request.BucketName = this.BucketName;
                    request.Key = this.KeyName;
                    request.ContentBody = fileContent;
                    request.AutoCloseStream = true;
                    //Put the object in S3
                    PutObjectRequestAsync(request).GetAwaiter().GetResult();
                }
                catch (AmazonS3Exception awsExc)
                {
                    if (UnhandledAmazonS3Exception(awsExc, Convertor.IntPtrToString(new IntPtr(83162), Convertor.SystemType.Xamarin)))
                        throw;
                }
                catch (Exception exc)
                {
                    LogManager.LogSilentError(exc);
                    throw;
                }
            }
        }

        public String AccessKeyId { get; set; }

        /// <summary>
        /// XmlSerializer leaves the element out when the value equals USWest1. The constructor sets
        /// the same value, so a freshly created instance and a deserialized one agree.
        /// </summary>
        [DefaultValue(AmazonRegionEndpoint.USWest1)]
        public AmazonRegionEndpoint AmazonRegionEndpoint { get; set; }

        public String BucketName { get; set; }

        public override DataSourceCategory DataSourceCategory
        {
            get
            {
                return DataSourceCategory.Unknown;
            }
        }

        public override DataSourceCategoryDetail DataSourceCategoryDetail
        {
            get
            {
                return DataSourceCategoryDetail.OfflineStorage;
            }
        }

        public override DataSourceType DataSourceType
        {
            get
            {
                return DataSourceType.S3;
            }
        }

        public override DataSourceUsage DataSourceUsage
        {
            get
            {
                return DataSourceUsage.File;
            }
        }

        public override bool IsDeprecated
        {
            get
            {
                return true;
            }
        }

        public String KeyName { get; set; }

        /// <summary>
        /// As with the region, the attribute only affects XML serialization; an unset enum field
        /// also defaults to its zero value.
        /// </summary>
        [DefaultValue(S3ProviderType.Amazon)]
        public S3ProviderType S3Provider { get; set; }
        /// <summary>
        /// Persisted encrypted form of the secret key; an empty string means no key.
        /// </summary>
        public string SafeSecretAccessKey { get; set; }

        /// <summary>
        /// Decrypts on get and encrypts on set with the fixed key from GetInternalPrivateKey. Null
        /// or empty input maps to an empty string without calling the encryption routines.
        /// </summary>
        [XmlIgnore]
        public String SecretAccessKey
        {
            get
            {
                if (String.IsNullOrEmpty(this.SafeSecretAccessKey))
                    return string.Empty;
                else
                    return EncryptionManager.DecryptBasic(this.SafeSecretAccessKey, GetInternalPrivateKey());
            }
            set
            {
                if (String.IsNullOrEmpty(value))
                    this.SafeSecretAccessKey = string.Empty;
                else
                    this.SafeSecretAccessKey = EncryptionManager.EncryptBasic(value, GetInternalPrivateKey());
            }
        }

        public String ServiceURL { get; set; }

        public override string SvgName { get { return SvgNames.S3; } }

        public override string TypeName
        {
            get
            {
                return BusinessResources.DataSourceType_S3;
            }
        }

        /// <summary>
        /// Despite its name, this accepts a certificate only when no SSL policy errors are
        /// reported. Its signature fits RemoteCertificateValidationCallback.
        /// </summary>
        public static bool TrustAllCertificateValidation(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Copies this instance's S3 settings into the given source; a target that is not an S3
        /// source stops after the base copy. ServiceURL is copied only when this source is Offline,
        /// so other targets keep their own. The secret key goes through the property, so it is
        /// decrypted here and re-encrypted on the target.
        /// </summary>
        public override void Assign(BaseConnectionDataSource dataSource)
        {
            base.Assign(dataSource);

            S3ConnectionDataSource s3DataSource = dataSource as S3ConnectionDataSource;

            if (s3DataSource == null) return;

            if (S3Provider == S3ProviderType.Offline)
                s3DataSource.ServiceURL = this.ServiceURL;

            s3DataSource.S3Provider = this.S3Provider;
            s3DataSource.BucketName = this.BucketName;
            s3DataSource.SecretAccessKey = this.SecretAccessKey;
            s3DataSource.AmazonRegionEndpoint = this.AmazonRegionEndpoint;
            s3DataSource.AccessKeyId = this.AccessKeyId;
            s3DataSource.KeyName = this.KeyName;
        }

        public override void ClearCredentials()
        {
            base.ClearCredentials();
            AccessKeyId = string.Empty;
            // Assigning an empty string also empties SafeSecretAccessKey, so no encrypted copy is
            // left.
            SecretAccessKey = string.Empty;
        }

        /// <summary>
        /// Returns false without writing when the object could not be read, so an unreadable store
        /// is not overwritten. Otherwise it removes the connection with DoRemove, writes the list
        /// back, and returns true without checking whether anything was removed.
        /// </summary>
        public override bool DeleteConnection(Connection connection)
        {
            List<Connection> listConnection = new List<Connection>();
            Connection[] arrConnection = this.LoadConnections();
            if (arrConnection == null)
                return false;
            if (!ArrayUtils.IsNullOrEmpty(arrConnection))
                listConnection.AddRange(arrConnection);


            BaseConnectionDataSource.DoRemove(listConnection, connection);

            this.SaveConnectionData(SerializationManager.SaveObjectToString(listConnection.ToArray()));

            return true;
        }

        public override Connection[] GetConnections()
        {
            // An unreadable object is reported to callers as no connections.
            return this.LoadConnections() ?? new Connection[0];
        }

        /// <summary>The entries stored in the object, none when it is empty; null when it could not be read.</summary>
        private Connection[] LoadConnections()
        {
            var connectionData = this.LoadConnectionData();
            if (connectionData == null)
                return null;
            if (connectionData.Length == 0)
                return new Connection[0];

            // Non-empty text is deserialized as a Connection array. Parse errors are not caught
            // here.
            return (Connection[])SerializationManager.LoadObjectFromString(connectionData, typeof(Connection[]));
        }

        public override string GetDataSourceFileName()
        {
            return this.KeyName;
        }

        /// <summary>
        /// Uses the same load, change and write cycle as DeleteConnection. Any matching entry is
        /// removed before the connection is appended, so the saved one ends up last. It returns
        /// false, never null, when the object is unreadable.
        /// </summary>
        public override bool? SaveConnection(Connection connection)
        {
            List<Connection> listConnection = new List<Connection>();
            Connection[] arrConnection = this.LoadConnections();
            if (arrConnection == null)
                return false;
            if (!ArrayUtils.IsNullOrEmpty(arrConnection))
                listConnection.AddRange(arrConnection);


            BaseConnectionDataSource.DoRemove(listConnection, connection);
            listConnection.Add(connection);

            this.SaveConnectionData(SerializationManager.SaveObjectToString(listConnection.ToArray()));

            return true;
        }

        /// <summary>
        /// Runs after the base defaults and fills KeyName and Name only when they are blank, so
        /// values already set are kept.
        /// </summary>
        public override void SetDefaultSettings()
        {
            base.SetDefaultSettings();
            if (string.IsNullOrWhiteSpace(this.KeyName))
                this.KeyName = Convertor.IntPtrToString(new IntPtr(88016), Convertor.SystemType.Xamarin);

            if (string.IsNullOrWhiteSpace(this.Name))
                this.Name = Convertor.IntPtrToString(new IntPtr(83176), Convertor.SystemType.Xamarin);
        }

        /// <summary>
        /// The same key both encrypts and decrypts SafeSecretAccessKey, so stored values are read
        /// back only while this value stays the same.
        /// </summary>
        private static string GetInternalPrivateKey()
        {
            return Convertor.IntPtrToString(new IntPtr(83198), Convertor.SystemType.Xamarin);
        }

        public S3ConnectionDataSource()
            : base()
        {
            // Matches the DefaultValue attribute on AmazonRegionEndpoint.
            this.AmazonRegionEndpoint = AmazonRegionEndpoint.USWest1;
        }
    }
}

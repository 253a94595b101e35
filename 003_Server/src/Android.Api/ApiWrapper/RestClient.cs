/*
 * Sends JSON requests over HttpWebRequest to one base address and turns the replies into result
 * entities. Every call goes through CreateRequest, which joins the relative URL to the base with
 * FormatUrl and sets the JSON headers, a tokenId header, an optional Authorization header, any
 * subclass headers and one cookie container shared by all requests from this instance. Verbs that
 * carry a body serialize the object with PrepareBodyObject before GetResponse or GetPamResponse
 * reads and deserializes the reply. GetPamResponse maps some HTTP error statuses to SaveResult
 * values, while GetResponse lets web errors propagate. The session methods apply AES only when a
 * session key is set and otherwise pass data through unchanged.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using Daldevel.Utils;
using Newtonsoft.Json;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Newtonsoft.Json.Serialization;

namespace Daldevel.Server.ApiWrapper
{
    public class RestClient
    {
        #region Members

        /// <summary>
        /// Accept asks for JSON replies, while Content is the content type sent on every request,
        /// including the raw byte uploads.
        /// </summary>
        private const string Accept = "application/json";
        private const string Content = "text/json";
        private const string DELETE = "DELETE";
        private const string GET = "GET";
        private const string POST = "POST";
        private const string PUT = "PUT";

        private readonly string baseAddress;
        /// <summary>
        /// One container for the life of the instance, so cookies the server sets are sent back on
        /// every later request from this client.
        /// </summary>
        private readonly CookieContainer cookie;
        #endregion Members

        #region Contructors

        /// <summary>
        /// Chains to the two-argument constructor with Guid.Empty as the token id, which
        /// CreateRequest still sends in the tokenId header.
        /// </summary>
        public RestClient(string baseAddress)
            : this(baseAddress, Guid.Empty)
        {
        }

        public RestClient(string baseAddress, Guid tokenId)
        {
            this.TokenId = tokenId;
            this.cookie = new CookieContainer();

            // Trailing slashes are removed so FormatUrl can join with exactly one slash; for
            // example "host/api/" becomes "host/api".
            baseAddress = baseAddress.TrimEnd('/');

            this.baseAddress = baseAddress;
        }

        #endregion Contructors

        #region Private Methods

        /// <summary>
        /// Reads and deserializes the reply as with GetResponse, but wraps the value in
        /// InfoDataEntity and turns some HTTP error statuses into result codes instead of
        /// exceptions.
        /// </summary>
        private static InfoDataEntity<T> GetPamResponse<T>(HttpWebRequest request)
        {
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    var responseStream = response.GetResponseStream();

                    if (responseStream == null)
                    {
                        return new InfoDataEntity<T>
                        {
                            Result = SaveResult.Error,
                            ErrorMessage = response.StatusDescription
                        };
                    }

                    var readResponse = ReadResponse(responseStream);

                    // Any reply containing this text is treated as a failure even when the HTTP
                    // status was a success.
                    if (readResponse != null && readResponse.Contains("Unexpected exception"))
                    {
                        // This WebException has no Response, so the catch below skips the status
                        // switch and rethrows it to the caller.
                        throw new WebException("Unexpected exception");
                    }

                    try
                    {
                        // Only JsonReaderException, which means the body was not valid JSON, is
                        // reported as ForbiddenAccess; other serializer errors propagate.
                        return new InfoDataEntity<T>(JsonConvert.DeserializeObject<T>(readResponse));
                    }
                    catch (JsonReaderException)
                    {
                        return new InfoDataEntity<T>(SaveResult.ForbiddenAccess);
                    }
                }
            }
            catch (WebException we)
            {
                // 402 and 401 are rethrown to the caller, 204 and 404 become DataNotFound, 403
                // becomes AccessDenied and 400 becomes InvalidInputData. Any other status, or an
                // error with no response, is rethrown.
                if (we.Response is HttpWebResponse response)
                {
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.PaymentRequired:
                        case HttpStatusCode.Unauthorized:
                            throw;
                        case HttpStatusCode.NoContent:
                            return new InfoDataEntity<T>(SaveResult.DataNotFound);
                        case HttpStatusCode.Forbidden:
                            return new InfoDataEntity<T>(SaveResult.AccessDenied);
                        case HttpStatusCode.NotFound:
                            return new InfoDataEntity<T>(SaveResult.DataNotFound);
                        case HttpStatusCode.BadRequest:
                            return new InfoDataEntity<T>(SaveResult.InvalidInputData);
                    }
                }

                throw;
            }
        }

        /// <summary>
        /// Reads the whole reply and deserializes it into T. It has no WebException handling, so
        /// error statuses reach the caller as exceptions. The new() constraint lets it build an
        /// error entity when there is no stream or the body is not JSON.
        /// </summary>
        private static T GetResponse<T>(HttpWebRequest request) where T : BaseResultEntity, new()
        {
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                var responseStream = response.GetResponseStream();

                if (responseStream == null)
                {
                    var errorEntity = new T()
                    {
                        Result = SaveResult.Error,
                        ErrorMessage = response.StatusDescription
                    };

                    return errorEntity;
                }

                var readResponse = ReadResponse(responseStream);

                if(readResponse != null && readResponse.Contains("Unexpected exception"))
                {
                    throw new WebException("Unexpected exception");
                }

                try
                {
                    return JsonConvert.DeserializeObject<T>(readResponse);
                }
                catch (JsonReaderException)
                {
                    return new T
                    {
                        Result = SaveResult.ForbiddenAccess
                    };
                }
            }
        }

        /// <summary>
        /// A null body writes nothing, so the request is sent with an empty body. Closing the
        /// writer also closes the request stream, which completes the body before the response is
        /// requested. The caller's using block then disposes an already closed writer.
        /// </summary>
        private static void PrepareBodyObject<T>(T bodyObject, StreamWriter streamWriter) where T : class
        {
            if (bodyObject == null)
                return;

            // The shared settings use camel-case names and leave out null and default values; for
            // example, Count = 0 and Name = null are both omitted from the JSON.
            var data = JsonConvert.SerializeObject(bodyObject, JsonSerializerSettings);

            streamWriter.Write(data);
            streamWriter.Flush();
            streamWriter.Close();
        }

        /// <summary>
        /// Copies the stream into memory in 16 KB chunks until Read returns 0 and returns the
        /// bytes. Null input gives null.
        /// </summary>
        private static byte[] ReadCompleteStream(Stream input)
        {
            if (input == null)
                return null;

            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Disposing the reader also disposes the response stream.
        /// </summary>
        private static string ReadResponse(Stream stream)
        {
            string result;
            using (StreamReader reader = new StreamReader(stream))
            {
                result = reader.ReadToEnd();
            }

            return result;
        }

        /// <summary>
        /// Every API method builds its request here, so headers, cookies, compression and
        /// credentials are the same for all verbs.
        /// </summary>
        private HttpWebRequest CreateRequest(string apiUrl, string verb)
        {
            apiUrl = FormatUrl(apiUrl);

            var webRequest = (HttpWebRequest)WebRequest.Create(apiUrl);
            webRequest.ContentType = Content;
            webRequest.Accept = Accept;
            webRequest.Method = verb;
            // Always sent, including when no token id was given.
            webRequest.Headers.Add("tokenId", this.TokenId.ToString());

            // The whole BearerToken string becomes the header value, so it must already hold any
            // scheme prefix.
            if (!string.IsNullOrWhiteSpace(this.BearerToken))
            {
                webRequest.Headers.Add("Authorization", this.BearerToken);
            }

            // Runs after the built-in headers, so a subclass can add headers on top of them.
            this.SetRequestHeaders(webRequest);
            // Gzip and deflate replies are decompressed before ReadResponse sees them.
            webRequest.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            webRequest.CookieContainer = this.cookie;

            // Authenticates with the running process's default credentials.
            webRequest.Credentials = CredentialCache.DefaultCredentials;

            return webRequest;
        }

        /// <summary>
        /// The base version adds nothing; subclasses override it to add headers to each request.
        /// </summary>
        protected virtual void SetRequestHeaders(HttpWebRequest webRequest)
        {

        }

        #endregion Private Methods

        #region Properties

        public string BearerToken { get; set; }

        public bool UseWindowsAuthentication { get; set; }

        /// <summary>
        /// Returns a new settings object on each read, so a caller that changes it does not affect
        /// later serialization.
        /// </summary>
        protected static JsonSerializerSettings JsonSerializerSettings
        {
            get
            {
                return new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver(), DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore };
            }
        }

        /// <summary>
        /// When this is null or empty, both SessionEncrypt and SessionDecrypt return their input
        /// unchanged.
        /// </summary>
        internal byte[] SessionKey { get; set; }

        internal Guid TokenId { get; set; }

        #endregion Properties

        #region Security

        public byte[] SessionDecrypt(byte[] cipherData)
        {
            if (this.SessionKey.IsNullOrEmpty())
                return cipherData;

            return EncryptionUtils.AesWithIVDecrypt(cipherData, this.SessionKey);
        }

        public byte[] SessionEncrypt(byte[] plainData)
        {
            if (this.SessionKey.IsNullOrEmpty())
                return plainData;

            return EncryptionUtils.AesWithIVEncrypt(plainData, this.SessionKey);
        }

        #endregion Security

        #region API

        /// <summary>
        /// Sends DELETE without writing a body.
        /// </summary>
        protected DeleteInfoEntity DeleteRequest(string apiUrl)
        {
            return GetResponse<DeleteInfoEntity>(CreateRequest(apiUrl, DELETE));
        }

        /// <summary>
        /// Opens the request stream and writes the JSON body before the response is read.
        /// </summary>
        protected DeleteInfoEntity DeleteRequest<T>(string apiUrl, T postObject) where T : class
        {
            var request = CreateRequest(apiUrl, DELETE);

            using (var sw = new StreamWriter(request.GetRequestStream()))
            {
                PrepareBodyObject(postObject, sw);
            }

            return GetResponse<DeleteInfoEntity>(request);
        }

        /// <summary>
        /// Uses GetPamResponse, so 204, 400, 403 and 404 come back as result codes instead of
        /// exceptions.
        /// </summary>
        protected InfoDataEntity<T> GetPamDataRequest<T>(string apiUrl)
        {
            var request = CreateRequest(apiUrl, GET);
            return GetPamResponse<T>(request);
        }

        /// <summary>
        /// Posts a body of type T and deserializes the reply as InfoDataEntity of K through
        /// GetResponse, so HTTP errors throw.
        /// </summary>
        protected InfoDataEntity<K> GetInfoDataFromBodyRequest<T, K>(string apiUrl, T postObject) where T : class
        {
            var request = CreateRequest(apiUrl, POST);

            using (var sw = new StreamWriter(request.GetRequestStream()))
            {
                PrepareBodyObject(postObject, sw);
            }

            return GetResponse<InfoDataEntity<K>>(request);
        }

        protected InfoDataEntity<T> GetInfoDataRequest<T>(string apiUrl)
        {
            var request = CreateRequest(apiUrl, GET);
            return GetResponse<InfoDataEntity<T>>(request);
        }

        protected InfoMultipleDataEntity<T> GetInfoMultipleDataRequest<T>(string apiUrl)
        {
            var request = CreateRequest(apiUrl, GET);
            return GetResponse<InfoMultipleDataEntity<T>>(request);
        }

        protected InfoMultipleDataEntity<K> GetInfoMultipleFromBodyDataRequest<T, K>(string apiUrl, T postObject) where T : class
        {
            var request = CreateRequest(apiUrl, POST);

            using (var sw = new StreamWriter(request.GetRequestStream()))
            {
                PrepareBodyObject(postObject, sw);
            }

            return GetResponse<InfoMultipleDataEntity<K>>(request);
        }

        /// <summary>
        /// Returns the response body as raw bytes with no JSON parsing; HTTP errors throw, and a
        /// null stream gives null.
        /// </summary>
        protected byte[] GetRawData(string apiUrl)
        {
            var request = CreateRequest(apiUrl, GET);
            using (var response = (HttpWebResponse)request.GetResponse())
            {
                return ReadCompleteStream(response.GetResponseStream());
            }
        }

        /// <summary>
        /// Null content becomes an empty array so that an empty body is still written. The file
        /// name goes into Content-Disposition unquoted.
        /// </summary>
        protected T PostRawData<T>(string apiUrl, byte[] content, string fileName = null) where T : SaveInfoEntity, new()
        {
            if (content == null)
                content = new byte[] { };

            var request = CreateRequest(apiUrl, POST);

            if (!string.IsNullOrEmpty(fileName))
            {
                request.Headers.Add("Content-Disposition", $"inline; filename={fileName}");
            }

            using (var sw = new BinaryWriter(request.GetRequestStream()))
            {
                // BinaryWriter.Write(byte[]) writes the bytes as they are, with no length prefix.
                sw.Write(content);
            }

            return GetResponse<T>(request);
        }

        protected SaveInfoEntity PostRequest(string apiUrl)
        {
            // Posts with a null body, which PrepareBodyObject turns into an empty request body.
            return PostRequest<object, SaveInfoEntity>(apiUrl, null);
        }

        protected SaveInfoEntity PostRequest<T>(string apiUrl, T postObject) where T : class
        {
            return PostRequest<T, SaveInfoEntity>(apiUrl, postObject);
        }

        /// <summary>
        /// The body and the result share type T, and the reply goes through GetPamResponse's status
        /// mapping.
        /// </summary>
        protected InfoDataEntity<T> PostPamRequest<T>(string apiUrl, T postObject) where T : class
        {
            var request = CreateRequest(apiUrl, POST);

            using (var sw = new StreamWriter(request.GetRequestStream()))
            {
                PrepareBodyObject(postObject, sw);
            }

            return GetPamResponse<T>(request);
        }

        /// <summary>
        /// The shared path for the PostRequest overloads: it serializes the body, posts it and
        /// deserializes the reply as U.
        /// </summary>
        protected U PostRequest<T, U>(string apiUrl, T postObject) where T : class where U : SaveInfoEntity, new()
        {
            var request = CreateRequest(apiUrl, POST);

            using (var sw = new StreamWriter(request.GetRequestStream()))
            {
                PrepareBodyObject(postObject, sw);
            }

            return GetResponse<U>(request);
        }

        /// <summary>
        /// Like PostPamRequest, but sent with PUT.
        /// </summary>
        protected InfoDataEntity<T> PutPamRequest<T>(string apiUrl, T postObject) where T : class
        {
            var request = CreateRequest(apiUrl, PUT);

            using (var sw = new StreamWriter(request.GetRequestStream()))
            {
                PrepareBodyObject(postObject, sw);
            }

            return GetPamResponse<T>(request);
        }

        /// <summary>
        /// Sends the body with PUT and reads an InfoMultipleDataEntity of K through GetResponse.
        /// </summary>
        protected InfoMultipleDataEntity<K> PutInfoMultipleFromBodyDataRequest<T, K>(string apiUrl, T postObject) where T : class
        {
            var request = CreateRequest(apiUrl, PUT);

            using (var sw = new StreamWriter(request.GetRequestStream()))
            {
                PrepareBodyObject(postObject, sw);
            }

            return GetResponse<InfoMultipleDataEntity<K>>(request);
        }

        protected SaveInfoEntity PutRequest(string apiUrl)
        {
            // Sends PUT with an empty body.
            return PutRequest<object, SaveInfoEntity>(apiUrl, null);
        }

        protected SaveInfoEntity PutRequest<T>(string apiUrl, T putObject) where T : class
        {
            return PutRequest<T, SaveInfoEntity>(apiUrl, putObject);
        }

        /// <summary>
        /// The shared path for the PutRequest overloads, mirroring the generic PostRequest.
        /// </summary>
        protected U PutRequest<T, U>(string apiUrl, T putObject) where T : class where U : SaveInfoEntity, new()
        {
            var request = CreateRequest(apiUrl, PUT);

            using (var sw = new StreamWriter(request.GetRequestStream()))
            {
                PrepareBodyObject(putObject, sw);
            }

            return GetResponse<U>(request);
        }

        #endregion API

        #region Utilities

        /// <summary>
        /// Null or empty gives the base address itself. Otherwise trailing slashes are trimmed and
        /// one leading slash is ensured; for example, "users/" on base "host/api" gives
        /// "host/api/users".
        /// </summary>
        string FormatUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
                return this.baseAddress;

            url = url.TrimEnd('/');

            if (!url.StartsWith("/"))
                url = "/" + url;

            return this.baseAddress + url;
        }

        #endregion Utilities

        /// <summary>
        /// Turns hex text into bytes, decrypts it with the session key and decodes the result as
        /// UTF-8. Null or empty text is returned unchanged.
        /// </summary>
        protected string SessionDecrypt(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText))
                return cipherText;

            var cipherData = cipherText.HexStringToByteArray();
            var plainData = this.SessionDecrypt(cipherData);

            return Encoding.UTF8.GetString(plainData);
        }

        /// <summary>
        /// Null returns null, but an empty string is still encoded and encrypted. The result is hex
        /// text, the form the string SessionDecrypt expects.
        /// </summary>
        protected string SessionEncrypt(string plainText)
        {
            if (plainText == null)
                return null;

            var plainData = Encoding.UTF8.GetBytes(plainText);
            return this.SessionEncrypt(plainData).ByteArrayToHexString();
        }
    }
}

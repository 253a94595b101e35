using System;
using System.IO;
using System.Net;
using System.Text;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Twilio.Model;
using Daldevel.RemoteDesktopManager.Properties;
using Newtonsoft.Json.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Sends the two factor validation code by SMS through the Twilio REST API (Messages resource of the account).
    /// </summary>
    public static class SmsManager
    {
        /// <summary>
        /// Base address of the Twilio REST API; a setting so that another endpoint can be used.
        /// </summary>
        public static string TwilioApiUrl { get; set; } = "https://api.twilio.com/2010-04-01/";

        /// <summary>
        /// Sends the validation code of <paramref name="twoFactorInfo"/> to its phone number (the account name).
        /// The returned message holds the error of Twilio when the SMS was refused.
        /// </summary>
        public static Message SendSms(string accountSid, string authToken, string from, TwoFactorInfo twoFactorInfo)
        {
            if (twoFactorInfo == null || string.IsNullOrEmpty(twoFactorInfo.AccountName))
            {
                return new Message { ErrorMessage = "No phone number to send the validation code to." };
            }

            string body = "To=" + Uri.EscapeDataString(twoFactorInfo.AccountName)
                + "&From=" + Uri.EscapeDataString(from)
                + "&Body=" + Uri.EscapeDataString(string.Format(MsgResources.YourValidationCodeIsX, twoFactorInfo.ValidationCode));
            byte[] content = Encoding.UTF8.GetBytes(body);

            string baseUrl = TwilioApiUrl.EndsWith("/") ? TwilioApiUrl : TwilioApiUrl + "/";
            var request = (HttpWebRequest)WebRequest.Create(baseUrl + "Accounts/" + Uri.EscapeDataString(accountSid) + "/Messages.json");
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(accountSid + ":" + authToken));
            request.ContentLength = content.Length;

            try
            {
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(content, 0, content.Length);
                }

                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    var answer = ReadAnswer(response);
                    return new Message { ErrorMessage = answer?.Value<string>("error_message") };
                }
            }
            catch (WebException ex)
            {
                LogManager.LogSilentError(ex);

                var answer = ex.Response == null ? null : ReadAnswer(ex.Response);
                return new Message { ErrorMessage = answer?.Value<string>("message") ?? ex.Message };
            }
        }

        private static JObject ReadAnswer(WebResponse response)
        {
            using (Stream stream = response.GetResponseStream())
            {
                string text = stream == null ? null : new StreamReader(stream, Encoding.UTF8).ReadToEnd();
                try
                {
                    return string.IsNullOrWhiteSpace(text) ? null : JObject.Parse(text);
                }
                catch (Newtonsoft.Json.JsonException)
                {
                    return null;
                }
            }
        }
    }
}

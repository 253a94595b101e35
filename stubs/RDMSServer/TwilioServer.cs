// Stand-in for Twilio's REST API, which cannot be had here: only the Messages resource of one account
// (POST /2010-04-01/Accounts/{AccountSid}/Messages.json, form-encoded To, From and Body), on loopback, for
// 005's SmsManager (its TwilioApiUrl setting is pointed at BaseAddress). Requests authenticate with basic
// authentication, the account SID and auth token; a wrong one gets Twilio's error body (401, code 20003). Nothing is
// sent: each message's To and Body are kept in Messages.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Web;
using Daldevel.Stubs.FileHosts;
using Newtonsoft.Json.Linq;

namespace Daldevel.Stubs.RDMS
{
	public sealed class TwilioServer : LoopbackHttpServer
	{
		public TwilioServer(string accountSid, string authToken)
		{
			AccountSid = accountSid;
			AuthToken = authToken;
		}

		public string AccountSid { get; }

		public string AuthToken { get; }

		/// <summary>The address of the API version, for <c>SmsManager.TwilioApiUrl</c>.</summary>
		public string BaseAddress => Address + "2010-04-01/";

		/// <summary>The messages accepted, as "To: Body".</summary>
		public List<string> Messages { get; } = new List<string>();

		protected override byte[] Answer(HttpListenerRequest request, byte[] body, HttpListenerResponse response)
		{
			var path = request.Url.AbsolutePath;
			if (request.HttpMethod != "POST" || path != "/2010-04-01/Accounts/" + AccountSid + "/Messages.json")
				return Text(response, 404, "application/json", new JObject { ["code"] = 20404, ["message"] = "The requested resource " + path + " was not found", ["status"] = 404 }.ToString());

			var authorization = request.Headers["Authorization"] ?? string.Empty;
			if (authorization != "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(AccountSid + ":" + AuthToken)))
				return Text(response, 401, "application/json", new JObject { ["code"] = 20003, ["message"] = "Authenticate", ["more_info"] = "https://www.twilio.com/docs/errors/20003", ["status"] = 401 }.ToString());

			var form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
			string to = form["To"], from = form["From"], text = form["Body"];
			Messages.Add(to + ": " + text);

			var sid = "SM" + Guid.NewGuid().ToString("N");
			return Text(response, 201, "application/json", new JObject
			{
				["sid"] = sid,
				["account_sid"] = AccountSid,
				["to"] = to,
				["from"] = from,
				["body"] = text,
				["status"] = "queued",
				["error_code"] = null,
				["error_message"] = null,
				["uri"] = "/2010-04-01/Accounts/" + AccountSid + "/Messages/" + sid + ".json"
			}.ToString());
		}
	}
}

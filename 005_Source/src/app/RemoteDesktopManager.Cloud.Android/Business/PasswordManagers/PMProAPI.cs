/*
 * Declares Newtonsoft.Json-bound classes for three response shapes, each rooted at an object whose
 * "operation" key holds a name, a result and a "Details" payload. The payload differs by shape: an
 * array of resource summaries with a row count, one resource with its account list, or a single
 * account's details. Callers deserialize into the matching Response root and read down through
 * Operation.Details.
 */
using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager.Business.PasswordManagers
{
    public class PMProResourceAccountDetail
    {
        /// <summary>
        /// The JSON keys contain spaces and capitals, so every property needs an explicit
        /// JsonProperty key. Renaming a property is harmless, but a wrong quoted key just leaves
        /// the property null.
        /// </summary>
        [JsonProperty("CUSTOM FIELD")]public PMProCustomField[] CustomFields { get; set; }
        [JsonProperty("DESCRIPTION")]public string Description { get; set; }
        /// <summary>
        /// Both times stay as the raw strings received; no date parsing happens in these classes.
        /// </summary>
        [JsonProperty("LAST ACCESSED TIME")]public string LastAccessTime { get; set; }
        [JsonProperty("LAST MODIFIED TIME")]public string LastModifiedTime { get; set; }
        [JsonProperty("PASSWDID")]public string PasswordID { get; set; }
        [JsonProperty("PASSWORD STATUS")]public string PasswordStatus { get; set; }
    }

    public class PMProResourceAccountDetailsOperation
    {
        /// <summary>
        /// Here Details is a single object, unlike the array in PMProResourcesOperation, so each
        /// response shape needs its own operation class.
        /// </summary>
        [JsonProperty("Details")]public PMProResourceAccountDetail Details { get; set; }
        [JsonProperty("name")]public string Name { get; set; }
        [JsonProperty("result")]public PMProOperationResult Result { get; set; }
    }

    public class PMProResourceAccountDetailsResponse
    {
        [JsonProperty("operation")]public PMProResourceAccountDetailsOperation Operation { get; set; }
    }

    public class PMProResourceAccountListOperation
    {
        /// <summary>
        /// This Details object describes one resource and carries its accounts inside it under
        /// "ACCOUNT LIST".
        /// </summary>
        [JsonProperty("Details")]public PMProResourceAccountListResponseDetail Details { get; set; }
        [JsonProperty("name")]public string Name { get; set; }
        [JsonProperty("result")]public PMProOperationResult Result { get; set; }
    }

    public class PMProResourceAccountListResponse
    {
        [JsonProperty("operation")]public PMProResourceAccountListOperation Operation { get; set; }
    }

    public class PMProResourceAccountListResponseDetail
    {
        [JsonProperty("ACCOUNT LIST")] public PMProAccount[] Accounts { get; set; }
        [JsonProperty("CUSTOM FIELD")]public PMProCustomField[] CustomFields { get; set; }
        /// <summary>
        /// Bound to the "DNS NAME" key, whatever the property spelling.
        /// </summary>
        [JsonProperty("DNS NAME")]public string DSNName { get; set; }
        [JsonProperty("DEPARTMENT")]public string Department { get; set; }
        [JsonProperty("LOCATION")]public string Location { get; set; }
        [JsonProperty("PASSWORD POLICY")]public string PasswordPolicy { get; set; }
        [JsonProperty("RESOURCE DESCRIPTION")]public string ResourceDescription { get; set; }
        [JsonProperty("RESOURCE ID")]public string ResourceID { get; set; }
        [JsonProperty("RESOURCE NAME")]public string ResourceName { get; set; }
        [JsonProperty("RESOURCE OWNER")]public string ResourceOwner { get; set; }
        [JsonProperty("RESOURCE TYPE")]public string ResourceType { get; set; }
        [JsonProperty("RESOURCE URL")]public string ResourceURL { get; set; }
    }

    public class PMProResourcesDetail
    {
        /// <summary>
        /// The account count arrives as a string, so a caller needing a number must parse it.
        /// </summary>
        [JsonProperty("NOOFACCOUNTS")]public string NoOfAccounts { get; set; }
        [JsonProperty("RESOURCE DESCRIPTION")]public string ResourceDescription { get; set; }
        [JsonProperty("RESOURCE ID")]public string ResourceID { get; set; }
        [JsonProperty("RESOURCE NAME")]public string ResourceName { get; set; }
        [JsonProperty("RESOURCE TYPE")]public string ResourceType { get; set; }
    }

    public class PMProResourcesOperation
    {
        [JsonProperty("Details")]public PMProResourcesDetail[] Details { get; set; }
        [JsonProperty("name")]public string Name { get; set; }
        [JsonProperty("result")]public PMProOperationResult Result { get; set; }
        /// <summary>
        /// This is the only numeric field here, so an absent key leaves it at 0 rather than null.
        /// </summary>
        [JsonProperty("totalRows")] public int TotalRows { get; set; }
    }

    public class PMProResourcesResponse
    {
        [JsonProperty("operation")]public PMProResourcesOperation Operation { get; set; }
    }
}

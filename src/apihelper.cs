/*
 * Wraps outbound HTTP calls: it gets a token with a client-credentials grant, queries a
 * tag-details service by vehicle number or by tag id, and posts a vehicle lookup with a bearer
 * token. Each method creates its own HttpClient, sends a small payload as form data or JSON, and
 * reduces the outcome to a plain string. Both tag methods parse the reply the same way: the Table2
 * array is read as Table2Data entries, and each entry's Detail name/value pairs are scanned for an
 * accepted EXCCODE before fields are taken from that same entry. Failures come back as sentinel
 * strings or null instead of exceptions, and errors are logged through ClsMaintainLog.
 */
using DAL.Models.TransactionAPI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace DAL
{
    public class apihelper
    {
        ClsMaintainLog logObj = new ClsMaintainLog();

        public apihelper()
        {

        }
        /// <summary>
        /// Posts the grant with Basic authentication built from "username:password" and returns the
        /// access_token field of the JSON reply. It returns null for a non-success status, a
        /// missing field or any exception, and only the exception case is logged. The credentials
        /// are ASCII-encoded, so any character outside ASCII becomes '?' before base64 encoding.
        /// </summary>
        public async Task<String> GetNIC_Token(string apiUrl, string username, string password, string apiId)
        {
            string accessToken = null; // Default value for accessToken

            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    // Add the necessary parameters
                    var requestBody = new Dictionary<string, string>
                    {
                        { "grant_type", "client_credentials" },
                        { "scope", "napix" }
                       
                    };

                    // Encode username and password for Basic Authentication
                    string base64String = Convert.ToBase64String(Encoding.ASCII.GetBytes(username + ":" + password));

                    // Set Authorization Header with Basic Auth
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", base64String);

                    // Send POST request with x-www-form-urlencoded content type
                    var response = await httpClient.PostAsync(apiUrl, new FormUrlEncodedContent(requestBody));

                    if (response.IsSuccessStatusCode)
                    {
                        string responseBody = await response.Content.ReadAsStringAsync();
                        // Parse the response JSON
                        JObject jResults = JObject.Parse(responseBody);

                        // Check if the response contains "access_token"
                        if (jResults.TryGetValue("access_token", out JToken tokens))
                        {
                            // For a string token, JToken.ToString gives the raw value without JSON
                            // quotes.
                            accessToken = tokens.ToString();
                        }
                    }
                }

                // Return access token (or null if not found)
                return accessToken;
            }
            catch (Exception ex)
            {
                // Log the exception
                ClsMaintainLog.WriteErrorLogAPI(nameof(GetNIC_Token), "IN EXCEPTION", "EXCEPTION:" + ex.ToString());
                return accessToken;
            }
        }
        /// <summary>
        /// Looks up tag details by vehicle number and returns "tagId_vehicleClass_bankId" from the
        /// first Table2 entry whose EXCCODE is exactly "00". It returns "SKIP" for a non-success
        /// status, an exception or no qualifying entry, and "NOT FOUND" for a blank body or one
        /// containing FAILURE.
        /// </summary>
        public async Task<string> GetTAGID_ByRegNo_ChasiNo(string getTagIdURL, string vrnNo)
        {
            try
            {
                // This path is appended straight to getTagIdURL, so the base must end in a slash:
                // a base of "x/" gives "x/api/ReqRespTagDetails".
                string apiPath = "api/ReqRespTagDetails";
                // The vehicle number goes in the input field and the verification number stays
                // empty; ValidateTagId fills the fields the other way round.
                var payload = new
                {
                    TagTransactionVarificationInput = vrnNo,
                    TransactionType = "",
                    VarificationNumber = ""
                };

                using (HttpClient client = new HttpClient())
                {
                    string requestJson = JsonConvert.SerializeObject(payload);
                    var content = new StringContent(requestJson, Encoding.UTF8, "application/json");
                    var response = await client.PostAsync(getTagIdURL + apiPath, content);

                    if (!response.IsSuccessStatusCode)
                    {
                        // The status text here is always "Response status: False", because this
                        // branch runs only on failure.
                        ClsMaintainLog.WriteErrorLogAPI(nameof(GetTAGID_ByRegNo_ChasiNo), "Response status: " + response.IsSuccessStatusCode, "REQUEST FAILED");
                        return "SKIP";
                    }

                    // The FAILURE check below is a plain substring match on the whole body, so
                    // that word anywhere, even inside a field value, gives "NOT FOUND" before any
                    // JSON is parsed.
                    string responseText = await response.Content.ReadAsStringAsync();

                    // Null or blank check
                    if (string.IsNullOrWhiteSpace(responseText))
                        return "NOT FOUND";

                    // FAILURE check
                    if (responseText.Contains("FAILURE"))
                        return "NOT FOUND";

                    var root = JsonConvert.DeserializeObject<Dictionary<string, object>>(responseText);
                    // A body without a Table2 key throws here and the catch turns that into
                    // "SKIP". Table2 arrives as a JToken, so ToString writes its JSON back out for
                    // the typed second pass.
                    var table2Json = root["Table2"].ToString();
                    var table2List = JsonConvert.DeserializeObject<List<Table2Data>>(table2Json);

                    foreach (var table2 in table2List)
                    {
                        bool isValid = false;

                        foreach (var detail in table2.Detail)
                        {
                            if (detail.Name == "EXCCODE" && detail.Value == "00")
                            {
                                isValid = true;
                                break;
                            }
                        }

                        // An entry without EXCCODE "00" is skipped entirely, even if it carries a
                        // TAGID.
                        if (!isValid)
                        {
                           
                            continue;
                        }

                        // get TAGID
                        string tagId = "";
                        string VEHCLS_NO = "";
                        string bankId = "";

                        foreach (var detail in table2.Detail)
                        {
                            if (detail.Name == "TAGID")
                            {
                                tagId = detail.Value;
                            }
                            else if (detail.Name == "VEHICLECLASS")
                            {
                               
                                    VEHCLS_NO = detail.Value;
                                    // A value longer than two characters loses its first two, so
                                    // "VC4" becomes "4"; a value of exactly two characters is kept
                                    // whole.
                                    if (!string.IsNullOrEmpty(VEHCLS_NO) && VEHCLS_NO.Length > 2)
                                        VEHCLS_NO = VEHCLS_NO.Substring(2); // Remove first two characters
                               
                            }
                            else if (detail.Name == "BANKID")
                            {
                                bankId = detail.Value;
                            }
                        }

                        // This returns on the first qualifying entry even when fields are missing,
                        // and each missing field leaves an empty segment: an entry with only TAGID
                        // "T1" gives "T1__".
                        return tagId+"_"+ VEHCLS_NO+"_"+ bankId;
                    }

                    // Reached when Table2 is empty or no entry has EXCCODE "00".
                    return "SKIP";
                }
            }
            catch (Exception ex)
            {
                ClsMaintainLog.WriteErrorLogAPI(nameof(GetTAGID_ByRegNo_ChasiNo), "IN EXCEPTION", "EXCEPTION: " + ex.ToString());
                return "SKIP";
            }
        }

        /// <summary>
        /// Posts vrn and clntID as JSON with a bearer token and returns the response body unchanged
        /// for both success and failure statuses, so callers must read the content to tell them
        /// apart. Null comes back only when an exception is thrown.
        /// </summary>
        public async Task<string> GetVehDetails(string apiUrl, string accessToken, string vrn, string clntID)
        {
            try
            {
                var payload = new
                {
                    vrn = vrn,
                    clntID = clntID
                };

                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                    string jsonPayload = JsonConvert.SerializeObject(payload);

                    var response = await httpClient.PostAsync(apiUrl, new StringContent(jsonPayload, Encoding.UTF8, "application/json"));
                    if (!response.IsSuccessStatusCode)
                    {
                        string errorBody = await response.Content.ReadAsStringAsync();
                        return errorBody;
                    }

                    string responseBody = await response.Content.ReadAsStringAsync();
                    return responseBody;

                }
            }
            catch (Exception ex)
            {
                ClsMaintainLog.WriteErrorLogAPI(nameof(GetVehDetails), "IN EXCEPTION", "EXCEPTION:" + ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Checks a tag id against the same tag-details service and returns the TAGID of the first
        /// Table2 entry whose EXCCODE passes a wider test than the lookup by vehicle number uses.
        /// It returns the same "SKIP" and "NOT FOUND" values as GetTAGID_ByRegNo_ChasiNo.
        /// </summary>
        public async Task<string> ValidateTagId(string getTagIdURL, string tagId)
        {
            try
            {
                string apiPath = "api/ReqRespTagDetails";
                var payload = new
                {
                    TagTransactionVarificationInput = "",
                    TransactionType = "",
                    VarificationNumber = tagId
                };

                using (HttpClient httpClient = new HttpClient())
                {
                    string requestJson = JsonConvert.SerializeObject(payload);
                    var content = new StringContent(requestJson, Encoding.UTF8, "application/json");
                    var response = await httpClient.PostAsync(getTagIdURL + apiPath, content);

                    if (!response.IsSuccessStatusCode)
                    {
                        ClsMaintainLog.WriteErrorLogAPI(nameof(ValidateTagId), "Response status: " + response.IsSuccessStatusCode, "REQUEST FAILED");
                        return "SKIP";
                    }

                    string responseText = await response.Content.ReadAsStringAsync();

                    // check empty
                    if (string.IsNullOrWhiteSpace(responseText))
                    {
                        return "NOT FOUND";
                    }

                    // check FAILURE structure
                    if (responseText.Contains("FAILURE"))
                    {
                        return "NOT FOUND";
                    }

                    var root = JsonConvert.DeserializeObject<Dictionary<string, object>>(responseText);
                    var table2Json = root["Table2"].ToString();
                    var table2List = JsonConvert.DeserializeObject<List<Table2Data>>(table2Json);

                    foreach (var table2 in table2List)
                    {
                        bool isValid = false;
                        foreach (var detail in table2.Detail)
                        {
                            // Accepts exactly "00", "02", "04" or "07", or any value that contains
                            // "07" but neither "05" nor "06"; for example, "0107" passes while
                            // "0705" fails.
                            if (detail.Name == "EXCCODE" && (detail.Value == "00" || detail.Value == "02" || detail.Value == "04" || detail.Value == "07" || (detail.Value.Contains("07") && !(detail.Value.Contains("05") || detail.Value.Contains("06")))))
                            {
                                isValid = true;
                                break;
                            }
                        }

                        if (!isValid)
                        {
                            continue;
                        }

                        // A qualifying entry with no TAGID detail falls through to the next entry,
                        // whereas the lookup by vehicle number returns at once.
                        foreach (var detail in table2.Detail)
                        {
                            if (detail.Name == "TAGID")
                            {
                                return detail.Value;
                            }
                        }
                    }

                    // Also reached when Table2 is empty.
                    return "SKIP";
                }
            }
            catch (Exception ex)
            {
                ClsMaintainLog.WriteErrorLogAPI(nameof(ValidateTagId), "IN EXCEPTION", "EXCEPTION: " + ex.ToString());
                return "SKIP";
            }
        }
    }
}

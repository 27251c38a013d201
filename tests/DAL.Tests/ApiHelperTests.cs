/*
 * Calls each gateway method of apihelper against a local gateway and checks the answers its fixed
 * data gives. Tokens come only for the right secret and vehicle data only for an issued token. Tag
 * lookups and validation answer with a value, "NOT FOUND" or "SKIP" instead of throwing.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DAL.Tests
{
    /// <summary>apihelper's four gateway calls against the gateway stand-in (stubs/gateway) that stubs/start.sh starts.</summary>
    public class ApiHelperTests
    {
        private const string Gateway = "http://127.0.0.1:8089/";
        private readonly apihelper api = new apihelper();

        [Fact]
        public async Task GetNIC_Token_GivesATokenToAKnownClientOnly()
        {
            // An issued token is 32 lowercase hex characters, and a wrong secret gives null.
            Assert.Matches("^[0-9a-f]{32}$", await api.GetNIC_Token(Gateway + "token", "plaza-app", "plaza-secret", "1"));
            Assert.Null(await api.GetNIC_Token(Gateway + "token", "plaza-app", "wrong-secret", "1"));
        }

        [Fact]
        public async Task GetTAGID_ByRegNo_ChasiNo_GivesTheUsableTagItsClassAndBank()
        {
            // MH12AB1234's first tag has EXCCODE 03 and is passed over; its class VC4 is trimmed to 4.
            Assert.Equal("34161FA820328E4002D4E5F6_4_607469", await api.GetTAGID_ByRegNo_ChasiNo(Gateway, "MH12AB1234"));
            Assert.Equal("NOT FOUND", await api.GetTAGID_ByRegNo_ChasiNo(Gateway, "XX00ZZ0000"));
            // An unknown service path gives "SKIP" rather than an exception.
            Assert.Equal("SKIP", await api.GetTAGID_ByRegNo_ChasiNo(Gateway + "no-such-service/", "MH12AB1234"));
        }

        [Fact]
        public async Task GetVehDetails_GivesTheVehicleForAnIssuedTokenOnly()
        {
            string token = await api.GetNIC_Token(Gateway + "token", "plaza-app", "plaza-secret", "1");
            // GetVehDetails returns the response body as JSON text, also for a refused token,
            // where the body carries an error field.
            Assert.Equal("NEXON", (string)JObject.Parse(await api.GetVehDetails(Gateway + "vehicle", token, "MH12AB1234", "plaza-app"))["model"]);
            Assert.Equal("invalid_token", (string)JObject.Parse(await api.GetVehDetails(Gateway + "vehicle", "not-issued", "MH12AB1234", "plaza-app"))["error"]);
        }

        [Fact]
        public async Task ValidateTagId_AcceptsOrRefusesByExcCode()
        {
            Assert.Equal("34161FA820328E4002AA0701", await api.ValidateTagId(Gateway, "34161FA820328E4002AA0701")); // 07,03
            Assert.Equal("SKIP", await api.ValidateTagId(Gateway, "34161FA820328E4002AA0702")); // 07,05
        }
    }
}

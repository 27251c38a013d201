/*
 * Runs one lane session and prints each result. It checks the login, reads the current shift and
 * opens a lane shift under a new cash shift code. It then gets a gateway token and the vehicle
 * details, looks up the tag, records one transaction and closes the same lane shift. The shift
 * code and cash shift code found first serve both shift_detail calls and the transaction.
 */
using System;
using System.Configuration;
using System.Threading.Tasks;
using DAL;

namespace Example
{
    /// <summary>
    /// One lane session through the library's own calls, each result on its own line.
    /// Usage: dotnet run --project example -- USER PASSWORD PLAZA LANE VRN
    /// </summary>
    public class Program
    {
        public static async Task<int> Main(string[] args)
        {
            string user = args[0], password = args[1], plaza = args[2], lane = args[3], vrn = args[4];
            var settings = ConfigurationManager.AppSettings;

            string login = DBCommon.CheckUserLogin(user, password);
            Console.WriteLine("CheckUserLogin: " + login);
            if (login != "Y")
            {
                Console.WriteLine("Login refused for " + user);
                return 1;
            }

            // shift[0] is the shift code and shift[1] its name, and the call also sets
            // DBCommon.txn_date. A time that falls in no shift gives an empty code, and int.Parse
            // below throws on it.
            string[] shift = DBCommon.getCurrentShiftCode();
            Console.WriteLine("getCurrentShiftCode: " + shift[0] + " " + shift[1] + ", txn_date " + DBCommon.txn_date);
            int laneNo = int.Parse(lane), shiftCode = int.Parse(shift[0]);
            // For plaza "1234" and lane "5" this is 1234, then the current yyyyMMddHH, two more
            // digits and the lane padded to 05.
            long cashShift = DBCommon.GenerateShiftCode(plaza, lane);
            Console.WriteLine("GenerateShiftCode: " + cashShift);
            Console.WriteLine("shift_detail start: " + DBCommon.shift_detail(user, 1, cashShift, laneNo, shiftCode));

            var api = new apihelper();
            string token = await api.GetNIC_Token(settings["TokenUrl"], settings["ClientId"], settings["ClientSecret"], settings["ApiId"]);
            Console.WriteLine("GetNIC_Token: " + token);
            Console.WriteLine("GetVehDetails: " + await api.GetVehDetails(settings["VehicleDetailsUrl"], token, vrn, settings["ClientId"]));

            string tag = await api.GetTAGID_ByRegNo_ChasiNo(settings["TagDetailsUrl"], vrn);
            Console.WriteLine("GetTAGID_ByRegNo_ChasiNo: " + tag);
            // A found tag reads id_class_bank, as in 34161FA820328E4002D4E5F6_4_607469. "NOT
            // FOUND" or "SKIP" splits to one part, which leaves class 4 and no tag id.
            string[] tagParts = tag.Split('_');
            bool tagFound = tagParts.Length == 3;
            string tagId = tagFound ? tagParts[0] : null;
            int vehicleClass = tagFound ? int.Parse(tagParts[1]) : 4;
            if (tagFound)
            {
                Console.WriteLine("ValidateTagId: " + await api.ValidateTagId(settings["TagDetailsUrl"], tagId));
            }

            // The tag's bank part and the Unix time in seconds, as text, go near the end of the
            // argument list, and the result is the new transaction id.
            string txnId = DBCommon.ProcessInsertTxnDetail(int.Parse(plaza), laneNo, cashShift, 1, vehicleClass, 1, 0, 65, vrn, 0, 1, user, 0, "1",
                shiftCode, 1, tagId, null, null, 0, 0, null, null, vehicleClass, null, null, null, null, "2", null, null, null, null,
                tagFound ? tagParts[2] : null, 0, 0, DateTimeOffset.Now.ToUnixTimeSeconds().ToString());
            Console.WriteLine("ProcessInsertTxnDetail: " + txnId);
            Console.WriteLine("shift_detail end: " + DBCommon.shift_detail(user, 2, cashShift, laneNo, shiftCode));
            return 0;
        }
    }
}

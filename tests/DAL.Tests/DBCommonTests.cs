/*
 * Checks DBCommon's login, shift, query and write helpers against a database seeded with three
 * shifts, MORNING, EVENING and NIGHT, the last running past midnight to 05:59:59. The write tests
 * either delete what they add or read back the newest row by its highest id.
 */
using System;
using System.Data;
using Xunit;

namespace DAL.Tests
{
    /// <summary>DBCommon's calls against the plaza database that stubs/start.sh loads from db/schema.sql. One
    /// class, so that they run one at a time.</summary>
    public class DBCommonTests
    {
        [Fact]
        public void CheckUserLogin_AcceptsTheUsersOwnPasswordOnly()
        {
            Assert.Equal("Y", DBCommon.CheckUserLogin("operator1", "op1@plaza"));
            Assert.Equal("N", DBCommon.CheckUserLogin("operator1", "op2@plaza"));
        }

        [Theory]
        [InlineData("10:00:00", "1")]
        [InlineData("23:30:00", "3")] // overnight shift, before midnight
        [InlineData("03:15:00", "3")] // and after it
        [InlineData("13:59:59.5", "")] // after one shift's last second, before the next one's first
        public void DbGetCurrentShiftCode_FindsTheOpenShiftOfATime(string time, string shiftCode)
        {
            // Only the time of day counts, since the date is always today.
            Assert.Equal(shiftCode, DBCommon.DbGetCurrentShiftCode(DateTime.Today + TimeSpan.Parse(time)));
        }

        [Fact]
        public void GetCurrentShiftCode_GivesTheShiftOfNowAndSetsTheTransactionDate()
        {
            string[] shift = DBCommon.getCurrentShiftCode();
            DateTime now = DateTime.Now;
            Assert.Equal(DBCommon.DbGetCurrentShiftCode(now), shift[0]);
            // Codes 1 to 3 index the names. Run in a gap between shifts, the empty code makes
            // int.Parse throw.
            Assert.Equal(new[] { "MORNING", "EVENING", "NIGHT" }[int.Parse(shift[0]) - 1], shift[1]);
            // The night shift's hours after midnight count for the day before (DATA_REPLICATE 1).
            DateTime day = shift[0] == "3" && now.Hour < 6 ? now.AddDays(-1) : now;
            // For example, at 03:15 on the 14th, inside shift 3, the expected date is the 13th in
            // dd-MMM-yyyy form.
            Assert.Equal(day.ToString("dd-MMM-yyyy"), DBCommon.txn_date);
        }

        [Fact]
        public void GenerateShiftCode_JoinsPlazaTimeAndTwoDigitLane()
        {
            // For plaza 1234 and lane 5 the code is 1234, the current yyyyMMddHH, two digits, then
            // 05.
            Assert.Matches("^1234" + DateTime.Now.ToString("yyyyMMddHH") + @"\d\d05$", DBCommon.GenerateShiftCode("1234", "5").ToString());
        }

        [Fact]
        public void FillDataTableAndGetMultipleRecord_ReadRows()
        {
            DataTable table = DBCommon.FillDataTable("SELECT SHIFT_CODE, SHIFT_DESC FROM MD_SHIFT ORDER BY SHIFT_CODE");
            // Ordered by code, row 2 is shift 3, and its code comes back as an int.
            Assert.Equal(new object[] { 3, "NIGHT" }, table.Rows[2].ItemArray);
            DataSet set = DBCommon.Get_MultipleRecord("SHIFT_DESC", "MD_SHIFT", "WHERE SHIFT_CODE = 2");
            // Get_MultipleRecord names its result table after the table argument.
            Assert.Equal("EVENING", set.Tables["MD_SHIFT"].Rows[0][0]);
        }

        [Fact]
        public void GetSingleRecord_ReadsOneValueOrNull()
        {
            Assert.Equal("05:59:59", DBCommon.GetSingleRecord("SHIFT_END_TIME", "MD_SHIFT", "WHERE SHIFT_CODE = 3"));
            // A where clause that matches no row gives null, not an empty string.
            Assert.Null(DBCommon.GetSingleRecord("SHIFT_END_TIME", "MD_SHIFT", "WHERE SHIFT_CODE = 9"));
        }

        [Fact]
        public void SavaData_RunsAStatementAndCountsItsRows()
        {
            // sava_data returns the rows affected, and the delete below undoes the insert so the
            // test can run again.
            Assert.Equal(1, DBCommon.sava_data("INSERT INTO MD_USER VALUES ('operator9', 'op9@plaza')"));
            Assert.Equal("Y", DBCommon.CheckUserLogin("operator9", "op9@plaza"));
            Assert.Equal(1, DBCommon.sava_data("DELETE FROM MD_USER WHERE USER_ID = 'operator9'"));
        }

        [Fact]
        public void ProcessInsertTxnDetail_RecordsATransactionAndGivesItsId()
        {
            string id = DBCommon.ProcessInsertTxnDetail(1234, 5, 123420261213101505, 1, 4, 1, 0, 65, "MH12AB1234", 0, 1, "operator1", 0, "R-1", 1, 1,
                "34161FA820328E4002D4E5F6", null, null, 0, 0, null, null, 4, null, null, null, null, "2", null, null, null, null, "607469", 0, 0, "1765620905");
            DataTable last = DBCommon.FillDataTable("SELECT TXN_ID, VEH_REG_NO, CCH_VEH_CLASS, TXN_TIMESTAMP FROM TXN_DETAIL ORDER BY TXN_ID DESC LIMIT 1");
            // The class passed as the int 4 is stored as the string "4", and the timestamp is
            // stored as given.
            Assert.Equal(new object[] { long.Parse(id), "MH12AB1234", "4", "1765620905" }, last.Rows[0].ItemArray);
        }

        [Fact]
        public void ShiftDetail_OpensAndClosesALaneShift()
        {
            long cashShift = DBCommon.GenerateShiftCode("1234", "7");
            Assert.Equal(1, DBCommon.shift_detail("operator1", 1, cashShift, 7, 1));
            // Reads the newest shift row by its highest id.
            Assert.Equal(cashShift, DBCommon.FillDataTable("SELECT CASH_SHIFT_CODE FROM SHIFT_DETAIL ORDER BY SHIFT_DETAIL_ID DESC LIMIT 1").Rows[0][0]);
            // Mode 2 closes the shift that mode 1 opened for this cash shift code.
            Assert.Equal(1, DBCommon.shift_detail("operator1", 2, cashShift, 7, 1));
            Assert.Equal(0, DBCommon.shift_detail("operator1", 2, cashShift, 7, 1)); // none open now
        }
    }
}

using System;
using System.Data.Common;
using System.IO;
using Xunit;

namespace DAL.Tests
{
    /// <summary>The request and error logs. ClsMaintainLog's Windows folder name is no folder on Linux: the whole
    /// name, backslashes and all, is one file in the working folder.</summary>
    public class ClsMaintainLogTests
    {
        private static string TodaysLog(string suffix) =>
            File.ReadAllText(@"D:\Mobile_Api_Error_Log\" + DateTime.Now.ToString("dd-MM-yyyy") + suffix);

        [Fact]
        public void WriteApiLog_AppendsTheRecordToTodaysFile()
        {
            string request = "{\"vrn\":\"" + Guid.NewGuid() + "\"}";
            ClsMaintainLog.WriteApiLog("GetVehDetails", request, "{}");
            Assert.Contains(" API : GetVehDetails\r\n Request : " + request + "\r\n", TodaysLog("API_ReqRes_LOG.txt"));
        }

        [Fact]
        public void FailingQuery_IsLoggedToTheErrorFileAndThrownAgain()
        {
            string sql = "SELECT * FROM NO_SUCH_TABLE_" + Guid.NewGuid().ToString("N");
            Assert.ThrowsAny<DbException>(() => DBCommon.FillDataTable(sql));
            Assert.Contains(" Error Point : FillDataTable\r\n STATUS : " + sql + "\r\n", TodaysLog("Error_LOG.txt"));
        }
    }
}

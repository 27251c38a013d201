/*
 * Appends timestamped, banner-separated entries to per-day text files in one fixed log directory,
 * with one file kind for API request and response pairs and another for errors. Both methods build
 * the path, create the directory if it is missing, then append the entry under a shared lock. Any
 * exception while writing is caught and dropped, so a failed write does not reach the caller.
 */
using System;
using System.IO;

namespace DAL
{
    public class ClsMaintainLog
    {
        /// <summary>
        /// Both writers share this lock, so within this process an API entry and an error entry are
        /// written one whole entry at a time, even though they go to different files.
        /// </summary>
        private static readonly object LockObject = new object();

        public ClsMaintainLog() { }

        public static void WriteApiLog(string ApiName, string request, string response)
        {
            lock (LockObject) // Ensures only one thread can access this method at a time
            {
                try
                {
                    string today = DateTime.Now.ToString("dd-MM-yyyy");
                    string dirLoc = @"D:\Mobile_Api_Error_Log";
                    // The dd-MM-yyyy stamp is put in front of the suffix with no separator, so
                    // each calendar day gets its own file for each log kind.
                    string logFilePath = dirLoc + @"\" + today + "API_ReqRes_LOG.txt";
                    if (!Directory.Exists(dirLoc))
                    {
                        Directory.CreateDirectory(dirLoc);
                    }
                    // Each AppendAllText call opens, writes and closes the file, so the five
                    // appends that make up one entry depend on the lock to stay together.
                    File.AppendAllText(logFilePath, "\n==================================================================================================================================================\r\n");
                    DateTime dttm = DateTime.Now;
                    File.AppendAllText(logFilePath, " Date-Time   : " + dttm.ToString() + "\r\n");
                    File.AppendAllText(logFilePath, " API : " + ApiName + "\r\n");
                    File.AppendAllText(logFilePath, " Request : " + request + "\r\n");
                    File.AppendAllText(logFilePath, " Response : " + response + "\r\n");
                }
                catch (Exception)
                {
                }
            }
        }

        public static void WriteErrorLogAPI(string functionName, string status, string error)
        {
            lock (LockObject) // Ensures only one thread can access this method at a time
            {
                try
                {
                    string today = DateTime.Now.ToString("dd-MM-yyyy");
                    string dirLoc = @"D:\Mobile_Api_Error_Log";
                    // This uses the same directory and day stamp as the API log, but a different
                    // suffix keeps errors in their own file.
                    string logFilePath = dirLoc + @"\" + today + "Error_LOG.txt";
                    if (!Directory.Exists(dirLoc))
                    {
                        Directory.CreateDirectory(dirLoc);
                    }
                    File.AppendAllText(logFilePath, "\n==================================================================================================================================================\r\n");
                    DateTime dttm = DateTime.Now;
                    File.AppendAllText(logFilePath, " Date-Time   : " + dttm.ToString() + "\r\n");
                    File.AppendAllText(logFilePath, " Error Point : " + functionName + "\r\n");
                    File.AppendAllText(logFilePath, " STATUS : " + status + "\r\n");
                    File.AppendAllText(logFilePath, " Error  : " + error + "\r\n");
                }
                catch (Exception)
                {
                }
            }
        }
    }
}

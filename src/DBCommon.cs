/*
 * Oracle data-access helpers for a mobile transaction API. Each method builds its own
 * OracleConnection from the "Connection_String" app setting and runs a query, a database function
 * or a stored procedure. Most failures are written through ClsMaintainLog.WriteErrorLogAPI and
 * then rethrown. DbGetCurrentShiftCode and getCurrentShiftCode both load open, non-cancelled
 * MD_SHIFT rows through Get_MultipleRecord and pick the first row whose time window contains a
 * given time. getCurrentShiftCode also writes the shared static txn_date, so callers must call it
 * before reading that field. ProcessInsertTxnDetail and shift_detail pass their arguments to
 * database functions and return each function's return value.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Configuration;
using System.Data;
using System.Linq;

namespace DAL
{
    public class DBCommon
    {
        /// <summary>
        /// Set by the static constructor and again by every instance constructor. Only
        /// FillDataTable reads this field; the other methods read the app setting again themselves.
        /// </summary>
        public static string connectionString;
        /// <summary>
        /// Static, so one value is shared by the whole process. Only getCurrentShiftCode writes it,
        /// in "dd-MMM-yyyy" form. When no shift row matches, it keeps its previous value, which
        /// stays null until a match has happened.
        /// </summary>
        public static string txn_date;
        /// <summary>
        /// Runs once, before the class is first used. If the setting is missing, ToString on null
        /// throws, and the class fails to initialise with a TypeInitializationException.
        /// </summary>
        static DBCommon()
        {
            connectionString = ConfigurationManager.AppSettings["Connection_String"].ToString();
        }
        /// <summary>
        /// Reassigns the same static field from configuration, so creating an instance changes
        /// nothing unless the setting has changed.
        /// </summary>
        public DBCommon()
        {
            connectionString = ConfigurationManager.AppSettings["Connection_String"].ToString();
        }

        /// <summary>
        /// Returns the scalar result of the database function F_CHK_USER_PASS as a string.
        /// ExecuteScalar returns null when there is no row, and this method then returns null. A
        /// SQL NULL comes back as DBNull, whose ToString gives an empty string.
        /// </summary>
        public static string CheckUserLogin(string p_username, string p_password)
        {
            string sQ = "";
            try
            {
                string conString = ConfigurationManager.AppSettings["Connection_String"].ToString();
                using (OracleConnection con = new OracleConnection(conString))
                {
                    con.Open();

                    sQ = "SELECT F_CHK_USER_PASS(:p_username, :p_password) FROM DUAL";
                    using (OracleCommand cmd = new OracleCommand(sQ, con))
                    {
                        // Binds parameters by their names rather than by the order they are added.
                        cmd.BindByName = true;
                        // A null argument is sent as DBNull, so the function receives SQL NULL
                        // instead of the call failing.
                        cmd.Parameters.Add("p_username", OracleDbType.Varchar2).Value = (object)p_username ?? DBNull.Value;
                        cmd.Parameters.Add("p_password", OracleDbType.Varchar2).Value = (object)p_password ?? DBNull.Value;
                        object check = cmd.ExecuteScalar();
                        return check != null ? check.ToString() : null;
                    }
                }
            }
            catch (Exception ex)
            {
                // sQ is assigned only after Open succeeds, so a connection failure is logged with
                // an empty query text.
                ClsMaintainLog.WriteErrorLogAPI(System.Reflection.MethodBase.GetCurrentMethod().Name, sQ, "EXCEPTION:" + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Returns the SHIFT_CODE of the first matching row for the time of day of timeOfShift,
        /// ignoring its date part. Returns an empty string when no row matches or the table is
        /// empty. The query has no ORDER BY, so if windows overlap, the row the database returns
        /// first wins.
        /// </summary>
        public static string DbGetCurrentShiftCode(DateTime timeOfShift)
        {
            string code = string.Empty;
            try
            {
                DataSet shift_ds = Get_MultipleRecord("SHIFT_CODE,SHIFT_DESC,SHIFT_START_TIME,SHIFT_END_TIME, DATA_REPLICATE", "MD_SHIFT", "WHERE SHIFT_STATUS='O' and B_CANCEL=0");

                for (int shift_tr = shift_ds.Tables[0].Rows.Count, i = 0; i < shift_tr; i++)
                {
                    // Column indexes follow the field list on the query: 0 is the code, 2 the
                    // start time and 3 the end time. Each value is parsed back with
                    // Convert.ToDateTime, and only its TimeOfDay is used.
                    string SHIFT_CODE = shift_ds.Tables[0].Rows[i].ItemArray[0].ToString();
                    string SHIFT_START_TIME = shift_ds.Tables[0].Rows[i].ItemArray[2].ToString();
                    string SHIFT_END_TIME = shift_ds.Tables[0].Rows[i].ItemArray[3].ToString();

                    // Same-day window, inclusive at both ends. With start 06:00 and end 14:00, a
                    // time of 10:30 matches and 14:00 also matches. When start equals end, this
                    // branch is taken and only that exact time matches.
                    if (Convert.ToDateTime(SHIFT_START_TIME).TimeOfDay <= Convert.ToDateTime(SHIFT_END_TIME).TimeOfDay)
                    {
                        if ((Convert.ToDateTime(SHIFT_START_TIME).TimeOfDay <= timeOfShift.TimeOfDay) && (timeOfShift.TimeOfDay <= Convert.ToDateTime(SHIFT_END_TIME).TimeOfDay))
                        {
                            code = SHIFT_CODE;
                            break;
                        }
                    }

                    else if (Convert.ToDateTime(SHIFT_START_TIME).TimeOfDay >= Convert.ToDateTime(SHIFT_END_TIME).TimeOfDay)
                    {
                        // Overnight window, because start is later than end. With 22:00–06:00 and
                        // a time of 03:00, both tests are true, so the whole test is true and "==
                        // false" sends control to the else branch, which selects the row. At 23:00
                        // the first test fails, so the inner check runs. At 10:00 neither path
                        // selects the row.
                        if (((Convert.ToDateTime(SHIFT_START_TIME).TimeOfDay >= timeOfShift.TimeOfDay) && (timeOfShift.TimeOfDay <= Convert.ToDateTime(SHIFT_END_TIME).TimeOfDay)) == false)
                        {
                            // Covers the part of an overnight window at or after its start. For
                            // 22:00–06:00, a time of 23:00 passes both tests (after 22:00, and
                            // after 06:00).
                            if ((Convert.ToDateTime(SHIFT_START_TIME).TimeOfDay <= timeOfShift.TimeOfDay) && (timeOfShift.TimeOfDay >= Convert.ToDateTime(SHIFT_END_TIME).TimeOfDay))
                            {
                                code = SHIFT_CODE;
                                break;
                            }
                        }
                        else
                        {
                            // Covers the part of an overnight window at or before its end, such as
                            // 03:00 in 22:00–06:00.
                            code = SHIFT_CODE;
                            break;
                        }
                    }
                }
                // Still string.Empty when the loop ended without a match.
                return code;
            }
            catch (Exception ex)
            {
                // Logs the input time, because no query text is available here.
                ClsMaintainLog.WriteErrorLogAPI(System.Reflection.MethodBase.GetCurrentMethod().Name, "IN EXCEPTION " + timeOfShift.ToString(), "EXCEPTION:" + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Runs the given SQL text as-is and returns the filled table. A query with no result rows
        /// yields a table with zero rows rather than null. The using blocks close the connection,
        /// command and adapter on both success and failure.
        /// </summary>
        public static DataTable FillDataTable(string sQuery)
        {
            try
            {
                DataTable dtRet = new DataTable();

                using (OracleConnection myDB = new OracleConnection(connectionString))
                {
                    myDB.Open();
                    using (OracleCommand cmd = new OracleCommand(sQuery, myDB))
                    {
                        cmd.CommandType = CommandType.Text;

                        using (OracleDataAdapter da = new OracleDataAdapter(cmd))
                        {
                            da.Fill(dtRet);
                        }
                    }
                }
                return dtRet;
            }
            catch (Exception ex)
            {
                ClsMaintainLog.WriteErrorLogAPI(System.Reflection.MethodBase.GetCurrentMethod().Name, sQuery, "EXCEPTION:" + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Builds a numeric code from PlazaCode, then the local time as year, month, day, hour and
        /// minute, then the lane number. Two calls for the same plaza and lane within one minute
        /// return the same value. The total digit count is the plaza digits plus 12 plus the lane
        /// digits. Anything past 19 digits overflows Int64, and a non-digit plaza code fails to
        /// parse; either exception is logged and rethrown.
        /// </summary>
        public static long GenerateShiftCode(string PlazaCode, string LaneNumber)
        {
            try
            {
                DateTime dt = DateTime.Now;
                string Year = dt.Year.ToString();
                string Month = dt.Month.ToString();
                // Each part is left-padded to two digits. For example, month 4 becomes "04" and
                // hour 9 becomes "09". The hour comes from DateTime.Hour, so it is 24-hour, 00–23.
                if (Month.Length < 2)
                {
                    Month = "0" + Month;
                }
                string Day = dt.Day.ToString();
                if (Day.Length < 2)
                {
                    Day = "0" + Day;
                }
                string Hour = dt.Hour.ToString();
                if (Hour.Length < 2)
                {
                    Hour = "0" + Hour;
                }
                string Minute = dt.Minute.ToString();
                if (Minute.Length < 2)
                {
                    Minute = "0" + Minute;
                }
                string LocalCode = Year + Month + Day + Hour + Minute;
                string LaneNo = LaneNumber;
                // The lane is padded only up to two digits: "2" becomes "02", and "123" stays
                // three digits. A null LaneNumber throws here.
                if (LaneNo.Length < 2)
                {
                    LaneNo = "0" + LaneNo;
                }
                // Example: plaza "5", day 3 of month 4, at 09:07, lane "2" gives "5", then the
                // year, then "04030907", then "02". That string is parsed as one long.
                string ShiftCode = PlazaCode.ToString() + LocalCode + LaneNo;
                return Convert.ToInt64(ShiftCode);
            }
            catch (Exception ex)
            {
                ClsMaintainLog.WriteErrorLogAPI(System.Reflection.MethodBase.GetCurrentMethod().Name, "PLAZA CODE" + PlazaCode + "LANE NO" + LaneNumber, "EXCEPTION:" + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Returns a DataSet holding one table named after TableName. Callers read it as Tables[0].
        /// </summary>
        public static DataSet Get_MultipleRecord(string FieldName, string TableName, string WhereClause)
        {
            string strSQLQuery = "";
            string constrng = ConfigurationManager.AppSettings["Connection_String"].ToString();
            DataSet odataset = new DataSet();

            OracleConnection ocon = new OracleConnection(constrng);
            OracleCommand ocmd = null;
            OracleDataAdapter odataadp = null;
            try
            {
                #region dataset
                // WhereClause is appended after a space and must carry its own WHERE keyword.
                // ("A,B", "T", "WHERE X=1") becomes "SELECT A,B FROM T WHERE X=1", and an empty
                // clause selects every row.
                strSQLQuery = "SELECT " + FieldName + " FROM " + TableName + " " + WhereClause;

                ocmd = new OracleCommand(strSQLQuery, ocon);

                odataadp = new OracleDataAdapter(ocmd);
                // The connection is never opened here. Fill opens a closed connection itself and
                // closes it again afterwards.
                odataadp.Fill(odataset, TableName);
                ocmd.Dispose();
                odataadp.Dispose();
                #endregion
                return odataset;
            }
            catch (Exception ex)
            {
                ocon.Dispose();
                ocmd.Dispose();
                odataadp.Dispose();
                ClsMaintainLog.WriteErrorLogAPI(System.Reflection.MethodBase.GetCurrentMethod().Name, strSQLQuery, "EXCEPTION:" + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Runs the same window matching as DbGetCurrentShiftCode, but against DateTime.Now. It
        /// returns [SHIFT_CODE, SHIFT_DESC] and sets txn_date from the branch taken and the
        /// DATA_REPLICATE column. Both array elements stay null when no row matches.
        /// </summary>
        public static string[] getCurrentShiftCode()
        {
            string[] retval = new string[2];
            try
            {
                DataSet shift_ds = Get_MultipleRecord("SHIFT_CODE,SHIFT_DESC,SHIFT_START_TIME,SHIFT_END_TIME, DATA_REPLICATE", "MD_SHIFT", "WHERE SHIFT_STATUS='O' and B_CANCEL=0");

                for (int shift_tr = shift_ds.Tables[0].Rows.Count, i = 0; i < shift_tr; i++)
                {
                    string SHIFT_CODE = shift_ds.Tables[0].Rows[i].ItemArray[0].ToString();
                    string SHIFT_DESC = shift_ds.Tables[0].Rows[i].ItemArray[1].ToString();
                    string SHIFT_START_TIME = shift_ds.Tables[0].Rows[i].ItemArray[2].ToString();
                    string SHIFT_END_TIME = shift_ds.Tables[0].Rows[i].ItemArray[3].ToString();
                    // Index 4 is DATA_REPLICATE, the fifth field in the query's field list. Its
                    // string value selects the date offset below.
                    string SHIFT_DATA_REPLICATE = shift_ds.Tables[0].Rows[i].ItemArray[4].ToString();

                    if (Convert.ToDateTime(SHIFT_START_TIME).TimeOfDay <= Convert.ToDateTime(SHIFT_END_TIME).TimeOfDay)
                    {
                        if ((Convert.ToDateTime(SHIFT_START_TIME).TimeOfDay <= DateTime.Now.TimeOfDay) && (DateTime.Now.TimeOfDay <= Convert.ToDateTime(SHIFT_END_TIME).TimeOfDay))
                        {
                            retval[0] = SHIFT_CODE;
                            retval[1] = SHIFT_DESC;

                            // In a same-day window, any code other than "3" uses today. For code
                            // "3", DATA_REPLICATE "1" gives yesterday, "2" gives tomorrow, and any
                            // other value gives today.
                            if (SHIFT_CODE!="3")
                            txn_date = DateTime.Now.ToString("dd-MMM-yyyy");
                            else
                            {
                                switch (SHIFT_DATA_REPLICATE)
                                {
                                    case "1":
                                        txn_date = DateTime.Now.AddDays(-1).ToString("dd-MMM-yyyy");
                                        break;
                                    case "2":
                                        txn_date = DateTime.Now.AddDays(+1).ToString("dd-MMM-yyyy");
                                        break;
                                    default:
                                        txn_date = DateTime.Now.ToString("dd-MMM-yyyy");
                                        break;
                                }
                            }
                            break;
                        }
                    }
                    else if (Convert.ToDateTime(SHIFT_START_TIME).TimeOfDay >= Convert.ToDateTime(SHIFT_END_TIME).TimeOfDay)
                    {
                        // Overnight window. The same truth table as in DbGetCurrentShiftCode
                        // decides whether the current time is in the after-start part or the
                        // before-end part.
                        if (((Convert.ToDateTime(SHIFT_START_TIME).TimeOfDay >= DateTime.Now.TimeOfDay) && (DateTime.Now.TimeOfDay <= Convert.ToDateTime(SHIFT_END_TIME).TimeOfDay)) == false)
                        {
                            // After-start part, such as 23:00 in 22:00–06:00. DATA_REPLICATE "1"
                            // gives today, "2" gives tomorrow, and any other value gives today.
                            if ((Convert.ToDateTime(SHIFT_START_TIME).TimeOfDay <= DateTime.Now.TimeOfDay) && (DateTime.Now.TimeOfDay >= Convert.ToDateTime(SHIFT_END_TIME).TimeOfDay))
                            {
                                retval[0] = SHIFT_CODE;
                                retval[1] = SHIFT_DESC;

                                switch (SHIFT_DATA_REPLICATE)
                                {
                                    case "1":
                                        txn_date = DateTime.Now.ToString("dd-MMM-yyyy");
                                        break;
                                    case "2":
                                        txn_date = DateTime.Now.AddDays(+1).ToString("dd-MMM-yyyy");
                                        break;
                                    default:
                                        txn_date = DateTime.Now.ToString("dd-MMM-yyyy");
                                        break;
                                }
                                break;
                            }
                        }
                        else
                        {
                            // Before-end part, such as 03:00 in 22:00–06:00. DATA_REPLICATE "1"
                            // gives yesterday; "2" and any other value give today.
                            retval[0] = SHIFT_CODE;
                            retval[1] = SHIFT_DESC;

                            switch (SHIFT_DATA_REPLICATE)
                            {
                                case "1":
                                    txn_date = DateTime.Now.AddDays(-1).ToString("dd-MMM-yyyy");
                                    break;
                                case "2":
                                    txn_date = DateTime.Now.ToString("dd-MMM-yyyy");
                                    break;
                                default:
                                    txn_date = DateTime.Now.ToString("dd-MMM-yyyy");
                                    break;
                            }
                            break;
                        }
                    }
                }

                // If no row matched, both elements are null and txn_date is left unchanged.
                return retval;
            }
            catch (Exception ex)
            {
                ClsMaintainLog.WriteErrorLogAPI(System.Reflection.MethodBase.GetCurrentMethod().Name, "IN EXCEPTION", "EXCEPTION:" + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Builds the query text the same way as Get_MultipleRecord and returns the first column as
        /// a string. Returns null when there are no rows or the value is SQL NULL.
        /// </summary>
        public static string GetSingleRecord(string FieldName, string TableName, string WhereClause)
        {
            string functionReturnValue = null;
            string strSQLQuery = "";
            string constrng = ConfigurationManager.AppSettings["Connection_String"].ToString();

            OracleConnection ocon = new OracleConnection(constrng);
            // A newly created connection starts Closed, so this always opens it.
            if (ocon.State == ConnectionState.Closed)
            {
                ocon.Open();
            }
            strSQLQuery = "SELECT " + FieldName + " FROM " + TableName + " " + WhereClause;
            OracleCommand ocmd = new OracleCommand(strSQLQuery, ocon);
            try
            {
                OracleDataReader odreader = ocmd.ExecuteReader();
                if (!odreader.HasRows)
                {
                    functionReturnValue = null;
                }
                else
                {
                    // Every row is read and each one overwrites the result, so the value kept
                    // comes from the last row. Rows "A", "B", NULL return null.
                    while (odreader.Read())
                    {
                        if (!odreader.IsDBNull(0))
                        {
                            functionReturnValue = Convert.ToString(odreader.GetValue(0));
                        }
                        else
                        {
                            functionReturnValue = null;
                        }
                    }
                }
                if (!odreader.IsClosed)
                {
                    odreader.Close();
                }

                ocmd.Dispose();
                return functionReturnValue;
            }
            catch (Exception ex)
            {
                ClsMaintainLog.WriteErrorLogAPI(System.Reflection.MethodBase.GetCurrentMethod().Name, strSQLQuery, "EXCEPTION:" + ex.ToString());
                throw;
            }
            finally
            {
                // Runs on both success and failure, so the connection opened above is closed
                // either way.
                if (ocon.State == ConnectionState.Open)
                {
                    ocon.Close();
                }
            }
        }

        /// <summary>
        /// Calls the database function f_txndetail_insert_MobileApi and returns its result as a
        /// string. Several values are fixed here: sub-class, incident, cancel and penalty are 0,
        /// payment is "0", the remark is "Mobile App Txn" and the price mode is "P". vehClassCode
        /// is sent for three class parameters, while the TAG_VEHCLASS argument goes to
        /// P_CCH_VEH_CLASS.
        /// </summary>
        public static string ProcessInsertTxnDetail(int plazaCode, int laneNo, long p_currentshift, int TARIFF_CD, int vehClassCode, int g_trntype, int sb_txn_tp, double TARIFF_AMT,
                                                   string g_strRegnNo, double EXEMPT_AMT, int current_txn_status, string userID,int subTxnsts,string receipt_no,int MdShiftCode,int HHT_TAG,string TAGID,
                                                   string TAG_GS1_ID,string CCH_VehSerialNumber, int projectCode, int TAG_CCHID, string CCHVendor_ID,string CHECK_SUM, int TAG_VEHCLASS, string FUTURE_USE,
                                                   string CCH_TXN_NO, string TAG_SIGNATURE, string USER_MEMORY, string NUMBER_OF_AXLES, string INTER_AXLE_DISTANCE, string VEH_HEIGHT,
                                                   string DOUBLE_WHEEL, string VEH_LENGTH, string ISSUER_ID, int source, int destination, string TimeStamp)
        {
            OracleConnection cnn = new OracleConnection(ConfigurationManager.AppSettings["Connection_String"].ToString());
            OracleCommand cmd = new OracleCommand();
            string oCmdParamText = string.Empty;
            try
            {
                if (cnn.State == ConnectionState.Closed)
                {
                    cnn.Open();
                }
                cmd.Connection = cnn;
                // The limit is 4 seconds. A call that takes longer throws, and the exception is
                // logged with the parameter list.
                cmd.CommandTimeout = 4;
                cmd.CommandText = "f_txndetail_insert_MobileApi";
                // With binding by name, each parameter name must match the function's parameter
                // names, but the order of the Add calls does not matter.
                cmd.BindByName = true;
                cmd.CommandType = CommandType.StoredProcedure;
                // This ReturnValue parameter receives the function's result, which is read after
                // execution.
                cmd.Parameters.Add("p_out", OracleDbType.Int64).Direction = ParameterDirection.ReturnValue;
                cmd.Parameters.Add("p_plaza_code", OracleDbType.Int64).Value = plazaCode;
                cmd.Parameters.Add("p_lane_no", OracleDbType.Int64).Value = laneNo;
                cmd.Parameters.Add("p_shift_code", OracleDbType.Int64).Value = p_currentshift;
                cmd.Parameters.Add("p_tariff_code", OracleDbType.Int64).Value = TARIFF_CD;
                cmd.Parameters.Add("p_veh_class_code", OracleDbType.Int64).Value = vehClassCode;
                cmd.Parameters.Add("p_subveh_class_code", OracleDbType.Int64).Value = 0;
                cmd.Parameters.Add("p_txn_type_code", OracleDbType.Int64).Value = g_trntype;
                cmd.Parameters.Add("p_subtxn_code", OracleDbType.Int64).Value = sb_txn_tp;
                cmd.Parameters.Add("p_incident_id", OracleDbType.Int64).Value = 0;
                // Convert.ToInt32 rounds to the nearest integer, with ties going to the even
                // number: 12.5 becomes 12 and 13.5 becomes 14. EXEMPT_AMT is rounded the same way
                // by Convert.ToInt64.
                cmd.Parameters.Add("p_tariff_amt", OracleDbType.Int64).Value = Convert.ToInt32(TARIFF_AMT);
                cmd.Parameters.Add("p_veh_reg_no", OracleDbType.Varchar2).Value = g_strRegnNo;
                cmd.Parameters.Add("p_veh_avc_class", OracleDbType.Int64).Value = vehClassCode;
                cmd.Parameters.Add("p_trn_remark", OracleDbType.Varchar2).Value = "Mobile App Txn";
                cmd.Parameters.Add("p_exempt_fare", OracleDbType.Int64).Value = Convert.ToInt64(EXEMPT_AMT);
                cmd.Parameters.Add("p_txn_status", OracleDbType.Int64).Value = current_txn_status;
                cmd.Parameters.Add("p_b_cancel", OracleDbType.Int64).Value = 0;
                cmd.Parameters.Add("p_uid_eby", OracleDbType.Varchar2).Value = userID;
                cmd.Parameters.Add("p_uid_cby", OracleDbType.Varchar2).Value = userID;
                cmd.Parameters.Add("p_subtxn_status", OracleDbType.Int64).Value = subTxnsts;
                cmd.Parameters.Add("p_uid_resp", OracleDbType.Varchar2).Value = userID;
                // A null receipt_no throws here, before the database call.
                cmd.Parameters.Add("p_receipt_no", OracleDbType.Varchar2).Value = receipt_no.ToString();
                cmd.Parameters.Add("p_md_shift_code", OracleDbType.Int64).Value = MdShiftCode;
                cmd.Parameters.Add("p_payment_code", OracleDbType.Varchar2).Value = "0";
                cmd.Parameters.Add("p_hht_tag", OracleDbType.Int64).Value = HHT_TAG;
                cmd.Parameters.Add("p_penalty", OracleDbType.Int64).Value = 0;
                cmd.Parameters.Add("p_penalty_id", OracleDbType.Int64).Value = 0;
                // A blank TimeStamp is sent as "0". Otherwise it is parsed as a long and formatted
                // again, so "000123" is sent as "123" and a non-numeric value throws
                // FormatException.
                cmd.Parameters.Add("p_txn_timestamp", OracleDbType.Varchar2).Value = string.IsNullOrWhiteSpace(TimeStamp) ? "0":long.Parse(TimeStamp).ToString();
                cmd.Parameters.Add("p_TAG_ID", OracleDbType.Varchar2).Value = TAGID;
                cmd.Parameters.Add("P_TAG_VEHCLASS", OracleDbType.Int64).Value = vehClassCode;
                cmd.Parameters.Add("P_TAG_GS1_ID", OracleDbType.Varchar2).Value = TAG_GS1_ID;
                cmd.Parameters.Add("P_VEH_SERIALNO", OracleDbType.Varchar2).Value = CCH_VehSerialNumber;
                cmd.Parameters.Add("P_EPC_ID", OracleDbType.Varchar2).Value = TAGID;
                cmd.Parameters.Add("P_PROJECT_CODE", OracleDbType.Varchar2).Value = projectCode.ToString();
                cmd.Parameters.Add("P_CCH_ID", OracleDbType.Varchar2).Value = TAG_CCHID.ToString();
                cmd.Parameters.Add("P_VENDOR_ID", OracleDbType.Varchar2).Value = CCHVendor_ID;
                cmd.Parameters.Add("P_CHECK_SUM", OracleDbType.Varchar2).Value = CHECK_SUM;
                cmd.Parameters.Add("P_CCH_VEH_CLASS", OracleDbType.Varchar2).Value = TAG_VEHCLASS;
                cmd.Parameters.Add("P_FUTURE_USE", OracleDbType.Varchar2).Value = FUTURE_USE;
                cmd.Parameters.Add("p_CCH_TXN_NO", OracleDbType.Varchar2).Value = CCH_TXN_NO;
                cmd.Parameters.Add("p_TAG_SIGNATURE", OracleDbType.Varchar2).Value = TAG_SIGNATURE;
                cmd.Parameters.Add("p_USER_MEMORY", OracleDbType.Varchar2).Value = USER_MEMORY;
                cmd.Parameters.Add("p_NUMBER_OF_AXLES", OracleDbType.Varchar2).Value = NUMBER_OF_AXLES;
                cmd.Parameters.Add("p_INTER_AXLE_DISTANCE", OracleDbType.Varchar2).Value = INTER_AXLE_DISTANCE;
                cmd.Parameters.Add("p_VEH_HEIGHT", OracleDbType.Varchar2).Value = VEH_HEIGHT;
                cmd.Parameters.Add("p_DOUBLE_WHEEL", OracleDbType.Varchar2).Value = DOUBLE_WHEEL;
                cmd.Parameters.Add("p_VEH_LENGTH", OracleDbType.Varchar2).Value = VEH_LENGTH;
                cmd.Parameters.Add("p_ISSUER_ID", OracleDbType.Varchar2).Value = ISSUER_ID;
                cmd.Parameters.Add("p_PRICE_MODE", OracleDbType.Varchar2).Value = "P";
                cmd.Parameters.Add("P_SOURCE", OracleDbType.Int64).Value = source;
                cmd.Parameters.Add("P_DESTINATION", OracleDbType.Int64).Value = destination;
                // Builds "name=value, " text for every parameter, used only in the error log.
                // p_out has no value yet at this point.
                foreach (OracleParameter para in cmd.Parameters)
                {
                    oCmdParamText += string.Format("{0}={1}, ", para.ParameterName, para.Value);
                }
                cmd.ExecuteNonQuery();
                // Read after ExecuteNonQuery, when the function's return value has been filled in.
                return cmd.Parameters["p_out"].Value.ToString();
            }
            catch (Exception ex)
            {
                ClsMaintainLog.WriteErrorLogAPI(System.Reflection.MethodBase.GetCurrentMethod().Name, "Function : f_txndetail_insert_MobileApi - " + oCmdParamText, "EXCEPTION:" + ex.ToString());
                throw;
            }
            finally
            {
                if (cnn.State == ConnectionState.Open)
                {
                    cnn.Close();
                }
            }
        }

        /// <summary>
        /// Runs any SQL text as a non-query and returns ExecuteNonQuery's count. The connection is
        /// closed in finally whether the call succeeds or fails.
        /// </summary>
        public static int sava_data(string str)
        {
            int functionReturnValue;
            string constrng = ConfigurationManager.AppSettings["Connection_String"].ToString();

            OracleConnection ocon = new OracleConnection(constrng);
            try
            {
                OracleCommand ocmd = new OracleCommand(str, ocon);
                if (ocon.State == ConnectionState.Closed)
                {
                    ocon.Open();
                }
                ocmd.CommandText = str;

                functionReturnValue = ocmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                ClsMaintainLog.WriteErrorLogAPI(System.Reflection.MethodBase.GetCurrentMethod().Name, str, "EXCEPTION:" + ex.ToString());
                throw;
            }
            finally
            {
                if (ocon.State == ConnectionState.Open)
                {
                    ocon.Close();
                }
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Calls F_SHIFT_DETAIL_MOBILE_APP and returns its return value as a double. BindByName is
        /// not set, so parameters bind by position. The order of the Add calls, with the return
        /// value first, must match the function's signature.
        /// </summary>
        public static double shift_detail(string log_in_user, int case_no, long p_currentshift, int laneNo, int shiftCode)
        {
            OracleConnection cnn = new OracleConnection(ConfigurationManager.AppSettings["Connection_String"].ToString());
            OracleCommand cmd = new OracleCommand();
            try
            {
                cnn.Open();
                cmd.Connection = cnn;
                cmd.CommandText = "F_SHIFT_DETAIL_MOBILE_APP";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("transaction_status", OracleDbType.Int32).Direction = ParameterDirection.ReturnValue;
                cmd.Parameters.Add("lanename", OracleDbType.Int32).Value = laneNo;
                cmd.Parameters.Add("log_in_user", OracleDbType.Varchar2).Value = log_in_user;
                cmd.Parameters.Add("case_no", OracleDbType.Int32).Value = case_no;
                cmd.Parameters.Add("p_currentshift", OracleDbType.Int64).Value = p_currentshift;
                // Sends the current local time, not the static txn_date field.
                cmd.Parameters.Add("txn_date", OracleDbType.Date).Value = System.DateTime.Now;
                // The integer shiftCode is sent as a Varchar2 parameter.
                cmd.Parameters.Add("mdshiftCode", OracleDbType.Varchar2).Value = shiftCode;
                cmd.ExecuteNonQuery();
                // The return value is cast to OracleDecimal before conversion. Any other runtime
                // type makes the cast throw, and the exception goes to the catch.
                return ((Oracle.ManagedDataAccess.Types.OracleDecimal)cmd.Parameters["transaction_status"].Value).ToDouble();
            }
            catch (Exception ex)
            {
                cmd.Dispose();
                cnn.Dispose();
                // Logs the input arguments joined by commas in place of query text, since the
                // function is called by name.
                ClsMaintainLog.WriteErrorLogAPI(System.Reflection.MethodBase.GetCurrentMethod().Name, "Function: F_SHIFT_DETAIL - " + log_in_user + "," + case_no + "," + p_currentshift + "," + laneNo + "," + shiftCode, "EXCEPTION:" + ex.ToString());
                throw;
            }
            finally
            {
                if (cnn.State == ConnectionState.Open)
                {
                    cnn.Close();
                }
            }
        }
    }
}

/*
 * Routes numbered requests carried in JSON payloads to stored-procedure, insert, select and paging
 * handlers, and wraps SQLCommon and DataAccess calls against SQL Server. Each call uses the
 * primary connection string, a backup one, or one chosen by connection type. Initialization reads
 * connection strings from app settings into shared static fields and sets initSystemIsOk, which
 * the dispatchers check before handling a request. A separate registration check compares an MD5
 * of the machine's network address with a configured code. The GetSqlCmd helpers turn ParamData
 * arrays into SqlParameter arrays and build INSERT, UPDATE and DELETE text, and procedure output
 * values are copied back into ParamData by position.
 */
using BasicData;
using Newtonsoft.Json;

using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace DataLinkMesWork {
    public partial class DataLink {
        public static bool Select(string connType, String selectCmd, ParamData[] paramData, out DataTable dt, out string err)
        {
            SqlParameter[] thisParms;
            GetSqlCmdSelect(paramData, out thisParms);

            // Success or failure comes back as the bool, with the reason in err and the rows in
            // dt.
            return SQLCommon.ExecuteSelectMesWork(selectCmd, ref thisParms, GetConnectionStringByConnType(connType), out dt, out err);
        }

        /// <summary>
        /// Paged query against the connType database. Both the page math and the SQL text are built
        /// inside DataAccess.ExecPageQueryMesWork; this method only resolves the connection string
        /// and forwards the arguments in the order that call expects.
        /// </summary>
        public static bool SelectPage(
            string connType,
            string tbname,
            string fieldkey,
            string where,
            string fieldshow,
            string fieldorder,
            string fieldgroup,
            int pagecurrent,
            int pagesize,
            out int pagecount,
            out int itemcount,
            out DataTable dt)
        {
            // The error text from the paging call lands here and is not passed back to the caller,
            // so only the bool reports failure.
            string err = "";
            dt = null;
            return DataAccess.ExecPageQueryMesWork(tbname, GetConnectionStringByConnType(connType), fieldkey, where, fieldshow,
                fieldorder, fieldgroup,
                pagecurrent, pagesize, out pagecount, out itemcount, out dt, out err);
        }

        #region "连接备份的数据库"

        /// <summary>
        /// Backup-database variant: every method in this region passes connectionStringBakup
        /// instead of connectionString, so the field must already have been loaded by
        /// InitSystemReg.
        /// </summary>
        public static bool ExecuteDataset_Bakup(string sql, out DataSet ds)
        {
            string errorMessage;
            return SQLCommon.ExecuteDataset(sql, connectionStringBakup, out ds, out errorMessage);
        }

        /// <summary>
        /// Runs a statement with no result set on the backup database; the error text is discarded
        /// and only the bool reports failure.
        /// </summary>
        public static bool ExecuteNonQuery_Bakup(string sql)
        {
            string errorMessage;
            return SQLCommon.ExecuteNonQuery(sql, connectionStringBakup, out errorMessage);
        }

        /// <summary>
        /// Returns a single count from the backup database through SQLCommon.ExecuteOutNum; on
        /// failure only the bool signals it.
        /// </summary>
        public static bool ExecuteOutNum_Bakup(string sql, out int count)
        {
            string errorMessage;
            return SQLCommon.ExecuteOutNum(sql, connectionStringBakup, out count, out errorMessage);
        }

        /// <summary>
        /// Plain SQL text on the backup database, with the failure reason handed back in
        /// errorMessage.
        /// </summary>
        public static bool ExecuteSql_Bakup(string sql, out string errorMessage)
        {
            return SQLCommon.ExecuteSql(sql, connectionStringBakup, out errorMessage);
        }

        /// <summary>
        /// Parameterised statement on the backup database. The ParamData array is converted, but
        /// values from output parameters are not copied back into it here.
        /// </summary>
        public static bool ExecuteSql_Bakup(string sql, ref ParamData[] paramData, out string errorMessage)
        {
            SqlParameter[] thisParms;

            GetSqlCmd(paramData, out thisParms);

            return SQLCommon.ExecuteSql(sql, connectionStringBakup, ref thisParms, out errorMessage);
        }

        /// <summary>
        /// Runs SQL on the backup database and returns the first result as a DataTable, as
        /// SQLCommon.ExecuteSql provides it.
        /// </summary>
        public static bool ExecuteSql_Bakup(string sql, out DataTable dt, out string errorMessage)
        {
            return SQLCommon.ExecuteSql(sql, connectionStringBakup, out dt, out errorMessage);
        }

        /// <summary>
        /// Parameterised query on the backup database returning a DataTable. The argument order for
        /// SQLCommon differs from the text-only overload: parameters come before the connection
        /// string.
        /// </summary>
        public static bool ExecuteSql_Bakup(string sql, ref ParamData[] paramData, out DataTable dt, out string errorMessage)
        {
            SqlParameter[] thisParms;

            GetSqlCmd(paramData, out thisParms);

            return SQLCommon.ExecuteSql(sql, ref thisParms, connectionStringBakup, out dt, out errorMessage);
        }

        /// <summary>
        /// Same paging call as ExecPageQueryMesWork, pointed at the backup database; the error text
        /// is dropped.
        /// </summary>
        public static bool ExecPageQueryMesWork_Bakup(string tbname,
            string fieldkey,
            string where,
            string fieldshow,
            string fieldorder,
            string fieldgroup,
            int pagecurrent,
            int pagesize,
            out int pagecount,
            out int itemcount,
            out System.Data.DataTable dt)
        {
            string errorMessage;
            return DataAccess.ExecPageQueryMesWork(tbname, connectionStringBakup, fieldkey, where, fieldshow, fieldorder, fieldgroup, pagecurrent, pagesize, out pagecount, out itemcount, out dt, out errorMessage);
        }

        public static bool Insert_Bakup(string tableName, ParamData[] paramData, out string err)
        {
            SqlParameter[] thisParms;
            string sqlcmd = GetSqlCmd(tableName, paramData, out thisParms);

            return SQLCommon.ExecuteInsertMesWork(sqlcmd, ref thisParms, connectionStringBakup, out err);
        }

        /// <summary>
        /// Calls a stored procedure on the backup database. When it succeeds, output values are
        /// written back into paramData as strings, so the caller reads results from the same array
        /// it passed in.
        /// </summary>
        public static bool ExecuteStoredProcedure_Bakup(string procedureName, ref ParamData[] paramData, out string errorMessage)
        {
            SqlParameter[] thisParms = null;
            GetSqlCmd(paramData, out thisParms);

            if (SQLCommon.ExecuteStoredProcedure(procedureName, connectionStringBakup, ref thisParms, out errorMessage))
            {
                // Index i lines up in both arrays because GetSqlCmd creates one SqlParameter per
                // ParamData in the same order.
                for (int i = 0; i < thisParms.Length; i++)
                {
                    if (paramData[i].isOutPut)
                    {
                        paramData[i].value = thisParms[i].Value.ToString();
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Like the overload above, but it also hands back a long index that
        /// SQLCommon.ExecuteStoredProcedure produces. Output parameters are copied back only on
        /// success.
        /// </summary>
        public static bool ExecuteStoredProcedure_Bakup(string procedureName, ref ParamData[] paramData, out long index, out string errorMessage)
        {
            SqlParameter[] thisParms = null;
            GetSqlCmd(paramData, out thisParms);

            if (SQLCommon.ExecuteStoredProcedure(procedureName, connectionStringBakup, ref thisParms, out index, out errorMessage))
            {
                for (int i = 0; i < thisParms.Length; i++)
                {
                    if (paramData[i].isOutPut)
                    {
                        paramData[i].value = thisParms[i].Value.ToString();
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Procedure call on the backup database returning rows as a DataTable. Output parameter
        /// values are left in thisParms and are not copied into paramData.
        /// </summary>
        public static bool ExecuteStoredProcedure_Bakup(string procedureName, ref ParamData[] paramData, out DataTable dt, out string errorMessage)
        {
            SqlParameter[] thisParms = null;
            GetSqlCmd(paramData, out thisParms);

            return SQLCommon.ExecuteStoredProcedure(procedureName, connectionStringBakup, ref thisParms, out dt, out errorMessage);
        }

        /// <summary>
        /// Procedure call on the backup database returning every result set as a DataSet; output
        /// values are not copied back.
        /// </summary>
        public static bool ExecuteStoredProcedure_Bakup(string procedureName, ref ParamData[] paramData, out DataSet ds, out string errorMessage)
        {
            SqlParameter[] thisParms = null;
            GetSqlCmd(paramData, out thisParms);

            return SQLCommon.ExecuteStoredProcedure(procedureName, connectionStringBakup, ref thisParms, out ds, out errorMessage);
        }

        /// <summary>
        /// Insert on the backup database that also returns a long id obtained by
        /// SQLCommon.ExecuteInsertMesWork.
        /// </summary>
        public static bool Insert_Bakup(string tableName, ParamData[] paramData, out long id, out string err)
        {
            SqlParameter[] thisParms;
            string sqlcmd = GetSqlCmd(tableName, paramData, out thisParms);

            return SQLCommon.ExecuteInsertMesWork(sqlcmd, ref thisParms, connectionStringBakup, out id, out err);
        }

        /// <summary>
        /// Inserts the rows of dt into the backup table named by dt.TableName. The parameters are
        /// bound by column name, and the table is passed along so SQLCommon can supply the row
        /// values.
        /// </summary>
        public static bool Insert_Bakup(DataTable dt, out string err)
        {
            SqlParameter[] thisParms;
            string sqlcmdInsert = GetSqlCmd(dt, out thisParms);

            return SQLCommon.ExecuteSqlCmd(sqlcmdInsert, connectionStringBakup, ref thisParms, dt, out err);
        }

        public static bool UpData_Bakup(string tableName, ParamData[] paramSet, ParamData[] paramWhere, out string err)
        {
            SqlParameter[] thisParms;
            string sqlcmd = GetSqlCmdUpdate(tableName, paramSet, paramWhere, out thisParms);

            return SQLCommon.ExecuteInsertMesWork(sqlcmd, ref thisParms, connectionStringBakup, out err);
        }

        /// <summary>
        /// Builds a DELETE filtered by paramWhere joined with AND. With an empty paramWhere the
        /// statement has no WHERE clause.
        /// </summary>
        public static bool DeleteBakup(string tableName, ParamData[] paramWhere, out string err)
        {
            SqlParameter[] thisParms;
            string sqlcmd = GetSqlCmdDelete(tableName, paramWhere, out thisParms);

            return SQLCommon.ExecuteInsertMesWork(sqlcmd, ref thisParms, connectionStringBakup, out err);
        }

        /// <summary>
        /// Runs a caller-written SELECT on the backup database with parameters built from
        /// paramData.
        /// </summary>
        public static bool Select_Bakup(string selectCmd, ParamData[] paramData, out DataTable dt, out string err)
        {
            SqlParameter[] thisParms;
            GetSqlCmdSelect(paramData, out thisParms);

            return SQLCommon.ExecuteSelectMesWork(selectCmd, ref thisParms, connectionStringBakup, out dt, out err);
        }

        /// <summary>
        /// Paged query on the backup database; dt is preset to null and the error text is
        /// discarded.
        /// </summary>
        public static bool SelectPage_Bakup(
           string tbname,
           string fieldkey,
           string where,
           string fieldshow,
           string fieldorder,
           string fieldgroup,
           int pagecurrent,
           int pagesize,
           out int pagecount,
           out int itemcount,
           out DataTable dt)
        {
            string err = "";
            dt = null;
            return DataAccess.ExecPageQueryMesWork(tbname, connectionStringBakup, fieldkey, where, fieldshow,
                fieldorder, fieldgroup,
                pagecurrent, pagesize, out pagecount, out itemcount, out dt, out err);
        }

        /// <summary>
        /// Backup-database procedure call taking SqlParameters the caller already built, so any
        /// output values stay in thisParms.
        /// </summary>
        public static bool ExecuteStoredProcedure_Bakup(string connType, string procedureName, ref SqlParameter[] thisParms, out string errorMessage)
        {
            return SQLCommon.ExecuteStoredProcedure(procedureName, connectionStringBakup, ref thisParms, out errorMessage);
        }

        /// <summary>
        /// Dispatcher for backup-database requests. It reloads every connection string from
        /// settings through InitSystemReg and then picks a handler by request type. Types 6, 8, 9,
        /// 10 and any unlisted number return an empty string.
        /// </summary>
        public static string SqlWebCall_Bakup(string connType, int type, JsonData jsonData, jsonobj dataobj)
        {
            string txtReturnValue = "";

            string resultReg;
            // InitSystemReg(out) reads the app settings again on each call, so
            // connectionStringBakup reflects the current configuration before the handler runs.
            if (!InitSystemReg(out resultReg))
            {
                return resultReg;
            }

            // Types 1 to 5 take the jsonobj form of the request; 7, 11, 12, 13, 1001 and 1002 take
            // the JsonData form.
            switch (type)
            {
                case 1001:
                    txtReturnValue = ExecuteInsertMesWork_Bakup(connType, jsonData);
                    break;
                case 1002:
                    txtReturnValue = ExecuteSelectMesWork_Bakup(connType, jsonData);
                    break;
                case 1:
                    txtReturnValue = ExePROCEDURE_Type1_Bakup(connType, dataobj);
                    break;
                case 2:
                    txtReturnValue = ExePROCEDURE_Type2_Bakup(connType, dataobj);
                    break;
                case 3:
                    txtReturnValue = ExePROCEDURE_Type3_Bakup(connType, dataobj);
                    break;
                case 4:
                    txtReturnValue = ExePROCEDURE_Type4_Bakup(connType, dataobj);
                    break;
                case 5:
                    txtReturnValue = ExePROCEDURE_Type5_Bakup(connType, dataobj);
                    break;
                case 6:
                    break;
                case 7:
                    txtReturnValue = ExePROCEDURE_Type7_Bakup(connType, jsonData);
                    break;
                case 8:
                    break;
                case 9:
                    break;
                case 10:
                    break;
                case 11:
                    txtReturnValue = ExePROCEDURE_Type11_Bakup(connType, jsonData);
                    break;
                case 12:
                    txtReturnValue = ExePROCEDURE_Type12_Bakup(connType, jsonData);
                    break;
                case 13:
                    txtReturnValue = ExePROCEDURE_Type13_Bakup(connType, jsonData);
                    break;
            }

            return txtReturnValue;
        }

        #endregion

        /// <summary>
        /// Registration-gated setup of the primary connection string. On the first successful
        /// registration check it builds connectionString from separate settings, and afterwards it
        /// only returns true.
        /// </summary>
        private static bool InitSystemReg(string connType, out string resultReg)
        {
            // Default result message. It is replaced with one that carries the serial number when
            // registration fails.
            resultReg = "[{ \"result\":\"请任选注册号进行注册，注册号：\"}]";

            // initSystemIsOk is shared with the other initializers, so once any of them has set it
            // this method skips both the check and the settings read.
            if (!initSystemIsOk)
            {
                string SerialNo;
                // InitSystem compares the MD5 of the machine's network address with RegisterCode.
                // It also returns the raw address as SerialNo, which goes into the failure
                // message.
                if (InitSystem(out SerialNo))
                {
                    // 判断数据处理逻辑

                    DataSource = ConfigurationManager.AppSettings["DataSource"];
                    Database = ConfigurationManager.AppSettings["Database"];
                    UserID = ConfigurationManager.AppSettings["UserID"];
                    Password = ConfigurationManager.AppSettings["Password"];
                    ConnectionReset = ConfigurationManager.AppSettings["ConnectionReset"];
                    MaxPoolSize = ConfigurationManager.AppSettings["MaxPoolSize"];
                    SN = ConfigurationManager.AppSettings["SN"];
                    // The configured Password is stored encrypted; SN is used as both key and IV
                    // to decrypt it before it is placed in the connection string.
                    Password = AesKeyIvGenerator.Decrypt(Password, SN, SN);
                    // Example: DataSource=srv, Database=mes, UserID=u, decrypted pwd=p,
                    // ConnectionReset=false, MaxPoolSize=100 give
                    // "server=srv;database=mes;uid=u;pwd=p;Connection Reset=false;Max Pool Size =
                    // 100".
                    connectionString = "server=" + DataSource + ";database=" + Database + ";uid=" + UserID + ";pwd=" + Password + ";Connection Reset=" + ConnectionReset + ";Max Pool Size = " + MaxPoolSize;
                    initSystemIsOk = true;
                    return true;
                }
                else
                {
                    // The serial number is embedded so the caller can show which machine code
                    // needs a matching RegisterCode.
                    resultReg = "[{ \"result\":\"请任选注册号进行注册，注册号：" + SerialNo + "\"}]";
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Logs a JSON request to the database chosen by connType. The same field extraction as the
        /// primary-database overload is used; token and pagination are read but not logged.
        /// </summary>
        public static void LogJsonData(string connType, JsonData json)
        {
            string type = null, name = null, param = null, userID = null;
            bool hasReturn = false;
            string modularID = "";
            string pagination = null;
            string token;
            // Keys are accepted in capitalised or lower-camel form; see GetString_JsonData for the
            // precedence.
            GetString_JsonData(json, out type, out name, out param, out userID, out pagination, out hasReturn, out modularID, out token);
            LogInsert(connType, type, name, param, userID, modularID);
        }

        /// <summary>
        /// Writes one log row through the "_日志_增加" procedure on the connType database. The five
        /// parameter names must match the procedure's parameters.
        /// </summary>
        public static void LogInsert(string connType, string type, string name, string param, string userID, string modularID)
        {
            string ReturnStr, procedureName;
            // Array order matches the names set below. GetSqlCmd passes the names through, so only
            // the names, not the positions, matter to the procedure.
            ParamData[] thisParmsData = new ParamData[5];

            procedureName = "_日志_增加";

            thisParmsData[0].name = "UserID";
            thisParmsData[0].value = userID;
            thisParmsData[1].name = "TypeID";
            thisParmsData[1].value = type;
            thisParmsData[2].name = "名称";
            thisParmsData[2].value = name;
            thisParmsData[3].name = "参数";
            thisParmsData[3].value = param;
            thisParmsData[4].name = "子组件";
            thisParmsData[4].value = modularID;

            // Resolved before the registration check so both branches log to the same connType
            // database.
            string conString = GetConnectionStringByConnType(connType);

            // InitSystem runs the registration check once and caches the result in initSystemIsOk.
            // When it fails, the row is still written but marked as a failed login.
            if (InitSystem())
            {
                ExecuteStoredProcedure(conString, procedureName, ref thisParmsData, out ReturnStr);
            }
            else
            {
                // The failure path still logs, with "----登录失败" appended to the parameter text.
                LogInsertErr(connType, type, name, param, userID, modularID);
            }
        }

        /// <summary>
        /// Logs a request that arrived while registration failed. It calls the procedure through
        /// the explicit connection string overload and does not depend on the registration state.
        /// </summary>
        private static void LogInsertErr(string connType, string type, string name, string param, string userID, string modularID)
        {
            string ReturnStr, procedureName;
            ParamData[] thisParmsData = new ParamData[5];

            procedureName = "_日志_增加";

            thisParmsData[0].name = "UserID";
            thisParmsData[0].value = userID;
            thisParmsData[1].name = "TypeID";
            thisParmsData[1].value = type;
            thisParmsData[2].name = "名称";
            thisParmsData[2].value = name;
            thisParmsData[3].name = "参数";
            // The marker is appended to the end of param, so a null param becomes just the marker.
            thisParmsData[3].value = param + "----登录失败";
            thisParmsData[4].name = "子组件";
            thisParmsData[4].value = modularID;

            // Taken from connType rather than from the shared connectionString, which may not have
            // been built yet when registration fails.
            string conString = GetConnectionStringByConnType(connType);

            ExecuteStoredProcedureWithConnectionString(procedureName, ref thisParmsData, out ReturnStr, conString);
        }

        /// <summary>
        /// Backup procedure call with caller-built SqlParameters; the caller reads outputs from
        /// thisParms.
        /// </summary>
        public static bool ExecuteStoredProcedure_Bakup(string procedureName, ref SqlParameter[] thisParms, out string errorMessage)
        {
            return SQLCommon.ExecuteStoredProcedure(procedureName, connectionStringBakup, ref thisParms, out errorMessage);
        }

        /// <summary>
        /// Backup-database dispatcher without a connection type. Handler selection mirrors the
        /// connType overload, including the empty result for 6, 8, 9, 10 and unlisted numbers.
        /// </summary>
        public static string SqlWebCall_Bakup(int type, JsonData jsonData, jsonobj dataobj)
        {
            string txtReturnValue = "";

            string resultReg;
            // Reloads all connection strings from settings on each request before dispatching.
            if (!InitSystemReg(out resultReg))
            {
                return resultReg;
            }

            switch (type)
            {
                case 1001:
                    txtReturnValue = ExecuteInsertMesWork_Bakup(jsonData);
                    break;
                case 1002:
                    txtReturnValue = ExecuteSelectMesWork_Bakup(jsonData);
                    break;
                case 1:
                    txtReturnValue = ExePROCEDURE_Type1_Bakup(dataobj);
                    break;
                case 2:
                    txtReturnValue = ExePROCEDURE_Type2_Bakup(dataobj);
                    break;
                case 3:
                    txtReturnValue = ExePROCEDURE_Type3_Bakup(dataobj);
                    break;
                case 4:
                    txtReturnValue = ExePROCEDURE_Type4_Bakup(dataobj);
                    break;
                case 5:
                    txtReturnValue = ExePROCEDURE_Type5_Bakup(dataobj);
                    break;
                case 6:
                    break;
                case 7:
                    txtReturnValue = ExePROCEDURE_Type7_Bakup(jsonData);
                    break;
                case 8:
                    break;
                case 9:
                    break;
                case 10:
                    break;
                case 11:
                    txtReturnValue = ExePROCEDURE_Type11_Bakup(jsonData);
                    break;
                case 12:
                    txtReturnValue = ExePROCEDURE_Type12_Bakup(jsonData);
                    break;
                case 13:
                    txtReturnValue = ExePROCEDURE_Type13_Bakup(jsonData);
                    break;
            }

            return txtReturnValue;
        }

        /// <summary>
        /// Loads the primary, backup and numbered connection strings (01 to 10), plus their IsBakup
        /// flags, from app settings into the shared static fields, then marks the system
        /// initialised.
        /// </summary>
        private static bool InitSystemReg(out string resultReg)
        {
            // The registration message is set up front but is only returned to callers through the
            // false path, and this method returns true on every path.
            resultReg = "[{ \"result\":\"请任选注册号进行注册，注册号：\"}]";

            // A missing key leaves the field null; ConfigurationManager.AppSettings returns null
            // for absent entries.
            connectionString = ConfigurationManager.AppSettings["ConnectionString"];
            connectionStringBakup = ConfigurationManager.AppSettings["ConnectionStringBakup"];
            connectionString01 = ConfigurationManager.AppSettings["ConnectionString01"];
            connectionStringBakup01 = ConfigurationManager.AppSettings["ConnectionStringBakup01"];
            isBakup01 = ConfigurationManager.AppSettings["IsBakup01"];
            connectionString02 = ConfigurationManager.AppSettings["ConnectionString02"];
            connectionStringBakup02 = ConfigurationManager.AppSettings["ConnectionStringBakup02"];
            isBakup02 = ConfigurationManager.AppSettings["IsBakup02"];
            connectionString03 = ConfigurationManager.AppSettings["ConnectionString03"];
            connectionStringBakup03 = ConfigurationManager.AppSettings["ConnectionStringBakup03"];
            isBakup03 = ConfigurationManager.AppSettings["IsBakup03"];
            connectionString04 = ConfigurationManager.AppSettings["ConnectionString04"];
            connectionStringBakup04 = ConfigurationManager.AppSettings["ConnectionStringBakup04"];
            isBakup04 = ConfigurationManager.AppSettings["IsBakup04"];
            connectionString05 = ConfigurationManager.AppSettings["ConnectionString05"];
            connectionStringBakup05 = ConfigurationManager.AppSettings["ConnectionStringBakup05"];
            isBakup05 = ConfigurationManager.AppSettings["IsBakup05"];
            connectionString06 = ConfigurationManager.AppSettings["ConnectionString06"];
            connectionStringBakup06 = ConfigurationManager.AppSettings["ConnectionStringBakup06"];
            isBakup06 = ConfigurationManager.AppSettings["IsBakup06"];
            connectionString07 = ConfigurationManager.AppSettings["ConnectionString07"];
            connectionStringBakup07 = ConfigurationManager.AppSettings["ConnectionStringBakup07"];
            isBakup07 = ConfigurationManager.AppSettings["IsBakup07"];
            connectionString08 = ConfigurationManager.AppSettings["ConnectionString08"];
            connectionStringBakup08 = ConfigurationManager.AppSettings["ConnectionStringBakup08"];
            isBakup08 = ConfigurationManager.AppSettings["IsBakup08"];
            connectionString09 = ConfigurationManager.AppSettings["ConnectionString09"];
            connectionStringBakup09 = ConfigurationManager.AppSettings["ConnectionStringBakup09"];
            isBakup09 = ConfigurationManager.AppSettings["IsBakup09"];
            connectionString10 = ConfigurationManager.AppSettings["ConnectionString10"];
            connectionStringBakup10 = ConfigurationManager.AppSettings["ConnectionStringBakup10"];
            isBakup10 = ConfigurationManager.AppSettings["IsBakup10"];
            // Setting the flag here lets SqlWebCall skip this load on later requests.
            initSystemIsOk = true;
            return true;
        }

        /// <summary>
        /// 调用的SQL服务
        /// </summary>
        /// <param name="type"></param>
        /// <param name="jsonData"></param>
        /// <param name="dataobj"></param>
        /// <returns></returns>
        public static string SqlWebCall(int type, JsonData jsonData, jsonobj dataobj)
        {
            string txtReturnValue = "";

            string resultReg;
            // Settings are loaded only on the first request. Later requests rely on the values
            // already in the static fields until the flag is cleared.
            if (!initSystemIsOk)
            {
                if (!InitSystemReg(out resultReg))
                {
                    return resultReg;
                }
            }

      
            // Each case hands back the handler's JSON text; types 6, 8, 9, 10 and unlisted numbers
            // return "". All handlers here use the primary database because they pass a null
            // connection type.
            switch (type)
            {
                // Returns the Name field encrypted with SN; see GetEncryptStr.
                case 8888:
                     txtReturnValue = GetEncryptStr(jsonData);
                    break;
                // Adding a user goes through the same JsonData procedure path as type 11.
                case 5001:  //AddUser
                    txtReturnValue = ExePROCEDURE_Type11_AddUser(jsonData);
                    break;
                // Login runs the type 11 procedure and, when it returns rows, issues a signed
                // token.
                case 5002:  //Login
                    txtReturnValue = ExePROCEDURE_Type11_Login(jsonData);
                    break;
                case 1001:
                    txtReturnValue = ExecuteInsertMesWork(jsonData);
                    break;
                case 1002:
                    txtReturnValue = ExecuteSelectMesWork(jsonData);
                    break;
                case 1:
                    txtReturnValue = ExePROCEDURE_Type1(dataobj);
                    break;
                case 2:
                    txtReturnValue = ExePROCEDURE_Type2(dataobj);
                    break;
                case 3:
                    txtReturnValue = ExePROCEDURE_Type3(dataobj);
                    break;
                case 4:
                    txtReturnValue = ExePROCEDURE_Type4(dataobj);
                    break;
                case 5:
                    txtReturnValue = ExePROCEDURE_Type5(dataobj);
                    break;
                // Types 6, 8, 9 and 10 are accepted but produce an empty result.
                case 6:
                    break;
                case 7:
                    txtReturnValue = ExePROCEDURE_Type7(jsonData);
                    break;
                case 8:
                    break;
                case 9:
                    break;
                case 10:
                    break;
                case 11:
                    txtReturnValue = ExePROCEDURE_Type11(jsonData);
                    break;
                // Same procedure path as type 11 with the extra flag set, so the result includes
                // the ItemCount part.
                case 111:
                    txtReturnValue = ExePROCEDURE_Type111(jsonData);
                    break;
                case 12:
                    txtReturnValue = ExePROCEDURE_Type12(jsonData);
                    break;
                case 13:
                    txtReturnValue = ExePROCEDURE_Type13(jsonData);
                    break;
                // Routed to the type 11 handler.
                case 21:
                    txtReturnValue = ExePROCEDURE_Type21(jsonData);
                    break;
                // Routed to the type 1 handler with the jsonobj form.
                case 22:
                    txtReturnValue = ExePROCEDURE_Type22(dataobj);
                    break;
                // Generic add, delete, change and query handled by DbCallType1003_SqlCmd.SqlExec,
                // which receives the raw JsonData.
                case 3001:  //增删改查。
                    txtReturnValue = DbCallType1003_SqlCmd.SqlExec(jsonData);
                    break;
            }
            return txtReturnValue;
        }

        /// <summary>
        /// Primary-database dispatcher for a given connection type. It reloads settings on every
        /// call and then passes connType to each handler so the handler picks its own connection
        /// string.
        /// </summary>
        public static  string SqlWebCall(string connType, int type, JsonData jsonData, jsonobj dataobj)
        {
            string txtReturnValue = "";

            string resultReg;
            // Returns true on every path, so the registration message is never returned from here.
            if (!InitSystemReg(out resultReg))
            {
                return resultReg;
            }

          
            switch (type)
            {
                case 1001:
                    txtReturnValue = ExecuteInsertMesWork(connType, jsonData);
                    break;
                case 1002:
                    txtReturnValue = ExecuteSelectMesWork(connType, jsonData);
                    break;
                case 1:
                    txtReturnValue = ExePROCEDURE_Type1(connType, dataobj);
                    break;
                case 2:
                    txtReturnValue = ExePROCEDURE_Type2(connType, dataobj);
                    break;
                case 3:
                    txtReturnValue = ExePROCEDURE_Type3(connType, dataobj);
                    break;
                case 4:
                    txtReturnValue = ExePROCEDURE_Type4(connType, dataobj);
                    break;
                case 5:
                    txtReturnValue = ExePROCEDURE_Type5(connType, dataobj);
                    break;
                case 6:
                    break;
                case 7:
                    txtReturnValue = ExePROCEDURE_Type7(connType, jsonData);
                    break;
                case 8:
                    break;
                case 9:
                    break;
                case 10:
                    break;
                case 11:
                    txtReturnValue = ExePROCEDURE_Type11(connType, jsonData);
                    break;
                case 12:
                    txtReturnValue = ExePROCEDURE_Type12(connType, jsonData);
                    break;
                case 13:
                    txtReturnValue = ExePROCEDURE_Type13(connType, jsonData);
                    break;
            }
            return txtReturnValue;
        }

        /// <summary>
        /// json  数据 拆分 保存  日志
        /// </summary>
        /// <param name="json"></param>
        public static void LogJsonData(JsonData json)
        {
            // Variables are preset because they are passed as out arguments; GetString_JsonData
            // assigns all of them before reading any key.
            string type = null, name = null, param = null, userID = null;
            bool hasReturn = false;
            string modularID = "";
            string pagination = null;
            string token;
            GetString_JsonData(json, out type, out name, out param, out userID, out pagination, out hasReturn, out modularID, out token);
            // Writes to the shared primary connection through LogInsert. Pagination, hasReturn and
            // token are extracted but not logged.
            LogInsert(type, name, param, userID, modularID);
        }

        /// <summary>
        /// Pulls the common request fields out of a JSON object. For each field the capitalised key
        /// wins; the lower-camel key is read only when the capitalised one is absent. A key whose
        /// value is null leaves the default in place.
        /// </summary>
        public static void GetString_JsonData(JsonData json, out string type, out string name, out string param, out string userID, out string pagination, out bool hasReturn, out string modularID, out string token)
        {
            // Defaults: type, name, userID and pagination stay null, while param, token and
            // modularID are empty strings, so a missing Param logs as "" rather than null.
            type = null;
            name = null;
            param = "";
            token = "";
            userID = null;
            pagination = null;
            hasReturn = false;
            modularID = "";

            // A null request returns these defaults instead of throwing.
            if (json == null)
                return;

            // Example: {"type":"3","Type":"5"} gives "5", because "Type" is checked first.
            if (json.Keys.Contains("Type"))
            {
                if (json["Type"] != null) type = json["Type"].ToString();
            }
            else if (json.Keys.Contains("type"))
            {
                if (json["type"] != null) type = json["type"].ToString();
            }
            if (json.Keys.Contains("Name"))
            {
                if (json["Name"] != null) name = json["Name"].ToString();
            }
            else if (json.Keys.Contains("name"))
            {
                if (json["name"] != null) name = json["name"].ToString();
            }
            if (json.Keys.Contains("Param"))
            {
                if (json["Param"] != null) param = json["Param"].ToString();
            }
            else if (json.Keys.Contains("param"))
            {
                if (json["param"] != null) param = json["param"].ToString();
            }
            if (json.Keys.Contains("UserID"))
            {
                if (json["UserID"] != null) userID = json["UserID"].ToString();
            }
            else if (json.Keys.Contains("userID"))
            {
                if (json["userID"] != null) userID = json["userID"].ToString();
            }
            if (json.Keys.Contains("Pagination"))
            {
                if (json["Pagination"] != null) pagination = json["Pagination"].ToString();
            }
            else if (json.Keys.Contains("pagination"))
            {
                if (json["pagination"] != null) pagination = json["pagination"].ToString();
            }
            // Convert.ToBoolean accepts only "True" or "False" in any letter case. Any other text,
            // such as "1", throws, is caught, and leaves hasReturn false.
            if (json.Keys.Contains("HasReturn"))
            {
                try
                {
                    // The JSON value is converted to text before parsing, so the JSON literal true
                    // reaches Convert.ToBoolean as a string.
                    if (json["HasReturn"] != null) hasReturn = Convert.ToBoolean(json["HasReturn"].ToString());
                }
                catch
                {
                }
            }
            else if (json.Keys.Contains("hasReturn"))
            {
                try
                {
                    if (json["hasReturn"] != null) hasReturn = Convert.ToBoolean(json["hasReturn"].ToString());
                }
                catch
                {
                }
            }
            if (json.Keys.Contains("ModularID"))
            {
                try
                {
                    if (json["ModularID"] != null) modularID = json["ModularID"].ToString();
                }
                catch
                {
                }
            }
            else if (json.Keys.Contains("modularID"))
            {
                try
                {
                    if (json["modularID"] != null) modularID = json["modularID"].ToString();
                }
                catch
                {
                }
            }
            // Only the lower-case "token" key is read; "Token" is ignored.
            if (json.Keys.Contains("token"))
            {
                try
                {
                    if (json["token"] != null) token = json["token"].ToString();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Variant of GetString_JsonData for type 7 requests that keeps Param as a JsonData object
        /// instead of text, so nested structure survives. It has no null-request guard and does not
        /// read token.
        /// </summary>
        public static void GetString_JsonData_Type7(JsonData json, out string type, out string name, out JsonData param, out string userID, out string pagination, out bool hasReturn, out string modularID)
        {
            type = null;
            name = null;
            param = null;
            userID = null;
            pagination = null;
            hasReturn = false;
            modularID = "";

            // Unlike GetString_JsonData, json.Keys is read without a prior null check, so callers
            // must pass a non-null request.
            if (json.Keys.Contains("Type"))
            {
                if (json["Type"] != null) type = json["Type"].ToString();
            }
            else if (json.Keys.Contains("type"))
            {
                if (json["type"] != null) type = json["type"].ToString();
            }
            if (json.Keys.Contains("Name"))
            {
                if (json["Name"] != null) name = json["Name"].ToString();
            }
            else if (json.Keys.Contains("name"))
            {
                if (json["name"] != null) name = json["name"].ToString();
            }
            // The Param node is passed on unchanged, so its children are still available as JSON.
            if (json.Keys.Contains("Param"))
            {
                if (json["Param"] != null) param = json["Param"];
            }
            else if (json.Keys.Contains("param"))
            {
                if (json["param"] != null) param = json["param"];
            }
            if (json.Keys.Contains("UserID"))
            {
                if (json["UserID"] != null) userID = json["UserID"].ToString();
            }
            else if (json.Keys.Contains("userID"))
            {
                if (json["userID"] != null) userID = json["userID"].ToString();
            }
            if (json.Keys.Contains("Pagination"))
            {
                if (json["Pagination"] != null) pagination = json["Pagination"].ToString();
            }
            else if (json.Keys.Contains("pagination"))
            {
                if (json["pagination"] != null) pagination = json["pagination"].ToString();
            }
            if (json.Keys.Contains("HasReturn"))
            {
                try
                {
                    if (json["HasReturn"] != null) hasReturn = Convert.ToBoolean(json["HasReturn"].ToString());
                }
                catch
                {
                }
            }
            else if (json.Keys.Contains("hasReturn"))
            {
                try
                {
                    if (json["hasReturn"] != null) hasReturn = Convert.ToBoolean(json["hasReturn"].ToString());
                }
                catch
                {
                }
            }
            if (json.Keys.Contains("ModularID"))
            {
                try
                {
                    if (json["ModularID"] != null) modularID = json["ModularID"].ToString();
                }
                catch
                {
                }
            }
            else if (json.Keys.Contains("modularID"))
            {
                try
                {
                    if (json["modularID"] != null) modularID = json["modularID"].ToString();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 调用存储过程--手机日志--增加
        /// </summary>
        /// <param name="type">编号 1  登录  2 录入日志   6 提交todo  7 获取todosum  8 去掉todo</param>
        /// <param name="name">名称 如：app 登录0002</param>
        /// <param name="param">历史App使用日志---->简单的参数Str（含好几个参数）：app地址-----appSN</param>
        public static void LogInsert(string type, string name, string param, string userID, string modularID)
        {
            string ReturnStr, procedureName;
            // One slot per log-procedure parameter; the names assigned below must match "_日志_增加".
            ParamData[] thisParmsData = new ParamData[5];

            procedureName = "_日志_增加";

            thisParmsData[0].name = "UserID";
            thisParmsData[0].value = userID;
            thisParmsData[1].name = "TypeID";
            thisParmsData[1].value = type;
            thisParmsData[2].name = "名称";
            thisParmsData[2].value = name;
            thisParmsData[3].name = "参数";
            thisParmsData[3].value = param;
            thisParmsData[4].name = "子组件";
            thisParmsData[4].value = modularID;
            // On successful registration the row is written with the shared connectionString.
            // Otherwise the error path writes it with the connection string read straight from
            // settings.
            if (InitSystem())
            {
                // Any procedure failure is reported only through ReturnStr, which is not
                // inspected, so logging never interrupts the caller.
                ExecuteStoredProcedure(procedureName, ref thisParmsData, out ReturnStr);
            }
            else
            {
                LogInsertErr(type, name, param, userID, modularID);
            }
        }

        /// <summary>
        /// Fallback logger used when registration fails. It marks the parameter text and uses the
        /// ConnectionString setting directly, because the shared field may not be populated.
        /// </summary>
        private static void LogInsertErr(string type, string name, string param, string userID, string modularID)
        {
            string ReturnStr, procedureName;
            ParamData[] thisParmsData = new ParamData[5];

            procedureName = "_日志_增加";

            thisParmsData[0].name = "UserID";
            thisParmsData[0].value = userID;
            thisParmsData[1].name = "TypeID";
            thisParmsData[1].value = type;
            thisParmsData[2].name = "名称";
            thisParmsData[2].value = name;
            thisParmsData[3].name = "参数";
            // Example: param "appA-----SN1" is logged as "appA-----SN1----登录失败".
            thisParmsData[3].value = param + "----登录失败";
            thisParmsData[4].name = "子组件";
            thisParmsData[4].value = modularID;

            // Read from settings each time rather than from the static connectionString field.
            String conString = System.Configuration.ConfigurationManager.AppSettings["ConnectionString"];

            ExecuteStoredProcedureWithConnectionString(procedureName, ref thisParmsData, out ReturnStr, conString);
        }

        /// <summary>
        /// Runs the registration check at most once while it keeps failing? No: the check runs on
        /// every call until it succeeds, after which the cached flag is returned without touching
        /// the network interfaces.
        /// </summary>
        public static bool InitSystem()
        {
            if (!initSystemIsOk)
            {
                string resultReg;
                // The serial number output is not needed here, only the side effect on
                // initSystemIsOk.
                InitSystem(out resultReg);
            }
            return initSystemIsOk;
        }

        #region "封装数据库操作"

        /// <summary>
        /// Primary-database wrappers: each one in this region forwards to SQLCommon or DataAccess
        /// with the shared connectionString, which must have been loaded by an initializer first.
        /// </summary>
        public static bool ExecuteDataset(String sql, out DataSet ds)
        {
            string errorMessage;
            return SQLCommon.ExecuteDataset(sql, connectionString, out ds, out errorMessage);
        }

        /// <summary>
        /// Non-query on the primary database; the error text is returned to the caller.
        /// </summary>
        public static bool ExecuteNonQuery(String sql, out string errorMessage)
        {
            return SQLCommon.ExecuteNonQuery(sql, connectionString, out errorMessage);
        }

        /// <summary>
        /// Single count from the primary database; the error text is discarded.
        /// </summary>
        public static bool ExecuteOutNum(String sql, out int count)
        {
            string errorMessage;
            return SQLCommon.ExecuteOutNum(sql, connectionString, out count, out errorMessage);
        }

        public static bool ExecuteSql(String sql, out string errorMessage)
        {
            return SQLCommon.ExecuteSql(sql, connectionString, out errorMessage);
        }

        /// <summary>
        /// Parameterised statement on the primary database. Output values stay in the local
        /// SqlParameter array and are not copied into paramData.
        /// </summary>
        public static bool ExecuteSql(String sql, ref ParamData[] paramData, out string errorMessage)
        {
            SqlParameter[] thisParms;

            GetSqlCmd(paramData, out thisParms);

            return SQLCommon.ExecuteSql(sql, connectionString, ref thisParms, out errorMessage);
        }

        public static bool ExecuteSql(String sql, out DataTable dt, out string errorMessage)
        {
            return SQLCommon.ExecuteSql(sql, connectionString, out dt, out errorMessage);
        }

        /// <summary>
        /// Parameterised query returning a DataTable; note the SQLCommon argument order with
        /// parameters before the connection string.
        /// </summary>
        public static bool ExecuteSql(String sql, ref ParamData[] paramData, out DataTable dt, out string errorMessage)
        {
            SqlParameter[] thisParms;

            GetSqlCmd(paramData, out thisParms);

            return SQLCommon.ExecuteSql(sql, ref thisParms, connectionString, out dt, out errorMessage);
        }

        /// <summary>
        /// Paged query on the primary database; all paging and SQL text construction happen in
        /// DataAccess.ExecPageQueryMesWork.
        /// </summary>
        public static bool ExecPageQueryMesWork(string tbname,
            string fieldkey,
            string where,
            string fieldshow,
            string fieldorder,
            string fieldgroup,
            int pagecurrent,
            int pagesize,
            out int pagecount,
            out int itemcount,
            out System.Data.DataTable dt)
        {
            string errorMessage;
            return DataAccess.ExecPageQueryMesWork(tbname, connectionString, fieldkey, where, fieldshow, fieldorder, fieldgroup, pagecurrent, pagesize, out pagecount, out itemcount, out dt, out errorMessage);
        }

        public static bool Insert(String tableName, ParamData[] paramData, out string err)
        {
            SqlParameter[] thisParms;
            string sqlcmd = GetSqlCmd(tableName, paramData, out thisParms);

            return SQLCommon.ExecuteInsertMesWork(sqlcmd, ref thisParms, connectionString, out err);
        }

        /// <summary>
        /// Procedure call against an explicit connection string with output values copied back.
        /// LogInsert(connType, ...) uses it to log to a chosen database.
        /// </summary>
        public static bool ExecuteStoredProcedure(string connString, string procedureName, ref ParamData[] paramData, out string errorMessage)
        {
            SqlParameter[] thisParms = null;
            GetSqlCmd(paramData, out thisParms);

            if (SQLCommon.ExecuteStoredProcedure(procedureName, connString, ref thisParms, out errorMessage))
            {
                // Positions match because GetSqlCmd keeps a one-to-one order between ParamData and
                // SqlParameter.
                for (int i = 0; i < thisParms.Length; i++)
                {
                    if (paramData[i].isOutPut)
                    {
                        paramData[i].value = thisParms[i].Value.ToString();
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Primary-database procedure call. After success, each output ParamData.value holds the
        /// returned value as text, so callers read results from paramData.
        /// </summary>
        public static bool ExecuteStoredProcedure(string procedureName, ref ParamData[] paramData, out string errorMessage)
        {
            SqlParameter[] thisParms = null;
            GetSqlCmd(paramData, out thisParms);

            if (SQLCommon.ExecuteStoredProcedure(procedureName, connectionString, ref thisParms, out errorMessage))
            {
                for (int i = 0; i < thisParms.Length; i++)
                {
                    if (paramData[i].isOutPut)
                    {
                        paramData[i].value = thisParms[i].Value.ToString();
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Takes caller-built SqlParameters, so output values are read from thisParms after the
        /// call.
        /// </summary>
        public static bool ExecuteStoredProcedure(string procedureName, ref SqlParameter[] thisParms, out string errorMessage)
        {
            return SQLCommon.ExecuteStoredProcedure(procedureName, connectionString, ref thisParms, out errorMessage);
        }

        /// <summary>
        /// Same behaviour as the connString-first overload, with the connection string as the last
        /// argument; the logging fallbacks use this form.
        /// </summary>
        public static bool ExecuteStoredProcedureWithConnectionString(string procedureName, ref ParamData[] paramData, out string errorMessage, string conString)
        {
            SqlParameter[] thisParms = null;
            GetSqlCmd(paramData, out thisParms);

            if (SQLCommon.ExecuteStoredProcedure(procedureName, conString, ref thisParms, out errorMessage))
            {
                for (int i = 0; i < thisParms.Length; i++)
                {
                    if (paramData[i].isOutPut)
                    {
                        paramData[i].value = thisParms[i].Value.ToString();
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Also returns a long index produced by SQLCommon. Output values are copied back only when
        /// the call succeeds.
        /// </summary>
        public static bool ExecuteStoredProcedure(string procedureName, ref ParamData[] paramData, out long index, out string errorMessage)
        {
            SqlParameter[] thisParms = null;
            GetSqlCmd(paramData, out thisParms);

            if (SQLCommon.ExecuteStoredProcedure(procedureName, connectionString, ref thisParms, out index, out errorMessage))
            {
                for (int i = 0; i < thisParms.Length; i++)
                {
                    if (paramData[i].isOutPut)
                    {
                        paramData[i].value = thisParms[i].Value.ToString();
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns rows as a DataTable; output parameters are not copied into paramData by this
        /// overload.
        /// </summary>
        public static bool ExecuteStoredProcedure(string procedureName, ref ParamData[] paramData, out DataTable dt, out string errorMessage)
        {
            SqlParameter[] thisParms = null;
            GetSqlCmd(paramData, out thisParms);

            return SQLCommon.ExecuteStoredProcedure(procedureName, connectionString, ref thisParms, out dt, out errorMessage);
        }

        /// <summary>
        /// Returns all result sets as a DataSet; output parameters are not copied back.
        /// </summary>
        public static bool ExecuteStoredProcedure(string procedureName, ref ParamData[] paramData, out DataSet ds, out string errorMessage)
        {
            SqlParameter[] thisParms = null;
            GetSqlCmd(paramData, out thisParms);

            return SQLCommon.ExecuteStoredProcedure(procedureName, connectionString, ref thisParms, out ds, out errorMessage);
        }

        /// <summary>
        /// Insert on the primary database that also returns the long id from
        /// SQLCommon.ExecuteInsertMesWork.
        /// </summary>
        public static bool Insert(String tableName, ParamData[] paramData, out long id, out string err)
        {
            SqlParameter[] thisParms;
            string sqlcmd = GetSqlCmd(tableName, paramData, out thisParms);

            return SQLCommon.ExecuteInsertMesWork(sqlcmd, ref thisParms, connectionString, out id, out err);
        }

        /// <summary>
        /// Bulk insert of dt's rows into dt.TableName on the primary database, with parameters
        /// mapped to columns by SourceColumn.
        /// </summary>
        public static bool Insert(DataTable dt, out string err)
        {
            SqlParameter[] thisParms;
            string sqlcmdInsert = GetSqlCmd(dt, out thisParms);

            return SQLCommon.ExecuteSqlCmd(sqlcmdInsert, connectionString, ref thisParms, dt, out err);
        }

        public static bool UpData(String tableName, ParamData[] paramSet, ParamData[] paramWhere, out string err)
        {
            SqlParameter[] thisParms;
            string sqlcmd = GetSqlCmdUpdate(tableName, paramSet, paramWhere, out thisParms);

            return SQLCommon.ExecuteInsertMesWork(sqlcmd, ref thisParms, connectionString, out err);
        }

        /// <summary>
        /// DELETE on the primary database. With an empty paramWhere there is no WHERE clause.
        /// </summary>
        public static bool Delete(String tableName, ParamData[] paramWhere, out string err)
        {
            SqlParameter[] thisParms;
            string sqlcmd = GetSqlCmdDelete(tableName, paramWhere, out thisParms);

            return SQLCommon.ExecuteInsertMesWork(sqlcmd, ref thisParms, connectionString, out err);
        }

        public static bool Select(String selectCmd, ParamData[] paramData, out DataTable dt, out string err)
        {
            SqlParameter[] thisParms;
            GetSqlCmdSelect(paramData, out thisParms);

            return SQLCommon.ExecuteSelectMesWork(selectCmd, ref thisParms, connectionString, out dt, out err);
        }

        /// <summary>
        /// Primary-database paged query; the error text is not returned.
        /// </summary>
        public static bool SelectPage(
            string tbname,
            string fieldkey,
            string where,
            string fieldshow,
            string fieldorder,
            string fieldgroup,
            int pagecurrent,
            int pagesize,
            out int pagecount,
            out int itemcount,
            out DataTable dt)
        {
            string err = "";
            dt = null;
            return DataAccess.ExecPageQueryMesWork(tbname, connectionString, fieldkey, where, fieldshow,
                fieldorder, fieldgroup,
                pagecurrent, pagesize, out pagecount, out itemcount, out dt, out err);
        }

        /// <summary>
        /// Picks the comparison operator for a paging filter, falling back to "=" for null, empty
        /// or unrecognised input. Example: "between" gives "=", while "&gt;=" is kept.
        /// </summary>
        private static string SelectPageGetLogicalOperator(string logicaloperator)
        {
            string lo = "=";

            if (logicaloperator != null)
            {
                // The check trims and lower-cases, but the original text is returned, so " LIKE "
                // passes with its spaces and case intact.
                if (logicaloperator.Length > 0 && IsComparisonOperator(logicaloperator))
                {
                    lo = logicaloperator;
                }
            }
            return lo;
        }

        /// <summary>
        /// Accepts only the listed comparison operators after trimming and case-folding.
        /// </summary>
        private static bool IsComparisonOperator(string logicaloperator)
        {
            // Trim and lower-casing make "Not Like" and " like " match the same cases as "not
            // like" and "like".
            switch (logicaloperator.Trim().ToLowerInvariant())
            {
                case "=":
                case "<>":
                case "!=":
                case "<":
                case ">":
                case "<=":
                case ">=":
                case "!<":
                case "!>":
                case "like":
                case "not like":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Leaves numeric text bare and wraps anything else in quotes. The caller supplies the
        /// already-escaped form in quoted, and null passes through as null.
        /// </summary>
        private static string SelectPageNumberOrQuoted(string value, string quoted)
        {
            if (value == null)
            {
                return value;
            }
            decimal number;
            // NumberStyles.Float with the invariant culture accepts "-1.5" and "1e3" but not
            // "12,5", which comes back as "'12,5'".
            if (decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return value;
            }
            return "'" + quoted + "'";
        }

        /// <summary>
        /// Renders a filter value as SQL literal text by declared type. Quotes inside the value are
        /// doubled, so O'Neil becomes 'O''Neil'. Unknown types are quoted like strings.
        /// </summary>
        private static string SelectPageGetValue(string type, string value)
        {
            string svalue = "";
            // Escaping is done once up front; a null value gives "''" for string-like types
            // because concatenating null yields empty text.
            string quoted = value == null ? null : value.Replace("'", "''");
            switch (type)
            {
                case "string":
                    svalue = "'" + quoted + "'";
                    break;
                case "int":
                case "float":
                    svalue = SelectPageNumberOrQuoted(value, quoted);
                    break;
                // "true" and "false" are first mapped to 1 and 0 so they pass the numeric test;
                // any other non-numeric text is quoted.
                case "bool":
                    if (value == "true")
                    {
                        value = "1";
                    }
                    if (value == "false")
                    {
                        value = "0";
                    }
                    svalue = SelectPageNumberOrQuoted(value, value == null ? null : value.Replace("'", "''"));
                    break;
                case "datetime":
                    svalue = "'" + quoted + "'";
                    break;
                default:
                    svalue = "'" + quoted + "'";
                    break;
            }
            return svalue;
        }


        #endregion
        #region "注册、参数、请求类型"

        /// <summary>
        /// 注册检查：本机序列号（第一块有物理地址的网卡的物理地址）的 MD5 与配置的注册码相同才算注册
        /// </summary>
        public static bool InitSystem(out string serialNo)
        {
            // Uses the physical address of the first network interface whose address text is
            // non-empty, in the order GetAllNetworkInterfaces reports them. With none found the
            // serial number is "".
            serialNo = NetworkInterface.GetAllNetworkInterfaces().Select(n => n.GetPhysicalAddress().ToString()).FirstOrDefault(a => a != "") ?? "";
            string registerCode = ConfigurationManager.AppSettings["RegisterCode"];
            using (MD5 md5 = MD5.Create())
            {
                // The digest is rendered as uppercase hex without dashes, so RegisterCode must be
                // the 32-character uppercase form; the comparison is case-sensitive. A missing
                // RegisterCode setting is null and never matches.
                string code = BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(serialNo))).Replace("-", "");
                if (registerCode != code)
                {
                    return false;
                }
            }
            // The flag is only set here, never cleared, so a failed check leaves any earlier
            // success in place.
            initSystemIsOk = true;
            return true;
        }

        /// <summary>
        /// Builds a single-row INSERT from ParamData. Each column name is the parameter name
        /// without its '@', wrapped in brackets, while the table name is used as given.
        /// </summary>
        private static string GetSqlCmd(string tableName, ParamData[] paramData, out SqlParameter[] thisParms)
        {
            GetSqlCmd(paramData, out thisParms);
            string fields = "", values = "";
            foreach (SqlParameter p in thisParms)
            {
                // Substring(1) strips the '@' that GetSqlCmd always adds, giving the bare column
                // name.
                fields += (fields == "" ? "" : ",") + "[" + p.ParameterName.Substring(1) + "]";
                values += (values == "" ? "" : ",") + p.ParameterName;
            }
            return "INSERT INTO " + tableName + " (" + fields + ") VALUES (" + values + ")";
        }

        /// <summary>
        /// Converts ParamData to SqlParameter one-to-one, in order. A null array gives an empty
        /// array, and a null value is sent as DBNull.
        /// </summary>
        private static void GetSqlCmd(ParamData[] paramData, out SqlParameter[] thisParms)
        {
            // The array length equals paramData's, which is what lets callers copy output values
            // back by index.
            thisParms = new SqlParameter[paramData == null ? 0 : paramData.Length];
            for (int i = 0; i < thisParms.Length; i++)
            {
                // TrimStart then prefix means "Qty" and "@Qty" both become "@Qty".
                thisParms[i] = new SqlParameter("@" + paramData[i].name.TrimStart('@'), (object)paramData[i].value ?? DBNull.Value);
                if (paramData[i].isOutPut)
                {
                    thisParms[i].Direction = ParameterDirection.Output;
                    // Output parameters get a fixed size of 4000 so string results are not cut to
                    // the length of the input value.
                    thisParms[i].Size = 4000;
                }
            }
        }

        private static string GetSqlCmd(DataTable dt, out SqlParameter[] thisParms)
        {
            thisParms = new SqlParameter[dt.Columns.Count];
            string fields = "", values = "";
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                string name = dt.Columns[i].ColumnName;
                // Positional names avoid problems with column names that are not valid parameter
                // identifiers; SourceColumn keeps the link to the column.
                thisParms[i] = new SqlParameter { ParameterName = "@p" + i, SourceColumn = name };
                fields += (i == 0 ? "" : ",") + "[" + name + "]";
                values += (i == 0 ? "" : ",") + "@p" + i;
            }
            return "INSERT INTO " + dt.TableName + " (" + fields + ") VALUES (" + values + ")";
        }

        /// <summary>
        /// Select parameters are built exactly like any other ParamData conversion.
        /// </summary>
        private static void GetSqlCmdSelect(ParamData[] paramData, out SqlParameter[] thisParms)
        {
            GetSqlCmd(paramData, out thisParms);
        }

        /// <summary>
        /// Combines SET and WHERE parameter lists into one UPDATE. Each list is renamed to its own
        /// prefix so the same column can appear in both without a parameter-name clash.
        /// </summary>
        private static string GetSqlCmdUpdate(string tableName, ParamData[] paramSet, ParamData[] paramWhere, out SqlParameter[] thisParms)
        {
            SqlParameter[] setParms, whereParms;
            GetSqlCmd(paramSet, out setParms);
            GetSqlCmd(paramWhere, out whereParms);
            string set = "";
            for (int i = 0; i < setParms.Length; i++)
            {
                // The column name is read from ParameterName before the rename on the next line;
                // swapping these steps would put "s0" in place of the column name.
                set += (i == 0 ? "" : ",") + "[" + setParms[i].ParameterName.Substring(1) + "]=@s" + i;
                setParms[i].ParameterName = "@s" + i;
            }
            string where = GetSqlCmdWhere(whereParms);
            // SET parameters come first, then WHERE parameters, matching the order the names
            // appear in the text.
            thisParms = setParms.Concat(whereParms).ToArray();
            return "UPDATE " + tableName + " SET " + set + where;
        }

        private static string GetSqlCmdDelete(string tableName, ParamData[] paramWhere, out SqlParameter[] thisParms)
        {
            GetSqlCmd(paramWhere, out thisParms);
            return "DELETE FROM " + tableName + GetSqlCmdWhere(thisParms);
        }

        private static string GetSqlCmdWhere(SqlParameter[] whereParms)
        {
            string where = "";
            // As in the SET loop, the column name is taken before ParameterName is overwritten.
            for (int i = 0; i < whereParms.Length; i++)
            {
                where += (i == 0 ? " WHERE " : " AND ") + "[" + whereParms[i].ParameterName.Substring(1) + "]=@w" + i;
                whereParms[i].ParameterName = "@w" + i;
            }
            return where;
        }

        /// <summary>
        /// 按类型给出参数值：给定文本能转换时用转换后的值，否则用该类型的初值；输出的文本参数给足长度以便带回结果
        /// </summary>
        public static object GetInputValue(string type, string output)
        {
            // Example: ("int", "abc") gives 0, ("bigint", "12") gives 12L, and ("bool", "true")
            // gives true.
            switch (type)
            {
                case "int":
                    int i;
                    return int.TryParse(output, out i) ? i : 0;
                case "bigint":
                    long l;
                    return long.TryParse(output, out l) ? l : 0L;
                case "float":
                    double d;
                    return double.TryParse(output, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0d;
                case "datetime":
                    DateTime t;
                    // Unparseable dates fall back to the current local time, not to a fixed value.
                    return DateTime.TryParse(output, out t) ? t : DateTime.Now;
                case "bool":
                    return output == "1" || output == "true";
                default:
                    // Example: a text type with output "1" gives a 4000-space string, while "abc"
                    // is passed through unchanged.
                    return output == "1" || output == null ? new string(' ', 4000) : output;
            }
        }

        /// <summary>
        /// \uXXXX 转回字符
        /// </summary>
        public static string DeUnicode(string str)
        {
            return System.Text.RegularExpressions.Regex.Replace(str, @"\\u([0-9a-fA-F]{4})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
        }

        /// <summary>
        /// Serialises with Json.NET defaults, so each table becomes a named array of row objects.
        /// </summary>
        public static string DatasetToJson(DataSet ds)
        {
            return JsonConvert.SerializeObject(ds);
        }

        /// <summary>
        /// Primary-database procedure call with caller-built parameters; the error text is
        /// discarded and rows come back in dt.
        /// </summary>
        public static bool ExecuteStoredProcedure(string procedureName, ref SqlParameter[] thisParms, out DataTable dt)
        {
            string errorMessage;
            return SQLCommon.ExecuteStoredProcedure(procedureName, connectionString, ref thisParms, out dt, out errorMessage);
        }

        /// <summary>
        /// Each thin overload below forwards with a null connection type, which the connType
        /// overloads handle; the type 21, 22 and add-user entries reuse the type 11 and type 1
        /// handlers.
        /// </summary>
        public static string ExecuteInsertMesWork(JsonData json) { return ExecuteInsertMesWork(null, json); }
        public static string ExecuteSelectMesWork(JsonData json) { return ExecuteSelectMesWork(null, json); }
        public static string ExePROCEDURE_Type1(jsonobj json) { return ExePROCEDURE_Type1(null, json); }
        public static string ExePROCEDURE_Type2(jsonobj json) { return ExePROCEDURE_Type2(null, json); }
        public static string ExePROCEDURE_Type3(jsonobj json) { return ExePROCEDURE_Type3(null, json); }
        public static string ExePROCEDURE_Type4(jsonobj json) { return ExePROCEDURE_Type4(null, json); }
        public static string ExePROCEDURE_Type5(jsonobj json) { return ExePROCEDURE_Type5(null, json); }
        public static string ExePROCEDURE_Type7(JsonData json) { return ExePROCEDURE_Type7(null, json); }
        public static string ExePROCEDURE_Type11(JsonData json) { return ExePROCEDURE_Type11(null, json); }
        public static string ExePROCEDURE_Type12(JsonData json) { return ExePROCEDURE_Type12(null, json); }
        public static string ExePROCEDURE_Type13(JsonData json) { return ExePROCEDURE_Type13(null, json); }
        public static string ExePROCEDURE_Type21(JsonData json) { return ExePROCEDURE_Type11(null, json); }
        public static string ExePROCEDURE_Type22(jsonobj json) { return ExePROCEDURE_Type1(null, json); }
        public static string ExePROCEDURE_Type11_AddUser(JsonData json) { return ExePROCEDURE_Type11(null, json); }

        /// <summary>
        /// 报表查询：输出部分为 ItemCount
        /// </summary>
        public static string ExePROCEDURE_Type111(JsonData json) { return ExePROCEDURE_Type11(null, json, true); }

        /// <summary>
        /// 登录：有返回行时附带 token（HS256，SN 为密钥，UserID 为声明）
        /// </summary>
        public static string ExePROCEDURE_Type11_Login(JsonData json)
        {
            // The out DataTable overload of ExePROCEDURE_Type11 also returns the rows, so the
            // login outcome can be judged by row count.
            DataTable dt;
            string returnValue = ExePROCEDURE_Type11(null, json, out dt);
            // No rows, or no table, means the login failed, and the result is "0" with no token.
            if (dt == null || dt.Rows.Count == 0)
            {
                return "[{ \"result\":\"0\"}]";
            }
            // The token is signed with HMAC-SHA256 using the SN setting as secret. UserID is read
            // only from the capitalised key, so a request using "userID" gets an empty claim.
            string token = JWT.Builder.JwtBuilder.Create()
                .WithAlgorithm(new JWT.Algorithms.HMACSHA256Algorithm())
                .WithSecret(ConfigurationManager.AppSettings["SN"])
                .AddClaim("UserID", json.Keys.Contains("UserID") ? json["UserID"].ToString() : "")
                .Encode();
            // returnValue is inserted without quotes, so it must already be JSON. Example:
            // returnValue [{"a":1}] gives {"result":[{"a":1}],"token":"..."}.
            return "{\"result\":" + returnValue + ",\"token\":\"" + token + "\"}";
        }

        /// <summary>
        /// 8888：用 SN 加密请求中的 Name
        /// </summary>
        public static string GetEncryptStr(JsonData json)
        {
            // SN serves as both key and IV, the same pairing InitSystemReg uses to decrypt the
            // stored password.
            string sn = ConfigurationManager.AppSettings["SN"];
            // Reads only the capitalised "Name" key and returns the encrypted text in the same
            // result-array shape as the other handlers.
            return "[{ \"result\":\"" + AesKeyIvGenerator.Encrypt(json["Name"].ToString(), sn, sn) + "\"}]";
        }

        #endregion
    }
}

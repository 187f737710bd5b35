/*
 * Turns a connection-type code plus a JSON request into one database call through SQLCommon and
 * returns the outcome as JSON text. The code "01" to "10" picks a connection string from static
 * fields, a normal one or a backup one. Most methods first read a procedure name and a parameter
 * list from the request. They turn each JSON entry of name, value and optional output and type
 * flags into a SqlParameter, run the call, then page the first result table in memory.
 * Output-parameter values are appended into a {"result":…,"output":…} wrapper. Most failures and
 * exceptions become the fixed result-0 envelope.
 */
using BasicData;
using JWT;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace DataLinkMesWork
{
    public partial class DataLink
    {
        /// <summary>
        /// Runs a stored procedure on the backup connection chosen by connType. Only a result-1 or
        /// result-0 envelope is returned; the first result table is handed back through dt. dt
        /// starts as an empty table, so callers get a non-null table even when the call fails.
        /// </summary>
        public static string ExePROCEDURE_Type11_Bakup(string connType, JsonData json, out DataTable dt)
        {
            SqlParameter[] cmdParam = null;
            string returnValue = "";
            bool success = false;
            bool flag = false;
            DataSet ds = null;
            dt = new DataTable();
            try
            {
                string param;
                string sqlname;
                // Of the many out values, only the procedure name and the raw parameter text are
                // used here; the rest are discarded.
                GetString_JsonData(json, out _, out sqlname, out param, out _, out _, out _, out _, out _);
                // For a code outside "01" to "10", this yields an empty string, and the outcome
                // then depends on SQLCommon and the catch below.
                string connString = GetConnectionStringBakupByConnType(connType);



                // The parameter text is read as a JSON array whose elements carry "name", "value"
                // and, optionally, "output" and "type".
                var jsparam = JsonMapper.ToObject(param);
                // With no parameter text, cmdParam stays null and the procedure is called without
                // parameters.
                if (param == "" || param == null)
                {
                    success = SQLCommon.ExecuteStoredProcedure(sqlname, connString, ref cmdParam, out ds, out returnValue);
                }
                else
                {
                    // JSON参数转换sql参数
                    cmdParam = new SqlParameter[jsparam.Count];
                    // Each JSON element fills the array slot with the same index, so parameter
                    // order follows the order in the request.
                    for (int i = 0; i < jsparam.Count; i++)
                    {
                        string key = jsparam[i]["name"].ToString();
                        string value = null;
                        try
                        {
                            // An array value is flattened to comma-separated text by stripping
                            // brackets and quotes from its JSON form, e.g. ["A1","B2"] becomes
                            // A1,B2. The result then goes through DeUnicode. Brackets or quotes
                            // inside the items are stripped as well.
                            if (jsparam[i]["value"].IsArray)
                            {
                                value = jsparam[i]["value"].ToJson().ToString().Replace("[", "").Replace("]", "").Replace("\"", "");
                                value = DeUnicode(value);
                            }
                            else
                            {
                                value = jsparam[i]["value"].ToString();
                            }
                        }
                        catch (Exception)
                        {
                            value = null;
                        }
                        string output = null;
                        string TypeName = null;
                        // Every entry first becomes a plain input parameter holding the string
                        // value; the output branch below may replace it.
                        cmdParam[i] = new SqlParameter(key, value);
                        if (jsparam[i].ContainsKey("output"))
                        {
                            output = jsparam[i]["output"].ToString();
                        }
                        if (jsparam[i].ContainsKey("type"))
                        {
                            TypeName = jsparam[i]["type"].ToString();
                        }
                        // Only the exact string "1" marks an output parameter. The slot is then
                        // rebuilt with the object from GetInputValue and switched to
                        // ParameterDirection.Output.
                        if (output == "1")
                        {
                            object InputValue = GetInputValue(TypeName, output);
                            cmdParam[i] = new SqlParameter(key, InputValue);
                            cmdParam[i].Direction = ParameterDirection.Output;
                            flag = true;
                        }
                    }
                    success = SQLCommon.ExecuteStoredProcedure(sqlname, connString, ref cmdParam, out ds, out returnValue);
                }
                // dt is taken from the first table whether or not the call succeeded, so a caller
                // can get rows even with a result-0 reply.
                if (ds != null && ds.Tables.Count > 0)
                {
                    dt = ds.Tables[0];
                }
                // Whatever text ExecuteStoredProcedure wrote into returnValue is discarded here;
                // the caller only sees 1 or 0.
                if (success)
                {
                    returnValue = "[{ \"result\":\"1\"}]";
                }
                else
                {
                    returnValue = "[{ \"result\":\"0\"}]";
                }
            }
            catch (Exception)
            {
                // Exceptions from parsing, missing "name" keys or the database all end here as
                // result 0. dt keeps whatever it held at that point.
                returnValue = "[{ \"result\":\"0\"}]";
            }
            return returnValue;
        }
        /// <summary>
        /// Same flow as ExePROCEDURE_Type11_Bakup on the backup connection, but it uses the
        /// ExecuteStoredProcedure overload without a DataSet and returns only the success envelope.
        /// It also checks that "output" and "type" are not JSON null before reading them.
        /// </summary>
        public static string ExePROCEDURE_Type12_Bakup(string connType, JsonData json)
        {
            SqlParameter[] cmdParam = null;
            string returnValue = "";
            bool success = false;
            bool flag = false;
            try
            {
                JsonData jsparam;
                string param;
                string sqlname;
                GetString_JsonData(json, out _, out sqlname, out param, out _, out _, out _, out _, out _);
                string connString = GetConnectionStringBakupByConnType(connType);

                // The parameter text is parsed the same way as in the other JSON-driven methods:
                // an array of name/value objects.
                jsparam = JsonMapper.ToObject(param);
                if (param == "" || param == null)
                {
                    // The no-parameter path passes a null parameter array.
                    success = SQLCommon.ExecuteStoredProcedure(sqlname, connString, ref cmdParam, out returnValue);
                }
                else
                {
                    // JSON参数转换sql参数
                    cmdParam = new SqlParameter[jsparam.Count];
                    for (int i = 0; i < jsparam.Count; i++)
                    {
                        string key = jsparam[i]["name"].ToString();
                        string value = null;
                        try
                        {
                            if (jsparam[i]["value"].IsArray)
                            {
                                // Array values are flattened the same way, e.g. ["x","y"] becomes
                                // x,y before DeUnicode.
                                value = jsparam[i]["value"].ToJson().ToString().Replace("[", "").Replace("]", "").Replace("\"", "");
                                value = DeUnicode(value);
                            }
                            else
                            {
                                value = jsparam[i]["value"].ToString();
                            }
                        }
                        catch (Exception)
                        {
                            value = null;
                        }
                        string output = null;
                        string TypeName = null;
                        cmdParam[i] = new SqlParameter(key, value);
                        if (jsparam[i].ContainsKey("output"))
                        {
                            // A key present with a JSON null value is skipped, so output stays
                            // null and the entry remains an input parameter.
                            if (jsparam[i]["output"] != null)
                            {
                                output = jsparam[i]["output"].ToString();
                            }
                        }
                        if (jsparam[i].ContainsKey("type"))
                        {
                            // Same null guard for "type", so TypeName stays null when the key
                            // holds JSON null.
                            if (jsparam[i]["type"] != null)
                            {
                                TypeName = jsparam[i]["type"].ToString();
                            }
                        }
                        // An entry is made an output parameter only when its "output" field reads
                        // exactly "1".
                        if (output == "1")
                        {
                            object InputValue = GetInputValue(TypeName, output);
                            cmdParam[i] = new SqlParameter(key, InputValue);
                            cmdParam[i].Direction = ParameterDirection.Output;
                            flag = true;
                        }
                    }
                    // The message text from this call is replaced by the envelope below, so
                    // database error details are not passed on.
                    success = SQLCommon.ExecuteStoredProcedure(sqlname, connString, ref cmdParam, out returnValue);
                }
                if (success)
                {
                    returnValue = "[{ \"result\":\"1\"}]";
                }
                else
                {
                    returnValue = "[{ \"result\":\"0\"}]";
                }
            }
            catch (Exception)
            {
                returnValue = "[{ \"result\":\"0\"}]";
            }
            return returnValue;
        }

        /// <summary>
        /// Maps a two-digit code to one of ten static backup connection strings. Codes must be
        /// zero-padded: "1" does not match "01". A null or unknown code falls through to default
        /// and returns an empty string.
        /// </summary>
        public static string GetConnectionStringBakupByConnType(string connType)
        {
            string bac = "";
            switch (connType)
            {
                case "01":
                    bac = connectionStringBakup01;
                    break;
                case "02":
                    bac = connectionStringBakup02;
                    break;
                case "03":
                    bac = connectionStringBakup03;
                    break;
                case "04":
                    bac = connectionStringBakup04;
                    break;
                case "05":
                    bac = connectionStringBakup05;
                    break;
                case "06":
                    bac = connectionStringBakup06;
                    break;
                case "07":
                    bac = connectionStringBakup07;
                    break;
                case "08":
                    bac = connectionStringBakup08;
                    break;
                case "09":
                    bac = connectionStringBakup09;
                    break;
                case "10":
                    bac = connectionStringBakup10;
                    break;
                default:
                    break;
            }
            return bac;
        }

        /// <summary>
        /// Maps the same two-digit codes to the static isBakup flag fields. Any unmatched or null
        /// code keeps the default "0".
        /// </summary>
        public static string GetIsBakupByConnType(string connType)
        {
            string bac = "0";
            switch (connType)
            {
                case "01":
                    bac = isBakup01;
                    break;
                case "02":
                    bac = isBakup02;
                    break;
                case "03":
                    bac = isBakup03;
                    break;
                case "04":
                    bac = isBakup04;
                    break;
                case "05":
                    bac = isBakup05;
                    break;
                case "06":
                    bac = isBakup06;
                    break;
                case "07":
                    bac = isBakup07;
                    break;
                case "08":
                    bac = isBakup08;
                    break;
                case "09":
                    bac = isBakup09;
                    break;
                case "10":
                    bac = isBakup10;
                    break;
                default:
                    break;
            }
            return bac;
        }

        /// <summary>
        /// 类型一  有返回数据集的存储过程      [jsonobj] 返回json数据
        /// </summary>
        public static string ExePROCEDURE_Type1(string connType,BasicData.jsonobj json)
        {

            // ExePROCEDURE_Type1 takes a jsonobj whose Name, Param and Pagination are
            // '&'-separated strings. It returns the first result table as JSON, optionally paged
            // and optionally wrapped with output-parameter values.
            string[] paramParts;
            string[] nameParts;
            SqlParameter[] cmdParam = null;
            string returnValue = "";
            bool success;
            bool flag = false;
            DataSet ds = null;
            DataTable pagedDataTable = null;

            try
            {

                string connString = GetConnectionStringByConnType(connType);
                // Only the text before the first '&' is the procedure name, e.g. "usp_Get&x" runs
                // usp_Get.
                nameParts = json.Name.Split('&');

                string sqlname = nameParts[0];
                if (json.Param == "" || json.Param == null)
                {
                    success = SQLCommon.ExecuteStoredProcedure(sqlname, connString, ref cmdParam, out ds, out returnValue);
                }
                else
                {
                     // Splitting on '&' is used only to size the parameter array, e.g. "a&b&c"
                     // gives three slots. GetCmdParam fills the slots and reports through flag
                     // whether any output parameters were set.
                     paramParts = json.Param.Split('&');
                     cmdParam = new SqlParameter[paramParts.Length];
                    SQLCommon.GetCmdParam(json, ref cmdParam, out flag);
                    success = SQLCommon.ExecuteStoredProcedure(sqlname, connString, ref cmdParam, out ds, out returnValue);
                }
                // On success with no tables, returnValue keeps whatever text
                // ExecuteStoredProcedure wrote into it.
                if (success)
                {
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        // With no Pagination, every row of the first table is serialised.
                        if (json.Pagination == "" || json.Pagination == null)
                        {
                            returnValue = JsonHelper.DataTableToJson(ds.Tables[0]);
                        }
                        else
                        {
                            // Pagination is "page&size" with 1-based pages. For "3&10" the loop
                            // covers indices 20 to 29; with 25 rows only rows 20 to 24 are copied.
                            // A page of 0 makes the first index negative, so the row lookup throws
                            // and the catch returns result 0. A missing size part or non-numeric
                            // text also ends in result 0.
                            int Pagin = int.Parse(json.Pagination.Split('&')[0]);
                            int Limit = int.Parse(json.Pagination.Split('&')[1]);
                            DataTable initDt = ds.Tables[0];
                            // Copy keeps the schema and Rows.Clear empties it, so ImportRow can
                            // add the chosen rows to a table with matching columns while the
                            // source table stays whole.
                            pagedDataTable = initDt.Copy();
                            pagedDataTable.Rows.Clear();
                            for (int i = (Pagin - 1) * Limit; i < Pagin * Limit; i++)
                            {
                                if (i < initDt.Rows.Count)
                                {
                                    pagedDataTable.ImportRow(initDt.Rows[i]);
                                }
                            }
                            // The full row count is passed alongside the page so the JSON can
                            // report the total as well as the page.
                            returnValue = JsonHelper.CreateJsonParameters(pagedDataTable, true, initDt.Rows.Count);
                        }
                    }
                    string outputvalue = "";
                    // When output parameters exist, the row JSON and the output values are joined
                    // as raw text. The result is {"result":<rows>,"output":<values>}, and it is
                    // valid JSON only if both parts already are.
                    if (flag)
                    {
                        outputvalue = SQLCommon.GetOutputValue(cmdParam);
                        returnValue = "{\"result\":" + returnValue + ",\"output\":" + outputvalue + "}";
                    }
                }
                else
                {
                    // A false return from ExecuteStoredProcedure replaces any message with the
                    // result-0 envelope.
                    returnValue = "[{ \"result\":\"0\"}]";
                }
            }
            catch (Exception)
            {
                returnValue = "[{ \"result\":\"0\"}]";
            }
            return returnValue;
        }

        /// <summary>
        /// 类型一  有返回数据集的存储过程      [jsonobj] 返回json数据,out [datatable]
        /// </summary>
        public static string ExePROCEDURE_Type1(string connType, BasicData.jsonobj json, out DataTable dt)
        {
            // Same as the other ExePROCEDURE_Type1 overload, but the first result table is also
            // returned through dt, which starts as an empty table.
            string[] paramParts;
            string[] nameParts;
            SqlParameter[] cmdParam = null;
            string returnValue = "";
            bool success;
            bool flag = false;
            dt = new DataTable();
            DataSet ds = null;
            DataTable pagedDataTable = null;
            try
            {
                string connString = GetConnectionStringByConnType(connType);
                // Again only the part before the first '&' of Name is the procedure name.
                nameParts = json.Name.Split('&');

                string sqlname = nameParts[0];
                if (json.Param == "" || json.Param == null)
                {
                    success = SQLCommon.ExecuteStoredProcedure(sqlname, connString, ref cmdParam, out ds, out returnValue);
                }
                else
                {
                    paramParts = json.Param.Split('&');
                    // The array length comes from the '&' count in Param; GetCmdParam fills it and
                    // sets flag.
                    cmdParam = new SqlParameter[paramParts.Length];
                    SQLCommon.GetCmdParam(json, ref cmdParam, out flag);
                    success = SQLCommon.ExecuteStoredProcedure(sqlname, connString, ref cmdParam, out ds, out returnValue);
                }
                // dt is set from the first table before the success check, so rows may come back
                // even when the JSON reply is result 0.
                if (ds != null && ds.Tables.Count > 0)
                {
                    dt = ds.Tables[0];
                }
                
                if (success)
                {
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        if (json.Pagination == "" || json.Pagination == null)
                        {
                            returnValue = JsonHelper.DataTableToJson(ds.Tables[0]);
                        }
                        else
                        {
                            // Same "page&size" paging as above, e.g. "2&50" selects indices 50 to
                            // 99 of the first table.
                            int Pagin = int.Parse(json.Pagination.Split('&')[0]);
                            int Limit = int.Parse(json.Pagination.Split('&')[1]);
                            // dt is reassigned to the same first table, so the caller receives all
                            // rows, not just the page.
                            dt = ds.Tables[0];
                            pagedDataTable = dt.Copy();
                            pagedDataTable.Rows.Clear();
                            for (int i = (Pagin - 1) * Limit; i < Pagin * Limit; i++)
                            {
                                if (i < dt.Rows.Count)
                                {
                                    pagedDataTable.ImportRow(dt.Rows[i]);
                                }
                            }
                            returnValue = JsonHelper.CreateJsonParameters(pagedDataTable, true, dt.Rows.Count);
                        }
                    }
                    string outputvalue = "";
                    if (flag)
                    {
                        // The output values read back from cmdParam are spliced unquoted into the
                        // wrapper.
                        outputvalue = SQLCommon.GetOutputValue(cmdParam);
                        returnValue = "{\"result\":" + returnValue + ",\"output\":" + outputvalue + "}";
                    }
                }
                else
                {
                    returnValue = "[{ \"result\":\"0\"}]";
                }
            }
            catch (Exception)
            {
                returnValue = "[{ \"result\":\"0\"}]";
            }
            return returnValue;
        }

        /// <summary>
        /// 类型二   无返回数据的存储过程
        /// </summary>
        public static string ExePROCEDURE_Type2(string connType,BasicData.jsonobj json)
        {
            // ExePROCEDURE_Type2 runs a stored procedure that returns no rows. It replies with
            // result 1 or 0, wrapped with output values when output parameters exist.
            string[] paramParts;
            SqlParameter[] cmdParam = null;
            string returnValue = "";
            bool success;
            bool flag = false;
            try
            {
                string connString = GetConnectionStringByConnType(connType);
                if (json.Param == "" || json.Param == null)
                {
                    // Unlike ExePROCEDURE_Type1, the whole Name is used as the procedure name
                    // without splitting on '&'.
                    success = SQLCommon.ExecuteStoredProcedure(json.Name, connString, ref cmdParam, out returnValue);
                }
                else
                {
                    paramParts = json.Param.Split('&');
                    // One slot per '&'-separated part of Param; GetCmdParam fills them and sets
                    // flag.
                    cmdParam = new SqlParameter[paramParts.Length];
                   SQLCommon.GetCmdParam(json, ref cmdParam, out flag);
                    success = SQLCommon.ExecuteStoredProcedure(json.Name, connString, ref cmdParam, out returnValue);
                }
                if (success)
                {
                    // On success the reply starts as the result-1 envelope. With outputs it
                    // becomes nested, e.g. {"result":[{ "result":"1"}],"output":<values>}.
                    returnValue = "[{ \"result\":\"1\"}]";
                    string outputvalue = "";
                    if (flag)
                    {
                        outputvalue = SQLCommon.GetOutputValue(cmdParam);
                        returnValue = "{\"result\":" + returnValue + ",\"output\":" + outputvalue + "}";
                    }
                }
                else
                {
                    returnValue = "[{ \"result\":\"0\"}]";
                }
            }
            catch
            {
                returnValue = "[{ \"result\":\"0\"}]";
            }
            return returnValue;
        }

        /// <summary>
        /// 类型三  有返回数据集的查询语句
        /// </summary>
        public static string ExePROCEDURE_Type3(string connType, BasicData.jsonobj json)
        {
            // ExePROCEDURE_Type3 runs json.Name as a query text and returns its rows as JSON. A
            // null Name returns result 0 without opening a connection.
            string returnValue = "[{ \"result\":\"0\"}]";
            if (json.Name != null)
            {
                bool success;
                DataTable dt = null;
                try
                {
                    string connString = GetConnectionStringByConnType(connType);
                    // The query text comes straight from Name; there is no parameter list in this
                    // path.
                    success = SQLCommon.ExecuteDataTable(json.Name, connString, out dt, out returnValue);
                    if (success)
                    {
                        // If the call succeeds but gives no table, returnValue keeps the text
                        // ExecuteDataTable wrote into it.
                        if (dt != null)
                        {
                            returnValue = JsonHelper.DataTableToJson(dt);
                        }
                    }
                    else
                    {
                        returnValue = "[{ \"result\":\"0\"}]";
                    }
                }
                catch (Exception)
                {

                    returnValue = "[{ \"result\":\"0\"}]";
                }
            }
            return returnValue;
        }


        /// <summary>
        /// 类型三  有返回数据集的查询语句
        /// </summary>
        public static string ExePROCEDURE_Type3(string connType, BasicData.jsonobj json, out DataTable dt)
        {
            // Same as the other ExePROCEDURE_Type3 overload, but the table is also handed back
            // through dt. dt starts empty so the caller gets a table even when Name is null.
            string returnValue = "[{ \"result\":\"0\"}]";
            dt = new DataTable();
            if (json.Name != null)
            {
                try
                {
                    bool success;
                    string connString = GetConnectionStringByConnType(connType);
                    // dt is overwritten with whatever ExecuteDataTable assigns, which the check
                    // below allows to be null.
                    success = SQLCommon.ExecuteDataTable(json.Name, connString, out dt, out returnValue);
                    if (success)
                    {
                        if (dt != null)
                        {
                            returnValue = JsonHelper.DataTableToJson(dt);
                        }
                    }
                    else
                    {
                        returnValue = "[{ \"result\":\"0\"}]";
                    }
                }
                catch (Exception)
                {
                    returnValue = "[{ \"result\":\"0\"}]";
                }
            }
            return returnValue;
        }

        /// <summary>
        /// 类型四 无返回数据集的查询语句
        /// </summary>
        public static string ExePROCEDURE_Type4(string connType, BasicData.jsonobj json)
        {
            // ExePROCEDURE_Type4 executes json.Name as a statement that returns no rows and
            // replies with result 1 or 0. A null Name skips the database entirely.
            string returnValue = "[{ \"result\":\"0\"}]";
            if (json.Name != null)
            {
                try
                {
                    bool success;
                    string connString = GetConnectionStringByConnType(connType);
                    // The message text from ExecuteNonQuery is discarded in favour of the
                    // envelope.
                    success = SQLCommon.ExecuteNonQuery(json.Name, connString, out returnValue);
                    if (success)
                    {
                        returnValue = "[{ \"result\":\"1\"}]";
                    }
                    else
                    {
                        returnValue = "[{ \"result\":\"0\"}]";
                    }
                }
                catch (Exception)
                {
                    returnValue = "[{ \"result\":\"0\"}]";
                }
            }
            return returnValue;
        }


        /// <summary>
        /// 类型五  自定义参数
        /// </summary>
        public static string ExePROCEDURE_Type5(string connType, BasicData.jsonobj json)
        {
            // ExePROCEDURE_Type5 reads its own parameter format: items separated by '|', each item
            // being name&value&type or name&value. Unlike the other methods, it returns raw
            // messages instead of the result envelope when something fails.
            string returnValue = "";
            DataSet ds = null;
            try
            {
                string connString = GetConnectionStringByConnType(connType);
                if (json.Param == "" || json.Param == null)
                {
                    // The success flag of this overload is not checked; only the presence of a
                    // table decides what is returned.
                    SQLCommon.ExecuteStoredProcedure(json.Name, connString, out ds, out returnValue);
                }
                else
                {
                    string[] paramItems;
                    SqlParameter[] cmdParam;
                    try
                    {
                        // Example: "@Id&5&Int|@Name&abc" gives @Id as the integer 5 and @Name as
                        // the string "abc".
                        paramItems = json.Param.Split('|');
                        cmdParam = new SqlParameter[paramItems.Length];
                        for (int i = 0; i < paramItems.Length; i++)
                        {
                            string[] itemParts = paramItems[i].Split('&');
                            object DBValue = null;
                            // Items with neither three nor two parts leave their array slot null.
                            if (itemParts.Length == 3)
                            {
                                // Type names are matched case-sensitively; any other name, such as
                                // "int", keeps the value as a string.
                                switch (itemParts[2])
                                {
                                    // Conversion failures, e.g. "x" with type Int, land in the
                                    // catch below.
                                    case "Int": DBValue = Convert.ToInt32(itemParts[1]); break;
                                    case "String": DBValue = itemParts[1]; break;
                                    case "Boolean": DBValue = Convert.ToBoolean(itemParts[1]); break;
                                    case "DateTime": DBValue = Convert.ToDateTime(itemParts[1]); break;
                                    default: DBValue = itemParts[1]; break;
                                }
                                cmdParam[i] = new SqlParameter(itemParts[0], DBValue);
                            }
                            else if (itemParts.Length == 2)
                            {
                                cmdParam[i] = new SqlParameter(itemParts[0], itemParts[1]);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A malformed parameter string returns a fixed format-error message
                        // immediately, before any database call.
                        return returnValue = "参数有误,请检查参数的格式是否正确";
                    }
                    SQLCommon.ExecuteStoredProcedure(json.Name, connString, ref cmdParam, out ds, out returnValue);
                }
                // Only the first table is serialised. Otherwise returnValue holds whatever
                // ExecuteStoredProcedure wrote.
                if (ds != null && ds.Tables.Count > 0)
                {
                    returnValue = JsonHelper.DataTableToJson(ds.Tables[0]);
                }
            }
            catch (Exception ex)
            {
                // Unlike the other methods, the exception message itself is returned as the reply.
                returnValue = ex.Message;
            }
            return returnValue;
        }



        /// <summary>
        /// 类型7  入表 _wcan
        /// </summary>
        public static string ExePROCEDURE_Type7(string connType, JsonData json)
        {
            // ExePROCEDURE_Type7 builds a table named in the request and fills it from a JSON
            // array of objects. Each call drops and recreates the table, so any earlier contents
            // are lost. Every column is nvarchar(max), plus an identity column TableId.
            string returnValue = "";
            bool success = false;
            try
            {
                string connString = GetConnectionStringByConnType(connType);

                string tableName;
                JsonData param;
                // Only the table name and the row array are used from this request.
                GetString_JsonData_Type7(json, out _, out tableName, out param, out _, out _, out _, out _);

                // The name is bracket-quoted with any ']' doubled, e.g. a]b becomes [a]]b].
                string quotedTable = "[" + tableName.Replace("]", "]]") + "]";

                using (SqlConnection sqlCnn = new SqlConnection(connString))
                {
                    try
                    {
                        sqlCnn.Open();

                        // The command text starts as the table name but is replaced before each
                        // execution below.
                        using (SqlCommand oCmdx = new SqlCommand(tableName, sqlCnn))
                        {
                            // A timeout of 0 lets the create and insert statements run without a
                            // time limit.
                            oCmdx.CommandTimeout = 0;     //设置sql语句执行等待时间
                            oCmdx.CommandType = CommandType.Text;

                            string allFields = "";
                            // Columns come only from the keys of the first object. A later row
                            // with a key missing from it makes its INSERT fail, and the catch
                            // below turns the whole call into result 0.
                            foreach (KeyValuePair<string, JsonData> field in param[0])
                            {
                                allFields = allFields + "[" + field.Key.Replace("]", "]]") + "] nvarchar(max),";
                            }
                            allFields = allFields.TrimEnd(',');

                            // The existence check passes the bracketed name to object_id as a
                            // parameter. The drop-then-create in one batch means the table is
                            // always rebuilt empty.
                            string sqlString = $" if exists(select * from sysobjects where id = object_id(@TableName) and OBJECTPROPERTY(id, N'IsUserTable') = 1) " +
                                $"begin  DROP TABLE {quotedTable} CREATE TABLE {quotedTable}( TableId int identity(1,1), {allFields}) end " +
                                $" else " +
                                $" begin  CREATE TABLE {quotedTable}( TableId int identity(1,1), {allFields}) end ";

                            oCmdx.CommandText = sqlString;
                            oCmdx.Parameters.AddWithValue("@TableName", quotedTable);
                            oCmdx.ExecuteNonQuery();


                            JsonData row;
                            // One INSERT is run per array element on the same open command and
                            // connection.
                            for (int i = 0; i < param.Count; i++)
                            {
                                row = param[i];
                                string addCmd;
                                string filedNames = null;
                                string filedValues = null;
                                int index = 0;
                                // Parameter names @v0, @v1, and so on are reused for every row, so
                                // the previous row's parameters must be cleared first.
                                oCmdx.Parameters.Clear();

                                addCmd = "INSERT INTO " + quotedTable + "(";
                                foreach (KeyValuePair<string, JsonData> field in row)
                                {
                                    filedNames = filedNames + "[" + field.Key.Replace("]", "]]") + "],";
                                    filedValues = filedValues + "@v" + index + ",";
                                    // All values are stored as text. For example, {"A":"x","B":2}
                                    // becomes INSERT INTO [T]([A],[B])values(@v0,@v1) with "x" and
                                    // "2".
                                    oCmdx.Parameters.AddWithValue("@v" + index, field.Value.ToString());
                                    index++;
                                }
                                filedNames = filedNames.TrimEnd(',');
                                filedValues = filedValues.TrimEnd(',');

                                addCmd = addCmd + filedNames + ")values(";
                                addCmd = addCmd + filedValues + ")";

                                oCmdx.CommandText = addCmd;
                                oCmdx.ExecuteNonQuery();
                            }
                        }

                        // Success is set only after the create and every insert have finished. A
                        // failure partway leaves the new table with the rows inserted so far,
                        // since no transaction is used.
                        success = true;
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // The connection is closed in finally as well as being disposed by the
                        // using block.
                        if (sqlCnn.State == ConnectionState.Open)
                        {
                            sqlCnn.Close();
                        }
                    }
                }
                if (success)
                {
                    returnValue = "[{ \"result\":\"1\"}]";
                }
                else
                {
                    returnValue = "[{ \"result\":\"0\"}]";
                }
            }
            catch (Exception)
            {
                returnValue = "[{ \"result\":\"0\"}]";
            }
            return returnValue;
        }

        /// <summary>
        /// ExecuteInsertMesWork runs an insert procedure built from the JSON parameter list. When
        /// output is requested, it calls the SQLCommon overload that returns an id and replies with
        /// {"result":[{ "result":"1"}],"output":&lt;id&gt;}.
        /// </summary>
        public static string ExecuteInsertMesWork(string connType, JsonData json)
        {
            SqlParameter cmdParam = null;
            string returnValue = "";
            bool success = false;
            bool flag = false;
            long MesWorkID = 0;
            SqlParameter[] SqlParam = null;
            string errorMessage;
            // Parameters go into a list, not a fixed array, because entries named "output" add no
            // parameter.
            List<SqlParameter> cmdParamArr = new List<SqlParameter>();
            try
            {
                

                string connString = GetConnectionStringByConnType(connType);
                string sqlname, param;
                GetString_JsonData(json, out _, out sqlname, out param, out _, out _, out _, out _, out _);

                var jsparam = JsonMapper.ToObject(param);
                if (param == "" || param == null)
                {
                    // With no parameter text, SqlParam stays null and the plain overload is used.
                    success = SQLCommon.ExecuteInsertMesWork(sqlname, ref SqlParam, connString, out errorMessage);
                }
                else
                {
                    for (int i = 0; i < jsparam.Count; i++)
                    {
                        string key = jsparam[i]["name"].ToString();
                        string value = null;
                        try
                        {
                            if (jsparam[i]["value"].IsArray)
                            {
                                value = jsparam[i]["value"].ToJson().ToString().Replace("[", "").Replace("]", "").Replace("\"", "");
                                value = DeUnicode(value);
                            }
                            else
                            {
                                value = jsparam[i]["value"].ToString();
                            }
                        }
                        catch (Exception)
                        {
                            value = null;
                        }
                        string output = null;
                        string TypeName = null;

                        // An entry whose name is exactly "output" only requests the id; it is not
                        // sent as a parameter.
                        if (key == "output")
                        {
                            flag = true;
                        }
                        else
                        {
                            // The entry starts as a string input parameter; a "type" field
                            // replaces it below.
                            cmdParam = new SqlParameter(key, value);
                            if (jsparam[i].ContainsKey("output"))
                            {
                                if (jsparam[i]["output"] != null)
                                {
                                    output = jsparam[i]["output"].ToString();
                                }
                            }
                            if (jsparam[i].ContainsKey("type"))
                            {
                                if (jsparam[i]["type"] != null)
                                {
                                    TypeName = jsparam[i]["type"].ToString();
                                    // Here GetInputValue receives the entry's value, and the
                                    // resulting object becomes the parameter value.
                                    object InputValue = GetInputValue(TypeName, value);
                                    cmdParam = new SqlParameter(key, InputValue);
                                }
                            }
                            // An "output" field of "1" turns this parameter into an output and
                            // also switches to the id-returning overload.
                            if (output == "1")
                            {
                                cmdParam.Direction = ParameterDirection.Output;
                                flag = true;
                            }
                            cmdParamArr.Add(cmdParam);
                        }
                    }

                    // If every entry was named "output", the list is empty and SqlParam stays
                    // null.
                    if (cmdParamArr.Count > 0)
                    {
                        SqlParam = cmdParamArr.ToArray();
                    }
                    if (flag)
                    {
                        // This overload fills MesWorkID; it stays 0 if nothing is written to it.
                        success = SQLCommon.ExecuteInsertMesWork(sqlname, ref SqlParam, connString, out MesWorkID, out errorMessage);
                    }
                    else
                    { 
                        success = SQLCommon.ExecuteInsertMesWork(sqlname, ref SqlParam, connString, out errorMessage);
                    }
                }

                if (success)
                {
                    returnValue = "[{ \"result\":\"1\"}]";
                    string outputvalue = "";
                    if (flag)
                    {
                        // The id is inserted as a bare number in the output field.
                        outputvalue = MesWorkID.ToString();
                        returnValue = "{\"result\":" + returnValue + ",\"output\":" + outputvalue + "}";
                    }
                }
                else
                {
                    returnValue = "[{ \"result\":\"0\"}]";
                }
            }
            catch (Exception)
            {
                returnValue = "[{ \"result\":\"0\"}]";
            }
            return returnValue;
        }

        /// <summary>
        /// ExecuteSelectMesWork runs a select procedure with JSON parameters and returns its rows
        /// as JSON. It is paged when the request has both "pageSize" and "pageList", and wrapped
        /// with output values when any output parameter is set.
        /// </summary>
        public static string ExecuteSelectMesWork(string connType, JsonData json)
        {
            SqlParameter[] cmdParam = null;
            string returnValue = "";
            bool success = false;
            bool flag = false;
            DataTable dt = null;
            
            try
            {
                string connString = GetConnectionStringByConnType(connType);
                string sqlname, param;
                GetString_JsonData(json, out _, out sqlname, out param, out _, out _, out _, out _, out _);

                var jsparam = JsonMapper.ToObject(param);
                if (param == "" || param == null)
                {
                    string errorMessage;
                    // SQLCommon fills dt directly. The error message goes to a separate variable,
                    // so returnValue is untouched by this call.
                    success = SQLCommon.ExecuteSelectMesWork(sqlname, ref cmdParam, connString, out dt, out errorMessage);
                }
                else
                {
                    // JSON参数转换sql参数
                    cmdParam = new SqlParameter[jsparam.Count];
                    // Each JSON entry fills the array slot with the same index.
                    for (int i = 0; i < jsparam.Count; i++)
                    {
                        string key = jsparam[i]["name"].ToString();
                        string value = null;
                        try
                        {
                            if (jsparam[i]["value"].IsArray)
                            {
                                // Array values are flattened to comma-separated text, e.g.
                                // ["1","2"] becomes 1,2, then passed through DeUnicode.
                                value = jsparam[i]["value"].ToJson().ToString().Replace("[", "").Replace("]", "").Replace("\"", "");
                                value = DeUnicode(value);
                            }
                            else
                            {
                                value = jsparam[i]["value"].ToString();
                            }
                        }
                        catch (Exception)
                        {
                            value = null;
                        }
                        string output = null;
                        string TypeName = null;
                        cmdParam[i] = new SqlParameter(key, value);
                        if (jsparam[i].ContainsKey("output"))
                        {
                            if (jsparam[i]["output"] != null)
                            {
                                output = jsparam[i]["output"].ToString();
                            }
                        }
                        if (jsparam[i].ContainsKey("type"))
                        {
                            if (jsparam[i]["type"] != null)
                            {
                                TypeName = jsparam[i]["type"].ToString();
                                // When "type" is given, the slot is rebuilt with the object
                                // GetInputValue derives from the string value.
                                object InputValue = GetInputValue(TypeName, value);
                                cmdParam[i] = new SqlParameter(key, InputValue);
                            }
                        }
                        if (output == "1")
                        {
                            // Direction is set on whichever parameter now sits in the slot, typed
                            // or not.
                            cmdParam[i].Direction = ParameterDirection.Output;
                            flag = true;
                        }
                    }
                    string errorMessage;
                    success = SQLCommon.ExecuteSelectMesWork(sqlname, ref cmdParam, connString, out dt, out errorMessage);
                }

                if (success)
                {
                    // When the table is missing or has no rows, returnValue is still the empty
                    // string it started as.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        if (json.ContainsKey("pageSize") && json.ContainsKey("pageList"))
                        {
                            // pageSize is the page length and pageList the 1-based page number,
                            // e.g. pageSize 20 with pageList 2 copies indices 20 to 39. A pageList
                            // of 0 makes the first index negative, and the lookup throws into the
                            // catch.
                            int Limit = int.Parse(json["pageSize"].ToString());
                            int Pagin = int.Parse(json["pageList"].ToString());
                            DataTable initDt = dt;
                            DataTable pagedDataTable = initDt.Copy();
                            pagedDataTable.Rows.Clear();
                            for (int i = (Pagin - 1) * Limit; i < Pagin * Limit; i++)
                            {
                                if (i < initDt.Rows.Count)
                                {
                                    pagedDataTable.ImportRow(initDt.Rows[i]);
                                }
                            }
                            // The page is serialised together with the total row count of the full
                            // table.
                            returnValue = JsonHelper.CreateJsonParameters(pagedDataTable, true, initDt.Rows.Count);
                        }
                        else
                        {
                            returnValue = JsonHelper.DataTableToJson(dt);
                        }
                    }
                    string outputvalue = "";
                    if (flag)
                    {
                        // Output values are read back from the parameter array after the call and
                        // spliced into the wrapper unquoted.
                        outputvalue = SQLCommon.GetOutputValue(cmdParam);
                        returnValue = "{\"result\":" + returnValue + ",\"output\":" + outputvalue + "}";
                    }
                }
                else
                {
                    returnValue = "[{ \"result\":\"0\"}]";
                }


            }
            catch (Exception)
            {
                returnValue = "[{ \"result\":\"0\"}]";
            }
           
            return returnValue;
        }




        /// <summary>
        /// Same as the other ExecuteSelectMesWork overload, but the full unpaged table is also
        /// handed back through dt, which starts empty.
        /// </summary>
        public static string ExecuteSelectMesWork(string connType, JsonData json, out DataTable dt)
        {
            SqlParameter[] cmdParam = null;
            string returnValue = "";
            bool success = false;
            bool flag = false;
            dt = new DataTable();
            try
            {

                string connString = GetConnectionStringByConnType(connType);
                string sqlname, param;

                GetString_JsonData(json, out _, out sqlname, out param, out _, out _, out _, out _, out _);


                var jsparam = JsonMapper.ToObject(param);
                if (param == "" || param == null)
                {
                    string errorMessage;
                    // dt is replaced by whatever table SQLCommon assigns.
                    success = SQLCommon.ExecuteSelectMesWork(sqlname, ref cmdParam, connString, out dt, out errorMessage);
                }
                else
                {
                    // JSON参数转换sql参数
                    cmdParam = new SqlParameter[jsparam.Count];
                    for (int i = 0; i < jsparam.Count; i++)
                    {
                        string key = jsparam[i]["name"].ToString();
                        string value = null;
                        try
                        {
                            if (jsparam[i]["value"].IsArray)
                            {
                                value = jsparam[i]["value"].ToJson().ToString().Replace("[", "").Replace("]", "").Replace("\"", "");
                                value = DeUnicode(value);
                            }
                            else
                            {
                                value = jsparam[i]["value"].ToString();
                            }
                        }
                        catch (Exception)
                        {
                            value = null;
                        }
                        string output = null;
                        string TypeName = null;
                        // The slot starts as a string input parameter.
                        cmdParam[i] = new SqlParameter(key, value);
                        if (jsparam[i].ContainsKey("output"))
                        {
                            if (jsparam[i]["output"] != null)
                            {
                                output = jsparam[i]["output"].ToString();
                            }
                        }
                        if (jsparam[i].ContainsKey("type"))
                        {
                            if (jsparam[i]["type"] != null)
                            {
                                TypeName = jsparam[i]["type"].ToString();
                                object InputValue = GetInputValue(TypeName, value);
                                // Unlike the other overload, the typed value is set on the
                                // existing parameter rather than creating a new one, so the name
                                // and other settings stay in place.
                                cmdParam[i].Value = InputValue;
                            }
                        }
                        if (output == "1")
                        {
                            // Entries with "output" equal to "1" become output parameters and
                            // trigger the output wrapper.
                            cmdParam[i].Direction = ParameterDirection.Output;
                            flag = true;
                        }
                    }
                    string errorMessage;
                    success = SQLCommon.ExecuteSelectMesWork(sqlname, ref cmdParam, connString, out dt, out errorMessage);
                }

                if (success)
                {
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        if (json.ContainsKey("pageSize") && json.ContainsKey("pageList"))
                        {
                            // Same paging rule: indices (pageList-1)*pageSize up to
                            // pageList*pageSize-1, limited to the rows that exist.
                            int Limit = int.Parse(json["pageSize"].ToString());
                            int Pagin = int.Parse(json["pageList"].ToString());
                            DataTable initDt = dt;
                            DataTable pagedDataTable = initDt.Copy();
                            pagedDataTable.Rows.Clear();
                            for (int i = (Pagin - 1) * Limit; i < Pagin * Limit; i++)
                            {
                                if (i < initDt.Rows.Count)
                                {
                                    pagedDataTable.ImportRow(initDt.Rows[i]);
                                }
                            }
                            returnValue = JsonHelper.CreateJsonParameters(pagedDataTable, true, initDt.Rows.Count);
                        }
                        else
                        {
                            // Without both paging keys, the whole table is serialised; dt also
                            // holds the whole table.
                            returnValue = JsonHelper.DataTableToJson(dt);
                        }
                    }
                    string outputvalue = "";
                    if (flag)
                    {
                        outputvalue = SQLCommon.GetOutputValue(cmdParam);
                        returnValue = "{\"result\":" + returnValue + ",\"output\":" + outputvalue + "}";
                    }
                }
                else
                {
                    returnValue = "[{ \"result\":\"0\"}]";
                }


            }
            catch (Exception)
            {
                returnValue = "[{ \"result\":\"0\"}]";
            }

            return returnValue;
        }



        /// <summary>
        /// ExePROCEDURE_Type11 runs a stored procedure on the normal connection with a JSON
        /// parameter list, then pages the first table by "pageSize" and "pageList". itemCount
        /// chooses which SQLCommon reader formats the output values.
        /// </summary>
        public static string ExePROCEDURE_Type11(string connType, JsonData json, bool itemCount = false)
        {
            SqlParameter[] cmdParam = null;
            string returnValue = "";
            bool success = false;
            bool flag = false;
            DataSet ds = null;
            try
            {

                string sqlname, param;
                // Only the procedure name and raw parameter text are used from the request.
                GetString_JsonData(json, out _, out sqlname, out param, out _, out _, out _, out _, out _);
                string connString = GetConnectionStringByConnType(connType);


                var jsparam = JsonMapper.ToObject(param);

                

                
                if (param == "" || param == null)
                {
                    // Without parameter text, the procedure is called with a null parameter array.
                    success = SQLCommon.ExecuteStoredProcedure(sqlname, connString, ref cmdParam, out ds, out returnValue);
                }
                else
                {
                    // JSON参数转换sql参数
                    cmdParam = new SqlParameter[jsparam.Count];
                    for (int i = 0; i < jsparam.Count; i++)
                    {
                        string key = jsparam[i]["name"].ToString();
                        string value = null;
                        try
                        {
                            // Array values become comma-separated text, e.g. ["a","b"] becomes
                            // a,b, then pass through DeUnicode.
                            if (jsparam[i]["value"].IsArray)
                            {
                                value = jsparam[i]["value"].ToJson().ToString().Replace("[", "").Replace("]", "").Replace("\"", "");
                                value = DeUnicode(value);
                            }
                            else
                            {
                                value = jsparam[i]["value"].ToString();
                            }
                        }
                        catch (Exception)
                        {
                            value = null;
                        }
                        string output = null;
                        string TypeName = null;
                        cmdParam[i] = new SqlParameter(key, value);
                        if (jsparam[i].ContainsKey("output"))
                        {
                            // "output" and "type" are read without a null check here, unlike
                            // ExecuteSelectMesWork. A JSON null under either key therefore goes to
                            // the catch and gives result 0.
                            output = jsparam[i]["output"].ToString();
                        }
                        if (jsparam[i].ContainsKey("type"))
                        {
                            TypeName = jsparam[i]["type"].ToString();
                        }
                        // Only an "output" of "1" rebuilds the slot as an output parameter using
                        // GetInputValue.
                        if (output == "1")
                        {
                            object InputValue = GetInputValue(TypeName, output);
                            cmdParam[i] = new SqlParameter(key, InputValue);
                            cmdParam[i].Direction = ParameterDirection.Output;
                            flag = true;
                        }
                    }
                    success = SQLCommon.ExecuteStoredProcedure(sqlname, connString, ref cmdParam, out ds, out returnValue);
                }
                if (success)
                {
                    // A success with no tables leaves returnValue as the text
                    // ExecuteStoredProcedure wrote.
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        if (json.ContainsKey("pageSize") && json.ContainsKey("pageList"))
                        {
                            // Paging example: pageSize 10 with pageList 3 copies rows 20 to 29
                            // when they exist, and reports the full count.
                            int Limit = int.Parse(json["pageSize"].ToString());
                            int Pagin = int.Parse(json["pageList"].ToString());
                            DataTable initDt = ds.Tables[0];
                            DataTable pagedDataTable = initDt.Copy();
                            pagedDataTable.Rows.Clear();
                            for (int i = (Pagin - 1) * Limit; i < Pagin * Limit; i++)
                            {
                                if (i < initDt.Rows.Count)
                                {
                                    pagedDataTable.ImportRow(initDt.Rows[i]);
                                }
                            }
                            returnValue = JsonHelper.CreateJsonParameters(pagedDataTable, true, initDt.Rows.Count);
                        }
                        else
                        {
                            returnValue = JsonHelper.DataTableToJson(ds.Tables[0]);
                        }
                    }
                    string outputvalue = "";
                    if (flag)
                    {
                        // itemCount true reads outputs with GetOutputValue111, otherwise with
                        // GetOutputValue; either string is placed unquoted in the wrapper.
                        outputvalue = itemCount ? SQLCommon.GetOutputValue111(cmdParam) : SQLCommon.GetOutputValue(cmdParam);
                        returnValue = "{\"result\":" + returnValue + ",\"output\":" + outputvalue + "}";
                    }
                }
                else
                {
                    returnValue = "[{ \"result\":\"0\"}]";
                }
            }
            catch (Exception)
            {
                returnValue = "[{ \"result\":\"0\"}]";
            }
            return returnValue;
        }



        /// <summary>
        /// 类型2004  有返回数据集的存储过程     返回文件
        /// </summary>
        public static bool ExePROCEDURE_Type2004(string connType, JsonData json, out byte[] bytes, out string fileName, out string fileExtension)
        {
            // ExePROCEDURE_Type2004 fetches a file from the first row of the table that
            // ExePROCEDURE_Type11_2004 returns. Column 0 holds the bytes, column 1 the file name
            // and column 2 the extension. It returns false with empty outputs when there is no
            // table or no row.
            bytes = null;
            fileName = "";
            fileExtension = "";
            DataTable dt;
            string connString = GetConnectionStringByConnType(connType);
            // The method relies on dt being set by this call; the string reply is not used.
            ExePROCEDURE_Type11_2004(connType,json, out dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    // This cast throws if column 0 is not a byte array, for example when it is
                    // DBNull. Nothing here catches that, so the exception reaches the caller.
                    bytes =(byte[])dt.Rows[0][0];
                    fileName = dt.Rows[0][1].ToString();
                    fileExtension = dt.Rows[0][2].ToString();
                    return true;
                }
            }
            return false;
        }
    }
}

/*
 * Runs SQL text, stored procedures and paged queries against SQL Server through SQLCommon and
 * DataAccess, in two groups of entry points. The JSON-driven methods pull a command or procedure
 * name and a parameter array out of the request with GetString_JsonData, turn each parameter entry
 * into a SqlParameter (flattening array values, applying GetInputValue for typed or output
 * entries), run it on DataLink.connectionStringBakup, and answer with a JSON string whose result
 * field is "1" on success and "0" on any failure or exception. The wrapper methods take ParamData
 * arrays, convert them with GetSqlCmd or a SQL-building helper, pick a connection string with
 * GetConnectionStringByConnType (or take one passed in), and return SQLCommon's boolean. The
 * stored-procedure wrappers that take ParamData by ref copy output values back into the caller's
 * array by matching positions.
 */
using DataLinkMesWork;
using JWT;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace DataLinkMesWork
{
    public partial class DataLink
    {
        /// <summary>
        /// Runs an insert or other non-query statement from a JSON request on the backup
        /// connection. Entries named "output" are not sent as parameters; they only switch the call
        /// to the ExecuteInsertMesWork overload that also returns an index. The caller sees only
        /// "1" or "0" in the returned JSON.
        /// </summary>
        public static string ExecuteInsertMesWork_Bakup(JsonData json)
        {

            SqlParameter param = null;
            string result = "";
            bool isSuccess = false;
            bool isOut = false;


            JsonData jsparam;


            // Receives the value from the index-returning ExecuteInsertMesWork overload; the
            // returned string carries only the success flag.
            System.Int64 index = 0;
            SqlParameter[] thisParms = null;
            string errorMessage;
            // A list rather than a fixed array because "output" entries are skipped, so the
            // parameter count can be smaller than the JSON entry count.
            List<SqlParameter> paramList = new List<SqlParameter>();

            try
            {
                // Only the second out value (the SQL text) and the third (the parameter JSON text)
                // are used; the other outputs are discarded.
                GetString_JsonData(json, out _, out string str_sql, out string str_param, out _, out _, out _, out _, out _);

                // Parsing happens before the empty check, so any exception thrown here is handled
                // by the outer catch and turns into result "0".
                jsparam = JsonMapper.ToObject(str_param);



                // With no parameter text, thisParms stays null and the statement is sent without
                // parameters.
                if (str_param == "" || str_param == null)
                {
                    isSuccess = SQLCommon.ExecuteInsertMesWork(str_sql, ref thisParms, DataLink.connectionStringBakup, out errorMessage);
                }
                else
                {
                    // Each entry is expected to hold "name" and "value", with optional "output"
                    // and "type" keys.
                    for (int i = 0; i < jsparam.Count; i++)
                    {
                        string tempName = jsparam[i]["name"].ToString();
                        string tempValue = null;

                        try
                        {
                            // Array values are flattened to text: for a value of ["A","B"], ToJson
                            // gives ["A","B"], removing brackets and quotes leaves A,B, and that
                            // string then goes through DeUnicode.
                            if (jsparam[i]["value"].IsArray)
                            {
                                tempValue = jsparam[i]["value"].ToJson().ToString().Replace("[", "").Replace("]", "")
                                    .Replace("\"", "");
                                tempValue = DeUnicode(tempValue);
                            }
                            else
                            {
                                tempValue = jsparam[i]["value"].ToString();
                            }
                        }
                        catch (Exception ex)
                        {
                            // A missing or unreadable value does not stop the loop; the parameter
                            // is still built, carrying null.
                            tempValue = null;
                        }


                        string tempOutput = null;
                        string tempType = null;
                        // An entry named "output" works as a switch only: it makes the call use
                        // the index-returning overload and never becomes a SqlParameter.
                        if (tempName == "output")
                        {
                            isOut = true;
                        }
                        else
                        {
                            // Parameters start out as string-valued; the "type" branch below
                            // replaces this object with one whose value has been converted.
                            param = new SqlParameter(tempName, tempValue);
                            if (jsparam[i].ContainsKey("output"))
                            {
                                if (jsparam[i]["output"] != null)
                                {
                                    tempOutput = jsparam[i]["output"].ToString();
                                }
                            }

                            // When a type is given, GetInputValue converts the string value, and a
                            // fresh SqlParameter is built from that result, dropping the
                            // string-valued one.
                            if (jsparam[i].ContainsKey("type"))
                            {
                                if (jsparam[i]["type"] != null)
                                {
                                    tempType = jsparam[i]["type"].ToString();
                                    object val = GetInputValue(tempType, tempValue);
                                    param = new SqlParameter(tempName, val);
                                }
                            }

                            // Only the exact text "1" marks an output parameter; any other value
                            // of "output" leaves the parameter as input.
                            if (tempOutput == "1")
                            {
                                param.Direction = ParameterDirection.Output;
                                isOut = true;
                            }

                            paramList.Add(param);
                        }





                    }
                    // If every entry was an "output" switch, the list is empty and thisParms stays
                    // null, so the statement runs without parameters.
                    if (paramList.Count > 0)
                    {
                        thisParms = paramList.ToArray();
                    }
                    // isOut is set either by an "output" pseudo-entry or by any parameter flagged
                    // output "1"; both lead to the overload that also returns an index.
                    if (isOut)
                    {
                        isSuccess = SQLCommon.ExecuteInsertMesWork(str_sql, ref thisParms, DataLink.connectionStringBakup, out index, out errorMessage);
                    }
                    else
                    {
                        isSuccess = SQLCommon.ExecuteInsertMesWork(str_sql, ref thisParms, DataLink.connectionStringBakup, out errorMessage);
                    }
                }


                // The answer is always one of two fixed JSON strings, with no row data or error
                // text.
                if (isSuccess)
                {
                    result = "[{ \"result\":\"1\"}]";
                }
                else
                {
                    result = "[{ \"result\":\"0\"}]";
                }

            }
            catch (Exception ex)
            {
                // Any exception, whether from parsing the request, a missing "name" key or the
                // database call, becomes result "0".
                result = "[{ \"result\":\"0\"}]";
            }




            return result;
        }

        /// <summary>
        /// Runs a query from a JSON request on the backup connection and reports only whether it
        /// succeeded; the DataTable that comes back is kept local and not handed to the caller.
        /// </summary>
        public static string ExecuteSelectMesWork_Bakup(JsonData json)
        {

            SqlParameter[] param = null;
            string result = "";
            bool isSuccess = false;
            bool isOut = false;

            DataTable dt = null;

            try
            {
                GetString_JsonData(json, out _, out string str_sql, out string str_param, out _, out _, out _, out _, out _);



                JsonData jsparam = JsonMapper.ToObject(str_param);




                if (str_param == "" || str_param == null)
                {
                    // No parameter text: param stays null and the query runs without parameters.
                    isSuccess = SQLCommon.ExecuteSelectMesWork(str_sql, ref param, DataLink.connectionStringBakup, out dt, out string errorMessage);
                }
                else
                {
                    // The array has one slot per JSON entry; unlike the insert method, there is no
                    // "output" pseudo-entry here, so every entry becomes a parameter.
                    param = new SqlParameter[jsparam.Count];

                    for (int i = 0; i < jsparam.Count; i++)
                    {
                        string tempName = jsparam[i]["name"].ToString();
                        string tempValue = null;

                        try
                        {
                            if (jsparam[i]["value"].IsArray)
                            {
                                // Same flattening as in the insert path: the array's JSON text
                                // loses its brackets and quotes and is passed through DeUnicode.
                                tempValue = jsparam[i]["value"].ToJson().ToString().Replace("[", "").Replace("]", "")
                                    .Replace("\"", "");
                                tempValue = DeUnicode(tempValue);
                            }
                            else
                            {
                                tempValue = jsparam[i]["value"].ToString();
                            }
                        }
                        catch (Exception ex)
                        {
                            tempValue = null;
                        }


                        string tempOutput = null;
                        string tempType = null;

                        // Built first with the string value, so an entry without a "type" key
                        // still sends its text as-is.
                        param[i] = new SqlParameter(tempName, tempValue);
                        if (jsparam[i].ContainsKey("output"))
                        {
                            if (jsparam[i]["output"] != null)
                            {
                                tempOutput = jsparam[i]["output"].ToString();
                            }
                        }

                        // A present "type" replaces the slot with a new parameter whose value is
                        // GetInputValue's conversion of the string.
                        if (jsparam[i].ContainsKey("type"))
                        {
                            if (jsparam[i]["type"] != null)
                            {
                                tempType = jsparam[i]["type"].ToString();
                                object val = GetInputValue(tempType, tempValue);
                                param[i] = new SqlParameter(tempName, val);
                            }

                        }

                        // Output direction is set after any type-based rebuild, so the rebuilt
                        // parameter is the one that carries the direction.
                        if (tempOutput == "1")
                        {
                            param[i].Direction = ParameterDirection.Output;
                            isOut = true;
                        }

                    }

                    // SQLCommon receives the array by ref, so output values it fills are reflected
                    // in param, though this method does not read them.
                    isSuccess = SQLCommon.ExecuteSelectMesWork(str_sql, ref param, DataLink.connectionStringBakup, out dt, out string errorMessage);

                }

                if (isSuccess)
                {
                    result = "[{ \"result\":\"1\"}]";
                }
                else
                {
                    result = "[{ \"result\":\"0\"}]";
                }
            }
            catch (Exception ex)
            {
                result = "[{ \"result\":\"0\"}]";
            }

            return result;
        }

        /// <summary>
        /// Same flow as the query overload above, but the DataTable from SQLCommon is passed back
        /// to the caller through dt.
        /// </summary>
        public static string ExecuteSelectMesWork_Bakup(JsonData json, out DataTable dt)
        {

            SqlParameter[] param = null;
            string result = "";
            bool isSuccess = false;
            bool isOut = false;
            // Starting with an empty table means the caller gets a non-null dt if an exception is
            // thrown before the query runs; after the query, dt is whatever SQLCommon returns.
            dt = new DataTable();


            try
            {
                JsonData jsparam;


                GetString_JsonData(json, out _, out string str_sql, out string str_param, out _, out _, out _, out _, out _);


                jsparam = JsonMapper.ToObject(str_param);



                if (str_param == "" || str_param == null)
                {
                    // With no parameter text the query runs unparameterised and dt is replaced by
                    // SQLCommon's output.
                    isSuccess = SQLCommon.ExecuteSelectMesWork(str_sql, ref param, DataLink.connectionStringBakup, out dt, out string errorMessage);
                }
                else
                {
                    param = new SqlParameter[jsparam.Count];

                    for (int i = 0; i < jsparam.Count; i++)
                    {
                        string tempName = jsparam[i]["name"].ToString();
                        string tempValue = null;

                        try
                        {
                            if (jsparam[i]["value"].IsArray)
                            {
                                tempValue = jsparam[i]["value"].ToJson().ToString().Replace("[", "").Replace("]", "")
                                    .Replace("\"", "");
                                tempValue = DeUnicode(tempValue);
                            }
                            else
                            {
                                tempValue = jsparam[i]["value"].ToString();
                            }
                        }
                        catch (Exception ex)
                        {
                            tempValue = null;
                        }


                        string tempOutput = null;
                        string tempType = null;

                        // Parameter name and string value are set here; a typed entry only changes
                        // Value below, keeping this same object.
                        param[i] = new SqlParameter(tempName, tempValue);
                        if (jsparam[i].ContainsKey("output"))
                        {
                            if (jsparam[i]["output"] != null)
                            {
                                tempOutput = jsparam[i]["output"].ToString();
                            }
                        }

                        if (jsparam[i].ContainsKey("type"))
                        {
                            if (jsparam[i]["type"] != null)
                            {
                                tempType = jsparam[i]["type"].ToString();

                                object val = GetInputValue(tempType, tempValue);
                                // Unlike the other methods, the typed value is assigned to the
                                // existing parameter instead of building a new one.
                                param[i].Value = val;
                            }

                        }

                        if (tempOutput == "1")
                        {
                            // Only output "1" sets the direction; the value assigned above still
                            // goes in as the parameter's initial value.
                            param[i].Direction = ParameterDirection.Output;
                            isOut = true;
                        }

                    }

                    // The table returned by this call becomes the caller's dt.
                    isSuccess = SQLCommon.ExecuteSelectMesWork(str_sql, ref param, DataLink.connectionStringBakup, out dt, out string errorMessage);

                }

                // Success is reported through the string; dt carries the rows separately.
                if (isSuccess)
                {
                    result = "[{ \"result\":\"1\"}]";
                }
                else
                {
                    result = "[{ \"result\":\"0\"}]";
                }
            }
            catch (Exception ex)
            {
                result = "[{ \"result\":\"0\"}]";
            }

            return result;
        }
        /// <summary>
        /// Runs a stored procedure named in the request on the backup connection and reports only
        /// success or failure; the DataSet it returns stays local.
        /// </summary>
        public static string ExePROCEDURE_Type11_Bakup(JsonData json)
        {

            SqlParameter[] param = null;
            string result = "";
            bool isSuccess = false;
            bool isOut = false;

            DataSet ds = null;

            try
            {
                JsonData jsparam;

                // For procedures, the second out value of GetString_JsonData is used as the
                // procedure name.
                GetString_JsonData(json, out _, out string name, out string str_param, out _, out _, out _, out _, out _);


                // Parsing precedes the empty check, so a parse exception is handled by the outer
                // catch as result "0".
                jsparam = JsonMapper.ToObject(str_param);



                if (str_param == "" || str_param == null)
                {
                    // No parameters: param stays null and the procedure runs with none.
                    isSuccess = SQLCommon.ExecuteStoredProcedure(name, DataLink.connectionStringBakup, ref param, out ds, out string errorMessage);
                }
                else
                {
                    param = new SqlParameter[jsparam.Count];

                    for (int i = 0; i < jsparam.Count; i++)
                    {
                        string tempName = jsparam[i]["name"].ToString();
                        string tempValue = null;

                        try
                        {
                            // Array values are flattened to comma-separated text as in the other
                            // methods, then passed through DeUnicode.
                            if (jsparam[i]["value"].IsArray)
                            {
                                tempValue = jsparam[i]["value"].ToJson().ToString().Replace("[", "").Replace("]", "")
                                    .Replace("\"", "");
                                tempValue = DeUnicode(tempValue);
                            }
                            else
                            {
                                tempValue = jsparam[i]["value"].ToString();
                            }
                        }
                        catch (Exception ex)
                        {
                            tempValue = null;
                        }


                        string tempOutput = null;
                        string tempType = null;

                        // Every entry first becomes a string-valued input parameter; in this
                        // method "type" matters only for output entries.
                        param[i] = new SqlParameter(tempName, tempValue);
                        if (jsparam[i].ContainsKey("output"))
                        {
                            tempOutput = jsparam[i]["output"].ToString();
                        }

                        if (jsparam[i].ContainsKey("type"))
                        {
                            tempType = jsparam[i]["type"].ToString();
                        }

                        // An output entry is rebuilt with GetInputValue applied to the type and
                        // the flag text "1", not to the entry's value, so that converted flag
                        // becomes the parameter's initial value.
                        if (tempOutput == "1")
                        {
                            object val = GetInputValue(tempType, tempOutput);
                            param[i] = new SqlParameter(tempName, val);
                            param[i].Direction = ParameterDirection.Output;
                            isOut = true;
                        }


                    }

                    // The procedure receives the parameters by ref; output values land in param
                    // but are not read here.
                    isSuccess = SQLCommon.ExecuteStoredProcedure(name, DataLink.connectionStringBakup, ref param, out ds, out string errorMessage);

                }

                if (isSuccess)
                {
                    result = "[{ \"result\":\"1\"}]";
                }
                else
                {
                    result = "[{ \"result\":\"0\"}]";
                }
            }
            catch (Exception ex)
            {
                result = "[{ \"result\":\"0\"}]";
            }

            return result;
        }

        /// <summary>
        /// Runs a stored procedure from a JSON request like the Type11 method, but checks for empty
        /// parameter text before parsing.
        /// </summary>
        public static string ExePROCEDURE_Type13_Bakup(JsonData json)
        {

            SqlParameter[] param = null;
            string result = "";
            bool isSuccess = false;
            bool isOut = false;

            DataSet ds = null;

            try
            {
                JsonData jsparam;
                JsonData paramJson;

                GetString_JsonData(json, out _, out string name, out string str_param, out _, out _, out _, out _, out _);


                // The parameter text is wrapped in a JsonData; its ToString gives the text back
                // for the checks and parsing below.
                paramJson = (JsonData)str_param;

                if (paramJson == null)
                {
                    isSuccess = SQLCommon.ExecuteStoredProcedure(name, DataLink.connectionStringBakup, ref param, out ds, out string errorMessage);
                }
                else
                {


                    // An empty parameter string takes the no-parameter path here without being
                    // parsed.
                    if (paramJson.ToString() == "" || paramJson.ToString() == null)
                    {
                        isSuccess = SQLCommon.ExecuteStoredProcedure(name, DataLink.connectionStringBakup, ref param, out ds, out string errorMessage);
                    }
                    else
                    {
                        // Only non-empty parameter text reaches the parser; each element of the
                        // parsed array becomes one SqlParameter.
                        jsparam = JsonMapper.ToObject(paramJson.ToString());

                        param = new SqlParameter[jsparam.Count];

                        for (int i = 0; i < jsparam.Count; i++)
                        {
                            string tempName = jsparam[i]["name"].ToString();
                            string tempValue = null;

                            try
                            {
                                if (jsparam[i]["value"].IsArray)
                                {
                                    tempValue = jsparam[i]["value"].ToJson().ToString().Replace("[", "").Replace("]", "")
                                        .Replace("\"", "");
                                    tempValue = DeUnicode(tempValue);
                                }
                                else
                                {
                                    tempValue = jsparam[i]["value"].ToString();
                                }
                            }
                            catch (Exception ex)
                            {
                                tempValue = null;
                            }


                            string tempOutput = null;
                            string tempType = null;

                            // Starts as a string-valued input parameter; "type" is read but used
                            // only for output entries.
                            param[i] = new SqlParameter(tempName, tempValue);
                            if (jsparam[i].ContainsKey("output"))
                            {
                                tempOutput = jsparam[i]["output"].ToString();
                            }

                            if (jsparam[i].ContainsKey("type"))
                            {
                                tempType = jsparam[i]["type"].ToString();
                            }

                            // An output entry is rebuilt from its type and the flag text "1", then
                            // given output direction.
                            if (tempOutput == "1")
                            {
                                object val = GetInputValue(tempType, tempOutput);
                                param[i] = new SqlParameter(tempName, val);
                                param[i].Direction = ParameterDirection.Output;
                                isOut = true;
                            }


                        }

                        // The DataSet returned is kept local; only the success flag reaches the
                        // caller.
                        isSuccess = SQLCommon.ExecuteStoredProcedure(name, DataLink.connectionStringBakup, ref param, out ds, out string errorMessage);

                    }
                }
                if (isSuccess)
                {
                    result = "[{ \"result\":\"1\"}]";
                }
                else
                {
                    result = "[{ \"result\":\"0\"}]";
                }
            }
            catch (Exception ex)
            {
                result = "[{ \"result\":\"0\"}]";
            }

            return result;
        }
        /// <summary>
        /// Runs a stored procedure whose last three parameters carry the file name, suffix and file
        /// bytes supplied by the caller rather than by the JSON values.
        /// </summary>
        public static string ExePROCEDURE_Type15_Bakup(JsonData json, string filename, string suffix, byte[] bytes)
        {

            SqlParameter[] param = null;
            string result = "";
            bool isSuccess = false;
            bool isOut = false;

            DataSet ds = null;

            try
            {
                JsonData jsparam;
                JsonData paramJson;


                GetString_JsonData(json, out _, out string name, out string str_param, out _, out _, out _, out _, out _);


                // Wrapping the text in JsonData lets the empty check below use its ToString before
                // any parsing.
                paramJson = (JsonData)str_param;

                if (paramJson == null)
                {
                    // Without parameters, filename, suffix and bytes are not sent at all.
                    isSuccess = SQLCommon.ExecuteStoredProcedure(name, DataLink.connectionStringBakup, ref param, out ds, out string errorMessage);
                }
                else
                {

                    if (paramJson.ToString() == "" || paramJson.ToString() == null)
                    {
                        isSuccess = SQLCommon.ExecuteStoredProcedure(name, DataLink.connectionStringBakup, ref param, out ds, out string errorMessage);
                    }
                    else
                    {

                        jsparam = JsonMapper.ToObject(paramJson.ToString());

                        param = new SqlParameter[jsparam.Count];

                        for (int i = 0; i < jsparam.Count; i++)
                        {
                            string tempName = jsparam[i]["name"].ToString();
                            string tempValue = null;

                            try
                            {
                                if (jsparam[i]["value"].IsArray)
                                {
                                    tempValue = jsparam[i]["value"].ToJson().ToString().Replace("[", "").Replace("]", "")
                                        .Replace("\"", "");
                                    tempValue = DeUnicode(tempValue);
                                }
                                else
                                {
                                    tempValue = jsparam[i]["value"].ToString();
                                }
                            }
                            catch (Exception ex)
                            {
                                tempValue = null;
                            }


                            string tempOutput = null;
                            string tempType = null;

                            // Each entry first becomes a string-valued input; the last three are
                            // overwritten after the loop.
                            param[i] = new SqlParameter(tempName, tempValue);
                            if (jsparam[i].ContainsKey("output"))
                            {
                                tempOutput = jsparam[i]["output"].ToString();
                            }

                            if (jsparam[i].ContainsKey("type"))
                            {
                                tempType = jsparam[i]["type"].ToString();
                            }

                            // Output entries are rebuilt from the type and the flag text "1" and
                            // given output direction.
                            if (tempOutput == "1")
                            {
                                object val = GetInputValue(tempType, tempOutput);
                                param[i] = new SqlParameter(tempName, val);
                                param[i].Direction = ParameterDirection.Output;
                                isOut = true;
                            }


                        }
                        // The JSON must list at least three parameters whose last three positions
                        // stand for the file name, suffix and content; with five entries, slots 2,
                        // 3 and 4 get filename, suffix and bytes. Fewer than three entries gives
                        // an index below zero, which the outer catch reports as result "0".
                        param[param.Length - 3].Value = filename;
                        param[param.Length - 2].Value = suffix;
                        param[param.Length - 1].Value = bytes;

                        // The procedure runs only after the file values are placed, so they
                        // replace whatever the JSON gave for those slots.
                        isSuccess = SQLCommon.ExecuteStoredProcedure(name, DataLink.connectionStringBakup, ref param, out ds, out string errorMessage);

                    }
                }
                if (isSuccess)
                {
                    result = "[{ \"result\":\"1\"}]";
                }
                else
                {
                    result = "[{ \"result\":\"0\"}]";
                }
            }
            catch (Exception ex)
            {
                result = "[{ \"result\":\"0\"}]";
            }

            return result;
        }


        /// <summary>
        /// Runs a stored procedure that returns file data and hands the bytes, file name and suffix
        /// back through out parameters.
        /// </summary>
        public static string ExePROCEDURE_Type16_Bakup(JsonData json, out byte[] bytes, out string fileName, out string suffix)
        {
            // Defaults seen by the caller when the call fails or returns no tables: null bytes and
            // empty name and suffix.
            bytes = null;
            fileName = "";
            suffix = "";
            SqlParameter[] param = null;
            string result = "";
            bool isSuccess = false;
            bool isOut = false;

            DataSet ds = null;

            try
            {
                JsonData jsparam;
                JsonData paramJson;


                GetString_JsonData(json, out _, out string name, out string str_param, out _, out _, out _, out _, out _);


                // The request's parameter text is wrapped in JsonData so its ToString can be
                // tested for empty before parsing.
                paramJson = (JsonData)str_param;

                if (paramJson == null)
                {
                    isSuccess = SQLCommon.ExecuteStoredProcedure(name, DataLink.connectionStringBakup, ref param, out ds, out string errorMessage);
                }
                else
                {

                    if (paramJson.ToString() == "" || paramJson.ToString() == null)
                    {
                        isSuccess = SQLCommon.ExecuteStoredProcedure(name, DataLink.connectionStringBakup, ref param, out ds, out string errorMessage);
                    }
                    else
                    {

                        // Non-empty parameter text is parsed into the array of entries that become
                        // SqlParameters.
                        jsparam = JsonMapper.ToObject(paramJson.ToString());

                        param = new SqlParameter[jsparam.Count];

                        for (int i = 0; i < jsparam.Count; i++)
                        {
                            string tempName = jsparam[i]["name"].ToString();
                            string tempValue = null;

                            try
                            {
                                if (jsparam[i]["value"].IsArray)
                                {
                                    tempValue = jsparam[i]["value"].ToJson().ToString().Replace("[", "").Replace("]", "")
                                        .Replace("\"", "");
                                    tempValue = DeUnicode(tempValue);
                                }
                                else
                                {
                                    tempValue = jsparam[i]["value"].ToString();
                                }
                            }
                            catch (Exception ex)
                            {
                                tempValue = null;
                            }


                            string tempOutput = null;
                            string tempType = null;

                            param[i] = new SqlParameter(tempName, tempValue);
                            if (jsparam[i].ContainsKey("output"))
                            {
                                tempOutput = jsparam[i]["output"].ToString();
                            }

                            if (jsparam[i].ContainsKey("type"))
                            {
                                tempType = jsparam[i]["type"].ToString();
                            }

                            // Output entries are rebuilt from the type and the flag text "1" and
                            // marked as output.
                            if (tempOutput == "1")
                            {
                                object val = GetInputValue(tempType, tempOutput);
                                param[i] = new SqlParameter(tempName, val);
                                param[i].Direction = ParameterDirection.Output;
                                isOut = true;
                            }


                        }
                        isSuccess = SQLCommon.ExecuteStoredProcedure(name, DataLink.connectionStringBakup, ref param, out ds, out string errorMessage);

                    }
                }
                if (isSuccess)
                {
                    // File data is read only on success and only when the DataSet has at least one
                    // table; GetFileData fills all three outs from it.
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        GetFileData(ds, out bytes, out fileName, out suffix);
                    }
                    // Result "1" is returned even when no tables came back, in which case the outs
                    // keep their defaults.
                    result = "[{ \"result\":\"1\"}]";
                }
                else
                {
                    result = "[{ \"result\":\"0\"}]";
                }
            }
            catch (Exception ex)
            {
                // An exception after GetFileData has run leaves whatever it already filled in the
                // outs.
                result = "[{ \"result\":\"0\"}]";
            }

            return result;
        }


        /// <summary>
        /// Runs a paged query on the backup connection through DataAccess.ExecPageQuery, passing
        /// paging values straight through.
        /// </summary>
        public static bool ExePROCEDURE_Type1003_Bakup(string tbname, string fieldkey, string where,
            string fieldshow, string fieldorder,
            int pagecurrent, int pagesize, out DataTable dt, out int pagecount, out int itemcount)
        {

            //分页
            dt = new DataTable();
            itemcount = 0;
            DataSet ds;
            string errmsg;
            // pagecount and itemcount come from DataAccess; the DataSet holds the page rows.
            bool success = DataAccess.ExecPageQuery(tbname, DataLink.connectionStringBakup, fieldkey,
                where, fieldshow, fieldorder, pagecurrent, pagesize, out pagecount, out itemcount, out ds, out errmsg);
            // Only on success is dt replaced by the first table; on failure the caller gets the
            // empty table created above.
            if (success) dt = ds.Tables[0];
            return success;
        }
        /// <summary>
        /// Reads paging settings from the first element of the request's parameter array and calls
        /// the typed paging overload above.
        /// </summary>
        public static string ExePROCEDURE_Type1003_Bakup(JsonData json, out DataTable dt, out int pagecount, out int itemcount)
        {

            string tbname = "";
            string fieldkey = "";
            string where = "";
            string fieldshow = "";
            string fieldorder = "";
            // Page 1 with 15 rows per page are used when the request does not supply pagecurrent
            // or pagesize.
            int pagecurrent = 1;
            int pagesize = 15;
            pagecount = 0;
            dt = new DataTable();
            itemcount = 0;

            SqlParameter[] param = null;
            string result = "";
            bool isSuccess = false;
            bool isOut = false;

            dt = new DataTable();

            try
            {
                JsonData jsparam;


                // Only the parameter JSON is taken from the request; the SQL or name output is
                // discarded because the table name comes from the parameters.
                GetString_JsonData(json, out _, out _, out string str_param, out _, out _, out _, out _, out _);

                jsparam = JsonMapper.ToObject(str_param);

                // Only element 0 is read; any further elements are ignored, and an empty array
                // leaves every default in place.
                if (jsparam.Count > 0)
                {
                    // Each setting is copied only when non-null, so a null setting keeps its
                    // default.
                    if (jsparam[0]["tbname"] != null)
                    {
                        tbname = jsparam[0]["tbname"].ToString();
                    }

                    if (jsparam[0]["fieldkey"] != null)
                    {
                        fieldkey = jsparam[0]["fieldkey"].ToString();
                    }

                    if (jsparam[0]["where"] != null)
                    {
                        where = jsparam[0]["where"].ToString();
                    }

                    if (jsparam[0]["fieldshow"] != null)
                    {
                        fieldshow = jsparam[0]["fieldshow"].ToString();
                    }

                    if (jsparam[0]["fieldorder"] != null)
                    {
                        fieldorder = jsparam[0]["fieldorder"].ToString();
                    }

                    if (jsparam[0]["pagecurrent"] != null)
                    {
                        // Page numbers must be integer text; a value such as "abc" makes
                        // Convert.ToInt32 throw, which the outer catch turns into result "0".
                        pagecurrent = Convert.ToInt32(jsparam[0]["pagecurrent"].ToString());
                    }

                    if (jsparam[0]["pagesize"] != null)
                    {
                        pagesize = Convert.ToInt32(jsparam[0]["pagesize"].ToString());
                    }
                }


                // dt, pagecount and itemcount come from the typed overload; its boolean decides
                // the result string.
                isSuccess = ExePROCEDURE_Type1003_Bakup(tbname, fieldkey, where, fieldshow, fieldorder, pagecurrent, pagesize,
                    out dt, out pagecount, out itemcount);

                if (isSuccess)
                {
                    result = "[{ \"result\":\"1\"}]";
                }
                else
                {
                    result = "[{ \"result\":\"0\"}]";
                }



            }
            catch (Exception ex)
            {
                // An exception leaves dt, pagecount and itemcount as the values assigned before
                // the failure.
                result = "[{ \"result\":\"0\"}]";
            }

            return result;
        }

        /// <summary>
        /// Runs a stored procedure from a JSON request on the backup connection and returns its
        /// first result table through dt.
        /// </summary>
        public static string ExePROCEDURE_Type11_Bakup(JsonData json, out DataTable dt)
        {

            SqlParameter[] param = null;
            string result = "";
            bool isSuccess = false;
            bool isOut = false;

            DataSet ds = null;

            dt = new DataTable();

            try
            {
                JsonData jsparam;


                GetString_JsonData(json, out _, out string name, out string str_param, out _, out _, out _, out _, out _);

                // Parsing precedes the empty check, so a parse failure is handled by the outer
                // catch as result "0".
                jsparam = JsonMapper.ToObject(str_param);



                if (str_param == "" || str_param == null)
                {
                    isSuccess = SQLCommon.ExecuteStoredProcedure(name, DataLink.connectionStringBakup, ref param, out ds, out string errorMessage);
                }
                else
                {
                    param = new SqlParameter[jsparam.Count];

                    for (int i = 0; i < jsparam.Count; i++)
                    {
                        string tempName = jsparam[i]["name"].ToString();
                        string tempValue = null;

                        try
                        {
                            if (jsparam[i]["value"].IsArray)
                            {
                                tempValue = jsparam[i]["value"].ToJson().ToString().Replace("[", "").Replace("]", "")
                                    .Replace("\"", "");
                                tempValue = DeUnicode(tempValue);
                            }
                            else
                            {
                                tempValue = jsparam[i]["value"].ToString();
                            }
                        }
                        catch (Exception ex)
                        {
                            tempValue = null;
                        }


                        string tempOutput = null;
                        string tempType = null;

                        // Entries start as string-valued inputs; "type" is applied only to output
                        // entries.
                        param[i] = new SqlParameter(tempName, tempValue);
                        if (jsparam[i].ContainsKey("output"))
                        {
                            tempOutput = jsparam[i]["output"].ToString();
                        }

                        if (jsparam[i].ContainsKey("type"))
                        {
                            tempType = jsparam[i]["type"].ToString();
                        }

                        // Output entries are rebuilt from the type and the flag text "1" and given
                        // output direction.
                        if (tempOutput == "1")
                        {
                            object val = GetInputValue(tempType, tempOutput);
                            param[i] = new SqlParameter(tempName, val);
                            param[i].Direction = ParameterDirection.Output;
                            isOut = true;
                        }


                    }

                    isSuccess = SQLCommon.ExecuteStoredProcedure(name, DataLink.connectionStringBakup, ref param, out ds, out string errorMessage);
                }
                // The first table is copied whenever the DataSet has one, independently of
                // isSuccess; otherwise dt stays the empty table.
                if (ds != null && ds.Tables.Count > 0)
                {
                    dt = ds.Tables[0];
                }

                if (isSuccess)
                {
                    result = "[{ \"result\":\"1\"}]";
                }
                else
                {
                    result = "[{ \"result\":\"0\"}]";
                }
            }
            catch (Exception ex)
            {
                result = "[{ \"result\":\"0\"}]";
            }

            return result;
        }
        /// <summary>
        /// Runs a stored procedure from a JSON request on the backup connection using the overload
        /// that returns no rows.
        /// </summary>
        public static string ExePROCEDURE_Type12_Bakup(JsonData json)
        {

            SqlParameter[] param = null;
            string result = "";
            bool isSuccess = false;
            bool isOut = false;
            try
            {
                JsonData jsparam;


                GetString_JsonData(json, out _, out string name, out string str_param, out _, out _, out _, out _, out _);

                // Parse failures here are handled by the outer catch and reported as result "0".
                jsparam = JsonMapper.ToObject(str_param);



                if (str_param == "" || str_param == null)
                {
                    // The overload without a DataSet is used, since no rows are expected.
                    isSuccess = SQLCommon.ExecuteStoredProcedure(name, DataLink.connectionStringBakup, ref param, out string errorMessage);
                }
                else
                {
                    param = new SqlParameter[jsparam.Count];

                    for (int i = 0; i < jsparam.Count; i++)
                    {
                        string tempName = jsparam[i]["name"].ToString();
                        string tempValue = null;

                        try
                        {
                            if (jsparam[i]["value"].IsArray)
                            {
                                tempValue = jsparam[i]["value"].ToJson().ToString().Replace("[", "").Replace("]", "")
                                    .Replace("\"", "");
                                tempValue = DeUnicode(tempValue);
                            }
                            else
                            {
                                tempValue = jsparam[i]["value"].ToString();
                            }
                        }
                        catch (Exception ex)
                        {
                            tempValue = null;
                        }


                        string tempOutput = null;
                        string tempType = null;

                        param[i] = new SqlParameter(tempName, tempValue);
                        // Both "output" and "type" are read only when their key is present and
                        // non-null.
                        if (jsparam[i].ContainsKey("output"))
                        {
                            if (jsparam[i]["output"] != null)
                            {
                                tempOutput = jsparam[i]["output"].ToString();
                            }
                        }

                        if (jsparam[i].ContainsKey("type"))
                        {
                            if (jsparam[i]["type"] != null)
                            {
                                tempType = jsparam[i]["type"].ToString();
                            }
                        }

                        // Output entries are rebuilt from the type and the flag text "1" and given
                        // output direction.
                        if (tempOutput == "1")
                        {
                            object val = GetInputValue(tempType, tempOutput);
                            param[i] = new SqlParameter(tempName, val);
                            param[i].Direction = ParameterDirection.Output;
                            isOut = true;
                        }


                    }

                    // Output values are written into param by ref, but this method reports only
                    // success or failure.
                    isSuccess = SQLCommon.ExecuteStoredProcedure(name, DataLink.connectionStringBakup, ref param, out string errorMessage);

                }

                if (isSuccess)
                {
                    result = "[{ \"result\":\"1\"}]";
                }
                else
                {
                    result = "[{ \"result\":\"0\"}]";
                }
            }
            catch (Exception ex)
            {
                result = "[{ \"result\":\"0\"}]";
            }

            return result;
        }

        /// <summary>
        /// 返回查询的数据集
        /// </summary>
        /// <param name="connType"></param>
        /// <param name="sql"></param>
        /// <param name="ds"></param>
        /// <returns></returns>
        public static bool ExecuteDataset(string connType, string sql, out DataSet ds)
        {
            // The connection string comes from connType; the error message from SQLCommon is
            // discarded, leaving only the boolean.
            return SQLCommon.ExecuteDataset(sql, GetConnectionStringByConnType(connType), out ds, out string errorMessage);
        }
        /// <summary>
        /// 增、删、改
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static bool ExecuteNonQuery(string sql)
        {
            // This overload takes no connType and always uses DataLink.connectionString.
            return SQLCommon.ExecuteNonQuery(sql, DataLink.connectionString, out string errorMessage);
        }
        /// <summary>
        /// 返回查询数据行数
        /// </summary>
        /// <param name="connType"></param>
        /// <param name="sql"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static bool ExecuteOutNum(string connType, string sql, out int count)
        {
            // count is filled by SQLCommon.ExecuteOutNum on the connection chosen by connType.
            return SQLCommon.ExecuteOutNum(sql, GetConnectionStringByConnType(connType), out count, out string errorMessage);
        }
        /// <summary>
        /// 执行sql语句
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static bool ExecuteSql(string connType, string sql, out string errorMessage)
        {
            // Unlike the methods above, the error message from SQLCommon is passed to the caller.
            return SQLCommon.ExecuteSql(sql, GetConnectionStringByConnType(connType), out errorMessage);
        }
        /// <summary>
        /// 执行sql语句带参数
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="paramData"></param>
        /// <returns></returns>
        public static bool ExecuteSql(string connType, string sql, ref ParamData[] paramData, out string errorMessage)
        {
            SqlParameter[] thisParms;
            // GetSqlCmd turns the ParamData array into SqlParameters before the statement runs.
            GetSqlCmd(paramData, out thisParms);
            // Output values written into thisParms are not copied back into paramData, though
            // paramData is passed by ref.
            return SQLCommon.ExecuteSql(sql, GetConnectionStringByConnType(connType), ref thisParms, out errorMessage);
        }
        /// <summary>
        /// 执行查询sql语句，返回DataTable
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static bool ExecuteSql(string connType, string sql, out DataTable dt, out string errorMessage)
        {
            // Runs a query on the connection chosen by connType and returns its rows through dt.
            return SQLCommon.ExecuteSql(sql, GetConnectionStringByConnType(connType), out dt, out errorMessage);
        }
        /// <summary>
        /// 执行带参数查询sql语句，返回DataTable
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="paramData"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static bool ExecuteSql(string connType, string sql, ref ParamData[] paramData, out DataTable dt, out string errorMessage)
        {
            SqlParameter[] thisParms;
            GetSqlCmd(paramData, out thisParms);
            // Note the different argument order of this SQLCommon overload: parameters come before
            // the connection string.
            return SQLCommon.ExecuteSql(sql, ref thisParms, GetConnectionStringByConnType(connType), out dt, out errorMessage);
        }
        /// <summary>
        /// 工位数据表分页查询
        /// </summary>
        /// <param name="tbname">表名</param>
        /// <param name="fieldkey">主键字段名</param>
        /// <param name="where">查询条件</param>
        /// <param name="fieldshow">显示字段名</param>
        /// <param name="fieldorder">排序规则</param>
        /// <param name="fieldgroup"></param>
        /// <param name="pagecurrent">当前页码</param>
        /// <param name="pagesize">每页行数</param>
        /// <param name="dt">工位查询结果</param>
        /// <returns></returns>
        public static bool ExecPageQueryMesWork(string connType, string tbname, string fieldkey, string where,
            string fieldshow, string fieldorder, string fieldgroup,
            int pagecurrent, int pagesize, out int pagecount, out int itemcount, out DataTable dt)
        {
            // Paging is done by DataAccess on the connection chosen by connType; its error message
            // is discarded.
            return DataAccess.ExecPageQueryMesWork(tbname, GetConnectionStringByConnType(connType), fieldkey,
                where, fieldshow, fieldorder, fieldgroup, pagecurrent, pagesize,
                out pagecount, out itemcount, out dt, out string errorMessage);
        }
        /// <summary>
        /// 向DB插入一条数据
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="paramData"></param>
        /// <param name="err"></param>
        /// <returns></returns>
        public static bool Insert(string connType, string tableName, ParamData[] paramData, out string err)
        {
            SqlParameter[] thisParms;
            // GetSqlCmd builds the insert text for tableName and the matching SqlParameters from
            // paramData.
            string sql = GetSqlCmd(tableName, paramData, out thisParms);
            return SQLCommon.ExecuteInsertMesWork(sql, ref thisParms, GetConnectionStringByConnType(connType), out err);
        }
        /// <summary>
        /// 返回带输入输出参数的存储过程
        /// </summary>
        /// <param name="connType"></param>
        /// <param name="connString"></param>
        /// <param name="procedureName"></param>
        /// <param name="paramData"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool ExecuteStoredProcedure(string connType, string connString, string procedureName, ref ParamData[] paramData, out string errorMessage)
        {
            // Procedure call on a connection string given by the caller; output values are copied
            // back into paramData on success.
            SqlParameter[] thisParms = null;
            GetSqlCmd(paramData, out thisParms);
            // The connString argument is used as-is; connType does not choose the connection here.
            if (SQLCommon.ExecuteStoredProcedure(procedureName, connString, ref thisParms, out errorMessage))
            {
                // Positions are matched: thisParms[i] is read back into paramData[i], so GetSqlCmd
                // must keep one parameter per ParamData in the same order.
                for (int i = 0; i < thisParms.Length; i++)
                {
                    if (paramData[i].isOutPut)
                    {
                        // Only entries flagged isOutPut are updated, with the value as text; a
                        // database NULL comes back as DBNull, whose ToString is the empty string.
                        paramData[i].value = thisParms[i].Value.ToString();
                    }
                }
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 返回带输入输出参数的存储过程
        /// </summary>
        /// <param name="connType"></param>
        /// <param name="procedureName"></param>
        /// <param name="paramData"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool ExecuteStoredProcedure_ConnType(string connType, string procedureName, ref ParamData[] paramData, out string errorMessage)
        {
            // Same call-and-copy-back flow as the method above, but the connection string is
            // chosen by connType.
            SqlParameter[] thisParms = null;
            GetSqlCmd(paramData, out thisParms);
            if (SQLCommon.ExecuteStoredProcedure(procedureName, GetConnectionStringByConnType(connType), ref thisParms, out errorMessage))
            {
                // Output values are copied back by position, relying on GetSqlCmd keeping
                // paramData's order and count.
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
        /// 执行存储过程
        /// </summary>
        /// <param name="connType"></param>
        /// <param name="procedureName"></param>
        /// <param name="thisParms"></param>
        /// <returns></returns>
        public static bool ExecuteStoredProcedure(string connType, string procedureName, ref SqlParameter[] thisParms, out string errorMessage)
        {
            // Passes already built SqlParameters straight through on the connection chosen by
            // connType; output values stay in the caller's array via ref.
            return SQLCommon.ExecuteStoredProcedure(procedureName, GetConnectionStringByConnType(connType), ref thisParms, out errorMessage);
        }
        /// <summary>
        /// Like ExecuteStoredProcedure_ConnType, but runs on the explicit conString; connType does
        /// not select the connection.
        /// </summary>
        public static bool ExecuteStoredProcedureWithConnectionString(string connType, string procedureName, ref ParamData[] paramData, out string errorMessage, string conString)
        {
            SqlParameter[] thisParms = null;
            GetSqlCmd(paramData, out thisParms);
            if (SQLCommon.ExecuteStoredProcedure(procedureName, conString, ref thisParms, out errorMessage))
            {
                // Output values are copied back by position only after a successful call.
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
                return false;
        }
        /// <summary>
        /// 返回带输入输出参数的存储过程(返回Index)
        /// </summary>
        /// <param name="connType"></param>
        /// <param name="procedureName"></param>
        /// <param name="paramData"></param>
        /// <param name="index"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool ExecuteStoredProcedure(string connType, string procedureName, ref ParamData[] paramData, out Int64 index, out string errorMessage)
        {
            // index is filled by SQLCommon's index-returning overload; output parameters are
            // copied back on success as in the other ParamData overloads.
            SqlParameter[] thisParms = null;
            GetSqlCmd(paramData, out thisParms);
            if (SQLCommon.ExecuteStoredProcedure(procedureName, GetConnectionStringByConnType(connType), ref thisParms, out index, out errorMessage))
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
                return false;
        }
        /// <summary>
        /// 存储过程返回dataTable
        /// </summary>
        /// <param name="connType"></param>
        /// <param name="procedureName"></param>
        /// <param name="paramData"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static bool ExecuteStoredProcedure(string connType, string procedureName, ref ParamData[] paramData, out DataTable dt, out string errorMessage)
        {
            // Rows come back through dt; output parameter values are not copied back into
            // paramData here.
            SqlParameter[] thisParms = null;
            GetSqlCmd(paramData, out thisParms);
            return SQLCommon.ExecuteStoredProcedure(procedureName, GetConnectionStringByConnType(connType), ref thisParms, out dt, out errorMessage);
        }
        /// <summary>
        /// 存储过程返回DataSet
        /// </summary>
        /// <param name="connType"></param>
        /// <param name="procedureName"></param>
        /// <param name="paramData"></param>
        /// <param name="ds"></param>
        /// <returns></returns>
        public static bool ExecuteStoredProcedure(string connType, string procedureName, ref ParamData[] paramData, out DataSet ds, out string errorMessage)
        {
            // All result tables come back through ds; as with the DataTable overload, outputs are
            // not copied back into paramData.
            SqlParameter[] thisParms = null;
            GetSqlCmd(paramData, out thisParms);
            return SQLCommon.ExecuteStoredProcedure(procedureName, GetConnectionStringByConnType(connType), ref thisParms, out ds, out errorMessage);
        }
        /// <summary>
        /// 给mestest执行带insert和返回标识符的语句
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="paramData"></param>
        /// <param name="id"></param>
        /// <param name="err"></param>
        /// <returns></returns>
        public static bool Insert(string connType, string tableName, ParamData[] paramData, out Int64 id, out string err)
        {
            SqlParameter[] thisParms;
            // GetSqlCmd builds the insert text and its parameters; the index-returning overload
            // passes the generated identifier back through id.
            string sql = GetSqlCmd(tableName, paramData, out thisParms);
            return SQLCommon.ExecuteInsertMesWork(sql, ref thisParms, GetConnectionStringByConnType(connType), out id, out err);
        }
        public static bool Insert(string connType, DataTable dt, out string err)
        {
            SqlParameter[] thisParms;
            // This GetSqlCmd overload builds the statement and parameters from the DataTable, and
            // ExecuteSqlCmd also receives the table itself.
            string sql = GetSqlCmd(dt, out thisParms);
            return SQLCommon.ExecuteSqlCmd(sql, GetConnectionStringByConnType(connType), ref thisParms, dt, out err);
        }
        /// <summary>
        /// 向DB更新一笔数据
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="paramSet"></param>
        /// <param name="paramWhere"></param>
        /// <param name="err"></param>
        /// <returns></returns>
        public static bool UpData(string connType, string tableName, ParamData[] paramSet, ParamData[] paramWhere, out string err)
        {
            SqlParameter[] thisParms;
            // GetSqlCmdUpdate builds one statement whose set values come from paramSet and whose
            // conditions come from paramWhere, with parameters for both.
            string sql = GetSqlCmdUpdate(tableName, paramSet, paramWhere, out thisParms);
            return SQLCommon.ExecuteInsertMesWork(sql, ref thisParms, GetConnectionStringByConnType(connType), out err);
        }
        /// <summary>
        /// DB，删除
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="paramWhere"></param>
        /// <param name="err"></param>
        /// <returns></returns>
        public static bool Delete(string connType, string tableName, ParamData[] paramWhere, out string err)
        {
            SqlParameter[] thisParms;
            // GetSqlCmdDelete builds the delete text from the paramWhere conditions; like the
            // update, it runs through ExecuteInsertMesWork on the connection chosen by connType.
            string sql = GetSqlCmdDelete(tableName, paramWhere, out thisParms);
            return SQLCommon.ExecuteInsertMesWork(sql, ref thisParms, GetConnectionStringByConnType(connType), out err);
        }
    }
}

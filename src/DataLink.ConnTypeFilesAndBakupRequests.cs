using System;
using System.Data;
using BasicData;
using System.Data.SqlClient;
using System.Collections.Generic;


namespace DataLinkMesWork
{
    public partial class DataLink
    {
        #region 特殊共用方法
        /// <summary>
        /// 存储存储过程返回DataTable,有输出参数
        /// </summary>
        /// <param name="connType"></param>
        /// <param name="json"></param>
        public static void ExePROCEDURE_Type11_2004(string connType, JsonData json, out DataTable dt)
        {
            // dt starts null and is assigned only from the first table of the returned DataSet. A
            // failure anywhere in the try block is swallowed by the empty catch, so the caller
            // then receives null rather than an empty table.
            dt = null;
            SqlParameter[] param = null;
            string retString = "";
            bool flag = false;
            bool isOutPut = false;
            DataSet ds = null;
            try
            {
                JsonData item;
                string connectionString = GetConnectionStringByConnType(connType);
                // Only the procedure name and the parameter JSON text are taken from the request;
                // every other output of GetString_JsonData is discarded.
                GetString_JsonData(json, out _, out string spname, out string strParameter, out _, out _, out _, out _, out _);
                // The parameter text is expected to be a JSON array of objects such as
                // [{"name":"@id","value":"5"},{"name":"@msg","value":"","output":"1"}]; each
                // element becomes one SqlParameter at the same position in the array.
                item = JsonMapper.ToObject(strParameter);
                if (strParameter == "" || strParameter == null)
                {
                    // In this branch param is still null when it reaches the helper, so the
                    // procedure is called without parameters.
                    flag = SQLCommon.ExecuteStoredProcedure(
                             spname,
                             connectionString,
                             ref param,
                             out ds, out retString
                             );
                }
                else
                {
                    // One slot is made per JSON element, and the loop fills every slot, either
                    // with an input parameter or with its output replacement.
                    param = new SqlParameter[item.Count];
                    for (int i = 0; i < item.Count; i++)
                    {
                        string itemname = item[i]["name"].ToString();
                        string itemvalue = null;
                        try
                        {
                            // Array values are flattened into one comma-separated string. For
                            // example, ["A","B"] serializes to ["A","B"], and stripping the
                            // brackets and quotes leaves A,B; [1,2,3] becomes 1,2,3. The result is
                            // then passed through DeUnicode. Brackets or quotes inside the
                            // elements themselves are stripped as well.
                            if (item[i]["value"].IsArray)
                            {
                                itemvalue = item[i]["value"].ToJson().ToString().Replace("[", "").Replace("]", "").Replace("\"", "");
                                itemvalue = DeUnicode(itemvalue);
                            }
                            else
                            {
                                itemvalue = item[i]["value"].ToString();
                            }
                        }
                        catch (Exception)
                        {
                            // Any exception while reading the value sets it to null, so the loop
                            // does not stop and the parameter is still created.
                            itemvalue = null;
                        }
                        string output = null;
                        string pType = null;
                        // The input parameter is created first and is replaced below only when the
                        // element is flagged as output, so the slot order always matches the JSON
                        // order.
                        param[i] = new SqlParameter(itemname, itemvalue);

                        if (item[i].ContainsKey("output"))
                        {
                            output = item[i]["output"].ToString();
                        }
                        if (item[i].ContainsKey("type"))
                        {
                            pType = item[i]["type"].ToString();
                        }
                        // Only the exact string "1" marks an output parameter. Its initial value
                        // comes from GetInputValue, which receives the optional "type" text and
                        // the flag, and its direction is set to Output.
                        if (output == "1")
                        {
                            object objParam = GetInputValue(pType, output);
                            param[i] = new SqlParameter(itemname, objParam);
                            param[i].Direction = ParameterDirection.Output;
                            isOutPut = true;
                        }
                    }

                    flag = SQLCommon.ExecuteStoredProcedure(
                            spname,
                            connectionString,
                            ref param,
                            out ds, out retString
                            );

                }
                // Only the first result table is exposed through dt; any further tables in the
                // DataSet are ignored.
                dt = ds.Tables[0];

            }
            catch (Exception)
            {

            }

        }
        /// <summary>
        /// 存储存储过程返回DataSet,有输出参数
        /// </summary>
        /// <param name="connType"></param>
        /// <param name="json"></param>
        public static string ExePROCEDURE_Type13(string connType, JsonData json)
        {
            // Runs a procedure from a JSON request and returns every result table as JSON text,
            // adding the output parameter values when any entry is marked as output.
            SqlParameter[] param = null;
            string retString = "";
            bool flag = false;
            bool isOutPut = false;
            DataSet ds = null;
            DataTable dt = new DataTable();
            try
            {
                JsonData param1, item;
                string connectionString = GetConnectionStringByConnType(connType);
                GetString_JsonData(json, out _, out string spname, out string strParameter, out _, out _, out _, out _, out _);
                param1 = (JsonData)strParameter;
                // Both the null check and the empty-text check lead to the same parameterless
                // call; only non-empty text is parsed as the parameter array.
                if (param1 == null)
                {
                    flag = SQLCommon.ExecuteStoredProcedure(
                            spname,
                            connectionString,
                            ref param,
                            out ds, out retString
                            );
                }
                else
                {
                    if (param1.ToString() == "" || param1.ToString() == null)
                    {
                        flag = SQLCommon.ExecuteStoredProcedure(
                            spname,
                            connectionString,
                            ref param,
                            out ds, out retString
                            );
                    }
                    else
                    {
                        // Each element is turned into a parameter exactly as in
                        // ExePROCEDURE_Type11_2004: the name, then the value (arrays flattened to
                        // comma-separated text), then the optional output and type keys.
                        item = JsonMapper.ToObject(param1.ToString());
                        param = new SqlParameter[item.Count];
                        for (int i = 0; i < item.Count; i++)
                        {
                            string itemname = item[i]["name"].ToString();
                            string itemvalue = null;
                            try
                            {
                                if (item[i]["value"].IsArray)
                                {
                                    itemvalue = item[i]["value"].ToJson().ToString().Replace("[", "").Replace("]", "").Replace("\"", "");
                                    itemvalue = DeUnicode(itemvalue);
                                }
                                else
                                {
                                    itemvalue = item[i]["value"].ToString();
                                }
                            }
                            catch (Exception)
                            {
                                itemvalue = null;
                            }
                            string output = null;
                            string pType = null;
                            param[i] = new SqlParameter(itemname, itemvalue);

                            if (item[i].ContainsKey("output"))
                            {
                                output = item[i]["output"].ToString();
                            }
                            if (item[i].ContainsKey("type"))
                            {
                                pType = item[i]["type"].ToString();
                            }
                            if (output == "1")
                            {
                                object objParam = GetInputValue(pType, output);
                                param[i] = new SqlParameter(itemname, objParam);
                                param[i].Direction = ParameterDirection.Output;
                                isOutPut = true;
                            }
                        }
                        flag = SQLCommon.ExecuteStoredProcedure(
                                spname,
                                connectionString,
                                ref param,
                                out ds, out retString
                                );
                    }
                }
                // On success, all tables in the DataSet are serialized together with
                // DatasetToJson. If no table came back, retString keeps whatever text the helper
                // wrote into it.
                if (flag)
                {
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        retString = DatasetToJson(ds);
                    }
                    string outputvalue = "";
                    if (isOutPut)
                    {

                        // GetOutputValue reads the values from the same param array that was
                        // passed to the procedure. For data [{"a":"1"}] and output text X, the
                        // reply becomes {"result":[{"a":"1"}],"output":X}.
                        outputvalue = SQLCommon.GetOutputValue(param);
                        retString = "{\"result\":" + retString + ",\"output\":" + outputvalue + "}";

                    }
                }
                else
                {

                    // Failure returns a JSON array holding result "0". This differs in shape from
                    // the object returned when outputs exist, so callers have to recognise both
                    // forms.
                    retString = "[{ \"result\":\"0\"}]";

                }

            }
            catch (Exception)
            {
                // Any exception, including a malformed parameter array, produces the same failure
                // marker as a failed procedure call.
                retString = "[{ \"result\":\"0\"}]";
            }
            return retString;
        }
        /// <summary>
        /// 存储存储过程35
        /// </summary>
        /// <param name="connType"></param>
        /// <param name="json"></param>
        public static string ExePROCEDURE_Type15(string connType, JsonData json, string filename, string suffix, byte[] bytes)
        {
            // Works like ExePROCEDURE_Type13, but also passes a file name, a file suffix and the
            // file content into the procedure.
            SqlParameter[] param = null;
            string retString = "";
            bool flag = false;
            bool isOutPut = false;
            DataSet ds = null;
            DataTable dt = new DataTable();
            try
            {
                JsonData param1, item;
                string connectionString = GetConnectionStringByConnType(connType);
                GetString_JsonData(json, out _, out string spname, out string strParameter, out _, out _, out _, out _, out _);
                param1 = (JsonData)strParameter;
                if (param1 == null)
                {
                    flag = SQLCommon.ExecuteStoredProcedure(
                            spname,
                            connectionString,
                            ref param,
                            out ds, out retString
                            );
                }
                else
                {
                    if (param1.ToString() == "" || param1.ToString() == null)
                    {
                        flag = SQLCommon.ExecuteStoredProcedure(
                            spname,
                            connectionString,
                            ref param,
                            out ds, out retString
                            );
                    }
                    else
                    {
                        item = JsonMapper.ToObject(param1.ToString());
                        param = new SqlParameter[item.Count];
                        for (int i = 0; i < item.Count; i++)
                        {
                            string itemname = item[i]["name"].ToString();
                            string itemvalue = null;
                            try
                            {
                                if (item[i]["value"].IsArray)
                                {
                                    itemvalue = item[i]["value"].ToJson().ToString().Replace("[", "").Replace("]", "").Replace("\"", "");
                                    itemvalue = DeUnicode(itemvalue);
                                }
                                else
                                {
                                    itemvalue = item[i]["value"].ToString();
                                }
                            }
                            catch (Exception)
                            {
                                itemvalue = null;
                            }
                            string output = null;
                            string pType = null;
                            param[i] = new SqlParameter(itemname, itemvalue);

                            if (item[i].ContainsKey("output"))
                            {
                                output = item[i]["output"].ToString();
                            }
                            if (item[i].ContainsKey("type"))
                            {
                                pType = item[i]["type"].ToString();
                            }
                            if (output == "1")
                            {
                                object objParam = GetInputValue(pType, output);
                                param[i] = new SqlParameter(itemname, objParam);
                                param[i].Direction = ParameterDirection.Output;
                                isOutPut = true;
                            }
                        }
                        // The last three parameters of the JSON array are overwritten with
                        // filename, suffix and bytes, in that order. The array therefore needs at
                        // least three entries and must end with the parameters meant to receive
                        // them; their JSON values are replaced. With five entries, for example,
                        // slots 2, 3 and 4 receive filename, suffix and bytes. Only this branch
                        // sends file data; the parameterless branches do not.
                        param[param.Length - 3].Value = filename;
                        param[param.Length - 2].Value = suffix;
                        param[param.Length - 1].Value = bytes;
                        flag = SQLCommon.ExecuteStoredProcedure(
                                spname,
                                connectionString,
                                ref param,
                                out ds, out retString
                                );
                    }
                }
                // The reply is built the same way as in ExePROCEDURE_Type13: the serialized
                // tables, wrapped with the output values when any exist.
                if (flag)
                {
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        retString = DatasetToJson(ds);
                    }
                    string outputvalue = "";
                    if (isOutPut)
                    {

                        outputvalue = SQLCommon.GetOutputValue(param);
                        retString = "{\"result\":" + retString + ",\"output\":" + outputvalue + "}";

                    }
                }
                else
                {

                    retString = "[{ \"result\":\"0\"}]";

                }

            }
            catch (Exception)
            {
                retString = "[{ \"result\":\"0\"}]";
            }
            return retString;
        }
        /// <summary>
        /// 存储存储过程36
        /// </summary>
        /// <param name="connType"></param>
        /// <param name="json"></param>
        public static string ExePROCEDURE_Type16(string connType, JsonData json, out byte[] bytes, out string fileName, out string suffix)
        {
            // The file outputs start as null and empty strings, so callers get defined values even
            // when the procedure fails or returns no tables.
            bytes = null;
            fileName = "";
            suffix = "";
            SqlParameter[] param = null;
            string retString = "";
            bool flag = false;
            bool isOutPut = false;
            DataSet ds = null;
            DataTable dt = new DataTable();
            try
            {
                JsonData param1, item;
                string connectionString = GetConnectionStringByConnType(connType);
                GetString_JsonData(json, out _, out string spname, out string strParameter, out _, out _, out _, out _, out _);
                // Parameters are built as in ExePROCEDURE_Type13. The returned DataSet is not
                // serialized here; it is only the source of the file.
                param1 = (JsonData)strParameter;
                if (param1 == null)
                {
                    flag = SQLCommon.ExecuteStoredProcedure(
                            spname,
                            connectionString,
                            ref param,
                            out ds, out retString
                            );
                }
                else
                {
                    if (param1.ToString() == "" || param1.ToString() == null)
                    {
                        flag = SQLCommon.ExecuteStoredProcedure(
                            spname,
                            connectionString,
                            ref param,
                            out ds, out retString
                            );
                    }
                    else
                    {
                        item = JsonMapper.ToObject(param1.ToString());
                        param = new SqlParameter[item.Count];
                        for (int i = 0; i < item.Count; i++)
                        {
                            string itemname = item[i]["name"].ToString();
                            string itemvalue = null;
                            try
                            {
                                if (item[i]["value"].IsArray)
                                {
                                    itemvalue = item[i]["value"].ToJson().ToString().Replace("[", "").Replace("]", "").Replace("\"", "");
                                    itemvalue = DeUnicode(itemvalue);
                                }
                                else
                                {
                                    itemvalue = item[i]["value"].ToString();
                                }
                            }
                            catch (Exception)
                            {
                                itemvalue = null;
                            }
                            string output = null;
                            string pType = null;
                            param[i] = new SqlParameter(itemname, itemvalue);

                            if (item[i].ContainsKey("output"))
                            {
                                output = item[i]["output"].ToString();
                            }
                            if (item[i].ContainsKey("type"))
                            {
                                pType = item[i]["type"].ToString();
                            }
                            if (output == "1")
                            {
                                object objParam = GetInputValue(pType, output);
                                param[i] = new SqlParameter(itemname, objParam);
                                param[i].Direction = ParameterDirection.Output;
                                isOutPut = true;
                            }
                        }
                        flag = SQLCommon.ExecuteStoredProcedure(
                                spname,
                                connectionString,
                                ref param,
                                out ds, out retString
                                );
                    }
                }
                if (flag)
                {
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        // GetFileData extracts the file content, name and suffix from the returned
                        // DataSet. The JSON reply then carries only the success marker, and the
                        // file travels through the out parameters.
                        GetFileData(ds, out bytes, out fileName, out suffix);
                        retString = "[{ \"result\":\"1\"}]";
                    }
                }
                else
                {

                    // A failed call leaves bytes null and fileName and suffix empty, and returns
                    // the failure marker.
                    retString = "[{ \"result\":\"0\"}]";

                }

            }
            catch (Exception)
            {
                retString = "[{ \"result\":\"0\"}]";
            }
            return retString;
        }
        #region 存储过程34获取分页数据
        /// <summary>
        /// 存储过程34分页查询
        /// </summary>
        /// <param name="connType"></param>
        /// <param name="tbname"></param>
        /// <param name="fieldkey"></param>
        /// <param name="where"></param>
        /// <param name="fieldshow"></param>
        /// <param name="fieldorder"></param>
        /// <param name="pagecurrent"></param>
        /// <param name="pagesize"></param>
        /// <param name="dt"></param>
        /// <param name="pagecount"></param>
        /// <param name="itemcount"></param>
        /// <returns></returns>
        public static bool ExePROCEDURE_Type1003(string connType, string tbname, string fieldkey, string where, string fieldshow, string fieldorder, int pagecurrent, int pagesize, out DataTable dt, out int pagecount, out int itemcount)
        {
            // dt starts as an empty table and is replaced by the first result table only when the
            // paged query reports success; pagecount and itemcount are whatever ExecPageQuery
            // returns.
            dt = new DataTable();
            itemcount = 0;
            DataSet ds;
            string msg;
            // Paging is handed entirely to DataAccess.ExecPageQuery, which receives the table
            // name, key field, filter, displayed fields, ordering, page number and page size; its
            // message text is discarded.
            string connectionString = GetConnectionStringByConnType(connType);
            bool success = DataAccess.ExecPageQuery(tbname, connectionString, fieldkey, where, fieldshow, fieldorder, pagecurrent, pagesize, out pagecount, out itemcount, out ds, out msg);
            if (success) dt = ds.Tables[0];
            return success;

        }
        /// <summary>
        /// 存储过程34分页查询
        /// </summary>
        /// <param name="connType"></param>
        /// <param name="json"></param>
        /// <param name="dt"></param>
        /// <param name="pagecount"></param>
        /// <param name="itemcount"></param>
        /// <returns></returns>
        public static string ExePROCEDURE_Type1003(string connType, JsonData json, out DataTable dt, out int pagecount, out int itemcount)
        {
            // These defaults apply when the request omits a key: empty strings for the table
            // parts, page 1, and 15 rows per page.
            string tbname = "";
            string fieldkey = "";
            string where = "";
            string fieldshow = "";
            string fieldorder = "";
            int pagecurrent = 1;
            int pagesize = 15;
            pagecount = 0;
            dt = new DataTable();
            itemcount = 0;
            string retString = "";
            bool flag = false;
            bool isOutPut = false;
            dt = new DataTable();
            try
            {
                string connectionString = GetConnectionStringByConnType(connType);
                GetString_JsonData(json, out _, out _, out string param, out _, out _, out _, out _, out _);
                // The parameter text is parsed as an array whose first element holds every
                // setting. For example,
                // [{"tbname":"T","fieldkey":"Id","pagecurrent":"2","pagesize":"20"}] asks for the
                // second page of 20 rows. Elements after the first are ignored, and an empty array
                // keeps all defaults.
                JsonData item = JsonMapper.ToObject(param);
                if (item.Count > 0)
                {
                    if (item[0]["tbname"] != null)
                    {
                        tbname = item[0]["tbname"].ToString();
                    }
                    if (item[0]["fieldkey"] != null)
                    {
                        fieldkey = item[0]["fieldkey"].ToString();
                    }
                    if (item[0]["where"] != null)
                    {
                        where = item[0]["where"].ToString();
                    }
                    if (item[0]["fieldshow"] != null)
                    {
                        fieldshow = item[0]["fieldshow"].ToString();
                    }
                    if (item[0]["fieldorder"] != null)
                    {
                        fieldorder = item[0]["fieldorder"].ToString();
                    }
                    if (item[0]["pagecurrent"] != null)
                    {
                        // Page numbers are converted with Convert.ToInt32 on their text form. A
                        // non-numeric value throws, and the outer catch then returns the failure
                        // marker.
                        pagecurrent = Convert.ToInt32(item[0]["pagecurrent"].ToString());
                    }
                    if (item[0]["pagesize"] != null)
                    {
                        pagesize = Convert.ToInt32(item[0]["pagesize"].ToString());
                    }
                }
                // Delegates to the string-argument overload above, which resolves the connection
                // string from connType itself and fills dt, pagecount and itemcount.
                flag = ExePROCEDURE_Type1003(connType, tbname, fieldkey, where, fieldshow, fieldorder, pagecurrent, pagesize, out dt, out pagecount, out itemcount);

                // On success the page rows are serialized with JsonHelper.DataTableToJson. In this
                // method pagecount and itemcount reach the caller through the out parameters.
                if (flag)
                {
                    if (dt != null)
                    {
                        retString = JsonHelper.DataTableToJson(dt);
                    }
                    string outputvalue = "";
                    if (isOutPut)
                    {
                        outputvalue = outputvalue + "\"pagecount\":\"" + pagecount.ToString() + "\"";
                        outputvalue = outputvalue + ",\"itemcount\":\"" + itemcount.ToString() + "\"";
                        outputvalue = "[{" + outputvalue + "}]";
                        retString = "{\"result\":" + retString + ",\"output\":" + outputvalue + "}";
                    }

                }
                else
                {

                    retString = "[{ \"result\":\"0\"}]";

                }

            }
            catch (Exception)
            {
                retString = "[{ \"result\":\"0\"}]";
            }
            return retString;
        }
        #endregion 存储过程34分页
        /// <summary>
        /// 存储存储过程返回DataTable
        /// </summary>
        /// <param name="connType"></param>
        /// <param name="json"></param>
        public static string ExePROCEDURE_Type11(string connType, JsonData json, out DataTable dt)
        {
            // Runs a procedure the same way as ExePROCEDURE_Type11_2004, but returns JSON text.
            // When the request carries pageSize and pageList, it also pages the first table in
            // memory.
            SqlParameter[] param = null;
            string retString = "";
            bool flag = false;
            bool isOutPut = false;
            DataSet ds = null;
            dt = new DataTable();
            try
            {
                JsonData item;
                string connectionString = GetConnectionStringByConnType(connType);
                GetString_JsonData(json, out _, out string spname, out string strParameter, out _, out _, out _, out _, out _);
                item = JsonMapper.ToObject(strParameter);
                if (strParameter == "" || strParameter == null)
                {
                    flag = SQLCommon.ExecuteStoredProcedure(
                             spname,
                             connectionString,
                             ref param,
                             out ds, out retString
                             );
                }
                else
                {
                    param = new SqlParameter[item.Count];
                    for (int i = 0; i < item.Count; i++)
                    {
                        string itemname = item[i]["name"].ToString();
                        string itemvalue = null;
                        try
                        {
                            if (item[i]["value"].IsArray)
                            {
                                itemvalue = item[i]["value"].ToJson().ToString().Replace("[", "").Replace("]", "").Replace("\"", "");
                                itemvalue = DeUnicode(itemvalue);
                            }
                            else
                            {
                                itemvalue = item[i]["value"].ToString();
                            }
                        }
                        catch (Exception)
                        {
                            itemvalue = null;
                        }
                        string output = null;
                        string pType = null;
                        param[i] = new SqlParameter(itemname, itemvalue);

                        if (item[i].ContainsKey("output"))
                        {
                            output = item[i]["output"].ToString();
                        }
                        if (item[i].ContainsKey("type"))
                        {
                            pType = item[i]["type"].ToString();
                        }
                        if (output == "1")
                        {
                            object objParam = GetInputValue(pType, output);
                            param[i] = new SqlParameter(itemname, objParam);
                            param[i].Direction = ParameterDirection.Output;
                            isOutPut = true;
                        }
                    }

                    flag = SQLCommon.ExecuteStoredProcedure(
                            spname,
                            connectionString,
                            ref param,
                            out ds, out retString
                            );
                }
                // dt is filled from the first table before the success flag is checked, so the
                // caller receives rows whenever a DataSet came back.
                if (ds != null && ds.Tables.Count > 0)
                {
                    dt = ds.Tables[0];
                }
                if (flag)
                {
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        //分页处理
                        if (json.ContainsKey("pageSize") && json.ContainsKey("pageList"))
                        {
                            // pageList is a 1-based page number. Both values must parse as
                            // integers; otherwise the outer catch returns the failure marker.
                            int pageSize = int.Parse(json["pageSize"].ToString());
                            int pageList = int.Parse(json["pageList"].ToString());
                            dt = ds.Tables[0];
                            // Copy followed by Rows.Clear keeps the column schema but empties the
                            // rows, so ImportRow can append rows whose columns match.
                            DataTable PagedDataTableall = dt.Copy();
                            PagedDataTableall.Rows.Clear();
                            // Row indexes from (pageList-1)*pageSize up to pageList*pageSize-1 are
                            // taken. With pageSize 10 and pageList 3 that is indexes 20 to 29; if
                            // the table has only 25 rows, the bound check imports just 20 to 24. A
                            // page past the end gives an empty table.
                            for (int i = (pageList - 1) * pageSize; i < (pageList * pageSize); i++)
                            {
                                if (i < dt.Rows.Count)
                                {
                                    PagedDataTableall.ImportRow(dt.Rows[i]);
                                }
                            }                           
                            // The full row count of the unpaged table is passed along with the
                            // page rows.
                            retString = JsonHelper.CreateJsonParameters(PagedDataTableall, true, dt.Rows.Count);
                        }
                        else 
                        {
                            // Without the paging keys, only the first table is serialized, unlike
                            // ExePROCEDURE_Type13, which serializes the whole DataSet.
                            retString = JsonHelper.DataTableToJson(ds.Tables[0]);
                        }
                    }
                    string outputvalue = "";
                    if (isOutPut)
                    {

                        outputvalue = SQLCommon.GetOutputValue(param);
                        retString = "{\"result\":" + retString + ",\"output\":" + outputvalue + "}";

                    }
                }
                else
                {

                    retString = "[{ \"result\":\"0\"}]";

                }
            }
            catch (Exception)
            {
                retString = "[{ \"result\":\"0\"}]";
            }
            return retString;
        }

        /// <summary>
        /// 存储存储过程不返回DataTable
        /// </summary>
        /// <param name="connType"></param>
        /// <param name="json"></param>
        public static string ExePROCEDURE_Type12(string connType, JsonData json)
        {
            // Runs a procedure through the ExecuteStoredProcedure overload that returns no
            // DataSet, so the reply carries only the result marker and, when present, the output
            // values.
            SqlParameter[] param = null;
            string retString = "";
            bool flag = false;
            bool isOutPut = false;
            try
            {
                JsonData item;
                string connectionString = GetConnectionStringByConnType(connType);
                GetString_JsonData(json, out _, out string spname, out string strParameter, out _, out _, out _, out _, out _);
                item = JsonMapper.ToObject(strParameter);
                if (strParameter == "" || strParameter == null)
                {
                    flag = SQLCommon.ExecuteStoredProcedure(
                             spname,
                             connectionString,
                             ref param,
                             out retString
                             );
                }
                else
                {
                    param = new SqlParameter[item.Count];
                    for (int i = 0; i < item.Count; i++)
                    {
                        string itemname = item[i]["name"].ToString();
                        string itemvalue = null;
                        try
                        {
                            if (item[i]["value"].IsArray)
                            {
                                itemvalue = item[i]["value"].ToJson().ToString().Replace("[", "").Replace("]", "").Replace("\"", "");
                                itemvalue = DeUnicode(itemvalue);
                            }
                            else
                            {
                                itemvalue = item[i]["value"].ToString();
                            }
                        }
                        catch (Exception)
                        {
                            itemvalue = null;
                        }
                        string output = null;
                        string pType = null;
                        param[i] = new SqlParameter(itemname, itemvalue);

                        // Unlike the other parameter builders in this class, this one also checks
                        // the output and type keys for null values before reading them.
                        if (item[i].ContainsKey("output"))
                        {
                            if (item[i]["output"] != null)
                            {
                                output = item[i]["output"].ToString();
                            }
                        }
                        if (item[i].ContainsKey("type"))
                        {
                            if (item[i]["type"] != null)
                            {
                                pType = item[i]["type"].ToString();
                            }
                        }
                        if (output == "1")
                        {
                            object objParam = GetInputValue(pType, output);
                            param[i] = new SqlParameter(itemname, objParam);
                            param[i].Direction = ParameterDirection.Output;
                            isOutPut = true;
                        }
                    }
                    flag = SQLCommon.ExecuteStoredProcedure(
                                spname,
                                connectionString,
                                ref param,
                                out retString
                                );
                }
                if (flag)
                {
                    // On success with outputs, the marker itself becomes the result part, giving
                    // {"result":[{ "result":"1"}],"output":X}.
                    retString = "[{ \"result\":\"1\"}]";
                    string outputvalue = "";
                    if (isOutPut)
                    {
                        outputvalue = SQLCommon.GetOutputValue(param);
                        retString = "{\"result\":" + retString + ",\"output\":" + outputvalue + "}";
                    }
                }
                else
                {
                    retString = "[{ \"result\":\"0\"}]";
                }
            }
            catch (Exception)
            {
                // Exceptions during parsing or execution produce the same failure marker as a
                // failed call.
                retString = "[{ \"result\":\"0\"}]";
            }
            return retString;
        }
        /// <summary>
        /// Maps a two-character code to one of the static connection strings. "01" through "10"
        /// select connectionString01 to connectionString10, and any other value, including null,
        /// "1" or "11", falls back to DataLink.connectionString.
        /// </summary>
        public static string GetConnectionStringByConnType(string connType)
        {
            string connectionString = "";
            switch (connType)
            {
                case "01":
                    connectionString = connectionString01;
                    break;
                case "02":
                    connectionString = connectionString02;
                    break;
                case "03":
                    connectionString = connectionString03;
                    break;
                case "04":
                    connectionString = connectionString04;
                    break;
                case "05":
                    connectionString = connectionString05;
                    break;
                case "06":
                    connectionString = connectionString06;
                    break;
                case "07":
                    connectionString = connectionString07;
                    break;
                case "08":
                    connectionString = connectionString08;
                    break;
                case "09":
                    connectionString = connectionString09;
                    break;
                case "10":
                    connectionString = connectionString10;
                    break;
                default:
                    connectionString = DataLink.connectionString;
                    break;
            }
            return connectionString;
        }
        #endregion

        #region 存储各个数据库存储过程
        /// <summary>
        /// 存储过程返回DataSet
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static string ExePROCEDURE_Type1_Bakup(jsonobj json)
        {
            string[] strArray;
            string[] nameParts;
            SqlParameter[] param = null;
            string retString = "";
            bool flag;
            bool isOutPut = false;
            DataSet ds = null;
            DataTable dt = null;
            try
            {
                // Only the text before the first '&' in Name is used as the procedure name; for
                // example, "sp_Save&x" runs sp_Save.
                nameParts = json.Name.Split('&');
                string spname = nameParts[0];
                if (json.Param == "" || json.Param == null)
                {
                    flag = SQLCommon.ExecuteStoredProcedure(
                             spname,
                             connectionStringBakup,
                             ref param,
                             out ds, out retString
                             );
                }
                else
                {
                    // The array is sized by the number of '&'-separated pieces in Param.
                    // SQLCommon.GetCmdParam fills it from the request and reports through isOutPut
                    // whether any output parameter exists.
                    strArray = json.Param.Split('&');
                    param = new SqlParameter[strArray.Length];
                    SQLCommon.GetCmdParam(json, ref param, out isOutPut);
                    flag = SQLCommon.ExecuteStoredProcedure(           
                            spname,
                            connectionStringBakup,
                            ref param,
                            out ds, out retString
                            );

                }
                // Whatever the procedure returns, the reply holds only the result marker; the
                // DataSet is not serialized.
                if (flag)
                {
                    retString = "[{ \"result\":\"1\"}]";
                }
                else
                {

                    retString = "[{ \"result\":\"0\"}]";

                }

            }
            catch (Exception)
            {
                retString = "[{ \"result\":\"0\"}]";
            }
            return retString;
        }
        /// <summary>
        /// 存储过程返回DataTable
        /// </summary>
        /// <param name="json"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string ExePROCEDURE_Type1_Bakup(jsonobj json, out DataTable dt)
        {
            string[] strArray;
            string[] nameParts;
            SqlParameter[] param = null;
            string retString = "";
            bool flag;
            bool isOutPut = false;
            // dt starts as an empty table, so a failed call returns an empty table rather than
            // null. It is replaced by the first result table whenever one exists, regardless of
            // the success flag.
            dt = new DataTable();
            DataSet ds = null;
            DataTable dtbak = null;
            try
            {
                nameParts = json.Name.Split('&');
                string spname = nameParts[0];
                if (json.Param == "" || json.Param == null)
                {
                    flag = SQLCommon.ExecuteStoredProcedure(
                             spname,
                             connectionStringBakup,
                             ref param,
                             out ds, out retString
                             );
                }
                else
                {
                    strArray = json.Param.Split('&');
                    param = new SqlParameter[strArray.Length];
                    SQLCommon.GetCmdParam(json, ref param, out isOutPut);
                    flag = SQLCommon.ExecuteStoredProcedure(
                            spname,
                            connectionStringBakup,
                            ref param,
                            out ds, out retString
                            );
                }
                if (ds != null && ds.Tables.Count > 0)
                {
                    dt = ds.Tables[0];
                }
                if (flag)
                {
                    retString = "[{ \"result\":\"1\"}]";
                }
                else
                {

                    retString = "[{ \"result\":\"0\"}]";

                }
            }
            catch (Exception)
            {
                retString = "[{ \"result\":\"0\"}]";
            }
            return retString;
        }
        /// <summary>
        /// 存储过程不返回DataSet或DataTable,但有返回值
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static string ExePROCEDURE_Type2_Bakup(jsonobj json)
        {
            string[] strparam;
            SqlParameter[] param = null;
            string retString = "";
            bool flag;
            bool isOutPut = false;

            try
            {
                // Unlike ExePROCEDURE_Type1_Bakup, the whole Name is used as the procedure name
                // without splitting on '&', and the helper overload without a DataSet output is
                // used.
                if (json.Param == "" || json.Param == null)
                {

                    flag = SQLCommon.ExecuteStoredProcedure(
                             json.Name,
                             connectionStringBakup,
                             ref param,
                             out retString
                             );
                }
                else
                {
                    // The parameter array is sized from the '&'-separated pieces of Param and
                    // filled by SQLCommon.GetCmdParam, as in ExePROCEDURE_Type1_Bakup.
                    strparam = json.Param.Split('&');
                    param = new SqlParameter[strparam.Length];
                    SQLCommon.GetCmdParam(json, ref param, out isOutPut);
                    flag = SQLCommon.ExecuteStoredProcedure(
                            json.Name,
                            connectionStringBakup,
                            ref param,
                            out retString
                            );
                }
                if (flag)
                {
                    retString = "[{ \"result\":\"1\"}]";
                }
                else
                {

                    retString = "[{ \"result\":\"0\"}]";

                }
            }
            catch
            {
                retString = "[{ \"result\":\"0\"}]";
            }
            return retString;
        }
        /// <summary>
        /// Sql语句返回Json格式,返回DataTable
        /// </summary>
        /// <param name="json"></param>
        /// <returns>"["{ result":"0"}]"</returns>
        public static string ExePROCEDURE_Type3_Bakup(jsonobj json)
        {


            // The failure marker is the default, so a null Name returns it without touching the
            // database. Name holds the SQL text itself.
            string retString = "[{ \"result\":\"0\"}]";
            if (json.Name != null)
            {
                bool flag;
                DataTable dt = null;
                try
                {
                    // ExecuteDataTable runs the text on the backup connection. On success a
                    // non-null table becomes the reply; if the table is null, the helper's text
                    // stays in retString.
                    flag = SQLCommon.ExecuteDataTable(json.Name, connectionStringBakup, out dt, out retString);
                    if (flag)
                    {
                        if (dt != null)
                        {
                            retString = JsonHelper.DataTableToJson(dt);
                        }
                    }
                    else
                    {

                        retString = "[{ \"result\":\"0\"}]";

                    }
                }
                catch (Exception)
                {
                    retString = "[{ \"result\":\"0\"}]";
                }
            }
            return retString;
        }
        /// <summary>
        /// Sql语句返回Json格式,返回DataTable
        /// </summary>
        /// <param name="json"></param>
        /// <param name="dt"></param>
        /// <returns>"["{ "result":"0"}]"</returns>
        public static string ExePROCEDURE_Type3_Bakup(jsonobj json, out DataTable dt)
        {
            string retString = "[{ \"result\":\"0\"}]";
            // In this overload the rows come back through dt and the string carries only the
            // result marker; dt starts as an empty table in case Name is null.
            dt = new DataTable();
            if (json.Name != null)
            {
                try
                {
                    bool flag = SQLCommon.ExecuteDataTable(json.Name, connectionStringBakup, out  dt, out retString);
                    if (flag)
                    {
                        retString = "[{ \"result\":\"1\"}]";
                    }
                    else
                    {
                        retString = "[{ \"result\":\"0\"}]";
                    }
                }
                catch (Exception)
                {
                    retString = "[{ \"result\":\"0\"}]";
                }
            }
            return retString;
        }

        /// <summary>
        /// Sql直接执行
        /// </summary>
        /// <param name="json"></param>
        /// <returns>"["{ "result":"0"}]"</returns>
        public static string ExePROCEDURE_Type4_Bakup(jsonobj json)
        {
            string retString = "[{ \"result\":\"0\"}]";
            if (json.Name != null)
            {
                try
                {
                    // ExecuteNonQuery runs Name as a statement with no result rows, and only
                    // success or failure is reported.
                    bool flag = SQLCommon.ExecuteNonQuery(json.Name, connectionStringBakup, out retString);
                    if (flag)
                    {
                        retString = "[{ \"result\":\"1\"}]";
                    }
                    else
                    {
                        retString = "[{ \"result\":\"0\"}]";
                    }
                }
                catch (Exception)
                {
                    retString = "[{ \"result\":\"0\"}]";
                }
            }
            return retString;
        }

        /// <summary>
        /// 5--用于特殊定制 
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static string ExePROCEDURE_Type5_Bakup(jsonobj json)
        {
            // The reply is not fixed JSON here: it can be the success marker, the helper's own
            // text, a parameter-format message, or an exception message.
            string retString = "";
            DataSet ds = null;
            try
            {
                if (json.Param == "" || json.Param == null)
                {
                    // Without Param, the overload that takes neither a parameter array nor a ref
                    // argument is used.
                    SQLCommon.ExecuteStoredProcedure(
                          json.Name,
                          connectionStringBakup,
                          out ds, out retString);
                }
                else
                {
                    //p:如：@yyyy-09以及@yyyy-10以上可多个,因为有过Condition重载的Param,--条件true
                    //p：@FDateTime&dt,多个参数都要带上,--无条件
                    //ds.tables[0]
                    string[] strArray;
                    SqlParameter[] param;
                    try
                    {

                        // Param lists parameters separated by '|', each written as name&value or
                        // name&value&type. For example, "@Id&5&Int|@Name&abc" gives an Int32
                        // parameter 5 and a string parameter "abc".
                        strArray = json.Param.Split('|');
                        param = new SqlParameter[strArray.Length];
                        for (int i = 0; i < strArray.Length; i++)
                        {
                            string[] itemArray = strArray[i].Split('&');
                            object objParam = null;
                            if (itemArray.Length == 3)
                            {
                                // Only the type words Int, String, Boolean and DateTime are
                                // recognised, and only Int, Boolean and DateTime convert the
                                // value; any other word keeps it as text. A conversion that fails,
                                // such as "x" with Int, throws into the catch below.
                                switch (itemArray[2])
                                {
                                    case "Int":
                                        objParam = Convert.ToInt32(itemArray[1]);
                                        break;
                                    case "String":
                                        objParam = itemArray[1];
                                        break;
                                    case "Boolean":
                                        objParam = Convert.ToBoolean(itemArray[1]);
                                        break;
                                    case "DateTime":
                                        objParam = Convert.ToDateTime(itemArray[1]);
                                        break;
                                    default:
                                        objParam = itemArray[1];
                                        break;
                                }
                                param[i] = new SqlParameter(itemArray[0], objParam);
                            }
                            else if (itemArray.Length == 2)
                            {
                                param[i] = new SqlParameter(itemArray[0], itemArray[1]);
                            }
                        }

                    }
                    catch (Exception)
                    {
                        // A malformed parameter returns a plain-text message instead of JSON, and
                        // the procedure is not called.
                        retString = "参数有误,请检查参数的格式是否正确";
                        return retString;
                    }
                    SQLCommon.ExecuteStoredProcedure(
                             json.Name,
                             connectionStringBakup,
                              ref param, out ds, out retString
                             );
                }
                // The success marker is set only when at least one table came back; otherwise
                // retString keeps the helper's text.
                if (ds != null && ds.Tables.Count > 0)
                {
                    retString = "[{ \"result\":\"1\"}]";
                }

            }
            catch (Exception ex)
            {
                // An exception returns its message text rather than the JSON failure marker.
                retString = ex.Message;
            }
            return retString;
        }

        #region 存储程序 Type7 卖家 2009-12-17 process code = 7


        public static string ExePROCEDURE_Type7_Bakup(JsonData json)
        {
            // Rebuilds a table, named after the request, from an array of JSON row objects on the
            // backup connection and stores every value as text.
            string retString = "";
            bool flag = false;

            try
            {
                // name serves as the table name and values as the array of rows; every other
                // output of GetString_JsonData_Type7 is discarded.
                GetString_JsonData_Type7(json, out _, out string name, out JsonData values, out _, out _, out _, out _);
                using (SqlConnection conn = new SqlConnection(connectionStringBakup))
                {
                    try
                    {
                        conn.Open();
                        // The command text given here is replaced before the first execution.
                        using (SqlCommand comm = new SqlCommand(name, conn))
                        {
                            // A CommandTimeout of 0 lets the rebuild and the inserts run without a
                            // time limit.
                            comm.CommandTimeout = 0;
                            comm.CommandType = CommandType.Text;
                            string creatstr = "";
                            // Columns come only from the keys of the first row, each declared
                            // nvarchar(max). A ']' in a key is doubled inside the brackets, so
                            // {"a":1,"b]":2} gives [a] nvarchar(max),[b]]] nvarchar(max).
                            foreach (KeyValuePair<string, JsonData> f in values[0])
                            {
                                creatstr += "[" + f.Key.Replace("]", "]]") + "] nvarchar(max),";
                            }
                            // The trailing comma is trimmed before the column list is placed
                            // inside CREATE TABLE.
                            creatstr = creatstr.TrimEnd(new char[] { ',' });
                            string tableName = "[" + name.Replace("]", "]]") + "]";
                            // If a user table with that name exists, it is dropped and recreated;
                            // otherwise it is simply created. Either way it starts empty, with an
                            // identity column TableId counting from 1 placed before the JSON
                            // columns.
                            string sql = " if exists(select * from sysobjects where id = object_id(@tableName) and OBJECTPROPERTY(id, N'IsUserTable') = 1) begin  DROP TABLE " + tableName + " CREATE TABLE " + tableName + "( TableId int identity(1,1), " + creatstr + ") end  else  begin  CREATE TABLE " + tableName + "( TableId int identity(1,1), " + creatstr + ") end ";
                            comm.CommandText = sql;
                            comm.Parameters.Clear();
                            // The bracketed name is passed as @tableName for the object_id lookup,
                            // while the DROP and CREATE parts use the same name written directly
                            // into the text.
                            comm.Parameters.AddWithValue("@tableName", tableName);
                            comm.ExecuteNonQuery();
                            // Each row becomes its own INSERT built from that row's keys, so keys
                            // may appear in any order. A key that was not in the first row has no
                            // column, which makes the insert throw, and the method then returns
                            // the failure marker.
                            for (int i = 0; i < values.Count; i++)
                            {
                                JsonData item = values[i];
                                sql = "INSERT INTO " + tableName + "(";
                                string columnNames = null;
                                string columnValues = null;
                                // Parameters are cleared for each row, so the names restart at @p0
                                // for every INSERT. A row {"a":1,"b":"x"} produces INSERT INTO
                                // [T]([a],[b])values(@p0,@p1) with the values "1" and "x".
                                comm.Parameters.Clear();
                                int paramIndex = 0;
                                foreach (KeyValuePair<string, JsonData> f in item)
                                {
                                    columnNames += "[" + f.Key.Replace("]", "]]") + "],";
                                    columnValues += "@p" + paramIndex + ",";
                                    comm.Parameters.AddWithValue("@p" + paramIndex, f.Value.ToString());
                                    paramIndex++;
                                }
                                columnNames = columnNames.TrimEnd(new char[] { ',' });
                                columnValues = columnValues.TrimEnd(new char[] { ',' });
                                sql += columnNames + ")values(";
                                sql += columnValues + ")";
                                comm.CommandText = sql;
                                comm.ExecuteNonQuery();

                            }
                        }
                        // flag is set only after every row has been inserted. An exception partway
                        // through skips it and produces the failure marker, while the rows
                        // inserted before it stay in the table.
                        flag = true;
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // The connection is closed explicitly when it is still open; the using
                        // block also disposes it afterwards.
                        if (conn.State == ConnectionState.Open)
                        {
                            conn.Close();
                        }
                    }
                }
                if (flag)
                {
                    retString = "[{ \"result\":\"1\"}]";
                }
                else
                {

                    retString = "[{ \"result\":\"0\"}]";
                }

            }
            catch (Exception)
            {

                retString = "[{ \"result\":\"0\"}]";
            }
            return retString;
        }
        #endregion

        #endregion 存储各个数据库存储过程
    }
}

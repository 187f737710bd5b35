/*
 * Runs stored procedures, plain SQL text and a paged query against a connection string that
 * GetConnectionStringBakupByConnType picks from the caller's connType. Each public method unpacks
 * its request and builds SqlParameter values, then hands the work to SQLCommon or DataAccess. A
 * request is either a jsonobj with Name and Param strings, or a JsonData read through
 * GetString_JsonData or GetString_JsonData_Type7. Most methods fold the outcome into the text [{
 * "result":"1"}] or [{ "result":"0"}], though a few return table JSON, message text or a bool.
 * Overloads with out parameters also pass back a DataTable, file contents or paging counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlClient;

using System.Web.Script.Serialization;


using BasicData;
using Newtonsoft.Json;

namespace DataLinkMesWork
{
    public partial class DataLink
    {
        /// <summary>
        /// Starts as null. Every method below declares a local named connectionString, filled from
        /// GetConnectionStringBakupByConnType, and that local hides this field inside those
        /// methods. Assigning the field therefore does not change which database they reach.
        /// </summary>
        public static string connectionString = null;
        /// <summary>
        /// Separate connection settings held as strings, all null at start. The methods here take a
        /// finished connection string rather than combining these.
        /// </summary>
        public static string DataSource = null;
        public static string Database = null;
        public static string UserID = null;
        public static string Password = null;
        public static string ConnectionReset = null;
        public static string MaxPoolSize = null;

        public static string SN = null;

        /// <summary>
        /// Private connection strings grouped by slot number 01 to 10, each slot with a
        /// connectionString and a connectionStringBakup entry, plus one unnumbered
        /// connectionStringBakup. None gets a value in its declaration, so all start null.
        /// </summary>
        private static string connectionStringBakup;
        private static string connectionString01;
        private static string connectionStringBakup01;
        private static string connectionString02;
        private static string connectionStringBakup02;
        private static string connectionString03;
        private static string connectionStringBakup03;
        private static string connectionString04;
        private static string connectionStringBakup04;
        private static string connectionString05;
        private static string connectionStringBakup05;
        private static string connectionString06;
        private static string connectionStringBakup06;
        private static string connectionString07;
        private static string connectionStringBakup07;
        private static string connectionString08;
        private static string connectionStringBakup08;
        private static string connectionString09;
        private static string connectionStringBakup09;
        private static string connectionString10;
        private static string connectionStringBakup10;
        /// <summary>
        /// Per-slot isBakup values 01 to 10, held as strings rather than bool and null at start, so
        /// any test on them compares text.
        /// </summary>
        private static string isBakup01;
        private static string isBakup02;
        private static string isBakup03;
        private static string isBakup04;
        private static string isBakup05;
        private static string isBakup06;
        private static string isBakup07;
        private static string isBakup08;
        private static string isBakup09;
        private static string isBakup10;

        private static bool initSystemIsOk = false;

        /// <summary>
        /// 执行存储过程1，返回JSON
        /// 参数形式: 参数值&参数类型(进行了Enumerable.Count的判断)
        /// </summary>
        public static string ExePROCEDURE_Type1_Bakup(string connType, jsonobj json)
        {
            // 数据库访问层方法获取所有的结果
            string[] parmvalues;
            // Stays null for the call without parameters. It is passed by ref, so SQLCommon works
            // on this variable itself and can replace the array.
            SqlParameter[] parms = null;
            string jsonstr = "";
            bool Type1Flag;

            bool SPHasValueParam = false;
            DataSet ds = null;
            DataTable dt = null;

            // Any exception thrown inside, such as the NullReferenceException from splitting a
            // null json.Name, ends in the catch below and yields result 0.
            try
            {
                // 根据链接类型的不同 -> 链接不同中间层数据库 几个统称为链接类型从1开始
                string connectionString = GetConnectionStringBakupByConnType(connType);

                // Only the text before the first '&' names the procedure. A Name of "P_Save&x"
                // runs P_Save, and a Name without '&' is used whole.
                string[] funCodes = json.Name.Split('&');
                string procedurename = funCodes[0];

                // Null and empty Param both mean a call without parameters.
                if (json.Param == "" || json.Param == null) //说明无参数
                {
                    // This overload discards the DataSet and the text that SQLCommon returns and
                    // reports only the bool, as the branch below shows.
                    Type1Flag = SQLCommon.ExecuteStoredProcedure(procedurename, connectionString, ref parms, out ds, out jsonstr); //不带参数的存储过程
                }
                else
                {
                    // The split is used only for counting: "1&abc&2" gives three pieces, so parms
                    // gets three slots. GetCmdParam then receives the json object and the sized
                    // array by ref.
                    parmvalues = json.Param.Split('&'); //用&把参数分开

                    parms = new SqlParameter[parmvalues.Length];

                    SQLCommon.GetCmdParam(json, ref parms, out SPHasValueParam);

                    Type1Flag = SQLCommon.ExecuteStoredProcedure(procedurename, connectionString, ref parms, out ds, out jsonstr);//带参数的存储
                }
                // jsonstr from SQLCommon is overwritten here, so the caller sees only the success
                // flag and never any message SQLCommon produced.
                if (Type1Flag == true)
                {
                    jsonstr = "[{ \"result\":\"1\"}]"; //默认就返回1表示执行成功
                }
                else
                {
                    jsonstr = "[{ \"result\":\"0\"}]"; //执行失败
                }
            }
            catch (Exception)
            {
                jsonstr = "[{ \"result\":\"0\"}]";
            }
            return jsonstr;
        }

        /// <summary>
        /// 执行存储过程1，返回JSON和DataTable
        /// 参数形式: 参数值&参数类型(进行了Enumerable.Count的判断)
        /// </summary>
        public static string ExePROCEDURE_Type1_Bakup(string connType, jsonobj json, out DataTable dt)
        {
            // 数据库访问层方法获取所有的结果
            string[] parmvalues;
            SqlParameter[] parms = null;
            string jsonstr = "";
            bool Type1Flag;

            bool SPHasValueParam = false;
            // Assigned before the try so the caller always gets a table object. The table is empty
            // when the call fails, throws or returns no tables.
            dt = new DataTable();
            DataSet ds = null;
            DataTable d = null;

            try
            {
                // 根据链接类型的不同 -> 链接不同中间层数据库 几个统称为链接类型从1开始
                string connectionString = GetConnectionStringBakupByConnType(connType);

                // Same rule as the overload above: only the text before the first '&' is the
                // procedure name.
                string[] funCodes = json.Name.Split('&');
                string procedurename = funCodes[0];

                if (json.Param == "" || json.Param == null) //说明无参数
                {
                    Type1Flag = SQLCommon.ExecuteStoredProcedure(procedurename, connectionString, ref parms, out ds, out jsonstr); //不带参数的存储过程
                }
                else
                {
                    parmvalues = json.Param.Split('&'); //用&把参数分开

                    parms = new SqlParameter[parmvalues.Length];

                    SQLCommon.GetCmdParam(json, ref parms, out SPHasValueParam);

                    Type1Flag = SQLCommon.ExecuteStoredProcedure(procedurename, connectionString, ref parms, out ds, out jsonstr);//带参数的存储
                }
                // Only the first result table is handed back and further tables in ds are dropped.
                // A null or table-less DataSet leaves dt empty.
                if (ds != null && ds.Tables.Count > 0)
                {
                    dt = ds.Tables[0];
                }
                // The flag follows the bool alone, so a successful call that returns no tables
                // still yields result 1 together with an empty dt.
                if (Type1Flag == true)
                {
                    jsonstr = "[{ \"result\":\"1\"}]"; //默认就返回1表示执行成功
                }
                else
                {
                    jsonstr = "[{ \"result\":\"0\"}]"; //执行失败
                }
            }
            catch (Exception)
            {
                jsonstr = "[{ \"result\":\"0\"}]";
            }
            return jsonstr;
        }

        /// <summary>
        /// 执行存储过程2(无参),不返回集数据, 执行增删改,返回JSON(result是1就是成功，是0就是失败)
        /// </summary>
        public static string ExePROCEDURE_Type2_Bakup(string connType, jsonobj json)
        {
            // 数据库访问层方法获取所有的结果
            string[] parmvalues;
            // Stays null when Param is empty, so SQLCommon gets no parameter array.
            SqlParameter[] parms = null;
            string jsonstr = "";
            bool exeExecuteStoredProcedure;

            bool SPHasValueParam = false;
            try
            {
                // 根据链接类型的不同 -> 链接不同中间层数据库 几个统称为链接类型从1开始
                string connectionString = GetConnectionStringBakupByConnType(connType);

                // Unlike Type1, json.Name goes to SQLCommon unchanged, so a Name such as "P&x" is
                // sent whole rather than cut at the '&'.
                if (json.Param == "" || json.Param == null) //说明无参数
                {
                    // This ExecuteStoredProcedure overload takes no DataSet and suits a procedure
                    // that only changes data. The text it returns is replaced below.
                    exeExecuteStoredProcedure = SQLCommon.ExecuteStoredProcedure(json.Name, connectionString, ref parms, out jsonstr);
                }
                else
                {
                    parmvalues = json.Param.Split('&'); //用&把参数分开

                    // Sized from the '&'-separated pieces of Param, so "a&b" gives two slots.
                    // GetCmdParam then receives json and this array by ref.
                    parms = new SqlParameter[parmvalues.Length];

                    SQLCommon.GetCmdParam(json, ref parms, out SPHasValueParam);

                    exeExecuteStoredProcedure = SQLCommon.ExecuteStoredProcedure(json.Name, connectionString, ref parms, out jsonstr);
                }
                if (exeExecuteStoredProcedure == true)
                {
                    jsonstr = "[{ \"result\":\"1\"}]";
                }
                else
                {
                    jsonstr = "[{ \"result\":\"0\"}]";
                }
            }
            catch
            {
                // Any exception, whatever its type, gives result 0 and passes no detail to the
                // caller.
                jsonstr = "[{ \"result\":\"0\"}]";
            }
            return jsonstr;
        }

        /// <summary>
        /// 执行存储过程3,无参,返回表(result表示成功还是失败)
        /// </summary>
        public static string ExePROCEDURE_Type3_Bakup(string connType, jsonobj json)
        {
            // Preset to result 0, so a null json.Name returns failure without reaching
            // GetConnectionStringBakupByConnType or SQLCommon.
            string jsonStr = "[{ \"result\":\"0\"}]";
            if (json.Name != null)
            {
                bool exeExecuteDataTable;
                DataTable dt = null;

                try
                {
                    // 根据链接类型的不同 -> 链接不同中间层数据库 几个统称为链接类型从1开始
                    string connectionString = GetConnectionStringBakupByConnType(connType);

                    // json.Name is passed as the command and json.Param is never read, so this
                    // branch always runs without parameters.
                    exeExecuteDataTable = SQLCommon.ExecuteDataTable(json.Name, connectionString, out dt, out jsonStr);

                    if (exeExecuteDataTable)
                    {
                        // On success the table becomes JSON through JsonHelper.DataTableToJson. If
                        // SQLCommon reports success but dt is null, the text SQLCommon wrote to
                        // jsonStr is returned unchanged.
                        if (dt != null) jsonStr = JsonHelper.DataTableToJson(dt);
                    }
                    else
                    {
                        jsonStr = "[{ \"result\":\"0\"}]";
                    }
                }
                catch (Exception)
                {
                    // A thrown exception replaces any output that SQLCommon already produced with
                    // result 0.
                    jsonStr = "[{ \"result\":\"0\"}]";
                }
            }
            return jsonStr;
        }

        /// <summary>
        /// 执行存储过程3,无参,返回表,返回DateTable(result表示成功还是失败)
        /// </summary>
        public static string ExePROCEDURE_Type3_Bakup(string connType, jsonobj json, out DataTable dt)
        {
            string jsonStr = "[{ \"result\":\"0\"}]";
            // Created before the Name check, so a null Name still hands back an empty, non-null
            // table.
            dt = new DataTable();
            if (json.Name != null)
            {
                try
                {
                    bool exeExecuteDataTable;
                    // 根据链接类型的不同 -> 链接不同中间层数据库 几个统称为链接类型从1开始
                    string connectionString = GetConnectionStringBakupByConnType(connType);

                    // SQLCommon must assign dt through its out parameter, which replaces the empty
                    // table set above. The returned JSON carries only the flag, and the rows reach
                    // the caller through dt.
                    exeExecuteDataTable = SQLCommon.ExecuteDataTable(json.Name, connectionString, out dt, out jsonStr);

                    if (exeExecuteDataTable)
                    {
                        jsonStr = "[{ \"result\":\"1\"}]";
                    }
                    else
                    {
                        jsonStr = "[{ \"result\":\"0\"}]";
                    }
                }
                catch (Exception)
                {
                    jsonStr = "[{ \"result\":\"0\"}]";
                }
            }
            return jsonStr;
        }

        /// <summary>
        /// 执行存储过程4,INSERT,UPDATE,DELETE,返回影响的行数,执行增删改,返回JSON
        /// </summary>
        public static string ExePROCEDURE_Type4_Bakup(string connType, jsonobj json)
        {
            // Result 0 is preset, so a null Name skips the database call entirely.
            string jsonStr = "[{ \"result\":\"0\"}]";
            if (json.Name != null)
            {
                try
                {
                    bool exeNonQuery;

                    // 根据链接类型的不同 -> 链接不同中间层数据库 几个统称为链接类型从1开始
                    string connectionString = GetConnectionStringBakupByConnType(connType);

                    // json.Name is the command text and Param is ignored. The text SQLCommon
                    // returns is replaced by the flag, so no row count reaches the caller.
                    exeNonQuery = SQLCommon.ExecuteNonQuery(json.Name, connectionString, out jsonStr);
                    if (exeNonQuery) jsonStr = "[{ \"result\":\"1\"}]";
                    else jsonStr = "[{ \"result\":\"0\"}]";
                }
                catch (Exception)
                {
                    jsonStr = "[{ \"result\":\"0\"}]";
                }
            }
            return jsonStr;
        }

        /// <summary>
        /// 执行存储过程5，execute procedure分支
        /// </summary>
        public static string ExePROCEDURE_Type5_Bakup(string connType, jsonobj json)
        {
            // Starts empty. Besides a result object, this method can return SQLCommon's own text,
            // a parameter error message or an exception message.
            string jsonStr = "";
            DataSet ds = null;
            try
            {
                SqlParameter[] parms;
                // 根据链接类型的不同 -> 链接不同中间层数据库 几个统称为链接类型从1开始
                string connectionString = GetConnectionStringBakupByConnType(connType);

                // Null or empty Param selects the ExecuteStoredProcedure overload that takes no
                // parameter array.
                if (json.Param == "" || json.Param == null) //判断执行有参还是无参的操作
                {
                    SQLCommon.ExecuteStoredProcedure(json.Name, connectionString, out ds, out jsonStr);
                }
                else
                {
                    try
                    {
                        // Items are split on '|' and each item on '&' into name&value&type or
                        // name&value. For example, "@id&5&Int|@name&abc" gives @id as Int32 5 and
                        // @name as the string abc.
                        string[] parmvalues = json.Param.Split('|'); //用"|"把多个参数分开
                        parms = new SqlParameter[parmvalues.Length];
                        for (int j = 0; j < parmvalues.Length; j++)
                        {
                            string[] itemParts = parmvalues[j].Split('&');
                            object DBValue = null;
                            // A three-part item is converted by its type name. Names are matched
                            // case-sensitively, so "int" falls to the default and stays a string.
                            if (itemParts.Length == 3)//看是否提供参数类型
                            {
                                switch (itemParts[2])//参数类型的判断
                                {
                                    case "Int":
                                        // Convert.ToInt32 throws on text such as "5a", and the
                                        // catch below turns that into the parameter error message.
                                        DBValue = Convert.ToInt32(itemParts[1]);
                                        break;
                                    case "String":
                                        DBValue = itemParts[1];
                                        break;
                                    case "Boolean":
                                        // Convert.ToBoolean accepts "True" or "False" in any
                                        // letter case and throws on other text.
                                        DBValue = Convert.ToBoolean(itemParts[1]);
                                        break;
                                    case "DateTime":
                                        // Convert.ToDateTime parses with the process's current
                                        // culture, so the accepted date layout depends on that
                                        // culture.
                                        DBValue = Convert.ToDateTime(itemParts[1]);
                                        break;
                                    default:
                                        DBValue = itemParts[1];
                                        break;
                                }
                                parms[j] = new SqlParameter(itemParts[0], DBValue);//最终把参数装载到sql语句中
                            }
                            else if (itemParts.Length == 2)
                            {
                                // Two-part items keep their value as a string. An item with one
                                // part, or more than three, leaves its slot in parms null.
                                parms[j] = new SqlParameter(itemParts[0], itemParts[1]);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        //说明参数不正确
                        return jsonStr = "参数有误,请检查参数的格式是否正确";
                    }
                    // This call sits outside the inner try, so an exception it throws reaches the
                    // outer catch and its message is returned.
                    SQLCommon.ExecuteStoredProcedure(json.Name, connectionString, ref parms, out ds, out jsonStr);
                }
                // Result 1 is set only when tables come back. Otherwise jsonStr keeps whatever
                // SQLCommon wrote, so a procedure without a result set never returns result 1
                // here.
                if (ds != null && ds.Tables.Count > 0)
                {
                    jsonStr = "[{ \"result\":\"1\"}]";
                }
            }
            catch (Exception ex)
            {
                // The exception message itself is returned, not a result object.
                jsonStr = ex.Message;
            }
            return jsonStr;
        }

        /// <summary>
        /// 执行存储过程7，json数据传给数据库(free datatable)分支jsonarray2
        /// </summary>
        public static string ExePROCEDURE_Type7_Bakup(string connType, JsonData json)
        {
            string jsonStr = "";
            // Becomes true only after the table is rebuilt and every row is inserted. It alone
            // decides the final result.
            bool isok = false;
            try
            {
                string tableName = "";//表名
                JsonData objArr;//json数组
                // Only the table name and the object array are taken from the request, and the
                // other outputs are discarded.
                GetString_JsonData_Type7(json, out _, out tableName, out objArr, out _, out _, out _, out _);

                // 根据链接类型的不同 -> 链接不同中间层数据库 几个统称为链接类型从1开始
                string connectionString = GetConnectionStringBakupByConnType(connType);
                // Wraps the name in brackets and doubles any ']' so it reads as one identifier:
                // a]b becomes [a]]b].
                string quotedTableName = "[" + tableName.Replace("]", "]]") + "]";

                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    try
                    {
                        conn.Open();
                        // The command starts with tableName as its text, but that text is replaced
                        // before anything runs. One command object serves the create statement and
                        // every insert.
                        using (SqlCommand cmd = new SqlCommand(tableName, conn))
                        {
                            // A timeout of 0 removes the ADO.NET command time limit, so long
                            // inserts are not cut off.
                            cmd.CommandTimeout = 0;
                            cmd.CommandType = CommandType.Text;
                            string fields = "";
                            // Columns come from the keys of the first object only and are each
                            // typed nvarchar(max), so the array must hold at least one object.
                            foreach (KeyValuePair<string, JsonData> kv in objArr[0])//kv就是JSON数组中对象的键值对集合
                            {
                                fields += "[" + kv.Key.Replace("]", "]]") + "] nvarchar(max),";//拼接字段名(nvarchar(max))
                            }
                            // Drops the trailing comma: keys A and B give [A] nvarchar(max),[B]
                            // nvarchar(max).
                            fields = fields.TrimEnd(',');
                            // 如果已有这个表则先删除再重建，没有则直接创建新表
                            string sqlCreateTablen = " if exists(select * from sysobjects where id = object_id(N'" + quotedTableName.Replace("'", "''") + "') and OBJECTPROPERTY(id, N'IsUserTable') = 1)" +
                            " begin  DROP TABLE " + quotedTableName + " CREATE TABLE " + quotedTableName + "( TableId int identity(1,1), " + fields + ") end " +
                            " else " +
                            " begin  CREATE TABLE " + quotedTableName + "( TableId int identity(1,1), " + fields + ") end ";

                            // The existence test places the bracketed name inside an N'...'
                            // literal with single quotes doubled. An existing user table of that
                            // name is dropped and recreated, so earlier rows are lost and TableId
                            // restarts at 1.
                            cmd.CommandText = sqlCreateTablen;
                            cmd.ExecuteNonQuery();

                            // One INSERT per object, each run separately with no transaction, so
                            // rows inserted before a failing one remain in the new table.
                            for (int i = 0; i < objArr.Count; i++)
                            {
                                JsonData item = objArr[i];
                                string sql = "INSERT INTO " + quotedTableName + "(";
                                string columnNames = null;
                                string columnValues = null;

                                // Column names come from each object's own keys. An object holding
                                // a key the first object lacked targets a missing column, and its
                                // insert fails.
                                foreach (KeyValuePair<string, JsonData> kv in item)//kv就是JSON数组中对象的键值对集合
                                {
                                    columnNames += "[" + kv.Key.Replace("]", "]]") + "],";
                                    // Every value is sent as a quoted text literal with single
                                    // quotes doubled, so O'Neil becomes 'O''Neil'. Because every
                                    // column is nvarchar, numbers and booleans are stored as their
                                    // text.
                                    columnValues += "'" + kv.Value.ToString().Replace("'","''") + "'" + ",";
                                }

                                // An object with no keys leaves both strings null, so TrimEnd
                                // throws and the catch marks the whole call as failed.
                                columnNames = columnNames.TrimEnd(',');
                                columnValues = columnValues.TrimEnd(',');

                                sql = sql + columnNames + ")values(";
                                sql = sql + columnValues + ")";

                                cmd.CommandText = sql;
                                cmd.ExecuteNonQuery();
                            }
                        }
                        isok = true;
                    }
                    catch (Exception ex)
                    {
                        // The message set here is replaced below, because isok stays false and the
                        // method then returns result 0.
                        jsonStr = ex.Message;
                    }
                    finally
                    {
                        // Closes the connection explicitly inside the using block before it is
                        // disposed.
                        if (conn.State == ConnectionState.Open) conn.Close();
                    }
                }
                if (isok)
                {
                    jsonStr = "[{ \"result\":\"1\"}]";
                }
                else
                {
                    jsonStr = "[{ \"result\":\"0\"}]";
                }
            }
            catch (Exception)
            {
                jsonStr = "[{ \"result\":\"0\"}]";
            }

            return jsonStr;
        }

        /// <summary>
        /// 执行InsertMesWork(9)分支多个json数据传给数据库(返回参数)jsonobj3
        /// 根据构造参数的样子修改成将JSON格式的数据原形传给数据库；将JSON格式的数据原形，构造参数推送往数据库 add on 2019-11-29
        /// 2019-12-20: 改写普通的字段名和@参数名的方式
        /// </summary>
        /// <param name="json">请求过来的JSON数据</param>
        /// <returns>
        /// strResult用于输出结果 retResult用于输出结果
        /// </returns>
        public static string ExecuteInsertMesWork_Bakup(string connType, JsonData json)
        {
            SqlParameter parm = null;

            string jsonStr = "";
            bool exeExecuteInsertMesWork = false;
            bool HasOutputParam = false;

            //用于输出结果 retResult
            long retResult = 0; 
            
            SqlParameter[] parms = null;
            string strResult;

            // A list rather than a fixed array, because elements named "output" are skipped and
            // would otherwise leave empty slots.
            List<SqlParameter> sqlParameterList = new List<SqlParameter>();

            try
            {
                //注释：这个json是客户端传过来，是一个大对象，用来判断存储过程起始语句与参数。

                string functionStr, param;
                // functionStr names the procedure and param holds the parameter array as JSON
                // text. The other parts of the request are discarded.
                GetString_JsonData(json, out _, out functionStr, out param, out _, out _, out _, out _, out _);

                // 根据链接类型的不同 -> 链接不同中间层数据库 几个统称为链接类型从1开始
                string connectionString = GetConnectionStringBakupByConnType(connType);

                // Parsed before the empty check below. Any exception from parsing or from later
                // steps ends in result 0.
                JsonData DataJson = JsonMapper.ToObject(param);

                //增加一个jsonstr是否为空的判断,如果为空则使用其他方式，不为空则使用参数
                if (param == "" || param == null) //说明无参数
                {
                    exeExecuteInsertMesWork = SQLCommon.ExecuteInsertMesWork(functionStr, ref parms, connectionString, out strResult); 
                }
                else
                {
                    // Each element looks like {"name":"@a","value":...,"type":...,"output":"1"}.
                    // name and value are always read, while type and output are optional.
                    for (int j = 0; j < DataJson.Count; j++)
                    {
                        //改写为下述的方式
                        string tempName = DataJson[j]["name"].ToString();
                        string value = null;
                        try
                        {
                            if (DataJson[j]["value"].IsArray == true)
                            {
                                // An array value is flattened to comma-separated text by removing
                                // brackets and double quotes, so ["A1","B2"] becomes A1,B2. That
                                // text then goes through DeUnicode.
                                value = DataJson[j]["value"].ToJson().ToString().Replace("[", "").Replace("]", "").Replace("\"", "");
                                value = DeUnicode(value);
                            }
                            else
                            {
                                value = DataJson[j]["value"].ToString();
                            }
                        }
                        catch (Exception)
                        {
                            // A value that cannot be read becomes null instead of aborting the
                            // whole request.
                            value = null;
                        }
                        string output = null;
                        string type = null;
                        // An element whose name is "output" is not sent as a parameter. It only
                        // marks the call as having output, which selects the overload that returns
                        // retResult.
                        if (tempName == "output")
                        {
                            HasOutputParam = true;
                            continue;
                        }
                        else
                        {
                            parm = new SqlParameter(tempName, value);
                            // output is read only when the key exists with a non-null value, and
                            // only the exact text "1" makes the parameter an output.
                            if (DataJson[j].ContainsKey("output"))
                            {
                                if (DataJson[j]["output"] != null)
                                {
                                    output = DataJson[j]["output"].ToString();
                                }
                            }

                            if (DataJson[j].ContainsKey("type"))
                            {
                                if (DataJson[j]["type"] != null)
                                {
                                    // With a type, the parameter is rebuilt from
                                    // GetInputValue(type, value) so its value follows that type.
                                    // Without a type, the value stays a string.
                                    type = DataJson[j]["type"].ToString();
                                    object inValue = GetInputValue(type, value);
                                    parm = new SqlParameter(tempName, inValue);
                                }
                            }

                            if (output == "1")//说明是输出参数
                            {
                                parm.Direction = ParameterDirection.Output;
                                HasOutputParam = true;
                            }
                            sqlParameterList.Add(parm);
                        }
                    }
                    // If every element was named "output", the list is empty and parms stays null
                    // for SQLCommon.
                    if (sqlParameterList.Count > 0) parms = sqlParameterList.ToArray();

                    if (HasOutputParam)
                    {
                        exeExecuteInsertMesWork = SQLCommon.ExecuteInsertMesWork(functionStr, ref parms, connectionString, out retResult, out strResult);
                    }
                    else
                    {
                        exeExecuteInsertMesWork = SQLCommon.ExecuteInsertMesWork(functionStr, ref parms, connectionString, out strResult);
                    }
                }

                // strResult and retResult are dropped, so the caller learns only success or
                // failure.
                if (exeExecuteInsertMesWork)
                {
                    jsonStr = "[{ \"result\":\"1\"}]";
                }
                else
                {
                    jsonStr = "[{ \"result\":\"0\"}]";
                }
            }
            catch (Exception)
            {
                jsonStr = "[{ \"result\":\"0\"}]";
            }
            return jsonStr;
        }

        /// <summary>
        /// 执行SelectMesWork(10)分支多个json数据传给数据库(返回参数)jsonobj3
        /// </summary>
        /// <param name="json">请求过来的JSON数据</param>
        /// <returns>输出执行结果</returns>
        public static string ExecuteSelectMesWork_Bakup(string connType, JsonData json)
        {
            SqlParameter[] parms = null;

            string jsonStr = "";
            bool exeExecuteSelectMesWork = false;
            bool HasOutputParam = false;

            DataTable dt = null;

            try
            {
                string functionStr, param;
                // 根据链接类型的不同 -> 链接不同中间层数据库 几个统称为链接类型从1开始
                string connectionString = GetConnectionStringBakupByConnType(connType);
                GetString_JsonData(json, out _, out functionStr, out param, out _, out _, out _, out _, out _);

                JsonData DataJson = JsonMapper.ToObject(param);

                //增加一个jsonstr是否为空的判断,如果为空则使用其他方式，不为空则使用参数
                if (param == "" || param == null) //说明无参数
                {
                    exeExecuteSelectMesWork = SQLCommon.ExecuteSelectMesWork(functionStr, ref parms, connectionString, out dt, out jsonStr);
                }
                else
                {
                    // One slot per element. Unlike the InsertMesWork branch, an element named
                    // "output" is sent here as an ordinary parameter.
                    parms = new SqlParameter[DataJson.Count];
                    for (int j = 0; j < DataJson.Count; j++)
                    {
                        //改写为下述的方式
                        string tempName = DataJson[j]["name"].ToString();
                        string value = null;
                        try
                        {
                            if (DataJson[j]["value"].IsArray == true)
                            {
                                // Same flattening as the insert branch: array brackets and quotes
                                // are stripped, then DeUnicode runs.
                                value = DataJson[j]["value"].ToJson().ToString().Replace("[", "").Replace("]", "").Replace("\"", "");
                                value = DeUnicode(value);
                            }
                            else
                            {
                                value = DataJson[j]["value"].ToString();
                            }
                        }
                        catch (Exception)
                        {
                            value = null;
                        }
                        string output = null;
                        string type = null;

                        parms[j] = new SqlParameter(tempName, value);
                        // Only the exact text "1" under a non-null output key makes the parameter
                        // an output.
                        if (DataJson[j].ContainsKey("output"))
                        {
                            if (DataJson[j]["output"] != null)
                            {
                                output = DataJson[j]["output"].ToString();
                            }
                        }

                        if (DataJson[j].ContainsKey("type"))
                        {
                            if (DataJson[j]["type"] != null)
                            {
                                type = DataJson[j]["type"].ToString();
                                object inValue = GetInputValue(type, value);
                                // A typed element is rebuilt with the GetInputValue result,
                                // replacing the string-valued parameter made just above.
                                parms[j] = new SqlParameter(tempName, inValue);
                            }
                        }

                        if (output == "1")//说明是输出参数
                        {
                            parms[j].Direction = ParameterDirection.Output;
                            HasOutputParam = true;
                        }
                    }

                    // dt and jsonStr from SQLCommon stay local, and jsonStr is overwritten below,
                    // so this overload hands back no rows.
                    exeExecuteSelectMesWork = SQLCommon.ExecuteSelectMesWork(functionStr, ref parms, connectionString, out dt, out jsonStr);
                }

                if (exeExecuteSelectMesWork)
                {
                    jsonStr = "[{ \"result\":\"1\"}]";
                }
                else
                {
                    jsonStr = "[{ \"result\":\"0\"}]";
                }
            }
            catch (Exception)
            {
                jsonStr = "[{ \"result\":\"0\"}]";
            }
            return jsonStr;
        }

        /// <summary>
        /// 执行SelectMesWork(10)分支多个json数据传给数据库(返回参数),返回DataTable jsonobj3
        /// </summary>
        /// <param name="json">请求过来的JSON数据</param>
        /// <returns>输出执行结果</returns>
        public static string ExecuteSelectMesWork_Bakup(string connType, JsonData json, out DataTable dt)
        {

            SqlParameter[] parms = null;

            string jsonStr = "";
            bool exeExecuteSelectMesWork = false;
            bool HasOutputParam = false;

            // Set before the try, so the caller gets an empty table if anything fails before
            // SQLCommon assigns it.
            dt = new DataTable();
            try
            {
                string functionStr, param;
                // 根据链接类型的不同 -> 链接不同中间层数据库 几个统称为链接类型从1开始
                string connectionString = GetConnectionStringBakupByConnType(connType);
                GetString_JsonData(json, out _, out functionStr, out param, out _, out _, out _, out _, out _);

                JsonData DataJson = JsonMapper.ToObject(param);

                //增加一个jsonstr是否为空的判断,如果为空则使用其他方式，不为空则使用参数
                if (param == "" || param == null) //说明无参数
                {
                    exeExecuteSelectMesWork = SQLCommon.ExecuteSelectMesWork(functionStr, ref parms, connectionString, out dt, out jsonStr);
                }
                else
                {
                    // Parameters are built as in the overload above, with one slot per element.
                    parms = new SqlParameter[DataJson.Count];
                    for (int j = 0; j < DataJson.Count; j++)
                    {
                        //改写为下述的方式
                        string tempName = DataJson[j]["name"].ToString();
                        string value = null;
                        try
                        {
                            if (DataJson[j]["value"].IsArray == true)
                            {
                                value = DataJson[j]["value"].ToJson().ToString().Replace("[", "").Replace("]", "").Replace("\"", "");
                                value = DeUnicode(value);
                            }
                            else
                            {
                                value = DataJson[j]["value"].ToString();
                            }
                        }
                        catch (Exception)
                        {
                            value = null;
                        }
                        string output = null;
                        string type = null;

                        parms[j] = new SqlParameter(tempName, value);
                        if (DataJson[j].ContainsKey("output"))
                        {
                            if (DataJson[j]["output"] != null)
                            {
                                output = DataJson[j]["output"].ToString();
                            }
                        }

                        if (DataJson[j].ContainsKey("type"))
                        {
                            if (DataJson[j]["type"] != null)
                            {
                                type = DataJson[j]["type"].ToString();
                                object inValue = GetInputValue(type, value);
                                // The typed value is assigned to the existing parameter's Value
                                // instead of building a new SqlParameter. The output direction set
                                // below then applies to this same object.
                                parms[j].Value = inValue;
                            }
                        }

                        if (output == "1")//说明是输出参数
                        {
                            parms[j].Direction = ParameterDirection.Output;
                            HasOutputParam = true;
                        }
                    }

                    // SQLCommon's out dt replaces the empty table and is what the caller receives.
                    // The JSON text carries only the flag.
                    exeExecuteSelectMesWork = SQLCommon.ExecuteSelectMesWork(functionStr, ref parms, connectionString, out dt, out jsonStr);
                }

                if (exeExecuteSelectMesWork)
                {
                    jsonStr = "[{ \"result\":\"1\"}]";
                }
                else
                {
                    jsonStr = "[{ \"result\":\"0\"}]";
                }
            }
            catch (Exception)
            {
                jsonStr = "[{ \"result\":\"0\"}]";
            }
            return jsonStr;
        }

        /// <summary>
        /// 执行存储函数(11)分支完成JSON传值输出单一结果 jsonobj4
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static string ExePROCEDURE_Type11_Bakup(string connType, JsonData json)
        {
            SqlParameter[] parms = null;

            string jsonStr = "";
            bool exeExecuteStoredProcedure = false;
            bool HasOutputParam = false;

            DataSet ds = null;
            try
            {
                // 根据链接类型的不同 -> 链接不同中间层数据库 几个统称为链接类型从1开始
                string connectionString = GetConnectionStringBakupByConnType(connType);

                string functionStr, param;
                GetString_JsonData(json, out _, out functionStr, out param, out _, out _, out _, out _, out _);

                // Parsed even when param is empty, and a parse failure ends in result 0.
                JsonData DataJson = JsonMapper.ToObject(param);

                //增加一个jsonstr是否为空的判断,如果为空则使用其他方式，不为空则使用参数
                if (param == "" || param == null) //说明无参数
                {
                    exeExecuteStoredProcedure = SQLCommon.ExecuteStoredProcedure(functionStr, connectionString, ref parms, out ds, out jsonStr);
                }
                else
                {
                    // One parameter per element, first built from the name and the string value.
                    parms = new SqlParameter[DataJson.Count];
                    for (int j = 0; j < DataJson.Count; j++)
                    {
                        //改写为下述的方式
                        string tempName = DataJson[j]["name"].ToString();
                        string value = null;
                        try
                        {
                            if (DataJson[j]["value"].IsArray == true)
                            {
                                value = DataJson[j]["value"].ToJson().ToString().Replace("[", "").Replace("]", "").Replace("\"", "");
                                value = DeUnicode(value);
                            }
                            else
                            {
                                value = DataJson[j]["value"].ToString();
                            }
                        }
                        catch (Exception)
                        {
                            value = null;
                        }
                        string output = null;
                        string type = null;

                        parms[j] = new SqlParameter(tempName, value);
                        // Unlike the MesWork branches, output and type are read here without a
                        // null check on the value.
                        if (DataJson[j].ContainsKey("output"))
                        {
                            output = DataJson[j]["output"].ToString();
                        }

                        if (DataJson[j].ContainsKey("type"))
                        {
                            type = DataJson[j]["type"].ToString();
                        }

                        // Only output parameters are rebuilt. GetInputValue receives the type and
                        // the output flag text "1", not the element's value. Other parameters keep
                        // their string value, and their type is not applied.
                        if (output == "1")//说明是输出参数
                        {
                            object inValue = GetInputValue(type, output);
                            parms[j] = new SqlParameter(tempName, inValue);

                            parms[j].Direction = ParameterDirection.Output;
                            HasOutputParam = true;
                        }
                    }

                    // ds and any output values stay local, and only the flag is returned.
                    exeExecuteStoredProcedure = SQLCommon.ExecuteStoredProcedure(functionStr, connectionString, ref parms, out ds, out jsonStr);
                }

                if (exeExecuteStoredProcedure)
                {
                    jsonStr = "[{ \"result\":\"1\"}]";
                }
                else
                {
                    jsonStr = "[{ \"result\":\"0\"}]";
                }
            }
            catch (Exception)
            {
                jsonStr = "[{ \"result\":\"0\"}]";
            }


            return jsonStr;
        }

        /// <summary>
        /// 执行存储函数(13)分支完成method+params替代mes+jsonobj4
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static string ExePROCEDURE_Type13_Bakup(string connType, JsonData json)
        {
            SqlParameter[] parms = null;

            string jsonStr = "";
            bool exeExecuteStoredProcedure = false;
            bool HasOutputParam = false;

            DataSet ds = null;

            try
            {
                // 根据链接类型的不同 -> 链接不同中间层数据库 几个统称为链接类型从1开始
                string connectionString = GetConnectionStringBakupByConnType(connType);

                string functionStr, param;
                GetString_JsonData(json, out _, out functionStr, out param, out _, out _, out _, out _, out _);

                // The param string is wrapped in JsonData, and its text form is parsed again
                // below. A null wrapper or empty text takes the call without parameters.
                JsonData dataJson = (JsonData)param;

                if (dataJson == null)
                {
                    exeExecuteStoredProcedure = SQLCommon.ExecuteStoredProcedure(functionStr, connectionString, ref parms, out ds, out jsonStr);
                }
                else
                {
                    //增加一个jsonstr是否为空的判断,如果为空则使用其他方式，不为空则使用参数
                    if (dataJson.ToString() == "" || dataJson.ToString() == null) //说明无参数
                    {
                        exeExecuteStoredProcedure = SQLCommon.ExecuteStoredProcedure(functionStr, connectionString, ref parms, out ds, out jsonStr);
                    }
                    else
                    {
                        // The text form is parsed into the parameter array, and each element is
                        // handled as in the Type11 branch.
                        JsonData DataJson = JsonMapper.ToObject(dataJson.ToString());

                        parms = new SqlParameter[DataJson.Count];
                        for (int j = 0; j < DataJson.Count; j++)
                        {
                            //改写为下述的方式
                            string tempName = DataJson[j]["name"].ToString();
                            string value = null;
                            try
                            {
                                if (DataJson[j]["value"].IsArray == true)
                                {
                                    value = DataJson[j]["value"].ToJson().ToString().Replace("[", "").Replace("]", "").Replace("\"", "");
                                    value = DeUnicode(value);
                                }
                                else
                                {
                                    value = DataJson[j]["value"].ToString();
                                }
                            }
                            catch (Exception)
                            {
                                value = null;
                            }
                            string output = null;
                            string type = null;

                            parms[j] = new SqlParameter(tempName, value);

                            if (DataJson[j].ContainsKey("output"))
                            {
                                output = DataJson[j]["output"].ToString();
                            }

                            if (DataJson[j].ContainsKey("type"))
                            {
                                type = DataJson[j]["type"].ToString();
                            }

                            // As in Type11, GetInputValue is given the output flag text, and only
                            // output parameters take the type.
                            if (output == "1")//说明是输出参数
                            {
                                object inValue = GetInputValue(type, output);
                                parms[j] = new SqlParameter(tempName, inValue);
                                parms[j].Direction = ParameterDirection.Output;
                                HasOutputParam = true;
                            }
                        }

                        exeExecuteStoredProcedure = SQLCommon.ExecuteStoredProcedure(functionStr, connectionString, ref parms, out ds, out jsonStr);
                    }

                }

                // The result depends only on the bool, because ds is not read in this branch.
                if (exeExecuteStoredProcedure)
                {
                    jsonStr = "[{ \"result\":\"1\"}]";
                }
                else
                {
                    jsonStr = "[{ \"result\":\"0\"}]";
                }
            }
            catch (Exception)
            {
                jsonStr = "[{ \"result\":\"0\"}]";
            }
            return jsonStr;
        }

        /// <summary>
        /// 执行存储过程15(对象储存)分支完成json传值完成文件流的入库
        /// </summary>
        /// <param name="json"></param>
        /// <param name="filename">文件名称</param>
        /// <param name="suffix">文件后缀</param>
        /// <param name="bytes">文件</param>
        /// <returns></returns>
        public static string ExePROCEDURE_Type15_Bakup(string connType, JsonData json, string filename, string suffix, byte[] bytes)
        {
            SqlParameter[] parms = null;

            string jsonStr = "";
            bool exeExecuteStoredProcedure = false;
            bool HasOutputParam = false;

            DataSet ds = null;

            try
            {
                string functionStr, param;
                // 根据链接类型的不同 -> 链接不同中间层数据库 几个统称为链接类型从1开始
                string connectionString = GetConnectionStringBakupByConnType(connType);
                GetString_JsonData(json, out _, out functionStr, out param, out _, out _, out _, out _, out _);

                // Same empty checks as Type13. When they run the procedure without parameters,
                // filename, suffix and bytes are never sent.
                JsonData dataJson = (JsonData)param;

                if (dataJson == null)
                {
                    exeExecuteStoredProcedure = SQLCommon.ExecuteStoredProcedure(functionStr, connectionString, ref parms, out ds, out jsonStr);
                }
                else
                {
                    //增加一个jsonstr是否为空的判断,如果为空则使用其他方式，不为空则使用参数
                    if (dataJson.ToString() == "" || dataJson.ToString() == null) //说明无参数
                    {
                        exeExecuteStoredProcedure = SQLCommon.ExecuteStoredProcedure(functionStr, connectionString, ref parms, out ds, out jsonStr);
                    }
                    else
                    {
                        JsonData DataJson = JsonMapper.ToObject(dataJson.ToString());

                        // Sized to the element count. The request must list the file name, suffix
                        // and content parameters last, because after the loop those three slots
                        // are overwritten with filename, suffix and bytes. With five elements
                        // those are indexes 2, 3 and 4. Fewer than three elements makes an index
                        // negative, and the call ends in result 0.
                        parms = new SqlParameter[DataJson.Count];
                        for (int j = 0; j < DataJson.Count; j++)
                        {
                            //改写为下述的方式
                            string tempName = DataJson[j]["name"].ToString();
                            string value = null;
                            try
                            {
                                if (DataJson[j]["value"].IsArray == true)
                                {
                                    value = DataJson[j]["value"].ToJson().ToString().Replace("[", "").Replace("]", "").Replace("\"", "");
                                    value = DeUnicode(value);
                                }
                                else
                                {
                                    value = DataJson[j]["value"].ToString();
                                }
                            }
                            catch (Exception)
                            {
                                value = null;
                            }
                            string output = null;
                            string type = null;

                            parms[j] = new SqlParameter(tempName, value);

                            if (DataJson[j].ContainsKey("output"))
                            {
                                output = DataJson[j]["output"].ToString();
                            }

                            if (DataJson[j].ContainsKey("type"))
                            {
                                type = DataJson[j]["type"].ToString();
                            }

                            if (output == "1")//说明是输出参数
                            {
                                object inValue = GetInputValue(type, output);
                                parms[j] = new SqlParameter(tempName, inValue);
                                parms[j].Direction = ParameterDirection.Output;
                                HasOutputParam = true;
                            }


                        }
                        //特殊处理对象文件
                        parms[parms.Length - 3].Value = filename;
                        parms[parms.Length - 2].Value = suffix;
                        parms[parms.Length - 1].Value = bytes;

                        exeExecuteStoredProcedure = SQLCommon.ExecuteStoredProcedure(functionStr, connectionString, ref parms, out ds, out jsonStr);
                    }

                }

                if (exeExecuteStoredProcedure)
                {
                    jsonStr = "[{ \"result\":\"1\"}]";
                }
                else
                {
                    jsonStr = "[{ \"result\":\"0\"}]";
                }
            }
            catch (Exception)
            {
                jsonStr = "[{ \"result\":\"0\"}]";
            }

            return jsonStr;
        }

        /// <summary>
        /// 执行存储过程16(对象储存)分支完成json传值完成从库中提取对象文件（通过对象ID及公司ID）
        /// </summary>
        /// <param name="json"></param>
        /// <param name="bytes">文件</param>
        /// <param name="fileName">文件名称</param>
        /// <param name="suffix">文件后缀</param>
        /// <returns></returns>
        public static string ExePROCEDURE_Type16_Bakup(string connType, JsonData json, out byte[] bytes, out string fileName, out string suffix)
        {
            // The outputs get defaults first, so the caller sees null bytes and empty names
            // whenever no file row is read.
            bytes = null;
            fileName = "";
            suffix = "";

            SqlParameter[] parms = null;

            string jsonStr = "";
            bool exeExecuteStoredProcedure = false;
            bool HasOutputParam = false;

            DataSet ds = null;

            try
            {
                string functionStr, param;
                // 根据链接类型的不同 -> 链接不同中间层数据库 几个统称为链接类型从1开始
                string connectionString = GetConnectionStringBakupByConnType(connType);
                GetString_JsonData(json, out _, out functionStr, out param, out _, out _, out _, out _, out _);

                JsonData dataJson = (JsonData)param;

                if (dataJson == null)
                {
                    exeExecuteStoredProcedure = SQLCommon.ExecuteStoredProcedure(functionStr, connectionString, ref parms, out ds, out jsonStr);
                }
                else
                {
                    //增加一个jsonstr是否为空的判断,如果为空则使用其他方式，不为空则使用参数
                    if (dataJson.ToString() == "" || dataJson.ToString() == null) //说明无参数
                    {
                        exeExecuteStoredProcedure = SQLCommon.ExecuteStoredProcedure(functionStr, connectionString, ref parms, out ds, out jsonStr);
                    }
                    else
                    {
                        JsonData DataJson = JsonMapper.ToObject(dataJson.ToString());

                        parms = new SqlParameter[DataJson.Count];
                        for (int j = 0; j < DataJson.Count; j++)
                        {
                            //改写为下述的方式
                            string tempName = DataJson[j]["name"].ToString();
                            string value = null;
                            try
                            {
                                if (DataJson[j]["value"].IsArray == true)
                                {
                                    value = DataJson[j]["value"].ToJson().ToString().Replace("[", "").Replace("]", "").Replace("\"", "");
                                    value = DeUnicode(value);
                                }
                                else
                                {
                                    value = DataJson[j]["value"].ToString();
                                }
                            }
                            catch (Exception)
                            {
                                value = null;
                            }
                            string output = null;
                            string type = null;

                            parms[j] = new SqlParameter(tempName, value);

                            if (DataJson[j].ContainsKey("output"))
                            {
                                output = DataJson[j]["output"].ToString();
                            }

                            if (DataJson[j].ContainsKey("type"))
                            {
                                type = DataJson[j]["type"].ToString();
                            }

                            if (output == "1")//说明是输出参数
                            {
                                object inValue = GetInputValue(type, output);
                                parms[j] = new SqlParameter(tempName, inValue);
                                parms[j].Direction = ParameterDirection.Output;
                                HasOutputParam = true;
                            }


                        }

                        exeExecuteStoredProcedure = SQLCommon.ExecuteStoredProcedure(functionStr, connectionString, ref parms, out ds, out jsonStr);
                    }

                }

                if (exeExecuteStoredProcedure)
                {
                    // File data is read only after a successful call and only when a table came
                    // back. GetFileData then expects a first row holding name, suffix and content.
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        GetFileData(ds, out bytes, out fileName, out suffix);
                    }
                    jsonStr = "[{ \"result\":\"1\"}]";
                }
                else
                {
                    jsonStr = "[{ \"result\":\"0\"}]";
                }
            }
            catch (Exception)
            {
                // An error inside GetFileData, such as a table with no rows, also lands here and
                // gives result 0.
                jsonStr = "[{ \"result\":\"0\"}]";
            }
            return jsonStr;
        }

        /// <summary>
        /// 存储过程返回的文件：第一行的文件名、后缀和文件内容
        /// </summary>
        private static void GetFileData(DataSet ds, out byte[] bytes, out string fileName, out string suffix)
        {
            // Columns are read by position from the first row only: 0 is the file name, 1 the
            // suffix and 2 the content.
            fileName = ds.Tables[0].Rows[0].ItemArray[0].ToString();
            suffix = ds.Tables[0].Rows[0].ItemArray[1].ToString();
            // The direct cast requires column 2 to hold binary data, so DBNull or any other type
            // throws InvalidCastException.
            bytes = (byte[])ds.Tables[0].Rows[0].ItemArray[2];
            // Contains is a substring test. A name report.pdf with suffix pdf becomes report,
            // while a name not containing the suffix text is left whole.
            if (fileName.Contains(suffix))
            {
                fileName = System.IO.Path.GetFileNameWithoutExtension(fileName);
            }
        }
        /// <summary>
        /// 执行存储过程1003（执行分页查询大数据量表）(仅适用于大数据量表，中小数据量表误用此分支会发生重大不可预知问题)
        /// </summary>
        /// <param name="tbname">表名</param>
        /// <param name="fieldkey">主键</param>
        /// <param name="where">where字句</param>
        /// <param name="fieldshow">显示的字段，可用逗号隔开</param> 
        /// <param name="fieldorder">排序的字段，可用逗号隔开</param>
        /// <param name="pagecurrent">当前页码</param>
        /// <param name="pagesize">每页数量</param>
        /// <param name="dt">out,DataTable语句或空</param>
        /// <param name="pagecount">out,总页数</param>
        /// <param name="itemcount">out,总数量</param>
        /// <returns></returns>
        public static bool ExePROCEDURE_Type1003_Bakup(string connType, string tbname, string fieldkey, string where, string fieldshow, string fieldorder, int pagecurrent, int pagesize, out DataTable dt, out int pagecount, out int itemcount)
        {
            dt = new DataTable();
            itemcount = 0;
            DataSet ds;
            string errinfo;
            bool isok;
            // Nothing here catches exceptions, so errors from the lookup or the paging query reach
            // the caller. The JSON overload below catches them.
            string connectionString = GetConnectionStringBakupByConnType(connType);
            // errinfo is dropped. On failure the caller gets only false, together with whatever
            // counts DataAccess set.
            isok = DataAccess.ExecPageQuery(tbname, connectionString, fieldkey, where, fieldshow, fieldorder, pagecurrent, pagesize, out pagecount, out itemcount, out ds, out errinfo);
            // Only the first result table is used, and only when the query succeeded. Otherwise dt
            // stays the empty table set above.
            if (isok) dt = ds.Tables[0];
            return isok;
        }

        /// <summary>
        /// 执行存储过程1003（执行分页查询大数据量表）(仅适用于大数据量表，中小数据量表误用此分支会发生重大不可预知问题)
        /// </summary>
        /// <param name="json"></param>
        public static string ExePROCEDURE_Type1003_Bakup(string connType, JsonData json, out DataTable dt, out int pagecount, out int itemcount)
        {
            string tbname = "";
            string param = "";
            string fieldkey = "";
            string where = "";
            string fieldshow = "";
            string fieldorder = "";
            // Defaults used when the request omits these keys: page 1 with 15 rows per page.
            int pagecurrent = 1;
            int pagesize = 15;
            pagecount = 0;
            dt = new DataTable();
            itemcount = 0;

            SqlParameter[] parms = null;
            string jsonStr = "";
            bool isok = false;
            bool HasOutputParam = false;
            dt = new DataTable();

            try
            {
                // Only param is used, and the function name and other parts of the request are
                // discarded.
                GetString_JsonData(json, out _, out _, out param, out _, out _, out _, out _, out _);

                JsonData DataJson = JsonMapper.ToObject(param);

                // All settings come from the first element of the array and later elements are
                // ignored. An empty array keeps every default, including an empty table name.
                if (DataJson.Count > 0)
                {
                    if (DataJson[0]["tbname"] != null)
                    {
                        tbname = DataJson[0]["tbname"].ToString();
                    }
                    if (DataJson[0]["fieldkey"] != null)
                    {
                        fieldkey = DataJson[0]["fieldkey"].ToString();
                    }
                    if (DataJson[0]["where"] != null)
                    {
                        where = DataJson[0]["where"].ToString();
                    }
                    if (DataJson[0]["fieldshow"] != null)
                    {
                        fieldshow = DataJson[0]["fieldshow"].ToString();
                    }
                    if (DataJson[0]["fieldorder"] != null)
                    {
                        fieldorder = DataJson[0]["fieldorder"].ToString();
                    }
                    if (DataJson[0]["pagecurrent"] != null)
                    {
                        // Convert.ToInt32 throws on non-numeric text such as "two", and the catch
                        // below turns that into result 0.
                        pagecurrent = Convert.ToInt32(DataJson[0]["pagecurrent"].ToString());
                    }
                    if (DataJson[0]["pagesize"] != null)
                    {
                        pagesize = Convert.ToInt32(DataJson[0]["pagesize"].ToString());
                    }
                }

                // Calls the bool overload above, which fills dt, pagecount and itemcount directly
                // through the out parameters this method passes on.
                isok = ExePROCEDURE_Type1003_Bakup(connType, tbname, fieldkey, where, fieldshow, fieldorder, pagecurrent, pagesize, out dt, out pagecount, out itemcount);

                if (isok)
                {
                    jsonStr = "[{ \"result\":\"1\"}]";
                }
                else
                {
                    jsonStr = "[{ \"result\":\"0\"}]";
                }

            }
            catch (Exception)
            {
                // An exception here leaves dt, pagecount and itemcount at whatever values they
                // held when it was thrown, and returns result 0.
                jsonStr = "[{ \"result\":\"0\"}]";
            }
            return jsonStr;
        }
    }
}

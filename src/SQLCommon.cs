/*
 * Wraps ADO.NET calls to OLE DB and SQL Server in static methods that each open their own
 * connection, run text SQL or a stored procedure, and report success as a bool, passing rows,
 * scalars, identity values and error text back through out and ref parameters. Exceptions raised
 * while a command runs are caught and logged with the SQL and a password-masked connection string.
 * Most SQL Server methods share the static SqlServerConnectionStatus flag: they refuse work while
 * it is false and call TestConnection after a failure, which resets it. Procedure parameters can
 * be parsed from a jsonobj by GetCmdParam, executed, then read back through GetOutputValue.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Collections.Specialized;
using SystemFramework;
using System.Text.RegularExpressions;
using System.Collections;
using BasicData;

namespace DataLinkMesWork
{
    ///<summary>
    ///SQLCommon功能：SQL语句操作类
    ///</summary>
    public class SQLCommon
    {
        //日志中隐藏连接字符串里的密码
        private static string HidePassword(string connectionString)
        {
            // The string is parsed as generic key=value pairs, so the password can be replaced
            // without knowing which provider the string is for. DbConnectionStringBuilder compares
            // keys case-insensitively, so spellings such as "Password" or "PWD" are matched as
            // well.
            try
            {
                DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
                builder.ConnectionString = connectionString;
                // Both spellings are checked because either one can carry the secret. For example,
                // "Data Source=x;User ID=u;Password=p" comes back with the password value replaced
                // by ******, and every other pair is kept.
                foreach (string key in new string[] { "password", "pwd" })
                {
                    if (builder.ContainsKey(key)) builder[key] = "******";
                }
                return builder.ConnectionString;
            }
            catch
            {
                // The builder throws on text it cannot parse. Returning an empty string in that
                // case keeps the unparsed original, password included, out of every log entry
                // built from this result.
                return "";
            }
        }

        //保存数据
        public static bool ExecuteDataTable_OleDb_Insert(string sql, string connectionString, DataTable dt, ref OleDbParameter[] oleDbParameter, out string errorMessage)
        {
            //保存数据
            bool results = false;
            // Assigned first so the out value is defined on every exit, including the early return
            // for a null table.
            errorMessage = "";
            // The outer try catches failures that happen outside the inner one, such as the
            // OleDbConnection constructor rejecting a malformed connection string, so the caller
            // still gets false plus the error text instead of an exception.
            try
            {
                using (OleDbConnection cn = new OleDbConnection(connectionString))
                {
                    try
                    {
                        //打开连接
                        cn.Open();

                        using (OleDbDataAdapter adapter = new OleDbDataAdapter())
                        {
                            // Only InsertCommand is set, so the Update call below can send nothing
                            // but inserts. That is why every row is forced into the Added state
                            // further down.
                            adapter.InsertCommand = new OleDbCommand(sql, cn);

                            // The caller's parameter objects are attached as they are, not copied.
                            // Each one's SourceColumn, set by the caller, decides which column of
                            // every row supplies its value when the adapter runs the insert.
                            for (int i = 0; i < oleDbParameter.Length; i++)
                            {
                                oleDbParameter[i].IsNullable = true;
                                adapter.InsertCommand.Parameters.Add(oleDbParameter[i]);
                            }


                            // Checked only after the connection is open and the parameters are
                            // attached. A null table returns false with errorMessage still empty,
                            // and the finally block still closes the connection.
                            if (dt == null) return false;
                            // SetAdded is only allowed on rows in the Unchanged state, so pending
                            // changes are accepted first. Rows that were marked Deleted are
                            // removed from the table by this call and are therefore not inserted.
                            dt.AcceptChanges();

                            // Marking every row Added makes the adapter run the insert once per
                            // row. For example, a 3-row table produces 3 executions of sql, each
                            // with that row's column values bound to the parameters.
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                dt.Rows[i].SetAdded();
                            }

                            // The adapter walks the Added rows on the already open connection. No
                            // transaction is used here, so when a row fails and throws, the rows
                            // sent before it are not rolled back by this method.
                            adapter.Update(dt);
                        }
                        // Leaves every row Unchanged after a successful save, so a later call
                        // starts from a clean row state.
                        dt.AcceptChanges();
                        results = true;
                    }
                    catch (Exception e)
                    {
                        // The full exception text, stack trace included, goes back to the caller;
                        // the log entry below adds the SQL and the masked connection string.
                        errorMessage = e.ToString();

                        ApplicationLog.WriteLog(e, "\r\nExecuteDataTable_OleDb\r\nSQL语句：\r\n" +
                            sql +
                            "\r\n连接字符串：\r\n" +
                            HidePassword(connectionString));
                    }
                    finally
                    {
                        // Closes only a connection that is still open; the using block disposes it
                        // afterwards either way.
                        if (cn.State == ConnectionState.Open) cn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                // Reached when the failure came from outside the inner try. results is still
                // false, so the caller gets false together with the error text.
                errorMessage = e.ToString();
                ApplicationLog.WriteLog(e, "\r\n连接字符串：\r\n" + HidePassword(connectionString));
            }
            return results;
        }

        //更新数据
        public static bool ExecuteDataTable_OleDb_Update(string sql, string connectionString, DataTable dt, ref OleDbParameter[] oleDbParameter, out string errorMessage)
        {
            //保存数据
            bool results = false;
            // Assigned first so the out value is defined on every exit, including the null-table
            // return below.
            errorMessage = "";
            using (OleDbConnection cn = new OleDbConnection(connectionString))
            {
                try
                {
                    //打开连接
                    cn.Open();

                    using (OleDbDataAdapter adapter = new OleDbDataAdapter())
                    {
                        // Only UpdateCommand is set, so every row goes through sql as an update.
                        // The caller's statement has to name the target row itself, usually
                        // through a parameter bound to a key column of the table.
                        adapter.UpdateCommand = new OleDbCommand(sql, cn);


                        // The caller's parameter objects are attached as given; their SourceColumn
                        // and SourceVersion decide which row value each one receives on each
                        // execution.
                        for (int i = 0; i < oleDbParameter.Length; i++)
                        {
                            adapter.UpdateCommand.Parameters.Add(oleDbParameter[i]);
                        }

                        // A null table returns false with an empty errorMessage; the finally block
                        // still closes the connection.
                        if (dt == null) return false;
                        // SetModified needs Unchanged rows, so pending edits are accepted first.
                        // After this call the current values are also the original values, so
                        // parameters bound to the Original version see the same data as those
                        // bound to Current.
                        dt.AcceptChanges();

                        // Every row is sent whether or not it was edited. For example, a table of
                        // 5 rows produces 5 executions of the update statement.
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            dt.Rows[i].SetModified();
                        }

                        // Each Modified row runs UpdateCommand once; a failing row throws into the
                        // catch below and stops the remaining rows.
                        adapter.Update(dt);
                    }
                    dt.AcceptChanges();
                    results = true;
                }
                catch (Exception e)
                {
                    errorMessage = e.ToString();
                    ApplicationLog.WriteLog(e, "\r\nExecuteDataTable_OleDb\r\nSQL语句：\r\n" +
                        sql +
                        "\r\n连接字符串：\r\n" +
                        HidePassword(connectionString));
                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }
            }
            return results;

        }

        /// <summary>
        /// Runs one statement with no parameters and returns true once ExecuteNonQuery completes.
        /// The affected-row count is not checked, so a statement that matches no rows still counts
        /// as a success.
        /// </summary>
        public static bool ExecuteNonQuery_OleDb(string sql, string connectionString, out string errorMessage)
        {
            bool results = false;
            errorMessage = "";

            using (OleDbConnection cn = new OleDbConnection(connectionString))
            {

                try
                {
                    // The command is built before Open, and both sit inside the try, so a
                    // connection failure is reported and logged exactly like a failing statement.
                    using (OleDbCommand cmd = new OleDbCommand(sql, cn))
                    {
                        //打开连接
                        cn.Open();

                        cmd.ExecuteNonQuery();
                    }

                    results = true;
                }
                catch (Exception e)
                {
                    errorMessage = e.ToString();

                    ApplicationLog.WriteLog(e, "\r\nExecuteNonQuery_OleDb\r\nSQL语句：\r\n" +
                        sql +
                        "\r\n连接字符串：\r\n" +
                        HidePassword(connectionString));
                }
                finally
                {
                    if (cn != null)
                    {
                        if (cn.State == ConnectionState.Open) cn.Close();
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Runs every statement of the collection in order on one open connection, without a
        /// transaction. The first failing statement stops the loop, and the statements before it
        /// are not undone by this method.
        /// </summary>
        public static bool ExecuteNonQuery_OleDb(StringCollection sql, string connectionString, out string errorMessage)
        {
            bool results = false;
            errorMessage = "";

            using (OleDbConnection cn = new OleDbConnection(connectionString))
            {

                try
                {
                    cn.Open();
                    // An empty collection runs nothing and still returns true.
                    for (int i = 0; i < sql.Count; i++)
                    {
                        // A fresh command per statement, disposed after each run, so no parameters
                        // or settings carry over from one statement to the next.
                        using (OleDbCommand cmd = new OleDbCommand(sql[i].ToString(), cn))
                        {
                            cmd.ExecuteNonQuery();
                        }
                    }

                    results = true;
                }
                catch (Exception e)
                {
                    errorMessage = e.ToString();
                    // The whole batch is logged, not just the failing statement, because the loop
                    // does not record which one threw.
                    ApplicationLog.WriteLog(e, "\r\nExecuteNonQuery_OleDb\r\nSQL语句：\r\n" +
                        string.Join("\r\n", new ArrayList(sql).ToArray()) +
                        "\r\n连接字符串：\r\n" +
                        HidePassword(connectionString));
                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }
            }
            return results;
        }

        /// <summary>
        /// Fills a new DataSet from the query; the adapter adds one table per result set, named
        /// Table, Table1 and so on. On failure the out DataSet is the empty one created below,
        /// never null.
        /// </summary>
        public static bool ExecuteDataset_OleDb(string sql, string connectionString, out DataSet ds, out string errorMessage)
        {
            bool results = false;
            errorMessage = "";
            ds = new DataSet();

            using (OleDbConnection cn = new OleDbConnection(connectionString))
            {

                try
                {
                    using (OleDbDataAdapter adapter = new OleDbDataAdapter())
                    {
                        // The command is tied to cn, which is opened next, so Fill runs on the
                        // open connection and the finally block closes it afterwards.
                        adapter.SelectCommand = new OleDbCommand(sql, cn);

                        cn.Open();

                        adapter.Fill(ds);
                    }

                    results = true;
                }
                catch (Exception e)
                {
                    errorMessage = e.ToString();
                    ApplicationLog.WriteLog(e, "\r\nExecuteDataset_OleDb(返回DataSet)\r\nSQL语句：\r\n" +
                        sql + "\r\n连接字符串：\r\n" +
                        HidePassword(connectionString));
                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }
            }
            return results;
        }

        /// <summary>
        /// Same flow as the DataSet reader, but the rows land in a single DataTable whose name is
        /// fixed below.
        /// </summary>
        public static bool ExecuteDataTable_OleDb(string sql, string connectionString, out DataTable dt, out string errorMessage)
        {
            bool results = false;
            errorMessage = "";
            // Created before the try so the caller always receives a table; it stays empty when
            // the query fails.
            dt = new DataTable("TableName");

            using (OleDbConnection cn = new OleDbConnection(connectionString))
            {
                try
                {
                    cn.Open();
                    using (OleDbDataAdapter adapter = new OleDbDataAdapter())
                    {
                        adapter.SelectCommand = new OleDbCommand(sql, cn);
                        // Fill adds the result's columns to the empty table and then loads the
                        // rows.
                        adapter.Fill(dt);
                    }

                    results = true;
                }
                catch (Exception e)
                {
                    errorMessage = e.ToString();
                    ApplicationLog.WriteLog(e, "\r\nExecuteDataTable_OleDb\r\nSQL语句：\r\n" +
                        sql + "\r\n连接字符串：\r\n" +
                        HidePassword(connectionString));
                }
                finally
                {
                    if (cn != null)
                    {
                        if (cn.State == ConnectionState.Open) cn.Close();
                    }
                }
            }
            return results;

        }

        /// <summary>
        /// 从数据库中检索符合条件的数据转换成DataSet数据集合
        /// </summary>
        /// <param name="sql">查询数据库的SQL语句</param>
        /// <param name="connectionString">连接数据库的字符串</param>
        /// <param name="ds">用来接收返回的数据的DataSet集合</param>
        /// <param name="errorMessage">返回操作的状态信息</param>
        public static bool ExecuteDataTable_OleDb(string sql, string connectionString, out DataSet ds, out string errorMessage)
        {
            // Despite its name, this overload fills a DataSet. It behaves like
            // ExecuteDataset_OleDb and differs only in the label written to the log.
            bool results = false;
            errorMessage = "";

            // Created up front so the caller receives an empty DataSet rather than null when the
            // query fails.
            ds = new DataSet();

            using (OleDbConnection cn = new OleDbConnection(connectionString))
            {
                try
                {
                    //打开连接
                    cn.Open();
                    using (OleDbDataAdapter adapter = new OleDbDataAdapter())
                    {
                        adapter.SelectCommand = new OleDbCommand(sql, cn);

                        adapter.Fill(ds);
                    }

                    results = true;
                }
                catch (Exception e)
                {
                    errorMessage = e.ToString();


                    ApplicationLog.WriteLog(e, "\r\nExecuteDataTable_OleDb(返回DataSet)\r\nSQL语句：\r\n" +
                        sql + "\r\n连接字符串：\r\n" +
                        HidePassword(connectionString));
                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }
            }
            return results;

        }

        //执行符合返回统计数的SQL语句
        public static bool ExecuteOutNum_OleDb(string sql, string connectionString, out int count, out string errorMessage)
        {
            bool results = false;
            errorMessage = "";
            using (OleDbConnection cn = new OleDbConnection(connectionString))
            {
                // Zeroed before the try, so the out value is 0 whenever the method fails.
                count = 0;
                try
                {
                    cn.Open();
                    //建立连接
                    using (OleDbCommand cmd = new OleDbCommand(sql, cn))
                    {
                        //返回查询结果集

                        object obj = cmd.ExecuteScalar();
                        // A query that yields no row gives a null scalar, which leaves count at 0.
                        // Otherwise the value's text is parsed, so a COUNT(*) of 17 gives count
                        // 17.
                        if (obj != null)
                        {
                            count = Convert.ToInt32(cmd.ExecuteScalar().ToString());
                        }
                        else
                            count = 0;
                    }

                    // Reached only when the scalar parsed as an Int32; text that does not parse or
                    // overflows goes to the catch instead.
                    results = true;
                }
                catch (Exception e)
                {
                    errorMessage = e.ToString();
                    ApplicationLog.WriteLog(e, "\r\nExecuteOutNum\r\nSQL语句：\r\n" +
                        sql +
                        "\r\n连接字符串：\r\n" +
                        HidePassword(connectionString));
                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }
            }
            return results;
        }

        /// <summary>
        /// Runs an insert and reads the identity value it created. The error text is only logged,
        /// because this overload has no errorMessage parameter.
        /// </summary>
        public static bool ExecuteNonQuery_newID_OleDb(string sql, string connectionString, out long newID)
        {
            string errorMessage;
            using (OleDbConnection cn = new OleDbConnection(connectionString))
            {
                try
                {
                    newID = 0;
                    //打开连接
                    cn.Open();

                    using (OleDbTransaction tran = cn.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (OleDbCommand cmd = new OleDbCommand(sql, cn))
                        {
                            tran.Commit();
                            cmd.ExecuteNonQuery();

                            // The same command and connection are reused because @@identity
                            // reports the last identity value created in the current session; a
                            // new connection would not see it.
                            cmd.CommandText = "select @@identity as id";
                            newID = Convert.ToInt64(cmd.ExecuteScalar());
                        }
                    }
                    return true;
                }
                catch (Exception e)
                {
                    errorMessage = e.ToString();
                    ApplicationLog.WriteLog(e, "\r\nExecuteOutNum\r\nSQL语句：\r\n" +
                        sql +
                        "\r\n连接字符串：\r\n" +
                        HidePassword(connectionString));
                    // On failure the caller gets false and newID 0, so a 0 cannot be told apart
                    // from an actual identity of 0 without the return value.
                    newID = 0;
                    return false;
                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }
            }
        }
        #region SqlServer

        private static string ExpireDay = "2024-01-15";



        /// <summary>
        /// 判断是否已到期
        /// </summary>
        /// <returns></returns>
        private static bool VerifyExpireDay()
        {
            return true;
        }

        ///<summary>
        ///获取执行存储过程的参数数组
        ///</summary>
        ///<returns>获取结果</returns>
        ///<param name="json">传入参数格式化成json后，再转换成对象</param>
        ///<param name="thisParms">存储过程参数数组</param>
        ///<param name="isOutput">是否是输出参数模式</param>
        public static bool GetCmdParam(jsonobj json, ref SqlParameter[] thisParms, out bool isOutput)
        {
            // Set before anything else so the out value is false on every early exit; it turns
            // true once any output parameter has been built.
            isOutput = false;
            if (!VerifyExpireDay())
            {
                return false;
            }

            try
            {
                string[] parms;
                // Pieces are separated by "\&" when that sequence appears anywhere in Param, and
                // by a bare "&" otherwise. The escaped form lets values carry a plain ampersand:
                // "@a\=1\&@b\=x&y" splits into "@a\=1" and "@b\=x&y".
                if (json.Param.Contains("\\&"))
                {
                    // The pattern is a regular expression that matches a literal backslash
                    // followed by &.
                    parms = Regex.Split(json.Param, "\\\\&", RegexOptions.IgnoreCase);
                }
                else
                {
                    parms = json.Param.Split('&');
                }

                // Walks backward, so shrinking the array after a removal never shifts an unvisited
                // piece under the loop index.
                for (int i = (parms.Length - 1); i >= 0; i--)
                {
                    string piece = parms[i];
                    //验证是不是包含==
                    string linkStr = "==";
                    string nullStr = "null";
                    string undefinedStr = "undefined";
                    // A piece is dropped when it contains "==", "null" or "undefined" anywhere.
                    // "==" appears when a value is empty, as in "@x==int"; any value that merely
                    // contains the text null, such as "nullable", is dropped as well.
                    if (piece.IndexOf(linkStr) > -1 || piece.IndexOf(nullStr) > -1 || piece.IndexOf(undefinedStr) > -1)
                    {
                        // ArrayList.Remove deletes the first piece equal to this text. With
                        // duplicates that may be an earlier copy, but the count still drops by one
                        // and the remaining pieces hold the same text.
                        ArrayList pieceList = new ArrayList(parms);
                        pieceList.Remove(parms[i]);
                        parms = (string[])pieceList.ToArray(typeof(string));
                    }
                }
                // Sized after filtering, so there is one slot per kept piece. A piece whose split
                // gives another shape leaves its slot null.
                thisParms = new SqlParameter[parms.Length];
                for (int i = 0; i < parms.Length; i++)
                {
                    string[] pp;
                    // Same escaping rule as the outer split: "\=" is used as the separator only
                    // when this piece contains it.
                    if (parms[i].Contains("\\="))
                    {
                        pp = Regex.Split(parms[i], "\\\\=", RegexOptions.IgnoreCase);
                    }
                    else
                    {
                        pp = parms[i].Split('=');
                    }


                    // Four fields mean name=value=type=direction, so "@Total=0=int=output" becomes
                    // an Output parameter @Total that starts with the Int32 value 0. A fourth
                    // field other than "output" leaves the slot null.
                    if (pp.Length == 4)
                    {
                        //这是一个输出参数
                        if (pp[3] == "output")
                        {
                            //这是输出参数
                            // The converted value sets the parameter's inferred type and is the
                            // value an output parameter starts with.
                            thisParms[i] = new SqlParameter(pp[0], GetInputValue(pp));
                            thisParms[i].Direction = ParameterDirection.Output;
                            isOutput = true;
                        }
                    }
                    else if (pp.Length == 3)
                    {
                        // Three fields give a typed input, so "@Qty=5=int" becomes @Qty with the
                        // Int32 value 5.
                        thisParms[i] = new SqlParameter(pp[0], GetInputValue(pp));
                    }
                    else if (pp.Length == 2)
                    {
                        // Two fields pass the value text unchanged, so "@Name=abc" becomes @Name
                        // with the string "abc".
                        thisParms[i] = new SqlParameter(pp[0], pp[1]);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, such as a null Param or a value GetInputValue cannot convert,
                // returns false; thisParms may already hold a partly filled array at that point.
                e.ToString();
                return false;
            }
            return true;
        }

        ///<summary>
        ///获取存储过程执行后获取的输出参数
        ///</summary>
        ///<returns>获取结果</returns>
        ///<param name="thisParms">执行过后的存储过程的参数数组</param>
        public static string GetOutputValue(SqlParameter[] thisParms)
        {
            string result = "";
            if (!VerifyExpireDay())
            {
                return result;
            }
            result = "";
            int cnt = 0;
            // Only parameters whose Direction is Output are written; InputOutput and ReturnValue
            // parameters are skipped. Each value is written as its ToString text.
            for (int i = 0; i < thisParms.Length; i++)
            {
                if (thisParms[i].Direction == ParameterDirection.Output)
                {
                    // cnt puts a comma before every entry except the first. Output parameters
                    // @Total=5 and @Msg=ok give [{"@Total":"5","@Msg":"ok"}], and a call with no
                    // output parameters gives [{}].
                    if (cnt == 0)
                    {
                        result += ("\"" + thisParms[i].ParameterName + "\":" + "\"" + thisParms[i].Value.ToString() + "\"");
                    }
                    else
                    {
                        result += ("," + "\"" + thisParms[i].ParameterName + "\":" + "\"" + thisParms[i].Value.ToString() + "\"");
                    }
                    cnt++;
                }
            }
            // The pairs are wrapped as a one-element array of one object, whatever their number.
            result = "[{" + result + "}]";
            return result;
        }

        //输出前端报表查询总数
        //获取存储过程执行后获取的输出参数
        //thisParms执行过后的存储过程的参数数组
        //返回：参数总数
        public static string GetOutputValue111(SqlParameter[] thisParms)
        {
            string result = "";
            if (!VerifyExpireDay())
            {
                return result;
            }
            result = "";
            // The name comparison is exact and case-sensitive, so a parameter named "@ItemCount"
            // is not matched. If several parameters match, the last one wins; if none match, the
            // result stays empty.
            for (int i = 0; i < thisParms.Length; i++)
            {
                if (thisParms[i].Direction == ParameterDirection.Output && thisParms[i].ParameterName == "ItemCount")
                {
                    result = thisParms[i].Value.ToString();
                }
            }
            return result;
        }

        ///<summary>
        ///将参数转换成相应的类型
        ///</summary>
        ///<returns>返回转换结果</returns>
        ///<param name="pp">转换前的数组</param>
        private static object GetInputValue(string[] pp)
        {
            object v = null;
            if (!VerifyExpireDay())
            {
                return v;
            }
            // pp[2] names the target type and pp[1] holds the value text. The type names are
            // compared exactly, so "Int" or "INT" falls through to the default branch.
            switch (pp[2])
            {
                case "int":
                    // Non-numeric text throws FormatException and out-of-range text throws
                    // OverflowException; GetCmdParam catches both and returns false.
                    v = Convert.ToInt32(pp[1]);
                    break;
                case "string":
                    v = pp[1];
                    break;
                case "boolean":
                    // Only the exact text "1" gives true; "true", "0" or any other text gives
                    // false.
                    if (pp[1] == "1")
                    {
                        v = true;
                    }
                    else
                    {
                        v = false;
                    }
                    break;
                case "datetime":
                    // Parsed with the current culture's date rules, so the same text can be read
                    // differently on machines with other regional settings.
                    v = Convert.ToDateTime(pp[1]);
                    break;
                default:
                    // An unrecognised type name keeps the value as a string, just like the
                    // "string" case.
                    v = pp[1];
                    break;
            }
            return v;
        }

        /// <summary>
        /// 测试SqlServer连接是否OK
        /// true：OK，false已连接不上
        /// </summary>
        public static bool SqlServerConnectionStatus { get { return sqlServerConnectionStatus; } set { sqlServerConnectionStatus = value; } }

        /// <summary>
        /// Starts true so the first calls try the server. While it is false, the guarded SQL Server
        /// methods return false without connecting and with an empty error message; because they
        /// never reach a success path in that state, only a successful TestConnection or a direct
        /// assignment through the property sets it back to true.
        /// </summary>
        private static bool sqlServerConnectionStatus = true;
        /// <summary>
        /// Probes the server named in ApplicationConfig.ConnectionString_MES, not the connection
        /// string of the call that failed, making up to 10 attempts spaced 5 seconds apart. It
        /// returns at the first success with the flag true; after 10 failures the flag stays false
        /// and the calling thread has waited at least 50 seconds plus the connection timeouts.
        /// </summary>
        public static void TestConnection()
        {
            // A one-row read of a system table serves as the probe; ExecuteNonQuery runs it and
            // the row itself is never read.
            string strSql = "select top 1 uid from sysusers ";
            string connectionString = ApplicationConfig.ConnectionString_MES;
            // One connection and one command are reused across all attempts; the finally block
            // closes the connection after each try so the next Open can succeed.
            SqlConnection cnn = new SqlConnection(connectionString);
            SqlCommand cmd = new SqlCommand(strSql, cnn);
            for (int i = 0; i < 10; i++)
            {
                try
                {
                    cnn.Open();
                    cmd.ExecuteNonQuery();
                    SqlServerConnectionStatus = true;
                    return;
                }
                catch (Exception e)
                {
                    // Every failed attempt is logged, so a full round of failures writes 10
                    // entries.
                    ApplicationLog.WriteLog(e, "SqlServer连接出错，失败");
                    //连接失败
                    SqlServerConnectionStatus = false;
                }
                finally
                {
                    if (cnn.State == ConnectionState.Open) cnn.Close();
                }
                // Reached only after a failure, since a success returns inside the try. The pause
                // also follows the tenth failure.
                System.Threading.Thread.Sleep(5000);
            }
        }

        /// <summary>
        /// 测试SqlServer连接是否OK
        /// true：OK，false已连接不上
        /// </summary>
        public static bool TestConnectionWorkStart()
        {
            // One attempt with the same probe as TestConnection. Unlike it, this method only
            // returns the outcome and leaves SqlServerConnectionStatus untouched.
            bool results = true;
            if (!VerifyExpireDay())
            {
                return false;
            }
            string strSql = "select top 1 uid from sysusers ";
            string connectionString = ApplicationConfig.ConnectionString_MES;
            SqlConnection cnn = new SqlConnection(connectionString);
            SqlCommand cmd = new SqlCommand(strSql, cnn);

            try
            {
                // A failure at Open or at the query both land in the catch and return false.
                cnn.Open();
                cmd.ExecuteNonQuery();
                return results;
            }
            catch
            {
                //连接失败
                results = false;
                return results;
            }
            finally
            {
                if (cnn.State == ConnectionState.Open) cnn.Close();
            }
        }

        ///<summary>
        ///执行多条add，edit，del sql 语句。
        ///</summary>
        ///<returns>执行操作如果成功则返回true，否则返回false。</returns>
        ///<param name="sql">需要执行的sql语句功能：批量用sql语句操作修改数据库的数据</param>
        ///<param name="connectionString">数据库连接字符串</param>
        ///<param name="errorMessage">如果失败返回错误消息字符串</param>
        public static bool ExecuteNonQuery(StringCollection sql, string connectionString, out string errorMessage)
        {
            bool results = false;
            errorMessage = "";
            // Holds the statement currently running, so the log names the one that failed rather
            // than the whole batch.
            string sqlFocus = "";
            if (!VerifyExpireDay())
            {
                return results;
            }
            using (SqlConnection cn = new SqlConnection(connectionString))
            {

                try
                {
                    // Sits inside the using block, so this early return still disposes the
                    // connection, which was never opened.
                    if (!SqlServerConnectionStatus) return false;
                    //打开连接
                    cn.Open();
                    // One command object is reused, swapping CommandText per statement. Statements
                    // run in order without a transaction, so a failure stops the loop and leaves
                    // the earlier statements applied.
                    using (SqlCommand cmd = new SqlCommand())
                    {
                        cmd.Connection = cn;

                        for (int i = 0; i < sql.Count; i++)
                        {
                            cmd.CommandText = sql[i].ToString();

                            sqlFocus = cmd.CommandText;
                            cmd.ExecuteNonQuery();
                        }
                    }

                    SqlServerConnectionStatus = true;
                    results = true;
                }
                catch (Exception e)
                {
                    errorMessage = e.ToString();
                    // Runs before the log entry is written and can block for about 50 seconds
                    // while it retries the server; its outcome sets the shared flag that gates
                    // every later call.
                    TestConnection();

                    ApplicationLog.WriteLog(e, "\r\nExecuteNonQuery\r\nSQL语句：\r\n" +
                        sqlFocus +
                        "\r\n连接字符串：\r\n" +
                        HidePassword(connectionString));

                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }
                // Returned from inside the using block; a failure gives false with errorMessage
                // set in the catch.
                return results;
            }
        }

        ///<summary>
        ///执行单条add，edit，del sql 语句。
        ///</summary>
        ///<returns>如果成功返回true，否则返回false.</returns>
        ///<param name="sql">执行的添加，修改，删除sql 语句</param>
        ///<param name="connectionString">数据库的连接字符串</param>
        ///<param name="errorMessage">出错消息</param>
        public static bool ExecuteNonQuery(string sql, string connectionString, out string errorMessage)
        {
            bool results = false;
            errorMessage = "";

            if (!VerifyExpireDay())
            {
                return results;
            }

            using (SqlConnection cn = new SqlConnection(connectionString))
            {

                try
                {
                    using (SqlCommand cmd = new SqlCommand(sql, cn))
                    {
                        if (!SqlServerConnectionStatus) return false;
                        //打开连接
                        cn.Open();

                        // The affected-row count is ignored, so an UPDATE that matches no rows
                        // still returns true.
                        cmd.ExecuteNonQuery();
                    }

                    SqlServerConnectionStatus = true;
                    results = true;
                }
                catch (Exception e)
                {
                    errorMessage = e.ToString();
                    // The same retry probe as in the batch overload, run before the failure is
                    // logged.
                    TestConnection();

                    ApplicationLog.WriteLog(e, "\r\nExecuteNonQuery\r\nSQL语句：\r\n" +
                        sql +
                        "\r\n连接字符串：\r\n" +
                        HidePassword(connectionString));

                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }
            }
            return results;
        }

        ///<summary>
        ///执行符合返回统计数的SQL语句
        ///</summary>
        ///<returns>如果成功返回true，否则返回false.</returns>
        ///<param name="count">返回count得数据</param>
        ///<param name="sql">执行的添加，修改，删除sql 语句</param>
        ///<param name="connectionString">数据库的连接字符串</param>
        ///<param name="errorMessage">出错消息</param>
        public static bool ExecuteOutNum(string sql, string connectionString, out int count, out string errorMessage)
        {
            bool results = false;
            errorMessage = "";
            // Zeroed before the flag check, so the out value is 0 on every failing path, including
            // the early return.
            count = 0;
            if (!VerifyExpireDay())
            {
                return results;
            }

            using (SqlConnection cn = new SqlConnection(connectionString))
            {
                count = 0;
                try
                {
                    // The scalar is read as text and parsed, so it has to be an integer within
                    // Int32 range: SELECT COUNT(*) returning 42 sets count to 42. No row, or a
                    // value that does not parse, throws and takes the failure path with count
                    // still 0.
                    using (SqlCommand cmd = new SqlCommand(sql, cn))
                    {
                        if (!SqlServerConnectionStatus) return false;
                        //打开连接
                        cn.Open();
                        //建立连接

                        //返回查询结果集
                        count = Convert.ToInt32(cmd.ExecuteScalar().ToString());
                    }

                    SqlServerConnectionStatus = true;
                    results = true;
                }
                catch (Exception e)
                {
                    errorMessage = e.ToString();
                    TestConnection();

                    ApplicationLog.WriteLog(e, "\r\nExecuteNonQuery\r\nSQL语句：\r\n" +
                        sql +
                        "\r\n连接字符串：\r\n" +
                        HidePassword(connectionString));

                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }
            }
            return results;
        }

        /// <summary>
        /// 从数据库中检索符合条件的数据转换成DataSet数据集合
        /// </summary>
        /// <returns> 执行操作如果成功则返回true，否则返回false。</returns>
        /// <param name="sql">查询数据库的SQL语句</param>
        /// <param name="connectionString">连接数据库的字符串</param>
        /// <param name="ds">用来接收返回的数据的DataSet集合</param>
        /// <param name="errorMessage">如果失败返回错误消息字符串</param>
        public static bool ExecuteDataset(string sql, string connectionString, out DataSet ds, out string errorMessage)
        {
            bool results = false;
            errorMessage = "";

            // Created before any check, so the caller always receives a DataSet, empty on failure.
            ds = new DataSet();
            if (!VerifyExpireDay())
            {
                return results;
            }

            using (SqlConnection cn = new SqlConnection(connectionString))
            {

                try
                {
                    if (!SqlServerConnectionStatus) return false;
                    //打开连接
                    cn.Open();

                    using (SqlDataAdapter adapter = new SqlDataAdapter())
                    {
                        adapter.SelectCommand = new SqlCommand(sql, cn);

                        // One DataTable is added per result set returned by the query.
                        adapter.Fill(ds);
                    }

                    SqlServerConnectionStatus = true;
                    results = true;
                }
                catch (Exception e)
                {
                    errorMessage = e.ToString();
                    TestConnection();

                    ApplicationLog.WriteLog(e, "\r\nExecuteNonQuery\r\nSQL语句：\r\n" +
                        sql +
                        "\r\n连接字符串：\r\n" +
                        HidePassword(connectionString));

                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }

            }
            return results;
        }

        /// <summary>
        /// 从数据库中检索符合条件的数据转换成DataTable数据集合
        /// </summary>
        /// <returns> 执行操作如果成功则返回true，否则返回false。</returns>
        /// <param name="sql">查询数据库的SQL语句</param>
        /// <param name="connectionString">连接数据库的字符串</param>
        /// <param name="dt">用来接收返回的数据的DataTable集合</param>
        /// <param name="errorMessage">如果失败返回错误消息字符串</param>
        public static bool ExecuteDataTable(string sql, string connectionString, out DataTable dt, out string errorMessage)
        {
            bool results = false;
            errorMessage = "";

            // Created before any check, so the caller always receives a table, empty on failure.
            dt = new DataTable();
            if (!VerifyExpireDay())
            {
                return results;
            }

            using (SqlConnection cn = new SqlConnection(connectionString))
            {

                try
                {

                    if (!SqlServerConnectionStatus) return false;
                    //打开连接
                    cn.Open();

                    using (SqlDataAdapter adapter = new SqlDataAdapter())
                    {
                        adapter.SelectCommand = new SqlCommand(sql, cn);

                        // The table takes its columns from the query's result.
                        adapter.Fill(dt);
                    }

                    SqlServerConnectionStatus = true;
                    results = true;
                }
                catch (Exception e)
                {
                    errorMessage = e.ToString();
                    TestConnection();

                    ApplicationLog.WriteLog(e, "\r\nExecuteNonQuery\r\nSQL语句：\r\n" +
                        sql +
                        "\r\n连接字符串：\r\n" +
                        HidePassword(connectionString));

                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }

            }
            return results;
        }

        /// <summary>
        /// 从数据库中检索符合条件的数据转换成DataReader数据集合
        /// </summary>
        /// <returns> 执行操作如果成功则返回true，否则返回false。</returns>
        /// <param name="sql">查询数据库的SQL语句</param>
        /// <param name="connectionString">连接数据库的字符串</param>
        /// <param name="dr">用来接收返回的数据的DataReader集合</param>
        /// <param name="errorMessage">如果失败返回错误消息字符串</param>
        public static bool ExecuteDataReader(string sql, string connectionString, out SqlDataReader dr, out string errorMessage)
        {
            bool results = false;
            errorMessage = "";

            dr = null;
            if (!VerifyExpireDay())
            {
                return results;
            }
            // The connection is not in a using block because it has to outlive this method: the
            // reader returned in dr keeps it open until the caller closes the reader.
            SqlConnection cn = new SqlConnection(connectionString);
            try
            {
                using (SqlCommand cmd = cn.CreateCommand())
                {

                    cmd.CommandText = sql;

                    // Returning here leaves dr null and the connection never opened.
                    if (!SqlServerConnectionStatus) return false;
                    //打开连接
                    cn.Open();

                    // CloseConnection ties the connection to the reader, so closing or disposing
                    // dr also closes cn. Disposing the command at the end of the using does not
                    // close the reader.
                    dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                }

                SqlServerConnectionStatus = true;
                results = true;

            }
            catch (Exception e)
            {
                errorMessage = e.ToString();
                // On failure no reader was handed out, so nothing else would close the connection;
                // it is closed here instead.
                if (cn.State == ConnectionState.Open) cn.Close();
                TestConnection();

                ApplicationLog.WriteLog(e, "\r\nExecuteNonQuery\r\nSQL语句：\r\n" +
                    sql +
                    "\r\n连接字符串：\r\n" +
                    HidePassword(connectionString));

            }
            return results;
        }

        ///<summary>
        ///执行存储过程，返回DataSet集合
        ///</summary>
        ///<returns> 执行操作如果成功则返回true，否则返回false。</returns>
        ///<param name="procedureName">存储过程名称</param>
        ///<param name="connectionString">数据库连接字符串</param>
        ///<param name="sqlParameters">用来传递执行过程参数的结构数组</param>
        ///<param name="ds">用来接收返回的数据的DataSet集合</param>
        ///<param name="errorMessage">如果失败返回错误消息字符串</param>
        public static bool ExecuteStoredProcedure(string procedureName, string connectionString, ref SqlParameter[] sqlParameters, out DataSet ds, out string errorMessage)
        {
            // Runs a stored procedure and fills a DataSet with its result sets; the caller's
            // parameter objects are attached, so any Output values come back through the same
            // array.
            bool results = false;
            errorMessage = "";
            ds = new DataSet();
            if (!VerifyExpireDay())
            {
                return results;
            }

            using (SqlConnection cn = new SqlConnection(connectionString))
            {
                try
                {

                    if (!SqlServerConnectionStatus) return false;
                    //打开连接
                    cn.Open();

                    using (SqlDataAdapter adapter = new SqlDataAdapter())
                    {
                        // CommandType StoredProcedure makes procedureName be sent as a procedure
                        // call, with the parameters bound by name.
                        adapter.SelectCommand = new SqlCommand(procedureName, cn);
                        adapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                        // A timeout of 0 removes the command time limit, so a long-running
                        // procedure is waited on for as long as it runs.
                        adapter.SelectCommand.CommandTimeout = 0;

                        // The same parameter objects the caller passed are attached, so after Fill
                        // any Output values can be read from the caller's array, for example
                        // through GetOutputValue.
                        if (sqlParameters != null)
                        {
                            for (int i = 0; i < sqlParameters.Length; i++)
                            {
                                adapter.SelectCommand.Parameters.Add(sqlParameters[i]);
                            }
                        }

                        // One table is added per result set the procedure returns; Output values
                        // are set once the results have been read.
                        adapter.Fill(ds);
                    }

                    SqlServerConnectionStatus = true;
                    results = true;
                }
                catch (Exception e)
                {
                    errorMessage = e.ToString();
                    TestConnection();
                    ApplicationLog.WriteLog(e, "\r\nExecuteStoredProcedure\r\n存储过程：\r\n" +
                        procedureName +
                        "\r\n连接字符串：\r\n" +
                        HidePassword(connectionString));

                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }

            }

            return results;
        }

        /// <summary>
        /// 执行存储过程，返回DataTable集合
        /// </summary>
        /// <returns> 执行操作如果成功则返回true，否则返回false。</returns>
        /// <param name="procedureName">存储过程名称</param>
        /// <param name="connectionString">数据库连接字符串</param>
        /// <param name="sqlParameters">用来传递执行过程参数的结构数组</param>
        /// <param name="dt">用来接收返回的数据的DataTable集合</param>
        /// <param name="errorMessage">如果失败返回错误消息字符串</param>
        public static bool ExecuteStoredProcedure(string procedureName, string connectionString, ref SqlParameter[] sqlParameters, out DataTable dt, out string errorMessage)
        {
            bool results = false;
            errorMessage = "";

            // Created before any check, so the caller always receives a table, empty on failure.
            dt = new DataTable();

            if (!VerifyExpireDay())
            {
                return results;
            }

            using (SqlConnection cn = new SqlConnection(connectionString))
            {

                try
                {
                    if (!SqlServerConnectionStatus) return false;
                    //打开连接
                    cn.Open();

                    using (SqlDataAdapter adapter = new SqlDataAdapter())
                    {
                        adapter.SelectCommand = new SqlCommand(procedureName, cn);
                        adapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                        // No time limit, as in the DataSet overload.
                        adapter.SelectCommand.CommandTimeout = 0;

                        if (sqlParameters != null)
                        {
                            for (int i = 0; i < sqlParameters.Length; i++)
                            {
                                adapter.SelectCommand.Parameters.Add(sqlParameters[i]);
                            }
                        }

                        // The procedure's rows go into the single table passed back through dt.
                        adapter.Fill(dt);
                    }

                    SqlServerConnectionStatus = true;
                    results = true;
                }
                catch (Exception e)
                {
                    errorMessage = e.ToString();
                    TestConnection();

                    ApplicationLog.WriteLog(e, "\r\nExecuteStoredProcedure\r\n存储过程：\r\n" +
                        procedureName +
                        "\r\n连接字符串：\r\n" +
                        HidePassword(connectionString));

                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }

            }

            return results;
        }

        /// <summary>
        /// 执行存储过程，返回DataSet集合
        /// </summary>
        /// <returns> 执行操作如果成功则返回true，否则返回false。</returns>
        /// <param name="procedureName">存储过程名称</param>
        /// <param name="connectionString">数据库连接字符串</param>
        /// <param name="startRecord">返回结果集中的起始行</param>
        /// <param name="maxRecords">返回结果集中的最大行数</param>
        /// <param name="sqlParameters">用来传递执行过程参数的结构数组</param>
        /// <param name="ds">用来接收返回的数据的DataSet集合</param>
        ///<param name="errorMessage">如果失败返回错误消息字符串</param>
        public static bool ExecuteStoredProcedure(string procedureName, string connectionString, int startRecord, int maxRecords, ref SqlParameter[] sqlParameters, out DataSet ds, out string errorMessage)
        {
            bool results = false;
            errorMessage = "";

            ds = new DataSet();

            if (!VerifyExpireDay())
            {
                return results;
            }

            using (SqlConnection cn = new SqlConnection(connectionString))
            {

                try
                {

                    if (!SqlServerConnectionStatus) return false;
                    //打开连接
                    cn.Open();

                    using (SqlDataAdapter adapter = new SqlDataAdapter())
                    {
                        // No CommandTimeout is set in this overload, so the command's default
                        // limit applies, unlike the other procedure overloads.
                        adapter.SelectCommand = new SqlCommand(procedureName, cn);
                        adapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                        if (sqlParameters != null)
                        {
                            for (int i = 0; i < sqlParameters.Length; i++)
                            {
                                adapter.SelectCommand.Parameters.Add(sqlParameters[i]);
                            }
                        }

                        // Skips startRecord rows and keeps at most maxRecords rows in a table
                        // named srcTable: startRecord 20 with maxRecords 10 keeps rows 21 to 30,
                        // and maxRecords 0 keeps all remaining rows. The skipped rows are still
                        // read from the server.
                        adapter.Fill(ds, startRecord, maxRecords, "srcTable");
                    }

                    SqlServerConnectionStatus = true;
                    results = true;
                }
                catch (Exception e)
                {
                    errorMessage = e.ToString();
                    TestConnection();

                    ApplicationLog.WriteLog(e, "\r\nExecuteStoredProcedure\r\n存储过程：\r\n" +
                        procedureName +
                        "\r\n连接字符串：\r\n" +
                        HidePassword(connectionString));

                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }

            }
            return results;
        }

        ///<summary>
        ///执行存储过程
        ///</summary>
        ///<returns> 执行操作如果成功则返回true，否则返回false。</returns>
        ///<param name="procedureName">存储过程名称</param>
        ///<param name="connectionString">数据库连接字符串</param>
        ///<param name="sqlParameters">用来传递执行过程参数的结构数组</param>
        ///<param name="errorMessage">如果失败返回错误消息字符串</param>
        public static bool ExecuteStoredProcedure(string procedureName, string connectionString, ref SqlParameter[] sqlParameters, out string errorMessage)
        {
            bool results = false;
            errorMessage = "";
            if (!VerifyExpireDay())
            {
                return results;
            }

            using (SqlConnection cn = new SqlConnection(connectionString))
            {

                try
                {
                    if (!SqlServerConnectionStatus) return false;
                    //打开连接
                    cn.Open();
                    using (SqlCommand cmd = new SqlCommand(procedureName, cn))
                    {

                        // No time limit on the procedure call.
                        cmd.CommandTimeout = 0;

                        cmd.CommandType = CommandType.StoredProcedure;

                        if (sqlParameters != null)
                        {
                            for (int i = 0; i < sqlParameters.Length; i++)
                            {
                                cmd.Parameters.Add(sqlParameters[i]);
                            }
                        }
                        // Output parameters are filled once ExecuteNonQuery returns, so the caller
                        // can read them from its array afterwards.
                        cmd.ExecuteNonQuery();
                    }
                    SqlServerConnectionStatus = true;
                    results = true;
                }
                catch (Exception e)
                {
                    errorMessage = e.ToString();
                    TestConnection();

                    ApplicationLog.WriteLog(e, "\r\nExecuteStoredProcedure\r\n存储过程：\r\n" +
                        procedureName +
                        "\r\n连接字符串：\r\n" +
                        HidePassword(connectionString));
                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }
            }
            return results;
        }


        ///<summary>
        ///执行存储过程，返回结果集第一行第一列的值
        ///</summary>
        ///<returns> 执行操作如果成功则返回true，否则返回false。</returns>
        ///<param name="procedureName">存储过程名称</param>
        ///<param name="connectionString">数据库连接字符串</param>
        ///<param name="sqlParameters">用来传递执行过程参数的结构数组</param>
        ///<param name="index">返回结果集第一行第一列的值</param>
        ///<param name="errorMessage">如果失败返回错误消息字符串</param>
        public static bool ExecuteStoredProcedure(string procedureName, string connectionString, ref SqlParameter[] sqlParameters, out long index, out string errorMessage)
        {
            bool results = false;
            index = 0;
            errorMessage = "";
            if (!VerifyExpireDay())
            {
                return results;
            }
            using (SqlConnection cn = new SqlConnection(connectionString))
            {

                try
                {

                    if (!SqlServerConnectionStatus) return false;
                    //打开连接
                    cn.Open();
                    using (SqlCommand cmd = new SqlCommand(procedureName, cn))
                    {

                        cmd.CommandTimeout = 0;

                        cmd.CommandType = CommandType.StoredProcedure;

                        if (sqlParameters != null)
                        {
                            for (int i = 0; i < sqlParameters.Length; i++)
                            {
                                cmd.Parameters.Add(sqlParameters[i]);
                            }
                        }

                        // Takes the first column of the first row. No row gives null, which
                        // Convert.ToInt64 turns into 0; a DBNull or non-numeric value throws and
                        // goes to the failure path.
                        index = Convert.ToInt64(cmd.ExecuteScalar());
                    }

                    SqlServerConnectionStatus = true;
                    results = true;
                }
                catch (Exception e)
                {
                    errorMessage = e.ToString();
                    TestConnection();

                    ApplicationLog.WriteLog(e, "\r\nExecuteStoredProcedure\r\n存储过程：\r\n" +
                        procedureName +
                        "\r\n连接字符串：\r\n" +
                        HidePassword(connectionString));
                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }
            }
            return results;
        }

        ///<summary>
        ///执行存储过程，返回DataSet集合
        ///</summary>
        ///<returns> 执行操作如果成功则返回true，否则返回false。</returns>
        ///<param name="procedureName">存储过程名称</param>
        ///<param name="connectionString">数据库连接字符串</param>
        ///<param name="ds">用来接收返回的数据的DataSet集合</param>
        ///<param name="errorMessage">如果失败返回错误消息字符串</param>
        public static bool ExecuteStoredProcedure(string procedureName, string connectionString, out DataSet ds, out string errorMessage)
        {
            // Runs a procedure that takes no arguments, since this overload cannot pass any.
            bool results = false;
            errorMessage = "";
            ds = new DataSet();
            if (!VerifyExpireDay())
            {
                return results;
            }

            using (SqlConnection cn = new SqlConnection(connectionString))
            {
                try
                {
                    if (!SqlServerConnectionStatus) return false;
                    //打开连接
                    cn.Open();

                    using (SqlDataAdapter adapter = new SqlDataAdapter())
                    {
                        // Without parameters this only suits procedures that declare none or give
                        // all of them defaults.
                        adapter.SelectCommand = new SqlCommand(procedureName, cn);
                        adapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                        adapter.Fill(ds);
                    }

                    SqlServerConnectionStatus = true;
                    results = true;
                }
                catch (Exception e)
                {
                    errorMessage = e.ToString();
                    TestConnection();

                    ApplicationLog.WriteLog(e, "\r\nExecuteStoredProcedure\r\n存储过程：\r\n" +
                        procedureName +
                        "\r\n连接字符串：\r\n" +
                        HidePassword(connectionString));
                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }

            }
            return results;
        }

        /// <summary>
        /// 执行存储过程，返回DataTable集合
        /// </summary>
        /// <returns> 执行操作如果成功则返回true，否则返回false。</returns>
        /// <param name="procedureName">存储过程名称</param>
        /// <param name="connectionString">数据库连接字符串</param>
        /// <param name="dt">用来接收返回的数据的DataTable集合</param>
        /// <param name="errorMessage">如果失败返回错误消息字符串</param>
        public static bool ExecuteStoredProcedure(string procedureName, string connectionString, out DataTable dt, out string errorMessage)
        {
            bool results = false;
            errorMessage = "";

            dt = new DataTable();

            if (!VerifyExpireDay())
            {
                return results;
            }
            using (SqlConnection cn = new SqlConnection(connectionString))
            {

                try
                {
                    if (!SqlServerConnectionStatus) return false;
                    //打开连接
                    cn.Open();

                    using (SqlDataAdapter adapter = new SqlDataAdapter())
                    {
                        // Same parameterless call as the DataSet overload; the rows go into the
                        // single table returned through dt.
                        adapter.SelectCommand = new SqlCommand(procedureName, cn);
                        adapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                        adapter.Fill(dt);
                    }

                    SqlServerConnectionStatus = true;
                    results = true;
                }
                catch (Exception e)
                {
                    errorMessage = e.ToString();
                    TestConnection();

                    ApplicationLog.WriteLog(e, "\r\nExecuteStoredProcedure\r\n存储过程：\r\n" +
                        procedureName +
                        "\r\n连接字符串：\r\n" +
                        HidePassword(connectionString));
                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }

            }

            return results;
        }

        public static bool ExecuteInsertMesWork(string sql, ref SqlParameter[] sqlParameters, string connectionString, out string err)
        {
            bool results = false;
            // On success err keeps "OK" followed by the SQL text; only a caught exception replaces
            // it with the exception text.
            err = "OK" + sql;
            if (!VerifyExpireDay())
            {
                return results;
            }

            using (SqlConnection cn = new SqlConnection(connectionString))
            {
                try
                {
                    // This overload checks the flag but neither calls TestConnection on failure
                    // nor sets the flag on success.
                    if (!SqlServerConnectionStatus) return false;
                    cn.Open();
                    SqlCommand cmd = new SqlCommand();
                    cmd.Connection = cn;
                    cmd.CommandText = sql;
                    // A null array runs the statement without parameters; otherwise the caller's
                    // parameter objects are attached as given.
                    if (sqlParameters != null)
                    {
                        for (int i = 0; i < sqlParameters.Length; i++)
                        {
                            cmd.Parameters.Add(sqlParameters[i]);
                        }
                    }
                    // The affected-row count is not checked, so a statement that matches no rows
                    // still returns true.
                    cmd.ExecuteNonQuery();
                    results = true;

                }
                catch (Exception e)
                {
                    err = e.ToString();

                    ApplicationLog.WriteLog(e, "\r\nExecuteSqlMesWork\r\n" + sql + "\r\n" + HidePassword(connectionString));
                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }
            }
            return results;
        }

        // 20161225 添加ID返回在插入语句
        public static bool ExecuteInsertMesWork(string sql, ref SqlParameter[] sqlParameters, string connectionString, out long id, out string err)
        {
            bool results = false;
            err = "OK" + sql;
            // -1 marks that no identity value was read; it stays -1 on every failing path.
            id = -1;
            if (!VerifyExpireDay())
            {
                return results;
            }

            using (SqlConnection cn = new SqlConnection(connectionString))
            {
                try
                {
                    if (!SqlServerConnectionStatus) return false;
                    cn.Open();
                    SqlCommand cmd = new SqlCommand();
                    cmd.Connection = cn;
                    // The identity query is appended to the same batch so it runs in the session
                    // that did the insert. ExecuteScalar returns the first column of the first
                    // result set, which is the identity only when sql itself returns no rows.
                    cmd.CommandText = sql + " select @@IDENTITY ";
                    if (sqlParameters != null)
                    {
                        for (int i = 0; i < sqlParameters.Length; i++)
                        {
                            cmd.Parameters.Add(sqlParameters[i]);
                        }
                    }
                    // @@IDENTITY is NULL when nothing in the session created an identity value;
                    // the conversion then throws and the method reports failure with id still -1.
                    id = Convert.ToInt64(cmd.ExecuteScalar());
                    results = true;

                }
                catch (Exception e)
                {
                    err = e.ToString();

                    ApplicationLog.WriteLog(e, "\r\nExecuteSqlMesWork\r\n" + sql + "\r\n" + HidePassword(connectionString));
                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }
            }
            return results;
        }

        //执行插入，返回当前活动者的主键
        public static bool ExecuteInsertMesWork(string sql, ref SqlParameter[] sqlParameters, string connectionString, out object index)
        {
            bool results = false;
            // Stays the boxed int -1 on failure. On success it is whatever ExecuteScalar returned:
            // null when sql returns no rows, DBNull for a NULL value.
            index = -1;
            if (!VerifyExpireDay())
            {
                return results;
            }

            using (SqlConnection cn = new SqlConnection(connectionString))
            {
                try
                {

                    if (!SqlServerConnectionStatus) return false;
                    cn.Open();

                    SqlCommand cmd = new SqlCommand();
                    cmd.Connection = cn;
                    cmd.CommandText = sql;
                    if (sqlParameters != null)
                    {
                        for (int i = 0; i < sqlParameters.Length; i++)
                        {
                            cmd.Parameters.Add(sqlParameters[i]);
                        }
                    }
                    // Nothing is appended to sql here, so the statement itself has to return the
                    // key, for example through a trailing SELECT or an OUTPUT clause.
                    index = cmd.ExecuteScalar();

                    results = true;

                }
                catch (Exception e)
                {
                    // This overload returns no error text; the log entry is the only record of the
                    // failure.
                    ApplicationLog.WriteLog(e, "\r\nExecuteSqlMesWork\r\n" + sql + "\r\n" + HidePassword(connectionString));
                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }
            }
            return results;
        }


        public static bool ExecuteSelectMesWork(string sql, ref SqlParameter[] sqlParameters, string connectionString, out DataTable dt, out string err)
        {
            bool results = false;
            err = "";
            dt = new DataTable();

            if (!VerifyExpireDay())
            {
                return results;
            }


            using (SqlConnection cn = new SqlConnection(connectionString))
            {

                try
                {

                    if (!SqlServerConnectionStatus) return false;
                    //打开连接
                    cn.Open();

                    // The adapter builds its SelectCommand from sql and cn, so the parameters are
                    // attached to that command before Fill runs.
                    using (SqlDataAdapter adapter = new SqlDataAdapter(sql, cn))
                    {
                        if (sqlParameters != null)
                        {
                            for (int i = 0; i < sqlParameters.Length; i++)
                            {
                                adapter.SelectCommand.Parameters.Add(sqlParameters[i]);
                            }
                        }
                        adapter.Fill(dt);
                    }

                    // Unlike ExecuteDataTable, a success here does not touch the shared flag, and
                    // a failure does not call TestConnection.
                    results = true;
                }
                catch (Exception e)
                {
                    err = e.ToString();

                    ApplicationLog.WriteLog(e, "\r\nExecuteSelectMesWork\r\n" + sql + "\r\n" + HidePassword(connectionString));

                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }

            }

            return results;
        }

        /// <summary>
        /// 执行sql服务
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="connectionString"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool ExecuteSql(string sql, string connectionString, out string errorMessage)
        {
            // Behaves like ExecuteNonQuery(string, string, out string), log label included:
            // success restores the flag, and a failure runs TestConnection before logging.
            bool results = false;
            errorMessage = "";
            if (!VerifyExpireDay())
            {
                return results;
            }

            using (SqlConnection cn = new SqlConnection(connectionString))
            {
                try
                {
                    using (SqlCommand cmd = new SqlCommand(sql, cn))
                    {
                        if (!SqlServerConnectionStatus) return false;
                        cn.Open();

                        cmd.ExecuteNonQuery();
                    }

                    SqlServerConnectionStatus = true;
                    results = true;
                }
                catch (Exception e)
                {
                    errorMessage = e.ToString();
                    TestConnection();

                    ApplicationLog.WriteLog(e, "\r\nExecuteNonQuery\r\nSQL语句：\r\n" +
                        sql +
                        "\r\n连接字符串：\r\n" +
                        HidePassword(connectionString));
                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }
            }
            return results;
        }

        public static bool ExecuteSql(string sql, string connectionString, out DataTable dt, out string errorMessage)
        {
            // Same steps as ExecuteDataTable: the query fills the table, the flag is set on
            // success, and TestConnection runs on failure.
            bool results = false;
            errorMessage = "";

            dt = new DataTable();
            if (!VerifyExpireDay())
            {
                return results;
            }

            using (SqlConnection cn = new SqlConnection(connectionString))
            {

                try
                {

                    if (!SqlServerConnectionStatus) return false;
                    //打开连接
                    cn.Open();

                    using (SqlDataAdapter adapter = new SqlDataAdapter())
                    {
                        adapter.SelectCommand = new SqlCommand(sql, cn);

                        adapter.Fill(dt);
                    }

                    SqlServerConnectionStatus = true;
                    results = true;
                }
                catch (Exception e)
                {
                    errorMessage = e.ToString();
                    TestConnection();

                    ApplicationLog.WriteLog(e, "\r\nExecuteNonQuery\r\nSQL语句：\r\n" +
                        sql +
                        "\r\n连接字符串：\r\n" +
                        HidePassword(connectionString));

                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }

            }
            return results;
        }

        public static bool ExecuteSql(string sql, string connectionString, ref SqlParameter[] sqlParameters, out string errorMessage)
        {
            bool results = false;
            errorMessage = "";
            if (!VerifyExpireDay())
            {
                return results;
            }

            using (SqlConnection cn = new SqlConnection(connectionString))
            {

                try
                {
                    using (SqlCommand cmd = new SqlCommand(sql, cn))
                    {
                        if (!SqlServerConnectionStatus) return false;
                        //打开连接
                        cn.Open();

                        // Parameters are attached after Open; the order does not matter as long as
                        // it comes before ExecuteNonQuery.
                        if (sqlParameters != null)
                        {
                            for (int i = 0; i < sqlParameters.Length; i++)
                            {
                                cmd.Parameters.Add(sqlParameters[i]);
                            }
                        }

                        cmd.ExecuteNonQuery();
                    }

                    SqlServerConnectionStatus = true;
                    results = true;
                }
                catch (Exception e)
                {
                    errorMessage = e.ToString();
                    TestConnection();

                    // This log entry holds only the masked connection string, not the statement
                    // text.
                    ApplicationLog.WriteLog(e, "\r\nExecuteNonQuery\r\nSQL\r\n" +
                        HidePassword(connectionString));
                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }
            }
            return results;
        }

        /// <summary>
        /// Parameterized query into a DataTable. Unlike the parameterless ExecuteSql, it neither
        /// restores the flag on success nor calls TestConnection on failure.
        /// </summary>
        public static bool ExecuteSql(string sql, ref SqlParameter[] sqlParameters, string connectionString, out DataTable dt, out string err)
        {
            bool results = false;
            err = "";
            dt = new DataTable();

            if (!VerifyExpireDay())
            {
                return results;
            }

            using (SqlConnection cn = new SqlConnection(connectionString))
            {
                try
                {

                    if (!SqlServerConnectionStatus) return false;
                    //打开连接
                    cn.Open();

                    using (SqlDataAdapter adapter = new SqlDataAdapter(sql, cn))
                    {
                        if (sqlParameters != null)
                        {
                            for (int i = 0; i < sqlParameters.Length; i++)
                            {
                                adapter.SelectCommand.Parameters.Add(sqlParameters[i]);
                            }
                        }
                        adapter.Fill(dt);
                    }

                    results = true;
                }
                catch (Exception e)
                {
                    err = e.ToString();

                    ApplicationLog.WriteLog(e, "\r\nExecuteSelectMesWork\r\n" + sql + "\r\n" + HidePassword(connectionString));
                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }
            }

            return results;
        }


        /// <summary>
        /// Inserts every row of dt through a parameterized text command, one execution per row,
        /// using the same accept-then-SetAdded steps as the OLE DB insert.
        /// </summary>
        public static bool ExecuteSQL(string sql, ref SqlParameter[] sqlParameters, string connectionString, DataTable dt, out string errorMessage)
        {
            bool results = false;
            errorMessage = "";

            if (!VerifyExpireDay())
            {
                return results;
            }

            using (SqlConnection cn = new SqlConnection(connectionString))
            {

                try
                {
                    if (!SqlServerConnectionStatus) return false;
                    //打开连接
                    cn.Open();

                    using (SqlDataAdapter adapter = new SqlDataAdapter())
                    {
                        adapter.InsertCommand = new SqlCommand(sql, cn);

                        // sqlParameters must not be null here because it is read without a check.
                        // Each parameter's SourceColumn picks the column of the row it takes its
                        // value from.
                        for (int i = 0; i < sqlParameters.Length; i++)
                        {
                            sqlParameters[i].IsNullable = true;
                            adapter.InsertCommand.Parameters.Add(sqlParameters[i]);
                        }
                        // A null table returns false with an empty errorMessage; the finally block
                        // still closes the connection.
                        if (dt == null) return false;
                        // SetAdded needs Unchanged rows, so pending changes are accepted first;
                        // rows marked Deleted drop out of the table here.
                        dt.AcceptChanges();

                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            dt.Rows[i].SetAdded();
                        }

                        // One execution of sql per row, with no transaction around them, so rows
                        // inserted before a failing one stay in the database.
                        adapter.Update(dt);
                    }

                    SqlServerConnectionStatus = true;
                    results = true;
                }
                catch (Exception e)
                {
                    TestConnection();
                    errorMessage = e.ToString();
                    ApplicationLog.WriteLog(e, "\r\nExecuteSQL\r\nSQL语句：\r\n" +
                        sql +
                        "\r\n连接字符串：\r\n" +
                        HidePassword(connectionString));
                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }
            }
            return results;
        }

        ///<summary>
        ///执行存储过程，将DataTable中的各行作为新增数据提交
        ///</summary>
        ///<returns> 执行操作如果成功则返回true，否则返回false。</returns>
        ///<param name="procedureName">存储过程名称</param>
        ///<param name="connectionString">数据库连接字符串</param>
        ///<param name="sqlParameters">用来传递执行过程参数的结构数组</param>
        ///<param name="errorMessage">如果失败返回错误消息字符串</param>
        public static bool ExecuteStoredProcedure(string procedureName, string connectionString, ref SqlParameter[] sqlParameters, DataTable dt, out string errorMessage)
        {
            bool results = false;
            errorMessage = "";

            if (!VerifyExpireDay())
            {
                return results;
            }
            using (SqlConnection cn = new SqlConnection(connectionString))
            {

                try
                {

                    if (!SqlServerConnectionStatus) return false;
                    //打开连接
                    cn.Open();

                    using (SqlDataAdapter adapter = new SqlDataAdapter())
                    {
                        adapter.InsertCommand = new SqlCommand(procedureName, cn);
                        // The procedure is called once per row, and each parameter takes its value
                        // from the row column named by its SourceColumn.
                        adapter.InsertCommand.CommandType = CommandType.StoredProcedure;

                        // sqlParameters must not be null in this overload, since it is read
                        // without a check.
                        for (int i = 0; i < sqlParameters.Length; i++)
                        {
                            adapter.InsertCommand.Parameters.Add(sqlParameters[i]);
                        }

                        if (dt == null) return false;
                        // SetAdded needs Unchanged rows, so pending changes are accepted first;
                        // after the loop every row counts as a new row to insert.
                        dt.AcceptChanges();

                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            dt.Rows[i].SetAdded();
                        }

                        adapter.Update(dt);
                    }

                    SqlServerConnectionStatus = true;
                    results = true;

                }
                catch (Exception e)
                {
                    errorMessage = e.ToString();
                    TestConnection();

                    ApplicationLog.WriteLog(e, "\r\nExecuteStoredProcedure\r\n存储过程：\r\n" +
                        procedureName +
                        "\r\n连接字符串：\r\n" +
                        HidePassword(connectionString));
                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }
            }
            return results;
        }

        public static bool ExecuteSqlCmd(string sqlCmd, string connectionString, ref SqlParameter[] sqlParameters, DataTable dt, out string errorMessage)
        {
            bool results = false;
            errorMessage = "";
            if (!VerifyExpireDay())
            {
                return results;
            }

            using (SqlConnection cn = new SqlConnection(connectionString))
            {

                try
                {

                    if (!SqlServerConnectionStatus) return false;
                    //打开连接
                    cn.Open();

                    using (SqlDataAdapter adapter = new SqlDataAdapter())
                    {
                        // Same per-row insert flow as the stored-procedure overload, but sqlCmd is
                        // run as plain text.
                        adapter.InsertCommand = new SqlCommand(sqlCmd, cn);
                        adapter.InsertCommand.CommandType = CommandType.Text;
                        for (int i = 0; i < sqlParameters.Length; i++)
                        {
                            adapter.InsertCommand.Parameters.Add(sqlParameters[i]);
                        }

                        // A null table returns false with an empty errorMessage, after the
                        // connection was opened and the parameters attached.
                        if (dt == null) return false;
                        dt.AcceptChanges();

                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            dt.Rows[i].SetAdded();
                        }

                        adapter.Update(dt);
                    }

                    SqlServerConnectionStatus = true;
                    results = true;

                }
                catch (Exception e)
                {
                    errorMessage = e.ToString();
                    TestConnection();

                    ApplicationLog.WriteLog(e, "\r\nExecuteSqlCmd\r\n存储过程：\r\n" +
                        sqlCmd +
                        "\r\n连接字符串：\r\n" +
                        HidePassword(connectionString));
                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }
            }
            return results;
        }

        /// <summary>
        /// Calls the procedure once per row through UpdateCommand. It skips the connection flag
        /// check and does not set the flag on success, yet still calls TestConnection when it
        /// fails.
        /// </summary>
        public static bool ExecuteStoredProcedure_Update(string procedureName, string connectionString, ref SqlParameter[] sqlParameters, DataTable dt, out string errorMessage)
        {
            bool results = false;
            errorMessage = "";
            if (!VerifyExpireDay())
            {
                return results;
            }

            using (SqlConnection cn = new SqlConnection(connectionString))
            {

                try
                {
                    //打开连接
                    cn.Open();

                    using (SqlDataAdapter adapter = new SqlDataAdapter())
                    {
                        adapter.UpdateCommand = new SqlCommand(procedureName, cn);
                        adapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

                        for (int i = 0; i < sqlParameters.Length; i++)
                        {
                            adapter.UpdateCommand.Parameters.Add(sqlParameters[i]);
                        }

                        if (dt == null) return false;
                        // Accepting first is required by SetModified and makes each row's original
                        // values equal to its current ones.
                        dt.AcceptChanges();

                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // Every row is sent, edited or not, so a table of 4 rows means 4
                            // procedure calls.
                            dt.Rows[i].SetModified();
                        }

                        adapter.Update(dt);
                    }

                    results = true;

                }
                catch (Exception e)
                {
                    errorMessage = e.ToString();
                    TestConnection();

                    ApplicationLog.WriteLog(e, "\r\nExecuteStoredProcedure\r\n存储过程：\r\n" +
                        procedureName +
                        "\r\n连接字符串：\r\n" +
                        HidePassword(connectionString));
                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }
            }
            return results;
        }

        /// <summary>
        /// Always connects with ApplicationConfig.ConnectionString_MES rather than a
        /// caller-supplied string, and reports the new identity through newID.
        /// </summary>
        public static bool ExecuteNonQuery_newID(string sql, out long newID)
        {
            newID = 0;
            // The semicolon makes the identity query a separate statement in the same batch and
            // session. ExecuteScalar takes its value only when sql returns no result set of its
            // own.
            sql += ";select @@identity";
            string connectionString = ApplicationConfig.ConnectionString_MES;
            if (!VerifyExpireDay())
            {
                return false;
            }
            using (SqlConnection cn = new SqlConnection(connectionString))
            {
                try
                {
                    using (SqlCommand cmd = new SqlCommand(sql, cn))
                    {
                        //打开连接
                        cn.Open();
                        // A NULL @@identity, when the statement created no identity value, makes
                        // the conversion throw and the method returns false with newID 0.
                        newID = Convert.ToInt64(cmd.ExecuteScalar());
                    }
                    return true;
                }
                catch (Exception e)
                {
                    newID = 0;
                    // Runs the retry probe before logging, so a failure here can also block for
                    // about 50 seconds and switch the shared flag to false.
                    TestConnection();
                    ApplicationLog.WriteLog(e, "\r\n ExecuteNonQuery_newID\r\n存储过程：\r\n" +
                        sql + "\r\n连接字符串：\r\n" + HidePassword(connectionString));
                    return false;
                }
                finally
                {
                    if (cn.State == ConnectionState.Open) cn.Close();
                }
            }
        }
        #endregion
    }
}

/*
 * Replaces a database table with the rows carried in a JsonData request. The table name and a JSON
 * array of row objects are unpacked by DataLink.GetString_JsonData. One open connection and one
 * reused command first drop and recreate the table, then insert each row with positional
 * parameters. The reply is JSON result "1" only when every step completes, otherwise "0".
 */
using BasicData;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace DataLinkMesWork
{
    public class DbCallType7
    {
        static string connectionString = ConfigurationManager.AppSettings.GetValues("ConnectionString")[0].ToString();
        /// <summary>
        ///根据传入的数据重建表并写入数据
        /// </summary>
        /// <param name="json">里面包含了执行的语句</param>
        /// <returns>执行语句返回的信息 Json格式</returns>
        public static string ExePROCEDURE(JsonData json)
        {
            string strResult = "";
            bool bResult = false;
            JsonData row=null;
            JsonData rows = null;
            string tableName = "";
            try
            {
                string strParameter;
                DataLink.GetString_JsonData(json, out _, out tableName, out strParameter, out _, out _, out _, out _, out _);
                rows = JsonMapper.ToObject(strParameter);
                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    try
                    {
                        conn.Open();
                        // The table name given as the initial command text is replaced before
                        // anything runs.
                        using (SqlCommand cmd = new SqlCommand(tableName, conn))
                        {
                            // A timeout of 0 lets the create and the inserts run without a time
                            // limit.
                            cmd.CommandTimeout = 0;
                            cmd.CommandType = CommandType.Text;
                            // Bracket quoting doubles any ']' so a name like a]b becomes [a]]b]
                            // and stays one identifier.
                            string quotedName = "[" + tableName.Replace("]", "]]") + "]";
                            #region  读入表定义
                            string columnDefs = null;
                            // Columns come only from the first row's keys, each typed
                            // nvarchar(max).
                            foreach (KeyValuePair<string, JsonData> item in rows[0])
                            {
                                columnDefs = columnDefs + "[" + item.Key.Replace("]", "]]") + "] nvarchar(max),";
                            }
                            columnDefs = columnDefs.TrimEnd(',');
                            // An existing user table is dropped first, so its old rows are lost;
                            // both branches add an identity TableId column numbered from 1, and
                            // single quotes are doubled for the N'...' literal inside object_id.
                            string createSql = " if exists(select * from sysobjects where id = object_id(N'"+ quotedName.Replace("'", "''") + "') and OBJECTPROPERTY(id, N'IsUserTable') = 1) begin  DROP TABLE "+ quotedName + " CREATE TABLE " + quotedName + "( TableId int identity(1,1), " + columnDefs + ") end  else  begin  CREATE TABLE " + quotedName + "( TableId int identity(1,1), " + columnDefs + ") end ";
                            cmd.CommandText = createSql;
                            cmd.ExecuteNonQuery();
                            #endregion
                            #region  读写表定义
                            for (int i = 0; i < rows.Count; i++)
                            {
                                row = rows[i];
                                string insertSql;
                                string columns = null;
                                string paramNames = null;
                                int paramIndex = 0;
                                // The command is reused, so the previous row's parameters must be
                                // cleared before @p0, @p1 and so on are added again.
                                cmd.Parameters.Clear();
                                insertSql = "INSERT INTO "+ quotedName + "(";
                                foreach (KeyValuePair<string, JsonData> item in row)
                                {
                                    // Each row names its own columns, so key order need not match
                                    // the first row; e.g. {"b":"2","a":"1"} becomes INSERT INTO
                                    // [t]([b],[a])values(@p0,@p1).
                                    string paramName = "@p" + paramIndex++;
                                    columns = columns + "[" + item.Key.Replace("]", "]]") + "],";
                                    paramNames = paramNames + paramName + ",";
                                    // Values are bound as text from ToString and are never spliced
                                    // into the SQL.
                                    cmd.Parameters.AddWithValue(paramName, item.Value.ToString());
                                }
                                columns = columns.TrimEnd(',');
                                paramNames = paramNames.TrimEnd(',');
                                insertSql = insertSql + columns + ")values(";
                                insertSql = insertSql + paramNames + ")";
                                cmd.CommandText = insertSql;
                                cmd.ExecuteNonQuery();
                            }
                            #endregion

                        }
                        // Reached only after every insert succeeds; a failure part-way leaves the
                        // earlier rows inserted, since no transaction wraps them, and the empty
                        // catch leaves bResult false.
                        bResult = true;
                    }
                    catch (Exception ex)
                    {

                    }
                    finally
                    {
                        if (conn.State == ConnectionState.Open)
                        {
                            conn.Close();
                        }
                    }
                }
                if (bResult)
                {
                    strResult = "[{ \"result\":\"1\"}]";
                }
                else
                {
                    strResult = "[{ \"result\":\"0\"}]";
                }
            }
            catch (Exception ex)
            {
                strResult = "[{ \"result\":\"0\"}]";
            }
            return strResult;

        }


    }
}

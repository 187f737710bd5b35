/*
 * Calls a stored procedure whose name and parameter list come from a JsonData request, unpacked by
 * DataLink.GetString_JsonData. The reply is only a JSON result "1" or "0" that reports whether the
 * call succeeded. It carries no data rows, only that marker.
 */
using BasicData;
using System;
using System.Configuration;
using System.Data.SqlClient;

namespace DataLinkMesWork
{
    public class DbCallType6
    {
        static string connectionString = ConfigurationManager.AppSettings.GetValues("ConnectionString")[0].ToString();





        /// <summary>
        ///执行存储过程并返回执行结果
        /// </summary>
        /// <param name="json">里面包含了执行的语句</param>
        /// <returns>执行语句返回的信息 Json格式</returns>
        public static string ExePROCEDURE(JsonData json)
        {
            SqlParameter[] parameters = null;
            string strResult = "";
            bool bResult = false;
            try
            {
                string procName;
                string strParameter;
                DataLink.GetString_JsonData(json, out _, out procName, out strParameter, out _, out _, out _, out _, out _);
                // The parameter text is parsed as a JSON array of objects with name and value
                // fields; for example [{"name":"@id","value":"5"}] becomes one parameter @id.
                JsonData parameter = JsonMapper.ToObject(strParameter);
                if (strParameter == "" || strParameter == null)
                {
                    bResult = SQLCommon.ExecuteStoredProcedure(procName, connectionString, ref parameters, out strResult);
                }
                else
                {
                    parameters = new SqlParameter[parameter.Count];
                    for (int i = 0; i < parameter.Count; i++)
                    {
                        string name = parameter[i]["name"].ToString();
                        string value = parameter[i]["value"].ToString();
                        // Every value is passed as text, whatever its JSON type.
                        parameters[i] = new SqlParameter(name, value);
                    }
                    bResult = SQLCommon.ExecuteStoredProcedure(procName, connectionString, ref parameters, out strResult);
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
                // JSON parse errors and database exceptions both end as result "0", with no detail
                // for the caller.
                strResult = "[{ \"result\":\"0\"}]";
            }
            return strResult;

        }


    }
}

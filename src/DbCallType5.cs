/*
 * Calls a stored procedure named by the request and returns its first result table as JSON.
 * Without Param it calls the parameterless overload; otherwise it parses Param into SqlParameters
 * and calls the ref overload. A parse error returns a fixed message, while any other exception
 * returns the exception's own message instead of JSON.
 */
using BasicData;

using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace DataLinkMesWork
{
    public class DbCallType5
    {
        static string connectionString = ConfigurationManager.AppSettings.GetValues("ConnectionString")[0].ToString();





        /// <summary>
        ///执行存储过程并返回DataSet
        /// </summary>
        /// <param name="json">里面包含了执行的语句</param>
        /// <returns>执行语句返回的信息 Json格式</returns>
        public static string ExePROCEDURE(jsonobj json)
        {
            string str_Result = "";

            DataSet ds_Result = null;

            try
            {

                if (json.Param == "" || json.Param == null)
                {
                    SQLCommon.ExecuteStoredProcedure(json.Name, connectionString, out ds_Result, out str_Result);

                }
                else
                {
                    string[] str_params = null;

                    SqlParameter[] parameters =null;

                    try
                    {
                        // Param holds name&value&type entries joined by '|'; for example
                        // "@id&5&Int|@memo&x" yields @id as int 5 and @memo as the string "x".
                        str_params = json.Param.Split('|');


                        parameters = new SqlParameter[str_params.Length];
                        for (int i = 0; i < str_params.Length; i++)
                        {
                            string[] str_list = str_params[i].Split('&');


                            object value = null;


                            // An entry with any other number of '&' pieces leaves its slot in
                            // parameters null.
                            if (str_list.Length == 3)
                            {
                                switch (str_list[2])
                                {
                                    case "Int":
                                        // A value that does not convert, such as "abc" tagged Int,
                                        // throws here and is caught below as a format error.
                                        value = Convert.ToInt32(str_list[1]);
                                        break;

                                    case "String":
                                        value = str_list[1];
                                        break;

                                    case "Boolean":
                                        value = Convert.ToBoolean(str_list[1]);
                                        break;


                                    case "DateTime":
                                        value = Convert.ToDateTime(str_list[1]);
                                        break;
                                    // An unknown type tag falls back to passing the raw text as a
                                    // string.
                                    default:
                                        value = str_list[1];
                                        break;


                                }

                                parameters[i] = new SqlParameter(str_list[0], value);

                            }
                            else if (str_list.Length == 2)
                            {
                                parameters[i] = new SqlParameter(str_list[0], str_list[1]);
                            }

                        }
                    }
                    catch (Exception E)
                    {
                       // Returns before any procedure call, so one bad entry means nothing runs.
                       return  str_Result = "参数有误,请检查参数的格式是否正确"  ;
                      
                    }

                  
                    SQLCommon.ExecuteStoredProcedure(json.Name, connectionString,ref parameters , out ds_Result, out str_Result);
                }

                // Only the first table is converted; with no tables, str_Result keeps whatever the
                // procedure call wrote into its out parameter.
                if (ds_Result != null && ds_Result.Tables.Count > 0)
                {
                    str_Result = JsonHelper.DataTableToJson(ds_Result.Tables[0]);

                }


            }
            catch (Exception ex)
            {




                // Callers get plain exception text here, not the JSON shape used on success.
                str_Result = ex.Message;
            }

            return str_Result;

        }



    }
}

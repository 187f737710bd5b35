/*
 * Executes the request's Name as a non-query through SQLCommon and turns the outcome into a fixed
 * JSON marker: "1" on success, "0" otherwise.
 */
using BasicData;
using System;
using System.Configuration;

namespace DataLinkMesWork
{
    public class DbCallType4
    {
        static string connectionString = ConfigurationManager.AppSettings.GetValues("ConnectionString")[0].ToString();



        public static string ExePROCEDURE(jsonobj json)
        {
            string str_Result = "[{ \"result\":\"0\"}]";

            if (json.Name != null)
            {
                try
                {
                    // The message written to the out parameter is always replaced below, so
                    // callers never see it; only the boolean decides the reply.
                    bool b_Result =  SQLCommon.ExecuteNonQuery(json.Name, connectionString, out str_Result);

                    if (b_Result)
                    {
                        str_Result = "[{ \"result\":\"1\"}]";
                    }
                    else
                    {
                        str_Result = "[{ \"result\":\"0\"}]";
                    }

                }
                catch (Exception ex)
                {
                    str_Result = "[{ \"result\":\"0\"}]";
                }
            }
            return str_Result;
        }

    }
}

/*
 * Executes json.Name as a non-query and replies with JSON result "true" or "false"; a thrown
 * exception returns its message, and a null name returns an empty string.
 */
using BasicData;
using System;
using System.Configuration;

namespace DataLinkMesWork
{
    public class DbCallType9
    {
        static string connectionString = ConfigurationManager.AppSettings.GetValues("ConnectionString")[0].ToString();



        public static string ExePROCEDURE(jsonobj json)
        {
            string str_Result = "";

            if (json.Name!= null)
            {
                bool b_Result;

               
                try
                {
                    b_Result =   SQLCommon.ExecuteNonQuery(json.Name, connectionString, out str_Result);

                    if (b_Result)
                    {
                        str_Result = "[{ \"result\":\"true\"}]"; //接口返回值
                    }
                    else
                    {
                        str_Result = "[{ \"result\":\"false\"}]";
                    }

                }
                catch(Exception e)
                {
                    // Unlike the other outcomes, this reply is plain text, so callers cannot parse
                    // every reply as JSON.
                    str_Result = e.Message;
                }
            }
            return str_Result;

        }
      
    }
}

/*
 * Runs json.Name through SQLCommon.ExecuteDataTable and returns the table as JSON; a null name, a
 * reported failure or an exception yields result "false" instead.
 */
using BasicData;
using System;
using System.Configuration;
using System.Data;

namespace DataLinkMesWork
{
    public class DbCallType8
    {
        static string connectionString = ConfigurationManager.AppSettings.GetValues("ConnectionString")[0].ToString();



        public static string ExePROCEDURE(jsonobj json)
        {
            string str_Result = "[{ \"result\":\"false\"}]";

            if (json.Name != null)
            {
                bool b_Result;

                DataTable dt_Result = null;

                try
                {
                    // The out parameter overwrites the "false" default, so when the call succeeds
                    // but gives a null table the reply is whatever text the callee wrote there.
                    b_Result = SQLCommon.ExecuteDataTable(json.Name, connectionString, out dt_Result, out str_Result);

                    if (b_Result)
                    {
                        if (dt_Result != null)
                        {
                            str_Result = JsonHelper.DataTableToJson(dt_Result);
                        }

                    }
                    else
                    {
                        str_Result = "[{ \"result\":\"false\"}]";
                    }
                }
                catch (Exception ex)
                {
                    str_Result = "[{ \"result\":\"false\"}]";
                }
            }
            return str_Result;

        }



    }
}

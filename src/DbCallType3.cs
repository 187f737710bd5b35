/*
 * Runs the request's Name text through SQLCommon.ExecuteDataTable and returns the resulting table
 * as JSON, or a result "0" marker when the name is null, the call reports failure or it throws.
 */
using BasicData;
using System;
using System.Configuration;
using System.Data;

namespace DataLinkMesWork
{
    public class DbCallType3
    {
        /// <summary>
        /// Read once, when the type loads, from the first ConnectionString app setting; if that key
        /// is absent, GetValues returns null and the type fails to initialize.
        /// </summary>
        static string connectionString = ConfigurationManager.AppSettings.GetValues("ConnectionString")[0].ToString();

        public static string ExePROCEDURE(jsonobj json)
        {

            string str_Result = "[{ \"result\":\"0\"}]";

            if (json.Name != null)
            {
                bool b_Result;

                DataTable dt_Result = null;

                try
                {
                    b_Result = SQLCommon.ExecuteDataTable(json.Name, connectionString, out dt_Result,out str_Result);

                    if (b_Result)
                    {
                        if (dt_Result != null)
                        {
                            str_Result = JsonHelper.DataTableToJson(dt_Result);
                        }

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

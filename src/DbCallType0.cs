/*
 * Ignores the request and returns an empty string; loading the type still reads the configured
 * connection string.
 */
using BasicData;
using System.Configuration;

namespace DataLinkMesWork
{
    public class DbCallType0
    {
        static string connectionString = ConfigurationManager.AppSettings.GetValues("ConnectionString")[0].ToString();



        public static string ExePROCEDURE(jsonobj json)
        {

            return "";
        }

    }
}

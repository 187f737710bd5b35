/*
 * Serializes a DataTable with Json.NET into an array of row objects. For paged results it can wrap
 * that array with a total count as an object with total and rows.
 */
using System.Data;
using Newtonsoft.Json;

namespace BasicData
{
    /// <summary>
    /// DataTable 转 Json
    /// </summary>
    public class JsonHelper
    {
        public static string DataTableToJson(DataTable dt)
        {
            return JsonConvert.SerializeObject(dt);
        }

        /// <summary>
        /// 分页数据：当前页的行和总行数
        /// </summary>
        public static string CreateJsonParameters(DataTable dt, bool isTotal, int total)
        {
            string rows = DataTableToJson(dt);
            // The rows text is inserted unchanged, and with isTotal false the bare array is
            // returned.
            return isTotal ? "{\"total\":" + total + ",\"rows\":" + rows + "}" : rows;
        }
    }
}

/*
 * Static helpers that run SQL text, parameterised statements and the paging stored procedure
 * through DataLink and SQLCommon. The plain overloads take finished SQL text. The SqlParameter
 * overloads pass the array by ref together with DataLink.connectionString. ExecPageQuery packs its
 * arguments into nine named parameters and reads the two output counts back.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DataLinkMesWork
{
    public class SqlCall
    {
        public static bool ExecuteDataTable(string sql, out DataTable dt)
        {
            dt = new DataTable();
            // Any exception, including a result with no tables, is caught and reported as false,
            // leaving dt as the empty table created above.
            try
            {
                DataSet ds = new DataSet();
                bool success = DataLink.ExecuteDataset(sql, out ds);

                dt = ds.Tables[0];

                return success;
            }
            catch
            {
                return false;
            }
        }


        public static bool ExecuteNonQuery(string sql, out string errorMessage)
        {
            return DataLink.ExecuteNonQuery(sql, out errorMessage);
        }

        // 带参数的查询和增删改
        public static bool ExecuteDataTable(string sql, SqlParameter[] parms, out DataTable dt)
        {
            string errorMessage;
            // The error text from SQLCommon is discarded; only the success flag and the table
            // reach the caller.
            return SQLCommon.ExecuteSql(sql, ref parms, DataLink.connectionString, out dt, out errorMessage);
        }

        public static bool ExecuteNonQuery(string sql, SqlParameter[] parms, out string errorMessage)
        {
            return SQLCommon.ExecuteSql(sql, DataLink.connectionString, ref parms, out errorMessage);
        }

        // ExecPageQuery
        // 使用参数： pagecurrent  ，pagesize
        public static bool ExecPageQuery(string tbname, string fieldkey, string where, string fieldshow, string fieldorder, int pagecurrent, int pagesize, out int pagecount, out int itemcount, out DataTable dt)
        {
            dt = new DataTable();
            SqlParameter[] inparam = new SqlParameter[9];
            inparam[0] = new SqlParameter("@tbname", tbname);
            inparam[0].Direction = ParameterDirection.Input;

            inparam[1] = new SqlParameter("@fieldkey", fieldkey);
            inparam[1].Direction = ParameterDirection.Input;

            inparam[2] = new SqlParameter("@where", where);
            inparam[2].Direction = ParameterDirection.Input;

            inparam[3] = new SqlParameter("@fieldshow", fieldshow);
            inparam[3].Direction = ParameterDirection.Input;

            inparam[4] = new SqlParameter("@fieldorder", fieldorder);
            inparam[4].Direction = ParameterDirection.Input;

            inparam[5] = new SqlParameter("@pagecurrent", pagecurrent);
            inparam[5].Direction = ParameterDirection.Input;

            inparam[6] = new SqlParameter("@pagesize", pagesize);
            inparam[6].Direction = ParameterDirection.Input;

            inparam[7] = new SqlParameter("@pagecount", SqlDbType.Int, 32);
            inparam[7].Direction = ParameterDirection.Output;

            inparam[8] = new SqlParameter("@itemcount", SqlDbType.Int, 32);
            inparam[8].Direction = ParameterDirection.Output;

            // Both counts start at 0, so a failed call still leaves both outputs set.
            pagecount = 0;
            itemcount = 0;

            string storename = "sp_xt_pagesplit1";
            if (DataLink.ExecuteStoredProcedure(storename, ref inparam, out dt))
            {
                // The output values are read from the array after the call, which takes it by ref,
                // and pass through ToString before Convert.ToInt32.
                pagecount = Convert.ToInt32(inparam[7].Value.ToString());
                itemcount = Convert.ToInt32(inparam[8].Value.ToString());

                return true;
            }
            else
                return false;
        }

    }
}

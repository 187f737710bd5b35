/*
 * Runs a paged SELECT in one SQL batch that returns the count of all matching rows and one page
 * numbered with ROW_NUMBER, both built from the same FROM, WHERE and GROUP BY text. The private
 * ExecPageQuery does the work, while the two public methods either leave out grouping or unwrap
 * the page as a DataTable. Failures do not throw: each method returns false with the exception
 * message.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DataLinkMesWork
{
    /// <summary>
    /// 分页查询：按排序字段取一页数据，并返回总数量和总页数
    /// </summary>
    public class DataAccess
    {
        /// <summary>
        /// Forwards to the private query with grouping and hands back the page table itself. On
        /// failure ds holds no tables, so dt becomes a new empty DataTable and is never null.
        /// </summary>
        public static bool ExecPageQueryMesWork(string tbname, string connectionString, string fieldkey, string where, string fieldshow, string fieldorder, string fieldgroup, int pagecurrent, int pagesize, out int pagecount, out int itemcount, out DataTable dt, out string err)
        {
            DataSet ds;
            bool success = ExecPageQuery(tbname, connectionString, fieldkey, where, fieldshow, fieldorder, fieldgroup, pagecurrent, pagesize, out pagecount, out itemcount, out ds, out err);
            dt = success ? ds.Tables[0] : new DataTable();
            return success;
        }

        /// <summary>
        /// Overload without grouping: an empty fieldgroup adds no GROUP BY clause.
        /// </summary>
        public static bool ExecPageQuery(string tbname, string connectionString, string fieldkey, string where, string fieldshow, string fieldorder, int pagecurrent, int pagesize, out int pagecount, out int itemcount, out DataSet ds, out string msg)
        {
            return ExecPageQuery(tbname, connectionString, fieldkey, where, fieldshow, fieldorder, "", pagecurrent, pagesize, out pagecount, out itemcount, out ds, out msg);
        }

        private static bool ExecPageQuery(string tbname, string connectionString, string fieldkey, string where, string fieldshow, string fieldorder, string fieldgroup, int pagecurrent, int pagesize, out int pagecount, out int itemcount, out DataSet ds, out string msg)
        {
            pagecount = 0;
            itemcount = 0;
            ds = new DataSet();
            msg = "";
            // tbname, where and fieldgroup go into the SQL text exactly as given, so each must be
            // a valid T-SQL fragment. A blank where or fieldgroup leaves out its whole clause.
            string from = " FROM " + tbname
                + (string.IsNullOrWhiteSpace(where) ? "" : " WHERE " + where)
                + (string.IsNullOrWhiteSpace(fieldgroup) ? "" : " GROUP BY " + fieldgroup);
            // ROW_NUMBER needs an ORDER BY, so a blank fieldorder falls back to fieldkey. If both
            // are blank, the ORDER BY is empty, the batch fails to parse, and the method returns
            // false.
            string order = string.IsNullOrWhiteSpace(fieldorder) ? fieldkey : fieldorder;
            string show = string.IsNullOrWhiteSpace(fieldshow) ? "*" : fieldshow;
            // The adapter fills one table per result set, so Tables[0] gets the single count cell
            // and Tables[1] the page. The count wraps the same select, so with grouping it counts
            // groups, not source rows.
            string sql = "SELECT COUNT(*) FROM (SELECT " + show + from + ") AS t_count;"
                + " SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY " + order + ") AS RowNumber, " + show + from + ") AS t_page"
                + " WHERE RowNumber > @first AND RowNumber <= @last ORDER BY RowNumber";
            try
            {
                using (SqlConnection cn = new SqlConnection(connectionString))
                using (SqlDataAdapter adapter = new SqlDataAdapter(sql, cn))
                {
                    // @first is exclusive and @last inclusive. Page 3 of size 10 gives 20 and 30,
                    // selecting rows 21 to 30, and page 1 gives 0 to 10.
                    adapter.SelectCommand.Parameters.AddWithValue("@first", (pagecurrent - 1) * pagesize);
                    adapter.SelectCommand.Parameters.AddWithValue("@last", pagecurrent * pagesize);
                    DataSet result = new DataSet();
                    adapter.Fill(result);
                    itemcount = Convert.ToInt32(result.Tables[0].Rows[0][0]);
                    // Ceiling division: 25 items at 10 per page gives (25 + 9) / 10 = 3 pages, and
                    // 0 items gives 0. A pagesize of 0 or less yields 0 pages instead of dividing
                    // by zero.
                    pagecount = pagesize > 0 ? (itemcount + pagesize - 1) / pagesize : 0;
                    // Dropping the count table leaves the page as Tables[0], which
                    // ExecPageQueryMesWork reads.
                    result.Tables.RemoveAt(0);
                    ds = result;
                }
                return true;
            }
            catch (Exception e)
            {
                // pagecount and itemcount stay 0, and ds stays the empty DataSet created at the
                // start.
                msg = e.Message;
                return false;
            }
        }
    }
}

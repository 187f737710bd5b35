/*
 * Turns a JSON command into SQL Server statements and returns the outcome as JSON text. SqlExec
 * reads the command text from the Param or param key and routes on its cmd value. The matching
 * handler then rebuilds the typed request, asks a *Sql builder for the statement and runs it
 * through SqlCall. Builders share one SqlParameter list with GetValue, which names each value @p0,
 * @p1 and so on from the list's current count, so names stay unique across the SET, WHERE and
 * range parts. The paging handlers pass a null list instead, so values become N'...' text literals
 * inside a where string handed to a stored procedure.
 */
using Newtonsoft.Json;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace DataLinkMesWork
{
    public class DbCallType1003_SqlCmd
    {
        /// <summary>
        /// Param wins over param when both keys are present. Each handler reparses the same text
        /// into its own class, so the Cmd read only decides the route. An unknown cmd value leaves
        /// the result as the literal { }.
        /// </summary>
        public static string SqlExec(JsonData json)
        {
            string result = "{ }";

            string param = "";
            if (json.Keys.Contains("Param"))
            {
                if (json["Param"] != null) param = json["Param"].ToString();
            }
            else if (json.Keys.Contains("param"))
            {
                if (json["param"] != null) param = json["param"].ToString();
            }

            Cmd cmd = JsonConvert.DeserializeObject<Cmd>(param);

            switch (cmd.cmd)
            {
                case Cmd.Insert:
                    result = Insert(param);
                    break;
                case Cmd.Select:
                    result = Select(param);
                    break;
                case Cmd.Select_check:
                    result = Select_check(param);
                    break;
                case Cmd.Select_pages:
                    result = Select_pages(param);
                    break;
                case Cmd.Select_pages_check:
                    result = Select_pages_check(param);
                    break;
                case Cmd.Delete:
                    result = Delete(param);
                    break;
                case Cmd.Update:
                    result = Update(param);
                    break;
                default:
                    break;
            }
            return result;

        }

        ///<summary >
        ///查询
        ///</summary >
        private static string Select(string sqlCmd)
        {
            string result = "{ }";

            List<SqlParameter> parms = new List<SqlParameter>();
            string strSql = SelectSql(sqlCmd, parms);
            DataTable dt;
            SqlCall.ExecuteDataTable(strSql, parms.ToArray(), out dt);
            // Newtonsoft serializes a DataTable as a JSON array with one object per row, keyed by
            // column name.
            result = JsonConvert.SerializeObject(dt);
            return result;
        }

        ///<summary >
        ///查询_转换成复选框
        ///</summary >
        private static string Select_check(string sqlCmd)
        {
            string result = "{ }";

            List<SqlParameter> parms = new List<SqlParameter>();
            string strSql = SelectSql_check(sqlCmd, parms);
            DataTable dt;
            SqlCall.ExecuteDataTable(strSql, parms.ToArray(), out dt);
            result = JsonConvert.SerializeObject(dt);
            return result;
        }
        ///<summary>
        ///查询分页
        ///</summary>
        private static string Select_pages(string sqlCmd)
        {
            DataTable dt = new DataTable();
            string result = "{ }";

            // Here the page number and size come from the request, unlike in Select_pages_check.
            Select_pages param = JsonConvert.DeserializeObject<Select_pages>(sqlCmd);
            int intCurrentPage = param.PageCurrent;
            int intPageSize = param.PageSize;

            // The null parameter list passed below makes GetWhereString write values as quoted
            // text. Replace then strips the WHERE keyword, so the stored procedure gets bare
            // conditions; with no filters the string is 1 = 1.
            string tbname;
            string fieldshow;
            string where;
            string fieldkey;
            string fieldorder;

            where = GetWhereString(param.Where, param.WhereTime, null);
            where = where.Replace("WHERE", "");

            fieldorder = GetOrderPage(param.fieldOrder);
            fieldshow = Get_fieldshow(param.fieldshow);
            fieldkey = param.fieldkey;
            tbname = param.tbname;

            int intPageCount;
            int intItemCount;
            bool success = SqlCall.ExecPageQuery(tbname, fieldkey, where, fieldshow, fieldorder, intCurrentPage, intPageSize, out intPageCount, out intItemCount, out dt);

            result = JsonConvert.SerializeObject(dt);


            // Counts go back as strings, so the final text looks like {"result":[rows],"output":[{
            // "ItemCount":"47","PageCount":"4"}]} for an item count of 47 and a page count of 4.
            string strFieldOutput = "[{ \"ItemCount\":\"" + intItemCount.ToString() + "\",\"PageCount\":\"" + intPageCount.ToString() + "\"}]";

            result = "{\"result\":" + result + ",\"output\":" + strFieldOutput + "}";

            return result;
        }


        ///<summary>
        ///查询分页复选框
        ///</summary>
        private static string Select_pages_check(string sqlCmd)
        {
            // Paging is fixed to the first page of 15 rows; PageCurrent and PageSize in the
            // request are not read.
            int intCurrentPage = 1;
            int intPageSize = 15;

            DataTable dt = new DataTable();
            string result = "{ }";


            Select_pages_check param = JsonConvert.DeserializeObject<Select_pages_check>(sqlCmd);

            // GetWhereString_check below starts its text with WHERE when any filter applies;
            // Replace removes that keyword before the text goes to the stored procedure.
            string tbname;
            string fieldshow;
            string where;
            string fieldkey;
            string fieldorder;

            where = GetWhereString_check(param.Where, param.WhereTime, null);
            where = where.Replace("WHERE", "");

            fieldorder = GetOrderPage(param.fieldOrder);
            fieldshow = Get_fieldshow(param.fieldshow);
            // The key column name is wrapped in single quotes here, whereas Select_pages passes it
            // unchanged.
            fieldkey = "'" + param.fieldkey + "'";
            tbname = param.tbname;

            int intPageCount;
            int intItemCount;

            bool success = SqlCall.ExecPageQuery(tbname, fieldkey, where, fieldshow, fieldorder, intCurrentPage, intPageSize, out intPageCount, out intItemCount, out dt);

            result = JsonConvert.SerializeObject(dt);

            string strFieldOutput = "[{ \"ItemCount\":\"" + intItemCount.ToString() + "\",\"PageCount\":\"" + intPageCount.ToString() + "\"}]";

            result = "{\"result\":" + result + ",\"output\":" + strFieldOutput + "}";

            return result;
        }

        ///<summary >
        ///插入
        ///</summary >
        private static string Insert(string sqlCmd)
        {
            // The result is [{ "result":"1"}] only when SqlCall hands back an empty error message;
            // otherwise it stays "0".
            string result = "[{ \"result\":\"0\"}]";

            List<SqlParameter> parms = new List<SqlParameter>();
            string strSql = InsertSql(sqlCmd, parms);

            string errorMessage;
            SqlCall.ExecuteNonQuery(strSql, parms.ToArray(), out errorMessage);

            if (errorMessage == "")
            {
                result = "[{ \"result\":\"1\"}]";
            }

            return result;
        }


        ///<summary >
        ///删除
        ///</summary >
        private static string Delete(string sqlCmd)
        {
            string result = "[{ \"result\":\"0\"}]";

            List<SqlParameter> parms = new List<SqlParameter>();
            string strSql = DeleteSql(sqlCmd, parms);

            string errorMessage;
            SqlCall.ExecuteNonQuery(strSql, parms.ToArray(), out errorMessage);

            if (errorMessage == "")
            {
                result = "[{ \"result\":\"1\"}]";
            }

            return result;
        }


        ///<summary >
        ///修改
        ///</summary >
        private static string Update(string sqlCmd)
        {
            string result = "[{ \"result\":\"0\"}]";
            string strSql;
            List<SqlParameter> parms = new List<SqlParameter>();
            strSql = UpdateSql(sqlCmd, parms);
            // An empty statement means UpdateSql rejected the request (no columns, mismatched
            // counts or no conditions), so nothing runs and 0 is returned.
            if (strSql.Length < 1)
                return result;

            string errorMessage;
            SqlCall.ExecuteNonQuery(strSql, parms.ToArray(), out errorMessage);
            if (errorMessage == "")
            {
                result = "[{ \"result\":\"1\"}]";
            }

            return result;
        }

        ///<summary>
        ///插入Sql
        ///</summary>
        private static string InsertSql(string sqlCmd, List<SqlParameter> parms)
        {
            // String values that contain a recognised SQL function go into the statement as
            // written; every other value becomes a parameter.
            Insert param = JsonConvert.DeserializeObject<Insert>(sqlCmd);
            string strSql = "";
            string strFieldName = "";
            string strFieldValue = "";

            foreach (var item in param.fieldshow)
            {
                strFieldName = strFieldName + GetName(item) + ",";
            }

            // At least one column is needed: with an empty list LastIndexOf gives -1 and Remove
            // throws ArgumentOutOfRangeException.
            strFieldName = strFieldName.Remove(strFieldName.LastIndexOf(","), 1);
            strFieldName = "(" + strFieldName + ")";

            foreach (var item in param.values)
            {
                if (item is string)
                {
                    if (cheackValueSpecialFormat(item.ToString()))
                    {
                        strFieldValue = strFieldValue + " " + item + " , ";
                    }
                    else
                    {
                        strFieldValue = strFieldValue + " " + GetValue(item, parms) + " , ";
                    }
                }
                else
                {
                    strFieldValue = strFieldValue + GetValue(item, parms) + ",";
                }
            }

            // For values ["getdate()", 5] the text is " getdate() , @p0," and dropping the last
            // comma gives ( getdate() , @p0).
            strFieldValue = strFieldValue.Remove(strFieldValue.LastIndexOf(","), 1);
            strFieldValue = "(" + strFieldValue + ")";

            strSql = " INSERT INTO " + GetName(param.tbname) + strFieldName + " VALUES " + strFieldValue;
            return strSql;
        }
        ///<summary >
        ///删除Sql
        ///</summary >
        private static string DeleteSql(string sqlCmd, List<SqlParameter> parms)
        {
            Delete param = JsonConvert.DeserializeObject<Delete>(sqlCmd);

            string where = GetWhereString(param.Where, param.WhereTime, parms);
            // The check uses the request's list counts, so a delete needs at least one Where or
            // WhereTime entry; otherwise an empty statement comes back.
            if (param.Where.Count + param.WhereTime.Count < 1) return "";

            string strSql = "DELETE  FROM " + GetName(param.tbname);
            // GetWhereString never returns fewer than two characters (at least " 1 = 1 " or range
            // text), so this test always adds the clause; the same holds in UpdateSql and
            // SelectSql.
            if (where.Length > 1)
            {
                strSql = strSql + " where " + where;
            }

            return strSql;
        }


        ///<summary >
        ///更新Sql
        ///</summary >
        private static string UpdateSql(string sqlCmd, List<SqlParameter> parms)
        {
            Update param = JsonConvert.DeserializeObject<Update>(sqlCmd);
            string strField = "";

            // An empty column list, or a column count that differs from the value count, yields an
            // empty statement, which Update treats as failure.
            if (param.fieldshow.Count < 1) return "";
            if (param.fieldshow.Count != param.values.Count) return "";

            // For fieldshow ["qty","ts"] and values [3, "getdate()"] the loop builds [qty] = @p0 ,
            // [ts] = getdate() , and the last comma is removed below.
            for (int i = 0; i < param.fieldshow.Count; i++)
            {

                if (param.values[i] is string)
                {
                    if (cheackValueSpecialFormat(param.values[i].ToString()))
                    {
                        strField = strField + GetName(param.fieldshow[i]) + " = " + param.values[i] + " , ";
                    }
                    else
                    {
                        strField = strField + GetName(param.fieldshow[i]) + " = " + GetValue(param.values[i], parms) + " , ";
                    }
                }
                else
                {
                    strField = strField + GetName(param.fieldshow[i]) + " = " + GetValue(param.values[i], parms) + " , ";
                }


            }

            strField = strField.Remove(strField.LastIndexOf(","), 1);


            // WHERE values go into the same list after the SET values, so their names continue the
            // numbering, e.g. @p1 after @p0.
            string where = GetWhereString(param.Where, param.WhereTime, parms);
            if (param.Where.Count + param.WhereTime.Count < 1) return "";

            string strSql = "UPDATE " + GetName(param.tbname) + " SET " + strField;
            if (where.Length > 1)
            {
                strSql = strSql + " where " + where;
            }
            return strSql;
        }




        // 检查特殊写入格式
        private static bool cheackValueSpecialFormat(string fieldValue)
        {
            bool success = false;

            // Matching is on lower-case text anywhere in the value, so GETDATE() counts, as does
            // any string that merely contains convert(. The row_number and case markers need a
            // trailing space.
            fieldValue = fieldValue.ToLower();

            // 时间函数
            if (fieldValue.Contains("getdate"))
            {
                success = true;
            }

            // sql转换时间、字符串函数
            if (fieldValue.Contains("convert("))
            {
                success = true;
            }
            if (fieldValue.Contains("left("))
            {
                success = true;
            }
            // sql 排序函数
            if (fieldValue.Contains("rank()"))
            {
                success = true;
            }
            if (fieldValue.Contains("case "))
            {
                success = true;
            }
            if (fieldValue.Contains("row_number "))
            {
                success = true;
            }

            return success;
        }

        ///<summary >
        ///查询Sql
        ///</summary >
        private static string SelectSql(string sqlCmd, List<SqlParameter> parms)
        {
            Select param = JsonConvert.DeserializeObject<Select>(sqlCmd);


            string where = GetWhereString(param.where, param.WhereTime, parms);
            string strOrderBy;
            string fieldshow = Get_fieldshow(param.fieldshow);
            string fieldGroup = Get_fieldGroup(param.group);

            // The table name and column list are used as written, without the brackets GetName
            // adds; GROUP BY is appended before ORDER BY.
            string strSql = "SELECT " + fieldshow + " FROM " + param.tbname;
            if (where.Length > 1)
            {
                strSql = strSql + " WHERE " + where;
            }

            strSql += fieldGroup;

            if (param.fieldOrder.Count > 0)
            {
                strOrderBy = GetOrder(param.fieldOrder);
                strSql += strOrderBy;
            }
            return strSql;
        }

        /// <summary>
        /// Joins names with ", " and drops the final comma, so ["id","name"] gives "id, name " with
        /// a trailing space. At least one entry is needed, because Remove throws when no comma
        /// exists.
        /// </summary>
        private static string Get_fieldshow(List<string> fieldshow)
        {
            string strField = "";
            foreach (var item in fieldshow)
            {
                strField = strField + item + ", ";
            }
            strField = strField.Remove(strField.LastIndexOf(","), 1);
            return strField;
        }

        /// <summary>
        /// ["a","b"] gives " GROUP BY a, b " and an empty list gives an empty string, so callers
        /// can append the result without a check.
        /// </summary>
        private static string Get_fieldGroup(List<string> fieldGroup)
        {
            string strField = "";
            if (fieldGroup.Count > 0)
            {
                foreach (var item in fieldGroup)
                {
                    strField = strField + item + ", ";
                }

                strField = " GROUP BY " + strField.Remove(strField.LastIndexOf(","), 1);
            }

            return strField;
        }

        ///<summary >
        ///查询带打勾Sql
        ///</summary >
        private static string SelectSql_check(string sqlCmd, List<SqlParameter> parms)
        {
            Select_check param = JsonConvert.DeserializeObject<Select_check>(sqlCmd);
            string strOrderBy, where;


            string strField = Get_fieldshow(param.fieldshow);


            where = GetWhereString_check(param.where_check, param.WhereTime, parms);

            // When filters exist, where already starts with WHERE, so it is appended without
            // adding the keyword.
            string strSql = "SELECT " + strField + " FROM " + param.tbname;
            if (where.Length > 1)
            {
                strSql = strSql + where;
            }
            if (param.fieldOrder.Count > 0)
            {
                strOrderBy = GetOrder(param.fieldOrder);
                strSql += strOrderBy;
            }

            return strSql;
        }

        /// <summary>
        /// ["id desc","name"] gives " ORDER BY id desc,name". Callers use this only when the list
        /// has items, because an empty list makes Remove throw.
        /// </summary>
        private static string GetOrder(List<string> fieldOrder)
        {
            string result = "";

            foreach (var item in fieldOrder)
            {
                result += item + ",";
                
            }

            result = result.Remove(result.LastIndexOf(","), 1);
            result = " ORDER BY " + result;
            return result;
        }

        /// <summary>
        /// Builds the same comma list without the ORDER BY keyword for the stored procedure;
        /// because of TrimEnd, an empty list gives an empty string.
        /// </summary>
        private static string GetOrderPage(List<string> fieldOrder)
        {
            string result = "";

            foreach (var item in fieldOrder)
            {
                result += item + ",";
            }

            result = result.TrimEnd(',');
            return result;
        }

        private static string GetWhereString(List<Where> Where, List<WhereTime> WhereTime, List<SqlParameter> parms)
        {
            string where = " 1 = 1 ";
            if (Where.Count > 0)
            {
                where = where + GetWhere(Where, parms);

                if (WhereTime.Count > 0)
                {
                    where = where + " AND " + GetWhereTime(WhereTime, parms);
                }
            }
            else
            {
                if (WhereTime.Count > 0)
                {
                    where = GetWhereTime(WhereTime, parms);
                }
            }

            return where;
        }
        /// <summary>
        /// Each item gets a leading AND, relying on the seed in GetWhereString to start the chain.
        /// </summary>
        private static string GetWhere(List<Where> Where, List<SqlParameter> parms)
        {
            string result = "";
            for (int i = 0; i < Where.Count; i++)
            {
                string item = GetWhereItem(Where[i], parms);
                result = result + " AND " + item;
            }
            return result;
        }

        /// <summary>
        /// Joins range items with AND but adds no leading AND; an empty list gives an empty string.
        /// </summary>
        private static string GetWhereTime(List<WhereTime> WhereTime, List<SqlParameter> parms)
        {
            string result = "";
            for (int i = 0; i < WhereTime.Count; i++)
            {
                string item = GetWhereTimeItem(WhereTime[i], parms);
                if (i == 0)
                {
                    result = result + item;
                }
                else
                {
                    result = result + " AND " + item;
                }
            }
            return result;
        }

        /// <summary>
        /// Only IsCheck entries become conditions. The result starts with WHERE when any condition
        /// exists and is empty otherwise. Range parameters get lower numbers than the checked ones
        /// because strWhereTime is built first.
        /// </summary>
        private static string GetWhereString_check(List<Where_check> Where, List<WhereTime> WhereTime, List<SqlParameter> parms)
        {
            string where = "";
            string strWhereTime = GetWhereTime(WhereTime, parms);
            int intWhereCount = 0;
            for (int i = 0; i < Where.Count; i++)
            {
                if (Where[i].IsCheck)
                {
                    string item = GetWhereItem(Where[i], parms);
                    if (intWhereCount == 0)
                    {
                        where = " WHERE " + item;
                    }
                    else
                    {
                        where = where + " AND " + item;
                    }
                    intWhereCount++;
                }
            }

            if (intWhereCount > 0)
            {
                if (WhereTime.Count > 0)
                {
                    where = where + " AND " + strWhereTime;
                }
            }
            else
            {
                if (WhereTime.Count > 0)
                {
                    where = " WHERE " + strWhereTime;
                }
            }

            return where;
        }

        private static string GetWhereItem(Where_check item, List<SqlParameter> parms)
        {
            // Checked filters are always equality tests, whatever the value type.
            string where = " (" + GetName(item.fieldname) + "=" + GetValue(item.value, parms) + ") ";

            return where;
        }

        private static string GetWhereTimeItem(WhereTime item, List<SqlParameter> parms)
        {
            // An inclusive range on one column, e.g. ([t]>=@p0 AND [t]<=@p1); both bounds become
            // parameters.
            string where = " (" + GetName(item.fieldname) + ">=" + GetValue(item.start, parms) + " AND " + GetName(item.fieldname) + "<=" + GetValue(item.end, parms) + ") ";

            return where;
        }

        private static string GetWhereItem(Where item, List<SqlParameter> parms)
        {
            string where;

            // Only string values reach the in form; a non-string value with logic in goes to
            // GetLogic, which throws.
            if (item.value is string)
            {
                if (item.logic == null || item.logic == "" || item.logic == "=")
                {
                    where = "(" + GetName(item.fieldname) + " = " + GetValue(item.value, parms) + ")";
                }
                else
                {
                    if (item.logic == "in")
                    {
                        where = "(" + GetName(item.fieldname) + " " + item.logic + " " + GetValueList(item.value.ToString(), parms) + ")";
                    }
                    else
                    {
                        where = "(" + GetName(item.fieldname) + " " + GetLogic(item.logic) + " " + GetValue(item.value, parms) + ")";
                    }
                }

            }
            else
            {
                if (item.logic == null || item.logic == "")
                {
                    where = "(" + GetName(item.fieldname) + " = " + GetValue(item.value, parms) + ")";
                }
                else
                {
                    where = "(" + GetName(item.fieldname) + " " + GetLogic(item.logic) + " " + GetValue(item.value, parms) + ")";
                }
            }
            return where;
        }

        // 表名、字段名加方括号（"]" 写两次），带点的名称逐段加
        private static string GetName(string name)
        {
            // dbo.Orders becomes [dbo].[Orders], and a]b becomes [a]]b].
            return "[" + name.Replace("]", "]]").Replace(".", "].[") + "]";
        }

        // 值作为参数传入；parms 为 null 时（分页条件由存储过程拼进语句）写成文本常量，单引号写两次
        private static string GetValue(object value, List<SqlParameter> parms)
        {
            if (parms == null)
            {
                return "N'" + Convert.ToString(value, CultureInfo.InvariantCulture).Replace("'", "''") + "'";
            }
            // The name comes from the list's count before the add, so an empty list yields @p0,
            // and null is stored as DBNull.Value. When parms is null, O'Neil becomes N'O''Neil'
            // and null becomes N''.
            parms.Add(new SqlParameter("@p" + parms.Count, value ?? DBNull.Value));
            return "@p" + (parms.Count - 1);
        }

        // in 的列表，如 ('a','b') 或 (1,2)：每一项作为一个值
        private static string GetValueList(string list, List<SqlParameter> parms)
        {
            List<string> values = new List<string>();
            // Quoted items, with an optional N and doubled quotes, yield their inner text with the
            // quotes undoubled; bare tokens are taken whole. ('a','b''c', 3) becomes (@p0,@p1,@p2)
            // holding a, b'c and the string 3; text with no items gives ().
            foreach (Match item in Regex.Matches(list, @"N?'((?:[^']|'')*)'|[^\s,()']+"))
            {
                values.Add(GetValue(item.Groups[1].Success ? item.Groups[1].Value.Replace("''", "'") : item.Value, parms));
            }
            return "(" + string.Join(",", values) + ")";
        }

        // 比较运算符只取下列几种
        private static string GetLogic(string logic)
        {
            // The comparison ignores case and surrounding spaces, but the original text is
            // returned, so " LIKE " passes and is inserted as written; anything else throws
            // ArgumentException.
            if (Array.IndexOf(new[] { "=", "<>", "!=", ">", ">=", "<", "<=", "like", "not like" }, logic.Trim().ToLower()) < 0)
            {
                throw new ArgumentException("logic: " + logic);
            }
            return logic;
        }

    }

}

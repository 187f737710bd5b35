/*
 * Request shapes for the JSON command text that DbCallType1003_SqlCmd handles. The text is first
 * read as Cmd to get its cmd string, then read again as the one class whose constant matched, so a
 * single JSON object carries both the routing key and the payload. Column lists pair with value
 * lists by position. Filters come in three kinds: Where for compare or in tests, Where_check for
 * equality tests that apply only when IsCheck is true, and WhereTime for inclusive ranges.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using BasicData;
using Newtonsoft.Json;

namespace DataLinkMesWork
{
    /// <summary>
    /// Pairs a type tag with an Insert payload; the other *Type classes below follow the same shape
    /// for their own command.
    /// </summary>
    public class InsertType
    {
        public string type;
        public Insert value;
    }
    public class SelectType
    {
        public string type;
        public Select value;
    }

    public class Select_checkType
    {
        public string type;
        public Select_check value;
    }

    public class Select_pagesType
    {
        public string type;
        public Select_pages value;
    }

    public class Select_pages_checkType
    {
        public string type;
        public Select_pages_check value;
    }
    
    public class DeleteType
    {
        public string type;
        public Delete value;
    }

    public class UpdateType
    {
        public string type;
        public Update value;
    }





    /// <summary>
    /// Only cmd is filled when a request is read for routing; the constants are the exact,
    /// case-sensitive strings that the switch in SqlExec compares against.
    /// </summary>
    public class Cmd
    {
        public string cmd;
        public const string Insert = "Insert";
        public const string Select = "Select";
        public const string Select_check = "Select_check";
        public const string Select_pages = "Select_pages";
        public const string Select_pages_check = "Select_pages_check";
        public const string Delete = "Delete";
        public const string Update = "Update";
    }

    public class Insert
    {
        public string cmd;
        public string tbname;
        /// <summary>
        /// Column names, matched to values by index; InsertSql does not compare the two counts.
        /// </summary>
        public List<string> fieldshow = new List<string>();
        public List<object> values = new List<object>();
    }
    public class Select
    {
        public string cmd;
        public string tbname;
        public List<string> fieldshow = new List<string>();
        public List<Where> where = new List<Where>();
        public List<string> fieldOrder = new List<string>();
        /// <summary>
        /// When no exact match exists, Newtonsoft matches JSON property names without regard to
        /// case, so where here and Where in the paging classes both accept either spelling.
        /// </summary>
        public List<WhereTime> WhereTime = new List<WhereTime>();
        public List<string> group = new List<string>();
    }
    public class Select_check
    {
        public string cmd;
        public string tbname;
        public List<string> fieldshow = new List<string>();
        public List<Where_check> where_check = new List<Where_check>();
        public List<string> fieldOrder = new List<string>();
        public List<WhereTime> WhereTime = new List<WhereTime>();
    }

    public class Select_pages
    {
        public string cmd;
        public string tbname;
        public string fieldkey;
        public List<string> fieldshow = new List<string>();
        public int PageCurrent;
        public int PageSize;
        /// <summary>
        /// The handlers do not read this; the stored procedure's page and item counts come back in
        /// the output section instead.
        /// </summary>
        public int PageCount;
        public int ItemCount;
        public List<Where> Where = new List<Where>();
        public List<string> fieldOrder = new List<string>();
        public List<WhereTime> WhereTime = new List<WhereTime>();
    }
    public class Select_pages_check
    {
        public string cmd;
        public string tbname;
        public string fieldkey;
        public List<string> fieldshow = new List<string>();
        public int PageCurrent;
        public int PageSize;
        public int PageCount;
        public int ItemCount;
        /// <summary>
        /// Despite its name, this holds Where_check items, so only entries with IsCheck set become
        /// conditions.
        /// </summary>
        public List<Where_check> Where = new List<Where_check>();
        public List<string> fieldOrder = new List<string>();
        public List<WhereTime> WhereTime = new List<WhereTime>();
    }

    public class Delete
    {
        public string cmd;
        public string tbname;
        public List<Where> Where = new List<Where>();
        public List<WhereTime> WhereTime = new List<WhereTime>();
    }

    public class Update
    {
        public string cmd;
        public string tbname;
        public List<string> fieldshow = new List<string>();
        public List<object> values = new List<object>();
        public List<Where> Where = new List<Where>();
        public List<WhereTime> WhereTime = new List<WhereTime>();
    }

    public class Where
    {
        public string fieldname;
        public object value;
        /// <summary>
        /// Null, empty or = means equality; in expects a parenthesised list as a string value; any
        /// other operator must be one that GetLogic accepts.
        /// </summary>
        public string logic;
    }

    public class Where_check
    {
        public bool IsCheck;
        public string fieldname;
        public object value;
    }

    public class WhereTime
    {
        public string fieldname;
        /// <summary>
        /// Inclusive bounds, sent as text and compared with &gt;= and &lt;= against the same
        /// column.
        /// </summary>
        public string start;
        public string end;
    }
}

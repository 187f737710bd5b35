/*
 * Each test sends one request type to the program's HTTP start, checks the exact reply text, and
 * for writing requests reads the table back with a type 3 query. Tables and procedures are dropped
 * and recreated by name, so a test starts from the same rows on every run. Helpers from the Server
 * class start the program once, build the Param text and compare replies against its Done and
 * Failed constants.
 */
using System;
using System.Text;
using BasicData;
using Newtonsoft.Json.Linq;
using Xunit;
using static DataLinkMesWork.Tests.Server;

namespace DataLinkMesWork.Tests
{
    /// <summary>
    /// Jobs 1 to 17: one request type each, POSTed to the running start.
    /// </summary>
    public class RequestTests
    {
        /// <summary>
        /// Because Create drops the table first, the three rows always get ids 1, 2 and 3 with qty
        /// equal to the id, and later asserts depend on these values.
        /// </summary>
        private static void Table(string name)
        {
            Create("table", name, "(id int identity(1,1), name nvarchar(50), qty int)");
            Sql("insert into " + name + " (name, qty) values (N'a', 1)");
            Sql("insert into " + name + " (name, qty) values (N'b', 2)");
            Sql("insert into " + name + " (name, qty) values (N'c', 3)");
        }

        [Fact]
        public void Job01_start_answers_requests_with_type_or_lower_case_type()
        {
            // The body is posted as raw text so the property name's case can be set exactly; an
            // anonymous object would always serialize as "Type". The second call checks that
            // "type" is accepted as well.
            Assert.Equal("[{\"n\":2}]", PostText("{\"Type\":3,\"Name\":\"select 1+1 as n\"}"));
            Assert.Equal("[{\"n\":3}]", PostText("{\"type\":3,\"Name\":\"select 1+2 as n\"}"));
        }

        [Fact]
        public void Job02_type1_procedure_with_ampersand_params_rows_pagination_and_output()
        {
            Table("t_job02");
            // The procedure returns one result set and sets an output parameter, so the reply
            // carries both a result and an output part.
            Create("procedure", "p_job02", "@qty int, @count int output as begin select name from t_job02 where qty >= @qty order by id; select @count = count(*) from t_job02 where qty >= @qty end");

            // The output value comes back as the string "2", not a number. With @qty=2 only rows b
            // and c match.
            Assert.Equal("{\"result\":[{\"name\":\"b\"},{\"name\":\"c\"}],\"output\":[{\"@count\":\"2\"}]}",
                Post(new { Type = 1, Name = "p_job02", Param = "@qty=2=int&@count=0=int=output" }));
            // With "2&2" and @qty=1, all three rows match, so total is 3 and page 2 of size 2
            // holds only the third row, c.
            Assert.Equal("{\"result\":{\"total\":3,\"rows\":[{\"name\":\"c\"}]},\"output\":[{\"@count\":\"3\"}]}",
                Post(new { Type = 1, Name = "p_job02", Param = "@qty=1=int&@count=0=int=output", Pagination = "2&2" }));
        }

        [Fact]
        public void Job03_type2_procedure_without_rows_writes()
        {
            Table("t_job03");
            Create("procedure", "p_job03", "@name nvarchar(50) as insert into t_job03 (name, qty) values (@name, 9)");

            // The parameter has no type part, and the insert still stores the text d; qty is fixed
            // at 9 by the procedure.
            Assert.Equal(Done, Post(new { Type = 2, Name = "p_job03", Param = "@name=d" }));
            Assert.Equal("[{\"qty\":9}]", Query("select qty from t_job03 where name = 'd'"));
        }

        [Fact]
        public void Job04_type3_query_answers_rows()
        {
            Table("t_job04");
            Assert.Equal("[{\"name\":\"c\"}]", Query("select top 1 name from t_job04 order by id desc"));
        }

        [Fact]
        public void Job05_type4_statement_changes_rows()
        {
            Table("t_job05");
            // Row a keeps qty 1 and the others go from 2 and 3 to 20 and 30, which shows the where
            // clause was applied.
            Assert.Equal(Done, Post(new { Type = 4, Name = "update t_job05 set qty = qty * 10 where name <> 'a'" }));
            Assert.Equal("[{\"qty\":1},{\"qty\":20},{\"qty\":30}]", Query("select qty from t_job05 order by id"));
        }

        [Fact]
        public void Job06_type5_procedure_with_typed_params()
        {
            Create("procedure", "p_job06", "@n int, @s nvarchar(50) as select @n + 1 as n, @s as s");
            // Parameters are separated by '|' and the name, value and type by '&'. The reply shows
            // 5 arrived as an integer, since n is 6, and x as text.
            Assert.Equal("[{\"n\":6,\"s\":\"x\"}]", Post(new { Type = 5, Name = "p_job06", Param = "@n&5&Int|@s&x&String" }));
        }

        [Fact]
        public void Job07_type7_rebuilds_a_table_from_rows()
        {
            // No table is created beforehand, so the request itself must build t_job07 from the
            // rows' keys.
            Assert.Equal(Done, Post(new { Type = 7, Name = "t_job07", Param = new[] { new { code = "A", qty = "1" }, new { code = "B", qty = "2" } } }));
            Assert.Equal(Done, Post(new { Type = 7, Name = "t_job07", Param = new[] { new { code = "C", qty = "3" }, new { code = "D", qty = "4" } } }));
            // Only the second batch C and D remains, so the second post replaced the first rows
            // instead of adding to them. The rows are ordered by a TableId column that no request
            // names.
            Assert.Equal("[{\"code\":\"C\",\"qty\":\"3\"},{\"code\":\"D\",\"qty\":\"4\"}]", Query("select code, qty from t_job07 order by TableId"));
        }

        [Fact]
        public void Job08_type11_procedure_with_json_params_page_and_output()
        {
            Table("t_job08");
            Create("procedure", "p_job08", "@name nvarchar(50), @count int output as begin select name from t_job08 where name >= @name order by id; select @count = count(*) from t_job08 end");
            string param = Params(new { name = "@name", value = "a" }, new { name = "@count", value = "", type = "int", output = "1" });

            // pageSize and pageList are sent as separate fields here, where type 1 uses the
            // Pagination text. All three names are >= 'a', so page 2 of size 2 holds c.
            Assert.Equal("{\"result\":{\"total\":3,\"rows\":[{\"name\":\"c\"}]},\"output\":[{\"@count\":\"3\"}]}",
                Post(new { Type = 11, Name = "p_job08", Param = param, pageSize = 2, pageList = 2 }));
        }

        [Fact]
        public void Job09_type111_report_answers_item_count()
        {
            Table("t_job09");
            Create("procedure", "p_job09", "@ItemCount int output as begin select name from t_job09 where qty = 1; select @ItemCount = count(*) from t_job09 end");
            // The output parameter is named without '@'.
            string param = Params(new { name = "ItemCount", value = "", type = "int", output = "1" });

            // Unlike type 1, output is the bare number 3, not an array of name-value objects.
            Assert.Equal("{\"result\":[{\"name\":\"a\"}],\"output\":3}", Post(new { Type = 111, Name = "p_job09", Param = param }));
        }

        [Fact]
        public void Job10_type12_procedure_without_rows_writes()
        {
            Table("t_job10");
            Create("procedure", "p_job10", "@name nvarchar(50) as delete from t_job10 where name = @name");

            // Row b is deleted, leaving a and c in id order.
            Assert.Equal(Done, Post(new { Type = 12, Name = "p_job10", Param = Params(new { name = "@name", value = "b" }) }));
            Assert.Equal("[{\"name\":\"a\"},{\"name\":\"c\"}]", Query("select name from t_job10 order by id"));
        }

        [Fact]
        public void Job11_type13_answers_every_result_set()
        {
            Table("t_job11");
            Create("procedure", "p_job11", "@qty int as begin select name from t_job11 where qty = @qty; select count(*) as n from t_job11 end");

            // Each result set is keyed Table, Table1 and so on, in the order the procedure returns
            // them.
            Assert.Equal("{\"Table\":[{\"name\":\"b\"}],\"Table1\":[{\"n\":3}]}",
                Post(new { Type = 13, Name = "p_job11", Param = Params(new { name = "@qty", value = "2" }) }));
        }

        [Fact]
        public void Job12_types21_and_22_run_the_named_procedure()
        {
            Table("t_job12");
            Create("procedure", "p_job12", "@qty int as select name from t_job12 where qty = @qty");

            // Type 21 takes JSON parameters and type 22 takes the '='-separated form, yet both run
            // the same procedure.
            Assert.Equal("[{\"name\":\"c\"}]", Post(new { Type = 21, Name = "p_job12", Param = Params(new { name = "@qty", value = "3" }) }));
            Assert.Equal("[{\"name\":\"a\"}]", Post(new { Type = 22, Name = "p_job12", Param = "@qty=1=int" }));
        }

        [Fact]
        public void Job13_type1001_inserts_with_json_params_and_answers_the_new_id()
        {
            Table("t_job13");
            // The entry named "output" with an empty value asks for the new row's id. Three rows
            // already exist, so the id is 4.
            string param = Params(new { name = "@name", value = "d" }, new { name = "@qty", value = "7", type = "int" }, new { name = "output", value = "" });

            Assert.Equal("{\"result\":[{ \"result\":\"1\"}],\"output\":4}",
                Post(new { Type = 1001, Name = "insert into t_job13 (name, qty) values (@name, @qty)", Param = param }));
            // Reading back id 4 ties the reply's output to the row that was inserted.
            Assert.Equal("[{\"name\":\"d\",\"qty\":7}]", Query("select name, qty from t_job13 where id = 4"));
        }

        [Fact]
        public void Job14_type1002_selects_with_json_params()
        {
            Table("t_job14");
            Assert.Equal("[{\"name\":\"b\"}]",
                Post(new { Type = 1002, Name = "select name from t_job14 where qty = @qty", Param = Params(new { name = "@qty", value = "2", type = "int" }) }));
        }

        [Fact]
        public void Job15_type3001_json_crud_commands()
        {
            Table("t_job15");
            Sql("alter table t_job15 add made datetime");
            // Each row's made day equals its qty, so b falls on day 2. The Select_check time
            // window below relies on this.
            Sql("update t_job15 set made = '2026-01-0' + cast(qty as nvarchar(1))");
            // Param carries the command as JSON text nested inside the JSON request, not as a
            // nested object.
            Func<object, string> exec = command => Post(new { Type = 3001, Param = Newtonsoft.Json.JsonConvert.SerializeObject(command) });

            // After this insert, d has id 4; after the delete below, rows b (id 2), c (id 3) and d
            // remain.
            Assert.Equal(Done, exec(new { cmd = "Insert", tbname = "t_job15", fieldshow = new[] { "name", "qty" }, values = new object[] { "d", 4 } }));
            Assert.Equal(Done, exec(new { cmd = "Update", tbname = "t_job15", fieldshow = new[] { "qty" }, values = new object[] { 40 }, Where = new[] { new { fieldname = "name", value = "d" } } }));
            Assert.Equal(Done, exec(new { cmd = "Delete", tbname = "t_job15", Where = new[] { new { fieldname = "name", value = "a" } } }));
            Assert.Equal("[{\"name\":\"d\",\"qty\":40}]",
                exec(new { cmd = "Select", tbname = "t_job15", fieldshow = new[] { "name", "qty" }, where = new[] { new { fieldname = "qty", value = 10, logic = ">" } } }));
            // Only b matches the checked qty = 2 condition and its made day lies inside the time
            // window. Row c is not returned, so the entry with IsCheck false does not filter.
            Assert.Equal("[{\"name\":\"b\"}]", exec(new
            {
                cmd = "Select_check", tbname = "t_job15", fieldshow = new[] { "name" },
                where_check = new[] { new { IsCheck = true, fieldname = "qty", value = (object)2 }, new { IsCheck = false, fieldname = "name", value = (object)"c" } },
                WhereTime = new[] { new { fieldname = "made", start = "2026-01-01", end = "2026-01-02 23:59" } },
                fieldOrder = new[] { "id" }
            }));
            // Ordered by id, the rows are b, c and d, so page 2 of size 2 holds d. ItemCount is 3
            // and PageCount is 2, both read back as strings.
            JObject page = JObject.Parse(exec(new { cmd = "Select_pages", tbname = "t_job15", fieldkey = "id", fieldshow = new[] { "id", "name" }, PageCurrent = 2, PageSize = 2, fieldOrder = new[] { "id" } }));
            Assert.Equal("d", (string)page["result"][0]["name"]);
            Assert.Equal("3", (string)page["output"][0]["ItemCount"]);
            Assert.Equal("2", (string)page["output"][0]["PageCount"]);
            page = JObject.Parse(exec(new { cmd = "Select_pages_check", tbname = "t_job15", fieldkey = "id", fieldshow = new[] { "id", "name" }, Where = new[] { new { IsCheck = true, fieldname = "name", value = "c" } }, fieldOrder = new[] { "id" } }));
            Assert.Equal("c", (string)page["result"][0]["name"]);
            Assert.Equal("1", (string)page["output"][0]["ItemCount"]);

            // The column name contains a space, and the name values below contain a single quote.
            // The following calls check that both are handled.
            Sql("alter table t_job15 add [made by] nvarchar(50)");
            Assert.Equal(Done, exec(new { cmd = "Insert", tbname = "t_job15", fieldshow = new[] { "name", "made by" }, values = new object[] { "O'Brien", "x" } }));
            Assert.Equal(Done, exec(new { cmd = "Update", tbname = "t_job15", fieldshow = new[] { "qty" }, values = new object[] { 6 }, Where = new[] { new { fieldname = "made by", value = "x" } } }));
            Assert.Equal("[{\"name\":\"O'Brien\",\"qty\":6}]", exec(new { cmd = "Select", tbname = "t_job15", fieldshow = new[] { "name", "qty" }, where = new[] { new { fieldname = "name", value = "O'Brien" } } }));
            // With logic "in", the value is a ready-made SQL list whose quote is doubled by the
            // caller.
            Assert.Equal("[{\"name\":\"b\"},{\"name\":\"O'Brien\"}]", exec(new { cmd = "Select", tbname = "t_job15", fieldshow = new[] { "name" }, where = new[] { new { fieldname = "name", value = "('b', 'O''Brien')", logic = "in" } }, fieldOrder = new[] { "id" } }));
            page = JObject.Parse(exec(new { cmd = "Select_pages", tbname = "t_job15", fieldkey = "id", fieldshow = new[] { "id", "qty" }, PageCurrent = 1, PageSize = 2, Where = new[] { new { fieldname = "name", value = "O'Brien" } }, fieldOrder = new[] { "id" } }));
            Assert.Equal("6", (string)page["result"][0]["qty"]);
            // A Delete without any Where must fail rather than clear the table.
            Assert.Equal(Failed, exec(new { cmd = "Delete", tbname = "t_job15" }));
            Assert.Equal(Done, exec(new { cmd = "Delete", tbname = "t_job15", Where = new[] { new { fieldname = "name", value = "O'Brien" } } }));
            // After O'Brien is removed, only b, c and d remain from all the commands above.
            Assert.Equal("[{\"name\":\"b\"},{\"name\":\"c\"},{\"name\":\"d\"}]", Query("select name from t_job15 order by id"));
        }

        [Fact]
        public void Job16_type8888_encrypts_the_name_with_the_sn_setting()
        {
            string reply = Post(new { Type = 8888, Name = "abc" });
            string text = (string)JArray.Parse(reply)[0]["result"];
            // The SN setting serves as both key and IV when the reply is decrypted.
            string sn = System.Configuration.ConfigurationManager.AppSettings["SN"];

            Assert.NotEqual("abc", text);
            Assert.Equal("abc", AesKeyIvGenerator.Decrypt(text, sn, sn));
        }

        [Fact]
        public void Job17_types5001_adds_a_user_and_5002_logs_in_with_a_token()
        {
            Create("table", "t_job17", "(UserID nvarchar(50), pwd nvarchar(50))");
            Create("procedure", "p_job17_add", "@UserID nvarchar(50), @pwd nvarchar(50) as begin insert into t_job17 values (@UserID, @pwd); select UserID from t_job17 where UserID = @UserID end");
            Create("procedure", "p_job17_login", "@UserID nvarchar(50), @pwd nvarchar(50) as select UserID from t_job17 where UserID = @UserID and pwd = @pwd");
            Func<string, string> user = pwd => Params(new { name = "@UserID", value = "u1" }, new { name = "@pwd", value = pwd });

            // Type 5001 returns the rows of the procedure, here the added UserID.
            Assert.Equal("[{\"UserID\":\"u1\"}]", Post(new { Type = 5001, Name = "p_job17_add", Param = user("secret") }));
            JObject login = JObject.Parse(Post(new { Type = 5002, Name = "p_job17_login", Param = user("secret"), UserID = "u1" }));
            Assert.Equal("u1", (string)login["result"][0]["UserID"]);
            // The second dot-separated part of the token is base64url, so '-' and '_' are mapped
            // back to '+' and '/'.
            string payload = ((string)login["token"]).Split('.')[1].Replace('-', '+').Replace('_', '/');
            // The padding brings the length to a multiple of 4, for example 10 characters get two
            // '=' and 12 get none.
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            Assert.Equal("u1", (string)JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)))["UserID"]);
            // A wrong password selects no row, and the reply is the Failed constant.
            Assert.Equal(Failed, Post(new { Type = 5002, Name = "p_job17_login", Param = user("wrong"), UserID = "u1" }));
        }
    }
}

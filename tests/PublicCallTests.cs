/*
 * Calls DataLink, the DbCallType classes, SqlCall, SQLCommon and ApplicationConfig directly rather
 * than by posting requests. The checks run against the databases the configured connection strings
 * reach. The constructor sends one query through the Server helper before each fact, so later
 * direct calls find the settings a first request sets up. Call and Bakup serialize an anonymous
 * request once and pass it to the public entry points both as JsonData and as jsonobj, the two
 * forms those methods take. Several tests drop their objects before creating them, so a rerun
 * against a kept database starts without leftovers.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Linq;
using System.Net.NetworkInformation;
using BasicData;
using Newtonsoft.Json;
using Xunit;
using static DataLinkMesWork.Tests.Server;

namespace DataLinkMesWork.Tests
{
    /// <summary>
    /// Jobs 18 to 29: the public calls, against the same stand-in; the start's first request loads
    /// the connection strings, as it does in the program.
    /// </summary>
    public class PublicCallTests
    {
        public PublicCallTests()
        {
            // The reply is discarded; only the effect of making a first request matters.
            Query("select 1 as ready");
        }

        private static string Call(string connType, int type, object request)
        {
            // One serialized body feeds both parsers, so the JsonData and jsonobj views carry the
            // same fields.
            string body = JsonConvert.SerializeObject(request);
            return DataLink.SqlWebCall(connType, type, JsonMapper.ToObject(body), JsonConvert.DeserializeObject<jsonobj>(body));
        }

        private static string Bakup(string connType, int type, object request)
        {
            string body = JsonConvert.SerializeObject(request);
            // A null connType selects the overload without a connection type. Job19 shows it
            // reaches a different backup database from "02".
            return connType == null
                ? DataLink.SqlWebCall_Bakup(type, JsonMapper.ToObject(body), JsonConvert.DeserializeObject<jsonobj>(body))
                : DataLink.SqlWebCall_Bakup(connType, type, JsonMapper.ToObject(body), JsonConvert.DeserializeObject<jsonobj>(body));
        }

        [Fact]
        public void Job18_conn_type_01_reaches_its_own_database()
        {
            // The result is ignored because the drop only makes a rerun start without t_job18.
            Call("01", 4, new { Name = "if object_id(N't_job18') is not null drop table t_job18" });
            Assert.Equal(Done, Call("01", 4, new { Name = "create table t_job18 (name nvarchar(50))" }));
            Assert.Equal(Done, Call("01", 1001, new { Name = "insert into t_job18 (name) values (@name)", Param = Params(new { name = "@name", value = "in01" }) }));

            Call("01", 4, new { Name = "if object_id(N'p_job18') is not null drop procedure p_job18" });
            Call("01", 4, new { Name = "create procedure p_job18 @n int as select name, @n as n from t_job18" });
            // Type 5 reads parameters as name&value&type text. Here @n gets 5 as Int and comes
            // back as the number 5 in column n.
            Assert.Equal("[{\"name\":\"in01\",\"n\":5}]", Call("01", 5, new { Name = "p_job18", Param = "@n&5&Int" }));
            Assert.Equal("[{\"name\":\"in01\"}]", Call("01", 3, new { Name = "select name from t_job18" }));
            // The same select fails through the Server helper's database, which shows conn type 01
            // reaches a separate database.
            Assert.Equal(Failed, Query("select name from t_job18"));

            Assert.True(DataLink.Select("01", "select name from t_job18", new ParamData[0], out DataTable dt, out string err), err);
            Assert.Equal("in01", dt.Rows[0][0]);
            // With a connection type first, the remaining arguments follow the order used in
            // Job22. Only the single row's name is checked.
            Assert.True(DataLink.SelectPage("01", "t_job18", "name", "", "name", "", "", 1, 10, out int pagecount, out int itemcount, out dt));
            Assert.Equal("in01", dt.Rows[0]["name"]);
            Assert.True(DataLink.ExecuteSql("01", "select name from t_job18", out dt, out err), err);
            Assert.Equal("in01", dt.Rows[0][0]);
            Call("01", 4, new { Name = "if object_id(N'p_job18b') is not null drop procedure p_job18b" });
            Call("01", 4, new { Name = "create procedure p_job18b as select name from t_job18" });
            // The rows arrive through the out table, and only the first cell is checked.
            DataLink.ExePROCEDURE_Type1("01", new jsonobj { Name = "p_job18b" }, out dt);
            Assert.Equal("in01", dt.Rows[0][0]);
            // Type 11 takes its request as JsonData, and the empty Param runs p_job18b without
            // parameters.
            DataLink.ExePROCEDURE_Type11("01", JsonMapper.ToObject("{\"Name\":\"p_job18b\",\"Param\":\"\"}"), out dt);
            Assert.Equal("in01", dt.Rows[0][0]);
        }

        [Fact]
        public void Job19_bakup_calls_reach_the_backup_databases()
        {
            // Each backup target gets its own t_job19, so every drop and create is repeated for
            // null and for "02".
            Bakup(null, 4, new { Name = "if object_id(N't_job19') is not null drop table t_job19" });
            Bakup("02", 4, new { Name = "if object_id(N't_job19') is not null drop table t_job19" });
            Assert.Equal(Done, Bakup(null, 4, new { Name = "create table t_job19 (name nvarchar(50))" }));
            Assert.Equal(Done, Bakup("02", 4, new { Name = "create table t_job19 (name nvarchar(50))" }));
            Assert.Equal(Done, Bakup("02", 4, new { Name = "insert into t_job19 values (N'bakup02')" }));

            Assert.Equal("[{\"name\":\"bakup02\"}]", Bakup("02", 3, new { Name = "select name from t_job19" }));
            // The copy reached with a null connType stays empty after the insert into "02", so the
            // two backups are distinct databases.
            Assert.Equal("[]", Bakup(null, 3, new { Name = "select name from t_job19" }));
            // Params adds type = "int", yet the select reads back "7" as text because the column
            // is nvarchar.
            Assert.Equal(Done, Bakup(null, 1001, new { Name = "insert into t_job19 values (@n)", Param = Params(new { name = "@n", value = "7", type = "int" }) }));
            Assert.Equal("[{\"name\":\"7\"}]", Bakup(null, 3, new { Name = "select name from t_job19" }));
            // Through SqlWebCall, conn type "02" does not reach the backup table, and neither does
            // the main database.
            Assert.Equal(Failed, Call("02", 3, new { Name = "select name from t_job19" }));
            Assert.Equal(Failed, Query("select name from t_job19"));

            Bakup(null, 4, new { Name = "if object_id(N'p_job19') is not null drop procedure p_job19" });
            Bakup("02", 4, new { Name = "if object_id(N'p_job19') is not null drop procedure p_job19" });
            // The two p_job19 bodies differ so each result shows which backup ran it: 'bakup' for
            // the overload without a conn type, 'bakup02' for "02".
            Bakup(null, 4, new { Name = "create procedure p_job19 as select N'bakup' as name" });
            Bakup("02", 4, new { Name = "create procedure p_job19 as select name from t_job19" });
            // Type3_Bakup's return string is Done even for a select; the rows go to the out table.
            Assert.Equal(Done, DataLink.ExePROCEDURE_Type3_Bakup("02", new jsonobj { Name = "select name from t_job19" }, out DataTable dt));
            DataLink.ExePROCEDURE_Type1_Bakup("02", new jsonobj { Name = "p_job19" }, out dt);
            Assert.Equal("bakup02", dt.Rows[0][0]);
            DataLink.ExePROCEDURE_Type1_Bakup(new jsonobj { Name = "p_job19" }, out dt);
            Assert.Equal("bakup", dt.Rows[0][0]);
            DataLink.ExePROCEDURE_Type11_Bakup("02", JsonMapper.ToObject("{\"Name\":\"p_job19\",\"Param\":\"\"}"), out dt);
            Assert.Equal("bakup02", dt.Rows[0][0]);
            DataLink.ExePROCEDURE_Type11_Bakup(JsonMapper.ToObject("{\"Name\":\"p_job19\",\"Param\":\"\"}"), out dt);
            Assert.Equal("bakup", dt.Rows[0][0]);
        }

        [Fact]
        public void Job20_db_call_types_run_on_the_main_database()
        {
            Sql("if object_id(N't_job20') is not null drop table t_job20");
            Create("procedure", "p_job20", "@n int, @s nvarchar(50) as select @n * 2 as n, @s as s");

            // DbCallType0 answers an empty string for this request, which supplies none of
            // p_job20's parameters.
            Assert.Equal("", DbCallType0.ExePROCEDURE(new jsonobj { Name = "p_job20" }));
            Assert.Equal(Done, DbCallType4.ExePROCEDURE(new jsonobj { Name = "create table t_job20 (name nvarchar(50))" }));
            // Type 9 answers this fixed JSON true result, with a space after the opening brace,
            // instead of Done.
            Assert.Equal("[{ \"result\":\"true\"}]", DbCallType9.ExePROCEDURE(new jsonobj { Name = "insert into t_job20 values (N'a')" }));
            Assert.Equal("[{\"name\":\"a\"}]", DbCallType3.ExePROCEDURE(new jsonobj { Name = "select name from t_job20" }));
            Assert.Equal("[{\"name\":\"a\"}]", DbCallType8.ExePROCEDURE(new jsonobj { Name = "select name from t_job20" }));
            // Several type 5 parameters are joined with |: @n = 4 as Int doubles to 8, and @s = x
            // as String is echoed.
            Assert.Equal("[{\"n\":8,\"s\":\"x\"}]", DbCallType5.ExePROCEDURE(new jsonobj { Name = "p_job20", Param = "@n&4&Int|@s&x&String" }));
            // Type 6 runs the procedure with JSON parameters and answers Done, not the rows the
            // procedure selects.
            Assert.Equal(Done, DbCallType6.ExePROCEDURE(JsonMapper.ToObject(JsonConvert.SerializeObject(new { Name = "p_job20", Param = Params(new { name = "@n", value = "1" }, new { name = "@s", value = "y" }) }))));
            // Type 7 gets a table name and a JSON array of rows as Param. The following query
            // orders by TableId, a column those rows do not carry.
            Assert.Equal(Done, DbCallType7.ExePROCEDURE(JsonMapper.ToObject(JsonConvert.SerializeObject(new { Name = "t_job20b", Param = JsonConvert.SerializeObject(new[] { new { code = "A" }, new { code = "B" } }) }))));
            Assert.Equal("[{\"code\":\"A\"},{\"code\":\"B\"}]", Query("select code from t_job20b order by TableId"));
        }

        [Fact]
        public void Job21_param_data_calls()
        {
            Create("table", "t_job21", "(id int identity(1,1), name nvarchar(50), qty int)");
            Create("procedure", "p_job21", "@name nvarchar(50), @total int output as select @total = sum(qty) from t_job21 where name = @name");
            // Parameter names appear both with and without the @ prefix in this test, and each
            // call is expected to succeed.
            ParamData[] name = { new ParamData { name = "name", value = "a" } };
            string err;

            Assert.True(DataLink.Insert("t_job21", new[] { new ParamData { name = "name", value = "a" }, new ParamData { name = "@qty", value = "1" } }, out long id, out err));
            // The table is created fresh, so the first identity is 1.
            Assert.Equal(1L, id);
            DataTable rows = new DataTable("t_job21");
            rows.Columns.Add("name");
            rows.Columns.Add("qty", typeof(int));
            rows.Rows.Add("b", 10);
            rows.Rows.Add("a", 2);
            // The DataTable carries the name t_job21, and its rows b/10 and a/2 become ids 2 and
            // 3.
            Assert.True(DataLink.Insert(rows, out err), err);
            Assert.True(DataLink.UpData("t_job21", new[] { new ParamData { name = "qty", value = "5" } }, new[] { new ParamData { name = "id", value = "1" } }, out err), err);
            // name is passed by ref to match the signature. Traced: id 1 has qty 5 after UpData,
            // so this makes id 1 = 6 and id 3 = 3.
            Assert.True(DataLink.ExecuteSql("update t_job21 set qty = qty + 1 where name = @name", ref name, out err), err);

            Assert.True(DataLink.Select("select qty from t_job21 where name = @name order by id", name, out DataTable dt, out err), err);
            // The select for name a in id order gives 6 then 3.
            Assert.Equal(new[] { "6", "3" }, dt.Rows.Cast<DataRow>().Select(r => r[0].ToString()));
            ParamData[] total = { new ParamData { name = "name", value = "a" }, new ParamData { name = "total", isOutPut = true } };
            // total[1] is flagged isOutPut with no value. After the call the procedure's sum, 6 +
            // 3 = 9, is written back into its value as text.
            Assert.True(DataLink.ExecuteStoredProcedure("p_job21", ref total, out err), err);
            Assert.Equal("9", total[1].value);
            // Deleting where name is a removes ids 1 and 3 and leaves only b, so the count is 1
            // and the dataset's first row is b.
            Assert.True(DataLink.Delete("t_job21", name, out err), err);
            Assert.True(DataLink.ExecuteOutNum("select count(*) from t_job21", out int count));
            Assert.Equal(1, count);
            Assert.True(DataLink.ExecuteDataset("select name from t_job21", out DataSet ds));
            Assert.Equal("b", ds.Tables[0].Rows[0][0]);
        }

        [Fact]
        public void Job22_paging_calls()
        {
            Create("table", "t_job22", "(id int identity(1,1), name nvarchar(50), grp int)");
            foreach (string n in new[] { "a", "b", "c", "d", "e" }) Sql("insert into t_job22 (name, grp) values (N'" + n + "', " + (n == "e" ? 2 : 1) + ")");

            // grp = 1 keeps a to d (ids 1 to 4). Ordered id desc that is d, c, b, a. Page 2 of
            // size 3 holds only a, itemcount is 4 and pagecount is ceil(4 / 3) = 2.
            Assert.True(DataLink.SelectPage("t_job22", "id", "grp = 1", "id, name", "id desc", "", 2, 3, out int pagecount, out int itemcount, out DataTable dt));
            Assert.Equal(2, pagecount);
            Assert.Equal(4, itemcount);
            Assert.Equal("a", dt.Rows[0]["name"]);

            // Grouping by grp gives two groups, so itemcount counts 2 groups, not rows. Ordered by
            // grp the counts are 4 then 1.
            Assert.True(DataLink.ExecPageQueryMesWork("t_job22", "grp", "", "grp, count(*) as n", "grp", "grp", 1, 10, out pagecount, out itemcount, out dt));
            Assert.Equal(2, itemcount);
            Assert.Equal(new[] { "4", "1" }, dt.Rows.Cast<DataRow>().Select(r => r["n"].ToString()));

            // Param is itself a JSON string of an array whose first object describes the page.
            // Five rows at size 2 give pagecount 3, and page 3 holds only e.
            string json = JsonConvert.SerializeObject(new { Param = JsonConvert.SerializeObject(new[] { new { tbname = "t_job22", fieldkey = "id", where = "", fieldshow = "name", fieldorder = "id", pagecurrent = 3, pagesize = 2 } }) });
            string reply = DataLink.ExePROCEDURE_Type1003(null, JsonMapper.ToObject(json), out dt, out pagecount, out itemcount);
            Assert.Equal("e", dt.Rows[0]["name"]);
            Assert.Contains("\"name\":\"e\"", reply);
            Assert.Equal(3, pagecount);
        }

        [Fact]
        public void Job23_files_stored_by_type15_come_back_by_type16_and_2004()
        {
            Create("table", "t_job23", "(name nvarchar(50), suffix nvarchar(10), data varbinary(max))");
            Create("procedure", "p_job23_save", "@name nvarchar(50), @suffix nvarchar(10), @data varbinary(max) as insert into t_job23 values (@name, @suffix, @data)");
            Create("procedure", "p_job23_load", "@name nvarchar(50) as select name, suffix, data from t_job23 where name = @name");
            Create("procedure", "p_job23_file", "@name nvarchar(50) as select data, name, suffix from t_job23 where name = @name");
            byte[] bytes = { 0, 1, 2, 250, 255, 37 };
            // The three Param values are empty, yet the loads below find report.pdf with the same
            // bytes. So Type15 supplies name, suffix and data from its own arguments.
            JsonData save = JsonMapper.ToObject(JsonConvert.SerializeObject(new { Name = "p_job23_save", Param = Params(new { name = "@name", value = "" }, new { name = "@suffix", value = "" }, new { name = "@data", value = "" }) }));
            JsonData load = JsonMapper.ToObject(JsonConvert.SerializeObject(new { Name = "p_job23_load", Param = Params(new { name = "@name", value = "report.pdf" }) }));
            JsonData file = JsonMapper.ToObject(JsonConvert.SerializeObject(new { Name = "p_job23_file", Param = Params(new { name = "@name", value = "report.pdf" }) }));

            // Only the absence of Failed is checked, not a particular reply.
            Assert.NotEqual(Failed, DataLink.ExePROCEDURE_Type15(null, save, "report.pdf", "pdf", bytes));

            // Type16 splits the stored name, returning report as the file name and pdf as the
            // suffix.
            Assert.Equal(Done, DataLink.ExePROCEDURE_Type16(null, load, out byte[] back, out string fileName, out string suffix));
            Assert.Equal(bytes, back);
            Assert.Equal("report", fileName);
            Assert.Equal("pdf", suffix);
            // p_job23_file selects data first, and Type2004 returns the full name report.pdf
            // unsplit.
            Assert.True(DataLink.ExePROCEDURE_Type2004(null, file, out back, out fileName, out suffix));
            Assert.Equal(bytes, back);
            Assert.Equal("report.pdf", fileName);

            foreach (string connType in new[] { null, "02" })
            {
                Bakup(connType, 4, new { Name = "if object_id(N'p_job23_bak') is not null drop procedure p_job23_bak" });
                // Both backups get the same procedure returning a fixed three-byte value, so
                // either overload should read 0, 1, 255.
                Bakup(connType, 4, new { Name = "create procedure p_job23_bak @name nvarchar(50) as select @name as name, N'pdf' as suffix, 0x0001FF as data" });
            }
            JsonData bak = JsonMapper.ToObject(JsonConvert.SerializeObject(new { Name = "p_job23_bak", Param = Params(new { name = "@name", value = "report.pdf" }) }));
            Assert.Equal(Done, DataLink.ExePROCEDURE_Type16_Bakup("02", bak, out back, out fileName, out suffix));
            Assert.Equal(new byte[] { 0, 1, 255 }, back);
            Assert.Equal("report", fileName);
            Assert.Equal(Done, DataLink.ExePROCEDURE_Type16_Bakup(bak, out back, out fileName, out suffix));
            Assert.Equal(new byte[] { 0, 1, 255 }, back);
            Assert.Equal("pdf", suffix);
        }

        [Fact]
        public void Job24_request_log_leaves_a_row()
        {
            // LogJsonData takes Type, Name, Param, UserID and ModularID from the request, while
            // LogInsert takes the same five values as arguments. Ordering by ID puts the JsonData
            // row first.
            DataLink.LogJsonData(JsonMapper.ToObject("{\"Type\":\"3\",\"Name\":\"log24\",\"Param\":\"p\",\"UserID\":\"u24\",\"ModularID\":\"m\"}"));
            DataLink.LogInsert("2", "log24b", "q", "u24", "n");

            Assert.Equal("[{\"TypeID\":\"3\",\"名称\":\"log24\",\"参数\":\"p\",\"子组件\":\"m\"},{\"TypeID\":\"2\",\"名称\":\"log24b\",\"参数\":\"q\",\"子组件\":\"n\"}]",
                Query("select TypeID, 名称, 参数, 子组件 from [日志] where UserID = 'u24' order by ID"));
        }

        [Fact]
        public void Job25_sql_call()
        {
            // SqlCall uses the main database with no connection type. Recreating t_job25 makes the
            // ids 1, 2, 3.
            Assert.True(SqlCall.ExecuteNonQuery("if object_id(N't_job25') is not null drop table t_job25", out string err), err);
            Assert.True(SqlCall.ExecuteNonQuery("create table t_job25 (id int identity(1,1), name nvarchar(50))", out err), err);
            Assert.True(SqlCall.ExecuteNonQuery("insert into t_job25 (name) values (N'a')", out err), err);
            Assert.True(SqlCall.ExecuteNonQuery("insert into t_job25 (name) values (N'b')", out err), err);
            Assert.True(SqlCall.ExecuteNonQuery("insert into t_job25 (name) values (N'c')", out err), err);

            Assert.True(SqlCall.ExecuteDataTable("select name from t_job25 where id = 2", out DataTable dt));
            Assert.Equal("b", dt.Rows[0][0]);
            // id > 1 leaves b and c. Ordered id desc with page 1 of size 1, the page holds c, with
            // itemcount 2 and pagecount 2.
            Assert.True(SqlCall.ExecPageQuery("t_job25", "id", "id > 1", "name", "id desc", 1, 1, out int pagecount, out int itemcount, out dt));
            Assert.Equal(2, itemcount);
            Assert.Equal(2, pagecount);
            Assert.Equal("c", dt.Rows[0]["name"]);
        }

        [Fact]
        public void Job26_sql_common_server_calls()
        {
            Create("table", "t_job26", "(id int identity(1,1), name nvarchar(50))");
            Create("procedure", "p_job26", "@n int, @ok bit, @twice int output as set @twice = case when @ok = 1 then @n * 2 else 0 end");

            // The status is cleared first so the assert shows TestConnection sets it.
            SQLCommon.SqlServerConnectionStatus = false;
            SQLCommon.TestConnection();
            Assert.True(SQLCommon.SqlServerConnectionStatus);
            // The new identity comes back through newID, 1 in the freshly created table.
            Assert.True(SQLCommon.ExecuteNonQuery_newID("insert into t_job26 (name) values (N'a')", out long newID));
            Assert.Equal(1L, newID);

            SqlParameter[] parms = null;
            // Entries are &-separated name=value=type text, and a trailing =output marks an
            // output. @skip=null yields no parameter, so three of the four remain and isOutput is
            // true.
            Assert.True(SQLCommon.GetCmdParam(new jsonobj { Param = "@n=21=int&@ok=1=boolean&@skip=null&@twice=0=int=output" }, ref parms, out bool isOutput));
            Assert.True(isOutput);
            Assert.Equal(3, parms.Length);
            // @ok is 1, so @twice = 21 * 2 = 42.
            Assert.True(SQLCommon.ExecuteStoredProcedure("p_job26", ApplicationConfig.ConnectionString_MES, ref parms, out string err), err);
            // Only the output parameter appears, as a JSON array mapping its name to the value as
            // a string.
            Assert.Equal("[{\"@twice\":\"42\"}]", SQLCommon.GetOutputValue(parms));
        }

        [Fact]
        public void Job27_oledb_calls_without_a_provider_fail()
        {
            OleDbParameter[] parms = new OleDbParameter[0];
            // Without an OleDb provider the insert returns false with an error naming OleDb, while
            // ExecuteNonQuery_OleDb lets the failure throw.
            Assert.False(SQLCommon.ExecuteDataTable_OleDb_Insert("insert into t values (1)", ApplicationConfig.ConnectionString_Access, new DataTable(), ref parms, out string err));
            Assert.Contains("OleDb", err);
            Assert.ThrowsAny<Exception>(() => SQLCommon.ExecuteNonQuery_OleDb("delete from t", ApplicationConfig.ConnectionString_Access, out err));
        }

        [Fact]
        public void Job28_application_config_loads_and_sets_the_target_time()
        {
            // The instance is discarded; only the static fields it loads are checked.
            new ApplicationConfig();
            Assert.Equal(8091, ApplicationConfig.MES_PortName_CS_Server);
            Assert.Equal(ConfigurationManager.AppSettings["ConnectionString_MES"], ApplicationConfig.ConnectionString_MES);

            // The value is read back from the executable's config file through
            // OpenExeConfiguration. Setting 0 afterwards leaves 0 there for later runs.
            ApplicationConfig.SetTargetTime(480);
            Assert.Equal("480", ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["TargetTime"].Value);
            ApplicationConfig.SetTargetTime(0);
        }

        [Fact]
        public void Job29_registration_check_refuses_and_names_this_machine()
        {
            // InitSystem returns false here and still outputs a serial number. That serial number
            // matches the GetPhysicalAddress text of one of this machine's network adapters.
            Assert.False(DataLink.InitSystem(out string serialNo));
            Assert.NotEqual("", serialNo);
            Assert.Contains(serialNo, NetworkInterface.GetAllNetworkInterfaces().Select(n => n.GetPhysicalAddress().ToString()));
        }
    }
}

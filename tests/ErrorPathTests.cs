/*
 * Posts requests that fail or fall outside the normal row path through the statically imported
 * Server helpers, against a table and a procedure built for each test. The constructor runs before
 * every fact, so each one starts with t_err holding a then b and p_err returning their names in id
 * order. The expected JSON in later asserts relies on exactly those two rows.
 */
using Xunit;
using static DataLinkMesWork.Tests.Server;

namespace DataLinkMesWork.Tests
{
    /// <summary>
    /// The error paths the request types rest on, POSTed to the running start.
    /// </summary>
    public class ErrorPathTests
    {
        public ErrorPathTests()
        {
            Create("table", "t_err", "(id int identity(1,1), name nvarchar(50))");
            Sql("insert into t_err (name) values (N'a')");
            Sql("insert into t_err (name) values (N'b')");
            Create("procedure", "p_err", "as select name from t_err order by id");
        }

        [Fact]
        public void Bad_sql_answers_zero_and_the_service_keeps_answering()
        {
            // Each bad statement must answer the shared Failed value rather than throw, whatever
            // request type carries it. The final query shows a failure leaves the service able to
            // answer the next request.
            Assert.Equal(Failed, Query("select * from t_missing"));
            Assert.Equal(Failed, Post(new { Type = 4, Name = "insert into t_missing values (1)" }));
            Assert.Equal(Failed, Post(new { Type = 1, Name = "p_missing" }));
            Assert.Equal(Failed, Post(new { Type = 11, Name = "p_missing", Param = Params(new { name = "@n", value = "1" }) }));
            Assert.Equal(Failed, Post(new { Type = 1001, Name = "insert into t_missing values (@n)", Param = Params(new { name = "@n", value = "1" }) }));

            Assert.Equal("[{\"name\":\"a\"},{\"name\":\"b\"}]", Query("select name from t_err order by id"));
        }

        [Fact]
        public void Empty_or_missing_param_runs_without_parameters()
        {
            string rows = "[{\"name\":\"a\"},{\"name\":\"b\"}]";
            Assert.Equal(rows, Post(new { Type = 1, Name = "p_err" }));
            // An empty Param string must behave like an absent one, so both lines expect the same
            // two rows.
            Assert.Equal(rows, Post(new { Type = 1, Name = "p_err", Param = "" }));
            // Type 2 answers Done rather than rows, even though p_err selects.
            Assert.Equal(Done, Post(new { Type = 2, Name = "p_err" }));
            Assert.Equal(rows, Post(new { Type = 5, Name = "p_err" }));
            Assert.Equal(rows, Post(new { Type = 11, Name = "p_err", Param = "" }));
            Assert.Equal(rows, Post(new { Type = 1002, Name = "select name from t_err order by id", Param = "" }));
        }

        [Fact]
        public void Pages_past_the_rows_are_empty_with_the_total()
        {
            // Either way "3&2" is read, the page starts beyond the two rows, so rows is empty
            // while total still counts 2.
            Assert.Equal("{\"total\":2,\"rows\":[]}", Post(new { Type = 1, Name = "p_err", Pagination = "3&2" }));
            Assert.Equal("{\"total\":2,\"rows\":[]}", Post(new { Type = 11, Name = "p_err", Param = "", pageSize = 2, pageList = 4 }));
            Assert.Equal("{\"total\":2,\"rows\":[{\"name\":\"b\"}]}", Post(new { Type = 1002, Name = "select name from t_err order by id", Param = "", pageSize = 1, pageList = 2 }));
        }

        [Fact]
        public void Type5_parameter_that_does_not_convert_answers_its_message()
        {
            // A value that does not convert to the named Int type answers this fixed message
            // instead of Failed.
            Assert.Equal("参数有误,请检查参数的格式是否正确", Post(new { Type = 5, Name = "p_err", Param = "@n&abc&Int" }));
        }

        [Fact]
        public void Unknown_or_empty_types_answer_nothing()
        {
            // Both type 99 and type 6, sent without Param, expect an empty string, which differs
            // from Failed.
            Assert.Equal("", Post(new { Type = 99, Name = "p_err" }));
            Assert.Equal("", Post(new { Type = 6, Name = "p_err" }));
        }
    }
}

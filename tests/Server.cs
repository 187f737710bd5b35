using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Xunit;

namespace DataLinkMesWork.Tests
{
    /// <summary>
    /// The program's start (Program.Main) on the tests' port, talking to the SQL Server stand-in
    /// that the test command starts; requests are POSTed to it as a client sends them.
    /// </summary>
    public static class Server
    {
        /// <summary>The replies of a call that failed and of one that ran.</summary>
        public const string Failed = "[{ \"result\":\"0\"}]";
        public const string Done = "[{ \"result\":\"1\"}]";

        private static readonly object gate = new object();
        private static bool started;

        public static string Post(object request)
        {
            return PostText(request as string ?? JsonConvert.SerializeObject(request));
        }

        public static string PostText(string body)
        {
            Start();
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                return client.UploadString("http://127.0.0.1:" + ApplicationConfig.MES_PortName_CS_Server + "/", body);
            }
        }

        /// <summary>Type 4: a statement without rows.</summary>
        public static void Sql(string sql)
        {
            Assert.Equal(Done, Post(new { Type = 4, Name = sql }));
        }

        /// <summary>Type 4: drops the table or procedure of that name if there is one, and creates it.</summary>
        public static void Create(string kind, string name, string definition)
        {
            Sql("if object_id(N'" + name + "') is not null drop " + kind + " " + name);
            Sql("create " + kind + " " + name + " " + definition);
        }

        /// <summary>Type 3: the rows of a query.</summary>
        public static string Query(string sql)
        {
            return Post(new { Type = 3, Name = sql });
        }

        /// <summary>Param text of the JSON-parameter types (11, 12, 13, 1001, 1002, ...).</summary>
        public static string Params(params object[] parameters)
        {
            return JsonConvert.SerializeObject(parameters);
        }

        private static void Start()
        {
            lock (gate)
            {
                if (started) return;
                new ApplicationConfig();
                new Thread(() => Program.Main(new string[0])) { IsBackground = true }.Start();
                for (int i = 0; i < 100 && !started; i++)
                {
                    Thread.Sleep(100);
                    try
                    {
                        using (TcpClient client = new TcpClient("127.0.0.1", ApplicationConfig.MES_PortName_CS_Server)) started = true;
                    }
                    catch (SocketException)
                    {
                    }
                }
            }
        }
    }
}

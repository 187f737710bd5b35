/*
 * Serves HTTP on the port from ApplicationConfig, reading each request body as JSON. It passes the
 * request's numeric type and two parsed forms of the body to DataLink.SqlWebCall and writes the
 * returned string back as the response. Each request is answered on a thread-pool thread while the
 * main loop keeps accepting. Any exception while parsing or handling becomes a 400 response whose
 * body is the exception message.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using BasicData;
using Newtonsoft.Json;

namespace DataLinkMesWork
{
    /// <summary>
    /// 程序入口：在 MES_PortName_CS_Server 端口接收 POST 的 JSON 请求，交给 DataLink.SqlWebCall 处理
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            // An ApplicationConfig instance is constructed before MES_PortName_CS_Server is read;
            // the object itself is not kept.
            new ApplicationConfig();
            HttpListener listener = new HttpListener();
            // The * host matches any host name on that port; on Windows such a prefix usually
            // needs a URL reservation or administrator rights.
            listener.Prefixes.Add("http://*:" + ApplicationConfig.MES_PortName_CS_Server + "/");
            listener.Start();
            Console.WriteLine("listening on port " + ApplicationConfig.MES_PortName_CS_Server);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                // context is declared inside the loop, so each queued closure answers its own
                // request.
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            string reply;
            try
            {
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                JsonData jsonData = JsonMapper.ToObject(body);
                // The body is parsed twice: JsonMapper gives the type and raw JSON, while Json.NET
                // fills jsonobj. The error handler marks each deserialization error handled, so a
                // bad member does not abort that parse.
                jsonobj dataobj = JsonConvert.DeserializeObject<jsonobj>(body, new JsonSerializerSettings { Error = (sender, e) => e.ErrorContext.Handled = true });
                // The key Type is preferred, with type as fallback. Its value is turned into a
                // string and then converted with Convert.ToInt32.
                int type = Convert.ToInt32((jsonData.Keys.Contains("Type") ? jsonData["Type"] : jsonData["type"]).ToString());
                reply = DataLink.SqlWebCall(type, jsonData, dataobj);
            }
            catch (Exception e)
            {
                // The status must be set before the body is written; successful replies keep the
                // default 200.
                context.Response.StatusCode = 400;
                reply = e.Message;
            }
            // A null reply is sent as an empty body, and the JSON content type is kept even for
            // error text.
            byte[] bytes = Encoding.UTF8.GetBytes(reply ?? "");
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}

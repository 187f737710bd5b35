/*
 * Appends a timestamped message and exception to a per-day file in a Log folder under the
 * application's base directory, creating the folder if needed. Every failure while logging is
 * swallowed, so a call never throws.
 */
using System;
using System.IO;

namespace SystemFramework
{
    /// <summary>
    /// 日志：写入程序目录下按日期命名的日志文件
    /// </summary>
    public class ApplicationLog
    {
        public static void WriteLog(Exception ex, string message)
        {
            try
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                Directory.CreateDirectory(path);
                // The file is named by the local date as eight digits, giving one file per
                // calendar day. The exception is concatenated through its ToString, stack trace
                // included, and a null exception adds nothing.
                File.AppendAllText(Path.Combine(path, DateTime.Now.ToString("yyyyMMdd") + ".log"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + "\r\n" + ex + "\r\n\r\n");
            }
            catch
            {
            }
        }
    }
}

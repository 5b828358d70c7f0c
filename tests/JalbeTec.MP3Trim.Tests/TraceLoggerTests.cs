using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace JalbeTec.MP3Trim.Tests
{
    public class TraceLoggerTests
    {
        /// <summary>
        /// The log file as TraceLogger names it, from whatever the string table holds; empty until
        /// the first entry is written.
        /// </summary>
        static string LogText()
        {
            string logFile = Path.Combine(Path.GetTempPath(), ResourceLookup.GetString(1992789601),
                Process.GetCurrentProcess().ProcessName + ResourceLookup.GetString(1992789590));
            if (!File.Exists(logFile))
            {
                return string.Empty;
            }
            using (var stream = new FileStream(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return new StreamReader(stream).ReadToEnd();
            }
        }

        static Exception Thrown(string message)
        {
            try
            {
                throw new InvalidOperationException(message, new FormatException("inner " + message));
            }
            catch (Exception ex)
            {
                return ex;
            }
        }

        [Fact]
        public void LogExceptionLogsTheExceptionAndItsInnerOne()
        {
            string id = Guid.NewGuid().ToString();

            TraceLogger.LogException(Thrown(id), "header");

            string log = LogText();
            Assert.Contains("header System.InvalidOperationException " + id, log);
            Assert.Contains("System.FormatException inner " + id, log);
        }

        [Fact]
        public void ReportExceptionLogsTheExceptionAndAFailedReport()
        {
            string id = Guid.NewGuid().ToString();

            TraceLogger.ReportException(Thrown(id));

            // The report reaches no server here; what fails in sending it is logged after the
            // exception, on the report's own thread.
            string log = LogText();
            for (int wait = 0; wait < 100 && !(log.Contains(id) && log.Substring(log.IndexOf(id)).Contains("SendReport")); wait++)
            {
                Thread.Sleep(100);
                log = LogText();
            }
            Assert.Contains("System.InvalidOperationException " + id, log);
            Assert.Contains("System.FormatException inner " + id, log);
            Assert.Contains("SendReport", log.Substring(log.IndexOf(id)));
        }
    }
}

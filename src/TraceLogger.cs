/*
 * Routes Trace output to a per-process log file in the temp folder and reports exceptions: each
 * report is logged locally and then posted as form values to a remote address on a separate
 * thread. ReportAndShowError also shows the exception's message chain in a message box.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows;

internal static partial class TraceLogger
{
	private static readonly TextWriterTraceListener listener;

	static TraceLogger()
	{
		string logFolder = Path.Combine(Path.GetTempPath(), ResourceLookup.GetString(1992789601));
		string logFile = Path.Combine(logFolder, Process.GetCurrentProcess().ProcessName + ResourceLookup.GetString(1992789590));
		// Failures while preparing the folder or trimming the log are ignored, so tracing is still
		// set up.
		try
		{
			if (!Directory.Exists(logFolder))
			{
				Directory.CreateDirectory(logFolder);
			}
			// A log larger than 3,145,728 bytes is deleted so the file restarts empty instead of
			// growing without limit.
			if (File.Exists(logFile) && new FileInfo(logFile).Length > 3145728L)
			{
				File.Delete(logFile);
			}
		}
		catch
		{
		}

		listener = new TextWriterTraceListener(logFile);
		listener.TraceOutputOptions |= TraceOptions.Timestamp;
		listener.TraceOutputOptions |= TraceOptions.ThreadId;

		// Clearing first makes this listener the only Trace output; AutoFlush writes each entry at
		// once.
		Trace.Listeners.Clear();
		Trace.Listeners.Add(listener);
		Trace.AutoFlush = true;
	}

	public static void ReportException(Exception ex)
	{
		// The upload runs on its own thread so the caller is not held up by network delays.
		var outputThread = new Thread(new ParameterizedThreadStart(TraceLogger.ReportExceptionWorker));
		outputThread.Start(ex);
	}

	public static void ReportAndShowError(Exception ex)
	{
		TraceLogger.ReportException(ex);

		String message = ex.Message;
		// At most two levels of inner exceptions are added, one message per line.
		if (ex.InnerException != null)
		{
			message += Environment.NewLine + ex.InnerException.Message;
			if (ex.InnerException.InnerException != null)
			{
				message += Environment.NewLine + ex.InnerException.InnerException.Message;
			}
		}

		MessageBox.Show(message, Process.GetCurrentProcess().ProcessName);
	}

	/// <summary>
	/// Sends exception information to the application log.
	/// </summary>
	/// <param name="obj">The exception (System.Exception) that was thrown by the application.</param>
	private static void ReportExceptionWorker(Object obj)
	{
		TraceLogger.SendReport((Exception) obj);
	}

	private static void SendReport(Exception ex)
	{
		// Logged locally before the upload, so a failed upload still leaves a record; upload
		// failures are logged as well.
		TraceLogger.LogException(ex, null);

		try
		{
			using (var sw = new StringWriter())
			{
				sw.WriteLine(ResourceLookup.GetString(1992789531), Environment.OSVersion);
				sw.WriteLine(ResourceLookup.GetString(1992789513), Environment.Version);
				sw.WriteLine(ResourceLookup.GetString(1992789752), System.Globalization.CultureInfo.CurrentUICulture.Name);

				ExceptionDumper.Write(ex, 3, sw);

				using (var wc = new WebClient())
				{
					wc.Encoding = System.Text.Encoding.UTF8;

					AssemblyName name = Assembly.GetEntryAssembly().GetName();

					var values = new NameValueCollection {
						{ResourceLookup.GetString(1992789742), name.Name + ResourceLookup.GetString(1992789717) + name.Version},
						{ResourceLookup.GetString(1992789698), ResourceLookup.GetString(1992789710)},
						{ResourceLookup.GetString(1992789669), ex.GetType().Name},
						{ResourceLookup.GetString(1992789655), sw.GetStringBuilder().ToString()},
						{ResourceLookup.GetString(1992789634), ResourceLookup.GetString(1992789641)},
					};

					wc.UploadValues(ResourceLookup.GetString(1992789361), values);
				}
			}
		}
		catch (Exception ex2)
		{
			TraceLogger.LogException(ex2, null);
		}
	}
}

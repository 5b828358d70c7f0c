using System.Windows;
using System.Windows.Threading;

namespace JalbeTec.MP3Trim
{
    public partial class App : Application
    {
        void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            TraceLogger.ReportAndShowError(e.Exception);
            e.Handled = true;
        }
    }
}

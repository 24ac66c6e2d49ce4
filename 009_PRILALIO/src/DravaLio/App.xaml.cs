/*
 * Startup hooks two global exception handlers that write the exception text to the Windows event
 * log.
 */
using System;
using System.Windows;
using System.ServiceModel;

namespace DravaLio
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            AppDomain.CurrentDomain.UnhandledException += UnhandledException;
        }
        private void UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception ae = e.ExceptionObject as Exception;

            PRILALIO.EventLog.LogWindows("IDX100 Designer",ae.ToString());
        }

        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {

            PRILALIO.EventLog.LogWindows("IDX100 Designer", e.Exception.ToString());
            // Marking the exception handled keeps the application running after a UI-thread
            // exception, whereas the AppDomain handler above only logs before the process ends.
            e.Handled = true;
        } 
    }
}

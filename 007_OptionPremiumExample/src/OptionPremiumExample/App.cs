/*
 * Shows any exception the WPF dispatcher did not handle in a message box owned by the main window,
 * then marks it handled so the application keeps running.
 */
using System.Windows;
using System.Windows.Threading;
namespace OptionPremiumExample
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        #region Exception Handling

        private void ApplicationDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            MessageBox.Show(MainWindow, e.Exception.ToString());
            e.Handled = true;
        }

        #endregion
    }
}

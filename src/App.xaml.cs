using System.Windows;

namespace GrowLight_SW_Multi
{
    /// <summary>
    /// Starts the program with its main window; the window checks the licence once it is loaded.
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            new MainWindow().Show();
        }
    }
}

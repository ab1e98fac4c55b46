/*
 * Starts the Silverlight application: it loads the App.xaml resources and shows a new MainPage as
 * the root visual on startup.
 */
using System.Windows;

namespace SilverlightProject
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            RootVisual = new MainPage();
        }
    }
}

using System.Windows;

namespace RibbonTest
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Nothing runs here because App.xaml names the startup window in StartupUri.
        /// </summary>
        public App()
        {
        }
    }
}

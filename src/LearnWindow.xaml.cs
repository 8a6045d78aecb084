/*
 * Window whose constructor points its learnbrowser control at the helpdocs folder under the main
 * window's webroot, so the main window must already be a MainWindow.
 */
using Microsoft.Win32;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls.Ribbon;
using System.Windows.Controls;
using System.Web.Script.Serialization;

namespace RibbonTest
{
    /// <summary>
    /// Interaction logic for LearnWindow.xaml
    /// </summary>
    public partial class LearnWindow : Window
    {
        public LearnWindow()
        {
            InitializeComponent();
            learnbrowser.Navigate((Application.Current.MainWindow as MainWindow).webroot + "/helpdocs/");

        }
    }
}

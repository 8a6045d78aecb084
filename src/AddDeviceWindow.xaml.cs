/*
 * Dialog that asks for a name for a new device, showing the given name and its off-state image.
 * The caller reads deviceName and result once it closes. result becomes 1 only when a non-empty
 * name was accepted, and stays 0 on Cancel or any other close.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace RibbonTest
{
    /// <summary>
    /// Interaction logic for AddDeviceWindow.xaml
    /// </summary>
    public partial class AddDeviceWindow : Window
    {
        public String deviceName;
        public int result = 0;
        public AddDeviceWindow(String mname, String offimg)
        {
            InitializeComponent();
            deviceLabel.Content = "Please enter a name for:\n" + mname;
            
            // The image path is LocalApplicationData\IoTSim\<offimg>.png, so offimg must be the
            // file name without its .png extension.
            deviceImage.Source = new BitmapImage(new Uri(System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "IoTSim\\" + offimg + ".png")));
        }
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Return acts like pressing Okay, including the blank-name check.
            if (e.Key == Key.Return)
            {
                this.Okay_Click(sender, e);
            }
        }
        private void Okay_Click(object sender, RoutedEventArgs e)
        {
            if (namefield.Text != "")
            {
                deviceName = namefield.Text;
                result = 1;
                this.Close();
            }
            else
            {
                result = 0;
                MessageBox.Show("Name cannot be blank", "Error - validation", MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
            }
        }
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}

/*
 * Dialog that lets the user pick one device to delete and returns that device's position in the
 * passed lists through indexToDelete. The three lists are parallel, indexed by device position,
 * and deviceIDs must be at least as long as deviceNames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace RibbonTest
{
    /// <summary>
    /// Interaction logic for DeleteDeviceWindow.xaml
    /// </summary>
    public partial class DeleteDeviceWindow : Window
    {
        /// <summary>
        /// Read by the caller after the dialog closes. It stays -1 on Cancel or on a close without
        /// a valid pick.
        /// </summary>
        public int indexToDelete = -1;
        List<int> indexList = new List<int>();
        public DeleteDeviceWindow(List<int> deviceIDs, List<String> deviceNames, List<String> deviceDNames)
        {
            InitializeComponent();
            for (int i = 0; i < deviceNames.Count; i++)
            {
                // Devices with ID 0, 1 or 2 are not offered. indexList records the original
                // position of each shown entry; for example, IDs [0, 4, 9] give entries for
                // positions 1 and 2.
                if (deviceIDs.ElementAt(i) != 0 && deviceIDs.ElementAt(i) != 1 && deviceIDs.ElementAt(i) != 2)
                {
                    dlist.Items.Add(deviceNames.ElementAt(i) + " :- " + deviceDNames.ElementAt(i));
                    indexList.Add(i);
                }
            }
        }
        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            // The list can report several selections, so anything other than exactly one is
            // refused.
            if (dlist.SelectedItems.Count < 1)
            {
                MessageBox.Show("Please make sure an item is selected", "Error - no selection", MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
            }
            else if (dlist.SelectedItems.Count > 1)
            {
                MessageBox.Show("Please only delete one item at a time", "Error - multiple selections", MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
            }
            else
            {
                this.indexToDelete = indexList[dlist.SelectedIndex];
                this.Close();
            }
        }
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}

/*
 * Dialog that creates a new Rule or edits a given one, then tells the caller through shouldSave
 * whether Save passed validation. The rule type combo, at index 0 to 3 and stored as ruletype 1 to
 * 4, picks which trigger controls are visible and how Save_Click fills parameter and equality.
 * Both device combos list only those devices from the main window's deviceList whose ID is not 0,
 * 1 or 2. indexList maps each combo position back to that device's position in deviceList, which
 * is what rules store. Affected devices are added to and removed from editrule's list as the
 * buttons are pressed.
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
    /// Interaction logic for AddEditRuleWindow.xaml
    /// </summary>
    public partial class AddEditRuleWindow : Window
    {
        /// <summary>
        /// Maps a combo position to a deviceList position and is filled by populateDeviceLists. It
        /// serves both rdevice and deviceaddList, which hold the same entries in the same order.
        /// </summary>
        List<int> indexList = new List<int>();

        /// <summary>
        /// In edit mode this is the caller's Rule itself, not a copy, so every change made here
        /// shows up in the caller's list.
        /// </summary>
        public Rule editrule;
        /// <summary>
        /// Set only by a successful Save, so it stays false on Cancel or when the window is closed.
        /// </summary>
        public bool shouldSave = false;

        public AddEditRuleWindow()
        {
            InitializeComponent();
            this.Title = "IoTSim - Add Rule";
            editrule = new Rule();
            populateDeviceLists();
            //setup affected device list
            adevicelist.ItemsSource = editrule.affectedDevices;

        }
        /// <summary>
        /// Fills the controls from rule. populateDeviceLists must run first because the device
        /// trigger selection is looked up in indexList.
        /// </summary>
        public AddEditRuleWindow(Rule rule)
        {
            InitializeComponent();
            this.Title = "IoTSim - Edit Rule";
            this.editrule = rule;
            populateDeviceLists();

            //Setup window
            rName.Text = rule.ruleName;
            // Setting rType.SelectedIndex fires rType_SelectionChanged, which reveals the controls
            // for that type.
            if (rule.ruletype == 1)
            {
                rType.SelectedIndex = 0;
                rseconds.Text = rule.parameter.ToString();
            }
            else if(rule.ruletype == 2)
            {
                rType.SelectedIndex = 1;
                // parameter holds a deviceList position. IndexOf turns it into a combo position,
                // or into -1 (nothing selected) if that device is no longer listed.
                rdevice.SelectedIndex = indexList.IndexOf(rule.parameter);
            }
            else if(rule.ruletype == 3)
            {
                rType.SelectedIndex = 2;
                // equality is stored as the comparison combo's index, so it is restored directly.
                rTemperature.SelectedIndex = rule.equality;
                rTemperatureVal.Text = rule.parameter.ToString();
            }
            else if(rule.ruletype == 4)
            {
                rType.SelectedIndex = 3;
                rSmoke.SelectedIndex = rule.equality;
                rSmokeVal.Text = rule.parameter.ToString();
            }
            //setup affected device list
            adevicelist.ItemsSource = editrule.affectedDevices;

        }
        private void affectedDeviceList_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            if (e.Column.Header.ToString() == "deviceindex")
            {
                e.Column.Header = "Device Index";
            }
            else if (e.Column.Header.ToString() == "state")
            {
                e.Column.Header = "State to set";
            }
        }
        private void populateDeviceLists()
        {
            List<int> IDlist = new List<int>();
            List<String> deviceNamelist = new List<String>();
            List<String> deviceDNamelist = new List<String>();
            // Reads the shared device list from the application's main window, so that window must
            // be a MainWindow.
            for (int i = 0; i < ((MainWindow)System.Windows.Application.Current.MainWindow).deviceList.Count; i++)
            {
                IoTDevice device = ((MainWindow)System.Windows.Application.Current.MainWindow).deviceList[i];
                IDlist.Add(device.deviceID);
                deviceNamelist.Add(device.devicename);
                deviceDNamelist.Add(device.displayName);
            }
            for (int i = 0; i < deviceNamelist.Count; i++)
            {
                // Example: deviceList IDs [0, 5, 1, 7] give indexList [1, 3]. Both combos then
                // show entries for positions 1 and 3, each labelled with that position, the device
                // name and the display name.
                if (IDlist.ElementAt(i) != 0 && IDlist.ElementAt(i) != 1 && IDlist.ElementAt(i) != 2)
                {
                    indexList.Add(i);
                    rdevice.Items.Add(i.ToString() +" :- "+ deviceNamelist.ElementAt(i) +" :- "+ deviceDNamelist.ElementAt(i));
                    deviceaddList.Items.Add(i.ToString() + " :- " + deviceNamelist.ElementAt(i) + " :- " + deviceDNamelist.ElementAt(i));
                }
            }

        }
        
        private void rType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // rseconds is still null while the XAML is being loaded, and this handler can already
            // fire then; at that point there is nothing to show or hide.
            if (rseconds != null)
            {
                // Every trigger control is hidden first so that only the chosen type's controls
                // end up visible. The measure control is shown only for temperature.
                rseconds.Visibility = Visibility.Hidden;
                rsecondsLabel.Visibility = Visibility.Hidden;
                rdevice.Visibility = Visibility.Hidden;
                rdeviceLabel.Visibility = Visibility.Hidden;
                rtemperatureLabel.Visibility = Visibility.Hidden;
                rTemperature.Visibility = Visibility.Hidden;
                rTemperatureVal.Visibility = Visibility.Hidden;
                rsmokeLabel.Visibility = Visibility.Hidden;
                rSmoke.Visibility = Visibility.Hidden;
                rSmokeVal.Visibility = Visibility.Hidden;
                measure.Visibility = Visibility.Hidden;
                switch (rType.SelectedIndex)
                {
                    case 0:
                        rseconds.Visibility = Visibility.Visible;
                        rsecondsLabel.Visibility = Visibility.Visible;
                        break;
                    case 1:
                        rdevice.Visibility = Visibility.Visible;
                        rdeviceLabel.Visibility = Visibility.Visible;
                        break;
                    case 2:
                        rtemperatureLabel.Visibility = Visibility.Visible;
                        rTemperature.Visibility = Visibility.Visible;
                        rTemperatureVal.Visibility = Visibility.Visible;
                        measure.Visibility = Visibility.Visible;
                        break;
                    case 3:
                        rsmokeLabel.Visibility = Visibility.Visible;
                        rSmoke.Visibility = Visibility.Visible;
                        rSmokeVal.Visibility = Visibility.Visible;
                        break;
                }
            }
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            bool shouldReturn = false;
            String errorMessage = "";

            // With no type chosen, SelectedIndex -1 gives ruletype 0, which matches none of the
            // branches below. The name and type are stored on the rule only once it is valid.
            int ruletype = rType.SelectedIndex + 1;
            //store parameter to show rule
            if (ruletype == 1)
            {
                //if time for rule
                int result = 0;
                // Example: "30" stores parameter 30, while "abc" or a blank box fails TryParse and
                // leaves parameter unchanged.
                if(Int32.TryParse(rseconds.Text, out result))
                {
                    editrule.parameter = result;
                }
                else
                {
                    errorMessage = "Seconds to trigger must be an integer";
                    shouldReturn = true;
                }
            }
            else if (ruletype == 2)
            {
                //if device for rule
                if(rdevice.SelectedIndex != -1)
                {
                    // Stores the deviceList position, not the combo position, matching what the
                    // edit constructor looks up.
                    editrule.parameter = indexList[rdevice.SelectedIndex];
                }
                else
                {
                    shouldReturn = true;
                    errorMessage = "No trigger device selected";
                }
            }
            else if (ruletype == 3)
            {
                //if Temperature for rule
                int result = 0;
                // Both the number and the comparison must be set. equality keeps the comparison
                // combo's index.
                if (Int32.TryParse(rTemperatureVal.Text, out result) && rTemperature.SelectedIndex != -1)
                {
                    editrule.parameter = result;
                    editrule.equality = rTemperature.SelectedIndex;
                }
                else
                {
                    shouldReturn = true;
                    errorMessage = "Temperature equality or value is not set or is not an integer";
                }
            }
            else if (ruletype == 4)
            {
                //if smoke for rule
                int result = 0;
                if (Int32.TryParse(rSmokeVal.Text, out result) && rSmoke.SelectedIndex != -1)
                {
                    editrule.parameter = result;
                    editrule.equality = rSmoke.SelectedIndex;
                }
                else
                {
                    shouldReturn = true;
                    errorMessage = "Smoke level equality or value is not set or is not an integer";
                }
            }
            
            //setup affected devices
            //complete taken when pressing add to affected list

            if (shouldReturn)
            {
                // On failure the window stays open. In edit mode, editrule is still the caller's
                // rule.
                MessageBox.Show(errorMessage, "Error - validation", MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
            }
            else
            {
                editrule.ruleName = rName.Text;
                editrule.ruletype = ruletype;
                // The caller checks shouldSave after ShowDialog returns to decide whether to keep
                // the rule.
                shouldSave = true;
                this.Close();
            }
        }

        private void AddBtn_Click(object sender, RoutedEventArgs e)
        {
            // Both a device and a state must be chosen. The state is stored as the state combo's
            // index.
            if (deviceaddList.SelectedIndex != -1 && deviceliststate.SelectedIndex != -1)
            {
                // Added straight to editrule's list, so in edit mode the entry stays on the
                // caller's rule even if Save is never pressed. The same device can be added more
                // than once.
                editrule.affectedDevices.Add(new AffectedDeviceModel(indexList[deviceaddList.SelectedIndex], deviceliststate.SelectedIndex));
                // List<T> raises no change notifications, so the grid is unbound and rebound to
                // show the new entry.
                adevicelist.ItemsSource = null;
                adevicelist.ItemsSource = this.editrule.affectedDevices;
                // Clearing both selections readies the form for the next device.
                deviceaddList.SelectedIndex = -1;
                deviceliststate.SelectedIndex = -1;
            }
            else
            {
                MessageBox.Show("Cannot add device to affect, please ensure that both a device and its state have been selected.", "Error - Adding Device to affect", MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        private void DelBtn_Click(object sender, RoutedEventArgs e)
        {
            if (adevicelist.SelectedItem != null)
            {
                // Removes the selected entry itself, so a grid sorted by a column header removes
                // the right one.
                this.editrule.affectedDevices.Remove((AffectedDeviceModel)adevicelist.SelectedItem);
                adevicelist.ItemsSource = null;
                adevicelist.ItemsSource = this.editrule.affectedDevices;
            }
            else
            {
                MessageBox.Show("No affected device selected to delete", "Error - selection", MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
            }

        }


    }
}

/*
 * Window that lists the main window's rules in a grid and adds, edits and deletes them through
 * AddEditRuleWindow. The grid is bound straight to MainWindow.rulelist. Each change is made on
 * that list, and then the grid is rebound to show it. Edits change the selected Rule in place.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RibbonTest
{
    /// <summary>
    /// Interaction logic for RuleSettingsWindow.xaml
    /// </summary>
    public partial class RuleSettingsWindow : Window
    {

        public RuleSettingsWindow()
        {
            InitializeComponent();
           
            rlist.ItemsSource = ((MainWindow)System.Windows.Application.Current.MainWindow).rulelist;
        }

        /// <summary>
        /// Columns are generated from Rule's public properties. equality is hidden, so name, type
        /// and parameter are shown.
        /// </summary>
        private void rlist_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            if (e.Column.Header.ToString() == "ruleName")
            {
                e.Column.Header = "Rule Name";
            }
            else if (e.Column.Header.ToString() == "ruletype")
            {
                e.Column.Header = "Rule Type";
            }
            else if (e.Column.Header.ToString() == "parameter")
            {
                e.Column.Header = "Time/Device Trigger/Temperature value";
            }
            else if (e.Column.Header.ToString() == "equality")
            {
                e.Column.Visibility = Visibility.Collapsed;
            }
        }
        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            AddEditRuleWindow aerw = new AddEditRuleWindow();
            aerw.Owner = this;
            // ShowDialog blocks until the dialog closes, so shouldSave and editrule hold their
            // final values when read.
            aerw.ShowDialog();
            if (aerw.shouldSave)
            {
               ((MainWindow)System.Windows.Application.Current.MainWindow).rulelist.Add(aerw.editrule);
               // Unbinding and then rebinding makes the grid re-read the list and show the new
               // row.
               rlist.ItemsSource = null;
               rlist.ItemsSource = ((MainWindow)System.Windows.Application.Current.MainWindow).rulelist;
            }

        }

        private void editBtn_Click(object sender, RoutedEventArgs e)
        {
            if(rlist.SelectedItem != null)
            {
                // The selected Rule itself is passed, so the dialog edits it in place.
                AddEditRuleWindow aerw = new AddEditRuleWindow((Rule)rlist.SelectedItem);
                aerw.Owner = this;
                aerw.ShowDialog();
                if (aerw.shouldSave)
                {
                    // editrule is the selected Rule itself, already changed, so only the grid is rebound.
                    rlist.ItemsSource = null;
                    rlist.ItemsSource = ((MainWindow)System.Windows.Application.Current.MainWindow).rulelist;
                }
            }
            else
            {
                MessageBox.Show("No rule selected to edit", "Error - selection", MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);

            }
        }

        private void DelBtn_Click(object sender, RoutedEventArgs e)
        {
            if (rlist.SelectedItem != null)
            {
                ((MainWindow)System.Windows.Application.Current.MainWindow).rulelist.Remove((Rule)rlist.SelectedItem);
                rlist.ItemsSource = null;
                rlist.ItemsSource = ((MainWindow)System.Windows.Application.Current.MainWindow).rulelist;
            }
            else
            {
                MessageBox.Show("No rule selected to delete", "Error - selection", MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
            }

        }

    }
}

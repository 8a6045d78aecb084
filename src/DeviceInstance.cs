/*
 * Represents one placed device as a draggable panel holding an image and two text labels, and
 * tracks an on/off state as 0 or 1. State changes swap the image between two PNG files under the
 * local application-data folder. Right-clicking toggles the state and the tooltip is rebuilt each
 * time it opens. Both check the main window's simulationRunning flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace RibbonTest
{
    class DeviceInstance : IoTDevice
    {
        /// <summary>
        /// The panel that owns the image and both text blocks; the constructor wires its
        /// right-click and tooltip events to this instance.
        /// </summary>
        public DraggableStackPanel deviceDisplay { get; set; }
        public Image deviceImage { get; set; }
        public int deviceID { get; set; }
        /// <summary>
        /// SetDeviceState only ever assigns 0 (off) or 1 (on); any other value would make
        /// ToggleDeviceState do nothing.
        /// </summary>
        public int deviceState { get; set; }
        public string devicename { get; set; }
        public string displayName { get; set; }
        public string onStateImage { get; set; }
        public string offStateImage { get; set; }
        public string helpstring { get; set; }
        public TextBlock deviceTextBlock { get; set; }
        public TextBlock deviceNameBlock { get; set; }

        public DeviceInstance(int id, string name, string dname, string onStateImg, string offStateImg, int fontsize, string helpstr)
        {
            deviceID = id;
            devicename = name;
            displayName = dname;
            onStateImage = onStateImg;
            offStateImage = offStateImg;
            helpstring = helpstr;

            deviceImage = new Image();
            deviceImage.Height = 50;
            deviceImage.Width = 50;
            deviceImage.Margin = new System.Windows.Thickness(10, 0, 10, 0);
            // The image must exist before this call because SetDeviceState assigns its Source;
            // every device starts off, showing the off-state image.
            SetDeviceState(0);

            deviceTextBlock = new TextBlock();
            deviceTextBlock.TextWrapping = System.Windows.TextWrapping.Wrap;
            // The bold block shows the name argument, while the second block shows the display
            // name.
            deviceTextBlock.Text = name;
            deviceTextBlock.FontWeight = System.Windows.FontWeights.Bold;
            deviceTextBlock.Width = 70;
            deviceTextBlock.FontSize = fontsize;
            deviceTextBlock.TextAlignment = System.Windows.TextAlignment.Center;

            deviceNameBlock = new TextBlock();
            deviceNameBlock.TextWrapping = System.Windows.TextWrapping.Wrap;
            deviceNameBlock.Text = displayName;
            deviceNameBlock.Width = 70;
            deviceNameBlock.FontSize = fontsize;
            deviceNameBlock.TextAlignment = System.Windows.TextAlignment.Center;

            deviceDisplay = new DraggableStackPanel();
            deviceDisplay.Width = 70;

            deviceDisplay.Children.Add(deviceImage);
            deviceDisplay.Children.Add(deviceTextBlock);
            deviceDisplay.Children.Add(deviceNameBlock);
            // The panel invokes this delegate directly on right-click, so it must be attached
            // before any click can arrive.
            deviceDisplay.rightclicktrigger += RightMouseTriggered;
            // WPF raises ToolTipOpening only when a tooltip is set, so this placeholder lets the
            // handler run and replace it with real content.
            deviceDisplay.ToolTip = " ";
            deviceDisplay.ToolTipOpening += toolTipOpening;
        }

        public void RightMouseTriggered()
        {
            // Toggling is ignored outside a running simulation; the cast assumes the application's
            // main window is a MainWindow.
            if ((Application.Current.MainWindow as MainWindow).simulationRunning)
            {
                ToggleDeviceState();
            }            
        }

        private void toolTipOpening(object sender, System.Windows.Controls.ToolTipEventArgs e)
        {
            // The state line is added only during a simulation, so when stopped the tooltip text
            // is just the help string.
            string compstr = "";
            if ((Application.Current.MainWindow as MainWindow).simulationRunning)
            {
                if (deviceState == 1)
                {
                    compstr = "State: On\n\n";
                }
                else
                {
                    compstr = "State: Off\n\n";
                }
            }
            compstr = compstr + helpstring;

            StackPanel sp = new StackPanel();
            sp.Children.Add(new Label { FontWeight = System.Windows.FontWeights.Bold, Content = devicename });
            sp.Children.Add(new System.Windows.Controls.TextBlock { Width = 200, TextWrapping = System.Windows.TextWrapping.Wrap, Text = compstr });

            // Rebuilt on every opening so the state shown always matches the current deviceState.
            deviceDisplay.ToolTip = sp;
        }

        public void SetDeviceState(int state)
        {
            // Values other than 0 and 1 are ignored, leaving both the state and the image as they
            // were.
            if (state == 0)
            {
                deviceState = 0;
                // For example, an offStateImage of lamp_off resolves to
                // LocalApplicationData\IoTSim\lamp_off.png; a new BitmapImage is created on each
                // state change.
                string iconPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IoTSim\\" + offStateImage + ".png");
                deviceImage.Source = new BitmapImage(new Uri(iconPath));
            }
            else if (state == 1)
            {
                deviceState = 1;
                string iconPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IoTSim\\" + onStateImage + ".png");
                deviceImage.Source = new BitmapImage(new Uri(iconPath));
            }
        }

        public void ToggleDeviceState()
        {
            // A state outside 0 and 1 is left unchanged.
            if (deviceState == 0)
            {
                SetDeviceState(1);
            }
            else if (deviceState == 1)
            {
                SetDeviceState(0);
            }
        }
    }
}

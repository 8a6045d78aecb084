/*
 * WPF main window for a device-layout simulator. At construction, startup fetches a JSON
 * device-template list and its images into a local cache folder, or falls back to an earlier
 * cached copy when the server does not answer. proceedWithSetup then turns each template into a
 * ribbon button and starts a new document. Users place devices on a canvas and save or load the
 * layout as JSON. A background thread steps the simulation once a second, applying rules.
 * deviceList, the canvas children and the device indices stored in rules all rely on the same
 * ordering, and deviceTemplateList is looked up by device id, so templates must be loaded before
 * NewFile, Load or a run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Web.Script.Serialization;
using System.IO;
using System.Net;
using System.Windows.Media;
using System.Threading;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using System.Windows.Shapes;

namespace RibbonTest
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml 
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Base address used for the connection check, every download and the contact text in the
        /// warning messages.
        /// </summary>
        public string webroot = "http://iotsim.example";
        /// <summary>
        /// Devices in the order they were placed. Entry i pairs with canvas child i, and rules name
        /// devices by this index. Because of that, Delete Device blanks entries instead of removing
        /// them.
        /// </summary>
        public List<IoTDevice> deviceList = new List<IoTDevice>();
        /// <summary>
        /// Rules checked on every simulated second. NewFile replaces this list with an empty one,
        /// Load replaces it with the saved one, and saving writes it out unchanged.
        /// </summary>
        public List<Rule> rulelist = new List<Rule>();
        /// <summary>
        /// Templates from the downloaded device list. NewFile, Load and simulationLoop index this
        /// array by deviceID, so each template has to sit at the position equal to its id.
        /// </summary>
        DeviceTemplate[] deviceTemplateList;
        /// <summary>
        /// An empty string means the document has never been saved, so Save falls through to
        /// SaveAs.
        /// </summary>
        private string currentFilename = "";
        /// <summary>
        /// Font size for device labels; the environment label during a run uses this value plus 2.
        /// </summary>
        private int layoutFontSize = 9;
        /// <summary>
        /// Created anew on each Run; pause, resume and stop all act on the most recent one.
        /// </summary>
        private Thread simulationThread;
        /// <summary>
        /// Mirrors the floorplan checkbox so the setting is written into saved files.
        /// </summary>
        private bool floorplan = false;
        /// <summary>
        /// True while a run is active and not paused. stop_Click reads false as the paused state
        /// and resumes the thread before aborting it.
        /// </summary>
        public bool simulationRunning = false;


        public MainWindow()
        {
            // Must run before startup, because startup and proceedWithSetup use the named controls
            // that XAML creates.
            InitializeComponent();
            startup();
        }

        /// <summary>
        /// Prepares the cache folder under local application data, refreshes it from the server
        /// when reachable, and passes the device-list JSON on to proceedWithSetup.
        /// </summary>
        private void startup()
        {
            //Check existence of local support directory

            string localPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IoTSim\\");

            // The folder has to exist before DownloadFile can write files into it.
            if(Directory.Exists(localPath) == false)
            {
                Directory.CreateDirectory(localPath);
            }

            //Try to download device list from repository
            if(checkForServerConnection())
            {
                Console.WriteLine("Connection");

                // One client is reused for all downloads; each DownloadFile call replaces any
                // cached file of the same name.
                WebClient webClient = new WebClient();

                //Download device list
                webClient.DownloadFile(webroot + "/devices/devicelist1_0_0_5.txt", localPath + "devicelist.txt");

                //Download resource list
                string filepath = localPath + "resourcelist.txt";
                // The resource list is a JSON array of image base names, each of which is fetched
                // below as a .png file.
                webClient.DownloadFile(webroot + "/devices/resourcelist.txt", filepath);
                //read resourcelist file
                List<string> resourceList = new List<string>();
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                string text = File.ReadAllText(filepath);
                resourceList = serializer.Deserialize<List<string>>(text);

                // The full path of the cache folder serves as the prefix that every image target
                // must start with.
                string localRoot = System.IO.Path.GetFullPath(localPath);
                foreach (string filename in resourceList)
                {
                    // Each name is resolved to a full path first. For example, the name "..\x"
                    // resolves to "x.png" in the parent of the cache folder, which fails the
                    // prefix test and is skipped.
                    string targetPath = System.IO.Path.GetFullPath(localPath + filename + ".png");
                    if (!targetPath.StartsWith(localRoot, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    webClient.DownloadFile(webroot + "/devices/" + filename + ".png", targetPath);
                }

                // The list is read back from the file just downloaded, so the online and offline
                // paths both parse the same cached copy.
                string jsondevicelist = File.ReadAllText(localPath + "devicelist.txt");
                proceedWithSetup(jsondevicelist);
            }
            else
            {
                Console.WriteLine("No Connection");

                // Only a cached device list that does not exist yet lands in the catch and closes
                // the window. Any other failure is thrown as in the online path.
                try
                {
                    // Reads the copy left by an earlier online run; the warning is shown before
                    // setup continues with that list.
                    string jsondevicelist = File.ReadAllText(localPath + "devicelist.txt");
                    MessageBox.Show("IoTSim requires an internet connection to update the device list to the latest version in order to support new devices. \n\nThe software will use a previously downloaded version this time.\n\nIf you believe this message is an error, please contact the developer at " + webroot, "No Internet Connection", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                    proceedWithSetup(jsondevicelist);
                }
                catch (FileNotFoundException)
                {
                    //No file to open. Display error message and close.
                    string errorMessage = "IoTSim requires an internet connection on first run to download the latest device list.";
                    errorMessage = errorMessage + "\n\nIf you believe this message is an error, please contact the developer at " + webroot;
                    MessageBox.Show(errorMessage, "First Run", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);

                    // This runs inside the constructor, where a closed window could not be shown,
                    // so the window is closed once it has been shown.
                    this.Dispatcher.BeginInvoke(new Action(this.Close));
                }
            }


            

        }

        /// <summary>
        /// Deserializes the template array and adds one tooltip-bearing ribbon button per template
        /// into the group that matches its EnumGroup. Templates with id 0 are skipped; Load and the
        /// simulation use that slot for deleted devices. A template whose group matches none of the
        /// four branches gets a button that is never added to the ribbon.
        /// </summary>
        private void proceedWithSetup(string jsondevicelist)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            this.deviceTemplateList = serializer.Deserialize<DeviceTemplate[]>(jsondevicelist);




            foreach (DeviceTemplate device in deviceTemplateList)
            {
                if (device.id != 0)
                {
                    //Create representation of device in the toolbox.

                    //large image
       
                    string imagepath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "IoTSim\\" + device.offStateImg + ".png");

                    RibbonButton devicebtn = new RibbonButton();
                    devicebtn.Label = device.name;
                    devicebtn.LargeImageSource = new BitmapImage(new Uri(imagepath));
                    // The foreach variable is fresh on each iteration, so every handler keeps the
                    // values of its own template.
                    devicebtn.Click += (sender, e) => devicebtn_Click(sender, e, device.id, device.name, device.onStateImg, device.offStateImg, device.helpstring);

                    //tooltip
                    StackPanel sp = new StackPanel();
                    sp.Children.Add(new Label { FontWeight = FontWeights.Bold, Content = device.name });
                    sp.Children.Add(new TextBlock { Width = 200, TextWrapping = TextWrapping.Wrap, Text = device.helpstring });
                    devicebtn.ToolTip = sp;

                    // Controller buttons are disabled, so a controller cannot be added from the
                    // ribbon; NewFile places the one controller.
                    if (device.group == EnumGroup.Controller)
                    {
                        devicebtn.IsEnabled = false;
                        // Items cannot be changed while ItemsSource is set, so it is cleared
                        // before each Add.
                        Controller.ItemsSource = null;
                        Controller.Items.Add(devicebtn);
                    }
                    else if (device.group == EnumGroup.Kitchen)
                    {
                        Kitchen.ItemsSource = null;
                        Kitchen.Items.Add(devicebtn);
                    }
                    else if (device.group == EnumGroup.Security)
                    {
                        Security.ItemsSource = null;
                        Security.Items.Add(devicebtn);
                    }
                    else if (device.group == EnumGroup.Heating)
                    {
                        Heating.ItemsSource = null;
                        Heating.Items.Add(devicebtn);
                    }
                }



            }


            // Once the buttons exist, the loading text is removed; the environment label stays
            // hidden until a run starts.
            mygrid.Children.Remove(loadingtext);
            envVarsLabel.Visibility = Visibility.Hidden;


            // NewFile reads deviceTemplateList, so it is called only after the array has been
            // filled.
            NewFile();
        }

        /// <summary>
        /// Sends a request to webroot with a five-second timeout. Any exception, including a
        /// timeout or an error status raised by GetResponse, yields false; a response that comes
        /// back yields true, and the using block disposes it.
        /// </summary>
        private bool checkForServerConnection()
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(webroot);
                request.KeepAlive = false;
                request.Timeout = 5000;

                using (var response = (HttpWebResponse)request.GetResponse())
                    return true;
            }
            catch
            {
                return false;
            }
        }

        //Restore the ribbon bar when it is double clicked

        private void RibbonWin_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only a Ribbon sender is restored; anything else is ignored.
            Ribbon ribbon = sender as Ribbon;
            if (ribbon != null)
            {
                ribbon.IsMinimized = false;
                ribbon.IsCollapsed = false;
            }
        }







        //Switch to add device tab
        private void AddDevice_Click(object sender, RoutedEventArgs e)
        {
            // Selects the ribbon tab at index 1.
            RibbonWin.SelectedIndex = 1;
        }

        /// <summary>
        /// Passes the dialog three parallel lists built in deviceList order, so the index it
        /// returns addresses both deviceList and the canvas children. An index of -1 means nothing
        /// was chosen.
        /// </summary>
        private void DeleteDevice_Click(object sender, RoutedEventArgs e)
        {

            List<int> ids = new List<int>();
            List<string> defaultNames = new List<string>();
            List<string> displayNames = new List<string>();

            foreach (IoTDevice device in deviceList)
            {
                ids.Add(device.deviceID);
                defaultNames.Add(device.devicename);
                displayNames.Add(device.displayName);
            }


            DeleteDeviceWindow deleteDeviceWindow = new DeleteDeviceWindow(ids, defaultNames, displayNames);
            deleteDeviceWindow.Owner = this;
            deleteDeviceWindow.ShowDialog();

            if (deleteDeviceWindow.indexToDelete != -1)
            {

                //Remove it from the graphics
                this.mycanvas.Children.RemoveAt(deleteDeviceWindow.indexToDelete);

                // A blank Rectangle is inserted at the same index so that every later canvas child
                // keeps its position matching deviceList.
                Rectangle rect = new Rectangle();
                this.mycanvas.Children.Insert(deleteDeviceWindow.indexToDelete, rect);

                //Make it impossible to find
                deviceList[deleteDeviceWindow.indexToDelete].deviceID = 0;
                deviceList[deleteDeviceWindow.indexToDelete].devicename = "";
                deviceList[deleteDeviceWindow.indexToDelete].displayName = "";
                



            }


        }

        //Event triggered when a user clicks a device in the ribbon bar to add it to the drawing board.

        private void devicebtn_Click(object sender, RoutedEventArgs e, int id, string name, string onStateImg, string offStateImg, string helpstring)
        {
            // A result of 1 from the dialog means the user confirmed. The new device is then
            // appended to both the canvas and deviceList, which keeps their indices paired.
            AddDeviceWindow addDeviceWindow = new AddDeviceWindow(name, offStateImg);
            addDeviceWindow.Owner = this;
            addDeviceWindow.ShowDialog();

            if (addDeviceWindow.result == 1)
            {
                //Create this device to add a new device

                DeviceInstance device = new DeviceInstance(id, name, addDeviceWindow.deviceName, onStateImg, offStateImg, layoutFontSize, helpstring);

                //Add device display to map
                mycanvas.Children.Add(device.deviceDisplay);

                //Add device object to device list
                deviceList.Add(device);

            }











        }

        /// <summary>
        /// Disables the file, device and rule controls so the layout stays fixed while the thread
        /// reads deviceList and rulelist. It then starts a new background thread, which does not
        /// keep the process alive when the window closes.
        /// </summary>
        private void run_Click(object sender, RoutedEventArgs e)
        {
            simulationRunning = true;

            mygrid.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D3D3D3"));
            envVarsLabel.Visibility = Visibility.Visible;
            FileGroup.IsEnabled = false;
            DeviceGroup.IsEnabled = false;
            rules.IsEnabled = false;
            devicestab.IsEnabled = false;
            run.IsEnabled = false;
            stop.IsEnabled = true;
            pause.IsEnabled = true;
            resume.IsEnabled = false;

            simulationThread = new Thread(simulationLoop);
            simulationThread.IsBackground = true;
            simulationThread.Start();
        }

        /// <summary>
        /// Ends a run whether it is running or paused, restores the editing controls and turns
        /// every device back to state 0. This undoes any states set by rules.
        /// </summary>
        private void stop_Click(object sender, RoutedEventArgs e)
        {
            // While paused the thread is suspended, so it is resumed first and Abort is then
            // called on a running thread.
            if(!simulationRunning)
            {
                simulationThread.Resume();
            }

            simulationThread.Abort();
            simulationRunning = false;
            mygrid.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
            envVarsLabel.Visibility = Visibility.Hidden;
            FileGroup.IsEnabled = true;
            DeviceGroup.IsEnabled = true;
            rules.IsEnabled = true;
            devicestab.IsEnabled = true;
            run.IsEnabled = true;
            stop.IsEnabled = false;
            pause.IsEnabled = false;
            resume.IsEnabled = false;

            foreach (IoTDevice device in deviceList)
            {
                device.SetDeviceState(0);
            }

            envVarsLabel.Content = "";









        }

        /// <summary>
        /// The thread stops wherever it is, possibly between ticks or inside a rule pass, until
        /// resume_Click or stop_Click.
        /// </summary>
        private void pause_Click(object sender, RoutedEventArgs e)
        {
            simulationRunning = false;
            simulationThread.Suspend();
            pause.IsEnabled = false;
            resume.IsEnabled = true;



        }

        private void resume_Click(object sender, RoutedEventArgs e)
        {
            simulationRunning = true;
            simulationThread.Resume();
            pause.IsEnabled = true;
            resume.IsEnabled = false;
        }

        private void learn_Click(object sender, RoutedEventArgs e)
        {
            // Opens the documentation page with the system's default handler.
            System.Diagnostics.Process.Start("https://iotsimdocs.example/");
        }

        private void New_Click(object sender, RoutedEventArgs e)
        {
            NewFile();
        }

        /// <summary>
        /// Starts an empty document that holds only a router at index 0, at (0, 0), and a
        /// controller at index 1, 50 units to its right. Their help text comes from templates 1 and
        /// 2, so the template array must have at least three entries.
        /// </summary>
        private void NewFile()
        {

            // New list instances are used, so any reference to the old lists no longer sees this
            // document.
            deviceList = new List<IoTDevice>();

            rulelist = new List<Rule>();

            layoutFontSize = 9;

            floorplan = false;
            fontSizeDropdown.SelectedValue = "9";
            floorplanCheckbox.IsChecked = false;

            Title = "IoTSim - New Document";
            currentFilename = "";


            // The canvas is emptied before the two defaults are added, so canvas children and
            // deviceList start out aligned at index 0.
            mycanvas.Children.Clear();



            //My Router
            DeviceInstance myRouter = new DeviceInstance(1, "Router", "", "router", "router", layoutFontSize, deviceTemplateList[1].helpstring);

            //Add device to drawing board

            //Add device display to map
            this.mycanvas.Children.Add(myRouter.deviceDisplay);

            myRouter.deviceDisplay.moveToPoint(0, 0);

            //Add device object to device list
            this.deviceList.Add(myRouter);

            //My Controller
            DeviceInstance myController = new DeviceInstance(2, "Controller", "", "controller", "controller", layoutFontSize, deviceTemplateList[2].helpstring);
               

            //Add device to drawing board

            //Add device display to map
            this.mycanvas.Children.Add(myController.deviceDisplay);

            myController.deviceDisplay.moveToPoint(50, 0);

            //Add device object to device list
            this.deviceList.Add(myController);
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // With a known filename the layout is written straight back to that file; otherwise
            // the user is asked for a name.
            if (currentFilename != "")
            {
                //Save to file:

                //Create list of saveable devices
                List<LayoutSave> devices = new List<LayoutSave>();

                foreach (IoTDevice device in this.deviceList)
                {

                    // The saved position is the device's top-left corner relative to the canvas.
                    // It is found by mapping the device's local (0, 0) point up to the canvas. A
                    // deleted device's panel is off the canvas, so it is saved at (0, 0).
                    Point point = device.deviceDisplay.Parent == null ? new Point(0, 0) : device.deviceDisplay.TransformToAncestor(mycanvas).Transform(new Point(0, 0));

                    // Each snapshot includes the current deviceState, so saving during a run
                    // stores the states that rules have set.
                    LayoutSave devicesave = new LayoutSave(device.deviceID, device.devicename, device.displayName, device.deviceState, device.onStateImage, device.offStateImage, point.X, point.Y);
                    devices.Add(devicesave);

                }

                //Add devices to savefile object
                SaveFile file = new SaveFile();
                file.savedeviceList = devices;
                // Rules are saved as is. Their device indices stay valid because Load rebuilds
                // deviceList in the same order, placeholders included.
                file.saverulelist = rulelist;
                file.fontsize = layoutFontSize;
                file.floorplan = floorplan;


                JavaScriptSerializer serializer = new JavaScriptSerializer();
                string output = serializer.Serialize(file);

                // WriteAllText replaces the whole file with the new JSON.
                File.WriteAllText(currentFilename, output);





            }
            else
            {
                SaveAs();
            }








        }

        private void SaveAs_Click(object sender, RoutedEventArgs e)
        {
            SaveAs();
        }

        /// <summary>
        /// Builds the device snapshots before the dialog opens. If the dialog is cancelled, nothing
        /// is written and currentFilename and the title stay unchanged.
        /// </summary>
        private void SaveAs()
        {

            //Save to file:

            //Create list of saveable devices
            List<LayoutSave> devices = new List<LayoutSave>();

            foreach (IoTDevice device in this.deviceList)
            {
                // Same position mapping as in Save: the device's local (0, 0) mapped to the
                // canvas, or (0, 0) for a device whose panel is off the canvas.
                Point point = device.deviceDisplay.Parent == null ? new Point(0, 0) : device.deviceDisplay.TransformToAncestor(mycanvas).Transform(new Point(0, 0));

                LayoutSave devicesave = new LayoutSave(device.deviceID, device.devicename, device.displayName, device.deviceState, device.onStateImage, device.offStateImage, point.X, point.Y);
                devices.Add(devicesave);

            }

            SaveFileDialog newDialog = new SaveFileDialog();
            newDialog.Filter = "IoTSim Layout File (*.iotl)|*.iotl";
            newDialog.FilterIndex = 1;

            if (newDialog.ShowDialog() == true)
            {
                //Add devices to savefile object
                SaveFile file = new SaveFile();
                file.savedeviceList = devices;
                file.saverulelist = rulelist;
                file.fontsize = layoutFontSize;
                file.floorplan = floorplan;


                JavaScriptSerializer serializer = new JavaScriptSerializer();
                string output = serializer.Serialize(file);

                File.WriteAllText(newDialog.FileName, output);

                // Later Save calls write to this file without asking.
                currentFilename = newDialog.FileName;
                Title = "IoTSim - " + currentFilename;
            }
        }

        /// <summary>
        /// Replaces the document with the chosen file: font size and floorplan first, then rules,
        /// then devices. Devices are rebuilt in saved order so that rule indices and canvas
        /// positions line up as they did before.
        /// </summary>
        private void Load_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openDialog = new OpenFileDialog();
            openDialog.Filter = "IoTSim Layout File (*.iotl)|*.iotl";
            openDialog.FilterIndex = 1;

            if (openDialog.ShowDialog() == true)
            {


                string jsonText = File.ReadAllText(openDialog.FileName);
                //Convert from JSON to class
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                SaveFile saveFile = serializer.Deserialize<SaveFile>(jsonText);

                //Set Font size.
                fontSizeDropdown.SelectedValue = saveFile.fontsize.ToString();
                // Setting the checkbox here has the same effect as clicking it, and the line below
                // keeps the field in step.
                floorplanCheckbox.IsChecked = saveFile.floorplan;

                layoutFontSize = saveFile.fontsize;
                floorplan = saveFile.floorplan;
                mycanvas.Children.Clear();

                rulelist = saveFile.saverulelist;

                deviceList = new List<IoTDevice>();

                foreach (LayoutSave savedObject in saveFile.savedeviceList)
                {


                    // Help text is found by indexing the template array with the saved deviceID.
                    // This assumes each template sits at the array position equal to its id.
                    // Deleted devices were saved with id 0, so they come back as template 0
                    // entries that keep their index but, as Delete Device leaves them, show only
                    // an empty Rectangle on the canvas.
                    DeviceInstance device = new DeviceInstance(savedObject.deviceID, savedObject.devicename, savedObject.displayName, savedObject.onStateImage, savedObject.offStateImage, layoutFontSize, deviceTemplateList[savedObject.deviceID].helpstring);



                    //Add device to drawing board

                    //Add device display to map
                    this.mycanvas.Children.Add(savedObject.deviceID == 0 ? (UIElement)new Rectangle() : device.deviceDisplay);

                    // The position is applied to every device, including placeholders whose panel
                    // is not on the canvas.
                    device.deviceDisplay.moveToPoint(savedObject.xpos, savedObject.ypos);

                    //Add device object to device list
                    this.deviceList.Add(device);







                }

                // Save now writes back to the file that was loaded.
                currentFilename = openDialog.FileName;
                Title = "IoTSim - " + currentFilename;
            }



        }

        private void Print_Click(object sender, RoutedEventArgs e)
        {
            
            PrintDialog printDialog = new PrintDialog();
            // Measure and Arrange lay the canvas out at the printer's printable size with a 5-unit
            // offset before the visual is sent to the printer.
            if (printDialog.ShowDialog() == true)
            {
                //get selected printer capabilities
                Size sizeOfPrintArea = new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);
                //adjust the size and proportions for the print                            
                mycanvas.Measure(sizeOfPrintArea);
                mycanvas.Arrange(new Rect(5, 5, sizeOfPrintArea.Width, sizeOfPrintArea.Height));

                printDialog.PrintVisual(mycanvas, "Print Layout");
            }
        }

        private void rules_Click(object sender, RoutedEventArgs e)
        {

            // The rules window is created with no arguments and shown modally, owned by this
            // window.
            RuleSettingsWindow rulesSettings = new RuleSettingsWindow();

            rulesSettings.Owner = this;
            rulesSettings.ShowDialog();





        }

        /// <summary>
        /// TryParse writes straight into layoutFontSize, and a failed parse leaves it at 0. For
        /// example, choosing "12" gives labels of 12 and an environment label of 14.
        /// </summary>
        private void fontSizeDropdown_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            int.TryParse(fontSizeDropdown.SelectedValue.ToString(), out layoutFontSize);



            //Update labels
            envVarsLabel.FontSize = layoutFontSize + 2;

            // The cast to DeviceInstance holds because every device added in this window is a
            // DeviceInstance.
            foreach (DeviceInstance device in deviceList)
            {
                device.deviceNameBlock.FontSize = layoutFontSize;
                device.deviceTextBlock.FontSize = layoutFontSize;
            }
        }

        private void floorplanCheckbox_SelectionChanged(object sender, RoutedEventArgs e)
        {

            // When checked, the canvas background shows the floorplan image packed into the
            // application's resources.
            if (floorplanCheckbox.IsChecked == true)
            {
                floorplan = true;
                ImageBrush myBrush = new ImageBrush();
                myBrush.ImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Resources/floorplan.png"));
                mycanvas.Background = myBrush;


            }
            else
            {
                floorplan = false;
                // When unchecked, the canvas gets a white brush at opacity 0: invisible, but still
                // a brush rather than null.
                mycanvas.Background = new SolidColorBrush(Colors.White)
                {
                    Opacity = 0.0
                };
            }

        }

        /// <summary>
        /// Runs on the background thread, one tick per second until aborted. Each tick shows
        /// elapsed time and readings through the dispatcher, adds each active device's environment
        /// effects, then checks every rule. Device states are changed only through
        /// Dispatcher.Invoke, so they are set on the UI thread.
        /// </summary>
        private void simulationLoop()
        {
            


            // Starts at -1 so that the first tick, which increments before displaying, shows 0
            // seconds.
            int secondsElapsed = -1;
            int temperature = 0;
            int smokelevel = 0;

            bool isTempSensor = false;
            bool isSmokeAlarm = false;

            // The layout is scanned once at the start: a device with id 8 adds the temperature
            // line to the label and id 3 adds the smoke line. The values themselves are tracked
            // whether or not they are shown.
            foreach (IoTDevice device in deviceList )
            {
                if(device.deviceID == 8)
                {
                    isTempSensor = true;
                }

                if (device.deviceID == 3)
                {
                    isSmokeAlarm = true;
                }
            }



            while (true)
            {

                //Update time
                secondsElapsed++;
     
                // Invoke blocks until the UI thread has built the label, so the label shows the
                // values as they stood at the start of this tick.
                this.Dispatcher.Invoke(() =>
                {
                    string label = "\t         ---Simulation Running---" + "\n"
           + "Time Elapsed: " + secondsElapsed.ToString() + " seconds";

                    if (isTempSensor)
                    {
                        label = label + "\nTemperature: " + temperature.ToString() + "°C";
                    }

                    if (isSmokeAlarm)
                    {
                        label = label + "\nSmoke level: " + smokelevel.ToString() + " AQI";
                    }



                    envVarsLabel.Content = label;
                });

                //loop to adjust temperature and smoke level
                foreach (IoTDevice device in deviceList)
                {
                    // State 1 counts as on. The effect of an on device comes from the template at
                    // its deviceID, so a placeholder uses template 0.
                    if (device.deviceState == 1)
                    {
                        // Temperature has no bound, while smoke is clamped after each device. With
                        // smoke at 0, a device adding -2 and then one adding +3 leave 3; in the
                        // reverse order the total is 3 - 2 = 1.
                        temperature = temperature + deviceTemplateList[device.deviceID].envVars["temperature"];
                        smokelevel = smokelevel + deviceTemplateList[device.deviceID].envVars["smoke"];
                        if (smokelevel < 0)
                        {
                            smokelevel = 0;
                        }
                    }
                }

                // Rule type 1 fires only in the tick where secondsElapsed equals parameter. Type 2
                // fires on every tick while the device at index parameter is in state 1. Types 3
                // and 4 compare temperature or smoke with parameter, using equality 0 for less
                // than, 1 for equal and 2 for greater than. Any other type is ignored.
                foreach (Rule rule in rulelist)
                {
                    //time passed rule

                    if (rule.ruletype == 1)
                    {
                        //Check time condition
                        if (secondsElapsed == rule.parameter)
                        {
                            //apply states to affected devices
                            foreach (AffectedDeviceModel affecteddevice in rule.affectedDevices)
                            {
                                // Invoke is synchronous, so a state set here is already in place
                                // when later rules in the same pass read deviceState.
                                this.Dispatcher.Invoke(() =>
                                {
                                    deviceList[affecteddevice.deviceindex].SetDeviceState(affecteddevice.state);
                                });
                            }
                        }
                    }
                    else if (rule.ruletype == 2)
                    {
                        //Check device condition

                        if (deviceList[rule.parameter].deviceState == 1)
                        {
                            //apply states to affected devices
                            foreach (AffectedDeviceModel affecteddevice in rule.affectedDevices)
                            {
                                // This rule fires again on every tick while its trigger device
                                // stays on, and resets the affected states each time.
                                this.Dispatcher.Invoke(() =>
                                {
                                    deviceList[affecteddevice.deviceindex].SetDeviceState(affecteddevice.state);
                                });
                            }
                        }
                    }
                    else if (rule.ruletype == 3)
                    {
                        //Check temperature condition
                        //lt
                        if (rule.equality == 0 && temperature < rule.parameter)
                        {
                            //apply states to affected devices
                            foreach (AffectedDeviceModel affecteddevice in rule.affectedDevices)
                            {
                                // For example, with equality 0 and parameter 20, a temperature of
                                // 18 satisfies this test, so the states are applied on every tick
                                // until the temperature reaches 20.
                                this.Dispatcher.Invoke(() =>
                                {
                                    deviceList[affecteddevice.deviceindex].SetDeviceState(affecteddevice.state);
                                });
                            }
                            // After a match, continue moves to the next rule, so the remaining
                            // comparisons for this rule are skipped.
                            continue;
                        }

                        //ee
                        if (rule.equality == 1 && temperature == rule.parameter)
                        {
                            //apply states to affected devices
                            foreach (AffectedDeviceModel affecteddevice in rule.affectedDevices)
                            {
                                this.Dispatcher.Invoke(() =>
                                {
                                    deviceList[affecteddevice.deviceindex].SetDeviceState(affecteddevice.state);
                                });
                            }
                            continue;
                        }

                        //gt
                        if (rule.equality == 2 && temperature > rule.parameter)
                        {
                            //apply states to affected devices
                            foreach (AffectedDeviceModel affecteddevice in rule.affectedDevices)
                            {
                                this.Dispatcher.Invoke(() =>
                                {
                                    deviceList[affecteddevice.deviceindex].SetDeviceState(affecteddevice.state);
                                });
                            }
                            
                        }



                    }
                    else if (rule.ruletype == 4)
                    {
                        //Check smoke condition
                        //lt
                        if (rule.equality == 0 && smokelevel < rule.parameter)
                        {
                            //apply states to affected devices
                            foreach (AffectedDeviceModel affecteddevice in rule.affectedDevices)
                            {
                                // The smoke tests mirror the temperature ones but use the clamped
                                // smoke level, which is never below 0.
                                this.Dispatcher.Invoke(() =>
                                {
                                    deviceList[affecteddevice.deviceindex].SetDeviceState(affecteddevice.state);
                                });
                            }
                            continue;
                        }

                        //ee
                        if (rule.equality == 1 && smokelevel == rule.parameter)
                        {
                            //apply states to affected devices
                            foreach (AffectedDeviceModel affecteddevice in rule.affectedDevices)
                            {
                                this.Dispatcher.Invoke(() =>
                                {
                                    deviceList[affecteddevice.deviceindex].SetDeviceState(affecteddevice.state);
                                });
                            }
                            continue;
                        }

                        //gt
                        if (rule.equality == 2 && smokelevel > rule.parameter)
                        {
                            //apply states to affected devices
                            foreach (AffectedDeviceModel affecteddevice in rule.affectedDevices)
                            {
                                this.Dispatcher.Invoke(() =>
                                {
                                    deviceList[affecteddevice.deviceindex].SetDeviceState(affecteddevice.state);
                                });
                            }
                            continue;
                        }
                    }
                }






                // The pause comes after the work, so a tick lasts one second plus the time spent
                // on the label, the readings and the rules.
                Thread.Sleep(1000);
            }
        }


    }
}

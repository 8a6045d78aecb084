namespace RibbonTest
{
    /// <summary>
    /// A placed device as MainWindow.deviceList holds it; DeviceInstance is the one
    /// implementation.
    /// </summary>
    public interface IoTDevice
    {
        int deviceID { get; set; }
        string devicename { get; set; }
        string displayName { get; set; }
        int deviceState { get; }
        string onStateImage { get; }
        string offStateImage { get; }
        DraggableStackPanel deviceDisplay { get; }

        void SetDeviceState(int state);
    }
}

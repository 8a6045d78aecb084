namespace RibbonTest
{
    /// <summary>
    /// Values of DeviceTemplate.group, one per RibbonGroup of the "Add Devices" tab.
    /// </summary>
    static class EnumGroup
    {
        public const int Controller = 0;
        public const int Kitchen = 1;
        public const int Security = 2;
        public const int Heating = 3;
    }
}

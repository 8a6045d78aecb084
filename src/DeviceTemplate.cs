/*
 * Plain data holder describing a kind of device: id, name, group, on and off image names, help
 * text and a string-to-integer map.
 */
using System.Collections.Generic;
using System.Windows.Controls.Ribbon;

namespace RibbonTest
{
    class DeviceTemplate
    {
        public int id { get; set; }
        public string name { get; set; }
        public int group { get; set; }
        public string onStateImg { get; set; }
        public string offStateImg { get; set; }
        public string helpstring { get; set; }
        public Dictionary<string, int> envVars { get; set; }
    }
}

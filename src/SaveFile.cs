/*
 * Containers for saving the simulator's state. SaveFile holds per-device layout entries, the rule
 * list, a font size and a floor plan flag. LayoutSave flattens one device into its ID, names,
 * state, image names and position.
 */
using System;
using System.Collections.Generic;

namespace RibbonTest
{
    internal class SaveFile
    {
        public List<LayoutSave> savedeviceList;
        public List<Rule> saverulelist;
        public int fontsize;
        public bool floorplan;

        public SaveFile()
        {
            // Both lists start empty rather than null.
            savedeviceList = new List<LayoutSave>();
            saverulelist = new List<Rule>();
        }
    }

    internal class LayoutSave
    {
        public int deviceID { get; set; }
        public String devicename { get; set; }
        public String displayName { get; set; }
        public int deviceState { get; set; }
        public String onStateImage { get; set; }
        public String offStateImage { get; set; }
        public double xpos { get; set; }
        public double ypos { get; set; }

        public LayoutSave()
        {

        }

        public LayoutSave(int dID, String name, String dname, int dState, String onImg, String offImg, double xp, double yp)
        {
            this.deviceID = dID;
            this.devicename = name;
            this.displayName = dname;
            this.deviceState = dState;
            this.onStateImage = onImg;
            this.offStateImage = offImg;
            this.xpos = xp;
            this.ypos = yp;
        }
    }
}

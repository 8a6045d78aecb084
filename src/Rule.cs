/*
 * Data types for simulation rules: a Rule describes its trigger and the devices it changes, each
 * one as an AffectedDeviceModel.
 */
using System;
using System.Collections.Generic;

namespace RibbonTest
{
    /// <summary>
    /// Pairs a device's position in the main device list with the index of the state to set.
    /// </summary>
    public class AffectedDeviceModel
    {
        public int deviceindex { get; set; }
        public int state { get; set; }

        public AffectedDeviceModel()
        {

        }

        public AffectedDeviceModel(int index, int changestate)
        {
            this.deviceindex = index;
            this.state = changestate;
        }

    }
    public class Rule
    {
        public String ruleName { get; set; }
        public int ruletype { get; set; }
        /// <summary>
        /// Meaning depends on ruletype: seconds for 1, a device position for 2, and the compared
        /// value for 3 and 4.
        /// </summary>
        public int parameter { get; set; }
        public List<AffectedDeviceModel> affectedDevices = new List<AffectedDeviceModel>();
        /// <summary>
        /// Index of the chosen comparison, used only by types 3 and 4.
        /// </summary>
        public int equality { get; set; }

        public Rule()
        {

        }

        public Rule(String name, int type, int variable)
        {
            this.ruleName = name;
            this.ruletype = type;
            this.parameter = variable;
        }
    }
}

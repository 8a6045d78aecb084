/*
 * Builds a layout and a device list in memory, passes them through a fresh JavaScriptSerializer,
 * and checks the objects that come back. The layout is round-tripped with Serialize then
 * Deserialize, while the device list is parsed from a literal JSON array. Whole records are
 * compared as object arrays, so one assert covers every field of a device, rule or template.
 */
using System.Web.Script.Serialization;
using Xunit;

namespace RibbonTest.Tests
{
    public class SaveFileTests
    {
        /// <summary>
        /// Serialises and reads back a layout the way Save, Save As and Load do, with a deleted
        /// (id 0) entry between two devices.
        /// </summary>
        [Fact]
        public void LayoutFileReadsBackEveryValue()
        {
            SaveFile file = new SaveFile();
            file.savedeviceList.Add(new LayoutSave(1, "Router", "", 0, "router", "router", 0, 0));
            file.savedeviceList.Add(new LayoutSave(0, "", "", 0, "oven_on", "oven_off", 0, 0));
            file.savedeviceList.Add(new LayoutSave(7, "Heater", "Hall", 1, "heater_on", "heater_off", 120.5, 64));
            for (int type = 1; type <= 4; type++)
            {
                // Across type 1 to 4 this gives parameters 10, 20, 30, 40, equality 1, 2, 0, 1 and
                // affected-device states 1, 0, 1, 0, so each rule differs in every field.
                Rule rule = new Rule("rule " + type, type, 10 * type) { equality = type % 3 };
                rule.affectedDevices.Add(new AffectedDeviceModel(2, type % 2));
                file.saverulelist.Add(rule);
            }
            file.fontsize = 12;
            file.floorplan = true;

            JavaScriptSerializer serializer = new JavaScriptSerializer();
            SaveFile loaded = serializer.Deserialize<SaveFile>(serializer.Serialize(file));

            Assert.Equal(12, loaded.fontsize);
            Assert.True(loaded.floorplan);
            Assert.Equal(3, loaded.savedeviceList.Count);
            // The placeholder must keep its slot at index 1 and its image names, so the entries
            // after it do not shift.
            Assert.Equal(0, loaded.savedeviceList[1].deviceID);
            Assert.Equal("oven_off", loaded.savedeviceList[1].offStateImage);
            LayoutSave heater = loaded.savedeviceList[2];
            // The expected y position is 64.0 because elements of object arrays are compared with
            // their boxed types, and an int 64 would not equal a double 64.0.
            Assert.Equal(new object[] { 7, "Heater", "Hall", 1, "heater_on", "heater_off", 120.5, 64.0 },
                new object[] { heater.deviceID, heater.devicename, heater.displayName, heater.deviceState, heater.onStateImage, heater.offStateImage, heater.xpos, heater.ypos });
            Assert.Equal(4, loaded.saverulelist.Count);
            for (int type = 1; type <= 4; type++)
            {
                Rule rule = loaded.saverulelist[type - 1];
                Assert.Equal(new object[] { "rule " + type, type, 10 * type, type % 3 },
                    new object[] { rule.ruleName, rule.ruletype, rule.parameter, rule.equality });
                // Assert.Single fails unless exactly one affected device came back, then returns
                // it.
                AffectedDeviceModel affected = Assert.Single(rule.affectedDevices);
                Assert.Equal(2, affected.deviceindex);
                Assert.Equal(type % 2, affected.state);
            }
        }

        /// <summary>
        /// Reads a device list the way proceedWithSetup does, with the keys the toolbox and the
        /// simulation use.
        /// </summary>
        [Fact]
        public void DeviceListReadsIntoTemplates()
        {
            // The first entry has id 0 and empty images, and the second entry has group 3, which
            // the test expects to match EnumGroup.Heating.
            string json = "[{\"id\":0,\"name\":\"No device\",\"group\":0,\"onStateImg\":\"\",\"offStateImg\":\"\",\"helpstring\":\"\",\"envVars\":{\"temperature\":0,\"smoke\":0}},"
                + "{\"id\":1,\"name\":\"Heater\",\"group\":3,\"onStateImg\":\"heater_on\",\"offStateImg\":\"heater_off\",\"helpstring\":\"Warms.\",\"envVars\":{\"temperature\":2,\"smoke\":-1}}]";

            DeviceTemplate[] templates = new JavaScriptSerializer().Deserialize<DeviceTemplate[]>(json);

            Assert.Equal(2, templates.Length);
            DeviceTemplate heater = templates[1];
            Assert.Equal(new object[] { 1, "Heater", EnumGroup.Heating, "heater_on", "heater_off", "Warms." },
                new object[] { heater.id, heater.name, heater.group, heater.onStateImg, heater.offStateImg, heater.helpstring });
            // envVars is read by key name, and the smoke value of -1 shows that negative numbers
            // survive parsing.
            Assert.Equal(2, heater.envVars["temperature"]);
            Assert.Equal(-1, heater.envVars["smoke"]);
        }
    }
}

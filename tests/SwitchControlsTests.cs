/*
 * Tests two switch controls through their values. DipSwitch keeps a 16-bit value in step with its
 * switches and raises ValueChanged on each change. RotarySwitch round-trips port strings and
 * reports "0x000" as the default-value resource string.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using torneTec.PlatformObjects.Controls;
using torneTec.PlatformObjects.RDV.Resources;
using Xunit;

namespace torneTec.PlatformObjects.Tests
{
    public class SwitchControlsTests
    {
        [Fact]
        public void DipSwitch_ValueSetsSwitches_AndAClickChangesValue()
        {
            using (DipSwitch dip = new DipSwitch())
            {
                int raised = 0;
                dip.ValueChanged += (s, e) => raised++;

                // 0x8010 sets bits 15 and 4, and ValueChanged is expected to fire exactly once.
                dip.Value = 0x8010;
                Assert.Equal("0x8010", dip.HexRepresentation);
                Assert.Equal(1, raised);

                // Switch 2 maps bit 14; a click on it, as a user makes it, turns it on.
                Control switch2 = dip.Controls.Cast<Control>().Single(c => c.Name == "m_Switch2");
                // OnClick is protected, so reflection raises it on the child control the way a
                // real click would.
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(switch2, new object[] { EventArgs.Empty });

                // Adding bit 14 (0x4000) to 0x8010 gives 0xC010, and the click raises a second
                // event.
                Assert.Equal(0xC010, dip.Value);
                Assert.Equal(2, raised);
                // 0x10000 needs a 17th bit, so the setter is expected to throw.
                Assert.Throws<OverflowException>(() => dip.Value = 0x10000);
            }
        }

        [Fact]
        public void RotarySwitch_ShowsPortAddress_AndChecksPortStrings()
        {
            using (RotarySwitch rotary = new RotarySwitch(null))
            {
                rotary.Value = "0x3F0";
                Assert.Equal("0x3F0", rotary.Value);

                rotary.Value = "0x000";
                // The zero address reads back as the default-value string rather than "0x000", and
                // writing that string is accepted before the next address.
                Assert.Equal(RDVResources.IDS_DEFAULT_VALUE, rotary.Value);

                rotary.Value = RDVResources.IDS_DEFAULT_VALUE;
                rotary.Value = "0x120";
                Assert.Equal("0x120", rotary.Value);
            }

            Assert.True(RotarySwitch.IsValidPortString("0x3F0"));
            Assert.False(RotarySwitch.IsValidPortString("0xG0"));
        }
    }
}

using System.Windows.Forms;
using WelleTia.Common;
using Xunit;

namespace SyvarenDriver.Tests
{
    public class HidDriveTests
    {
        [Fact]
        public void Opens_the_mouse_and_the_receiver_and_sends_a_key_map()
        {
            Assert.True(HidDrive.OpenMouse());
            Assert.True(HidDrive.OpenDongle());
            Assert.True(HidDrive.DongleExists(out string version));
            Assert.Equal("1.2.0.0", version);
            Assert.Equal(0, HidDrive.SetKeymap(1, "000400"));
        }

        [Fact]
        public void GetHidCode_sets_the_press_flag_and_combines_modifiers()
        {
            Assert.Equal("000400", HidDrive.GetHidCode((int)Keys.A));
            // Press sets 0x80 on the key byte, so 04 becomes 84.
            Assert.Equal("008400", HidDrive.GetHidCode((int)Keys.A, press: true));
            Assert.Equal("058004", HidDrive.GetHidCode((int)Keys.A, rWin: true));
            // With modifiers, the code starts with 05 and the second byte holds their bits (0x01 |
            // 0x02 = 03). Press turns C's 06 into 86.
            Assert.Equal("050386", HidDrive.GetHidCode((int)Keys.C, true, lControl: true, lShift: true));
            // A Keys value that carries modifier bits, or a mouse button, gives an empty code.
            Assert.Equal("", HidDrive.GetHidCode((int)(Keys.Control | Keys.A)));
            Assert.Equal("", HidDrive.GetHidCode((int)Keys.LButton));
        }

        [Fact]
        public void GetMediaCode_sets_the_press_flag_on_the_last_byte()
        {
            Assert.Equal("02E980", HidDrive.GetMediaCode((int)Keys.VolumeUp, true));
            Assert.Equal("", HidDrive.GetMediaCode((int)Keys.A, true));
        }

        [Fact]
        public void GetMacroCode_appends_the_delay_low_byte_first()
        {
            Assert.Equal("0102802c01", HidDrive.GetMacroCode((int)Keys.LShiftKey, true, 300));
            Assert.Equal("0004002c01", HidDrive.GetMacroCode((int)Keys.A, false, 300));
            Assert.Equal("02E9001000", HidDrive.GetMacroCode((int)Keys.VolumeUp, false, 16));
            Assert.Equal("", HidDrive.GetMacroCode((int)Keys.LButton, true, 300));
        }
    }
}

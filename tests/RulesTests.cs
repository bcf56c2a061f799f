using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using WelleTia;
using WelleTia.Common;
using windows_daltazo_cfu;
using Xunit;

namespace SyvarenDriver.Tests
{
    public class RulesTests
    {
        [Fact]
        public void CfuInfo_names_the_part_step_and_error_with_defaults()
        {
            Assert.Equal("Second Part **Cfu Update --Open end point dev fail", CfuInfo.GetMsgByResult(CfuInfo.P763 | CfuInfo.STEP_CFU | CfuInfo.UPDATE_OPEN_FAIL));
            Assert.Equal("First Part ** Add Imgs --Img NULL, Skip Cfu", CfuInfo.GetMsgByResult(CfuInfo.P762 | CfuInfo.STEP_ADD_IMGS | CfuInfo.IMG_NULL_SKIP));
            Assert.Equal("First Part ** Get Device Info --未发现设备", CfuInfo.GetMsgByResult(CfuInfo.P762 | CfuInfo.STEP_GET_DEV_INFO | CfuInfo.DEV_INFO_NO_DEV));
            // An error code not defined for the step reads as Unknown Err.
            Assert.Equal("First Part ** Add Imgs --Unknown Err", CfuInfo.GetMsgByResult(CfuInfo.P762 | CfuInfo.STEP_ADD_IMGS | 0x09));
            // With no known part or step bits, the message falls back to First Part and Get Device
            // Info.
            Assert.Equal("First Part ** Get Device Info --Unknown Err", CfuInfo.GetMsgByResult(0x0900));
        }

        [Fact]
        public void CfuInfo_retries_only_recoverable_results()
        {
            Assert.True(CfuInfo.CheckCanRetry(CfuInfo.STEP_GET_DEV_INFO | CfuInfo.DEV_INFO_NO_DEV));
            // Same step, different error: a missing device may retry, an unsupported chip may not.
            Assert.False(CfuInfo.CheckCanRetry(CfuInfo.STEP_GET_DEV_INFO | CfuInfo.DEV_INFO_UNSUPPORT_IC));
            Assert.True(CfuInfo.CheckCanRetry(CfuInfo.P762 | CfuInfo.STEP_ADD_IMGS | CfuInfo.IMG_ADD_ERR));
            Assert.True(CfuInfo.CheckCanRetry(CfuInfo.STEP_CFU | CfuInfo.UPDATE_DESCRP_FAIL));
            Assert.True(CfuInfo.CheckCanRetry(CfuInfo.STEP_CFU | CfuInfo.UPDATE_START_ERR));
            // An update with nothing to do is final and is not retried.
            Assert.False(CfuInfo.CheckCanRetry(CfuInfo.P762 | CfuInfo.STEP_CFU | CfuInfo.UPDATE_NO_NEED));
            Assert.False(CfuInfo.CheckCanRetry(CfuInfo.STEP_UNZIP_FILE | CfuInfo.UNZIP_INVALID));
        }

        [Fact]
        public void Hid_capabilities_have_the_native_size()
        {
            // HIDP_CAPS has 32 two-byte fields (2 + 3 + 17 reserved + 10 counts), so the managed
            // struct must marshal to 64 bytes to match the native one.
            Assert.Equal(64, Marshal.SizeOf(typeof(Hid.HIDP_CAPS)));
        }

        [Fact]
        public void Hex_strings_and_bytes_convert_both_ways()
        {
            Assert.Equal(new byte[] { 0xAB, 0xCD }, Universal.HexStringToBytes("AB CD"));
            // An odd-length string gets a leading 0, so ABC reads as 0ABC.
            Assert.Equal(new byte[] { 0x0A, 0xBC }, Universal.HexStringToBytes("ABC"));
            // Every byte is followed by the separator, the last one included. The default
            // separator is a space.
            Assert.Equal("0A BC ", Universal.BytesToHexString(new byte[] { 0x0A, 0xBC }));
            Assert.Equal("0A-BC-", Universal.BytesToHexString(new byte[] { 0x0A, 0xBC }, "-"));
            // Null gives the text "null", not an exception.
            Assert.Equal("null", Universal.BytesToHexString(null));
        }

        [Fact]
        public void Round_goes_to_the_nearest_step_and_refuses_a_bad_step()
        {
            // Halves round up: 1250 goes to 1300, and 1249 goes to 1200.
            Assert.Equal(1200, Universal.Round(1249, 100));
            Assert.Equal(1300, Universal.Round(1250, 100));
            Assert.Throws<ArgumentOutOfRangeException>(() => Universal.Round(1250, 15));
            Assert.Throws<ArgumentOutOfRangeException>(() => Universal.Round(1250, 0));
        }

        [Fact]
        public void Text_checks_find_digits_letters_and_wide_characters()
        {
            // These checks pass when any one character matches, so ab1 counts as a number and an
            // empty string never does.
            Assert.True(Universal.IsNumber("ab1"));
            Assert.False(Universal.IsNumber(""));
            Assert.True(Universal.isLetter("12a"));
            Assert.False(Universal.isLetter("123"));
            Assert.True(Universal.isChinese("ab中"));
            Assert.False(Universal.isChinese("abc"));
        }

        [Fact]
        public void Notifications_reach_every_callback_of_their_name_in_order_until_removed()
        {
            List<string> calls = new List<string>();
            CZNotification.Add("TEST_A", (obj) => calls.Add("first " + obj));
            CZNotification.Add("TEST_B", (obj) => calls.Add("other " + obj));
            CZNotification.Add("TEST_A", (obj) => calls.Add("second " + obj));

            // Callbacks of one name run in the order they were added, and TEST_B's callback does
            // not run.
            CZNotification.Post("TEST_A", 1);
            Assert.Equal(new[] { "first 1", "second 1" }, calls);

            // RemoveAll returns how many callbacks it removed.
            Assert.Equal(2, CZNotification.RemoveAll("TEST_A"));
            CZNotification.Post("TEST_A", 2);
            Assert.Equal(2, calls.Count);
            // Registrations are static, so the test removes its own to keep them from outliving
            // it.
            CZNotification.RemoveAll("TEST_B");
        }
    }
}

/*
 * Wraps a native HID library (USBHID.dll) and converts Windows Forms key values into the hex
 * strings that the key-mapping and macro calls take. Each key value is looked up in one of two
 * static tables of three-byte hex strings. GetHidCode and GetMediaCode set a press flag on the
 * looked-up string, and GetHidCode can also rebuild it with a modifier byte. GetMacroCode picks
 * among these and appends a two-byte delay, and SetKeymap pads a code and sends it with retries.
 * The device helpers pass VID with one of the two product ids to open a device or list it, and the
 * callback setters hand delegates to the native side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace WelleTia.Common
{
    /// <summary>
    /// Holds no instance state: every method and field is static, and the nested types only
    /// describe native structures and callbacks.
    /// </summary>
    public class HidDrive
    {
        /// <summary>
        /// Each value is three hex byte pairs, and GetHidCode treats the middle pair as the key
        /// byte. Ordinary keys have a first pair of 00, while the eight modifier keys have a first
        /// pair of 01 and a single set bit in the middle pair. A key value that is not listed makes
        /// GetHidCode return an empty string.
        /// </summary>
        private static readonly Dictionary<Keys, string> _hidStandScan = new Dictionary<Keys, string>
        {
            { Keys.None,"000000"},
            { Keys.A,"000400" },
            { Keys.B,"000500" },
            { Keys.C,"000600" },
            { Keys.D,"000700" },
            { Keys.E,"000800" },
            { Keys.F,"000900" },
            { Keys.G,"000A00" },
            { Keys.H,"000B00" },
            { Keys.I,"000C00" },
            { Keys.J,"000D00" },
            { Keys.K,"000E00" },
            { Keys.L,"000F00" },
            { Keys.M,"001000" },
            { Keys.N,"001100" },
            { Keys.O,"001200" },
            { Keys.P,"001300" },
            { Keys.Q,"001400" },
            { Keys.R,"001500" },
            { Keys.S,"001600" },
            { Keys.T,"001700" },
            { Keys.U,"001800" },
            { Keys.V,"001900" },
            { Keys.W,"001A00" },
            { Keys.X,"001B00" },
            { Keys.Y,"001C00" },
            { Keys.Z,"001D00" },
            { Keys.D1,"001E00" },
            { Keys.D2,"001F00" },
            { Keys.D3,"002000" },
            { Keys.D4,"002100" },
            { Keys.D5,"002200" },
            { Keys.D6,"002300" },
            { Keys.D7,"002400" },
            { Keys.D8,"002500" },
            { Keys.D9,"002600" },
            { Keys.D0,"002700" },
            { Keys.Return,"002800" },
            { Keys.Escape,"002900" },
            { Keys.Back,"002A00" },
            { Keys.Tab,"002B00" },
            { Keys.Space,"002C00" },
            { Keys.OemMinus,"002D00" },
            { Keys.Oemplus,"002E00" },
            { Keys.OemOpenBrackets,"002F00" },
            { Keys.OemCloseBrackets,"003000" },
            { Keys.OemPipe,"003100" },
            { Keys.Oemtilde,"003500" },
            { Keys.OemSemicolon,"003300" },
            { Keys.OemQuotes,"003400" },
            { Keys.Oemcomma,"003600" },
            { Keys.OemPeriod,"003700" },
            { Keys.OemQuestion,"003800" },
            { Keys.Capital,"003900" },
            { Keys.F1,"003A00" },
            { Keys.F2,"003B00" },
            { Keys.F3,"003C00" },
            { Keys.F4,"003D00" },
            { Keys.F5,"003E00" },
            { Keys.F6,"003F00" },
            { Keys.F7,"004000" },
            { Keys.F8,"004100" },
            { Keys.F9,"004200" },
            { Keys.F10,"004300" },
            { Keys.F11,"004400" },
            { Keys.F12,"004500" },
            { Keys.Snapshot,"004600" },
            { Keys.Scroll,"004700" },
            { Keys.Pause,"004800" },
            { Keys.Insert,"004900" },
            { Keys.Home,"004A00" },
            { Keys.Prior,"004B00" },
            { Keys.Delete,"004C00" },
            { Keys.End,"004D00" },
            { Keys.Next,"004E00" },
            { Keys.Right,"004F00" },
            { Keys.Left,"005000" },
            { Keys.Down,"005100" },
            { Keys.Up,"005200" },
            { Keys.NumLock,"005300" },
            { Keys.Divide,"005400" },
            { Keys.Multiply,"005500" },
            { Keys.Subtract,"005600" },
            { Keys.Add,"005700" },
            { Keys.NumPad1,"005900" },
            { Keys.NumPad2,"005A00" },
            { Keys.NumPad3,"005B00" },
            { Keys.NumPad4,"005C00" },
            { Keys.NumPad5,"005D00" },
            { Keys.NumPad6,"005E00" },
            { Keys.NumPad7,"005F00" },
            { Keys.NumPad8,"006000" },
            { Keys.NumPad9,"006100" },
            { Keys.NumPad0,"006200" },
            { Keys.Decimal,"006300" },
            { Keys.Apps,"006500" },
            { Keys.F13,"006800" },
            { Keys.F14,"006900" },
            { Keys.F15,"006A00" },
            { Keys.F16,"006B00" },
            { Keys.F17,"006C00" },
            { Keys.F18,"006D00" },
            { Keys.F19,"006E00" },
            { Keys.F20,"006F00" },
            { Keys.F21,"007000" },
            { Keys.F22,"007100" },
            { Keys.F23,"007200" },
            { Keys.F24,"007300" },
            { Keys.Execute,"007400" },
            { Keys.Help,"007500" },
            { Keys.Select,"007700" },
            { Keys.LControlKey,"010100" },
            { Keys.LShiftKey,"010200" },
            { Keys.LMenu,"010400" },
            { Keys.LWin,"010800" },
            { Keys.RControlKey,"011000" },
            { Keys.RShiftKey,"012000" },
            { Keys.RMenu,"014000" },
            { Keys.RWin,"018000" },
        };

        /// <summary>
        /// Media key codes start with 02. Unlike the standard table, GetMediaCode sets the press
        /// flag on the last pair here, not the middle one.
        /// </summary>
        private static Dictionary<Keys, string> _hidMediaScan = new Dictionary<Keys, string>
        {
            {Keys.VolumeUp,"02E900"},
            {Keys.VolumeDown,"02EA00"},
            {Keys.VolumeMute,"02E200"},
            {Keys.MediaNextTrack,"02B500"},
            {Keys.MediaPreviousTrack,"02B600"},
            {Keys.MediaStop,"02B700"},
            {Keys.MediaPlayPause,"02CD00"}
        };

        /// <summary>
        /// OpenMouse passes Mouse_PID to device_open_mus. OpenDongle and DongleExists pass
        /// Dongle_PID to get_device_list.
        /// </summary>
        public const int Mouse_PID = 0x0093;
        public const int Dongle_PID = 0xA4;

        /// <summary>
        /// VID is passed to every open, list and hotplug call made by the helper methods below.
        /// </summary>
        public const int VID = 13979;

        /// <summary>
        /// OpenMouse treats a return of 0 as success and any other value as failure.
        /// </summary>
        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int device_open_mus(int vid, int pid);

        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int seteffect_mode_mus(int mode);

        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int seteffect_brightness_mus(int brightness);

        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int seteffect_speed_mus(int speed);

        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int seteffect_color1_mus(int color);

        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_usbreport_rate_mus(int rate, [Out] byte[] ack);

        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_usbreport_rate_mus(int[] rate);

        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int getmacrocount_mus();

        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int macroreset_mus();

        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int getmacrobuffersize_mus();

        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int getmacrobuffer_mus(int macro_index, int offset, int getlen, [In, Out] int[] buff);

        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int setmacro_mus(int macro_index, int offset, int length, string data, [Out] byte[] ack);

        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int setdpi_mus(string dpi, [Out] byte[] ack);

        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int getdpi_mus([In, Out] int[] arr);

        /// <summary>
        /// Setters with an [Out] ack buffer receive the device reply in that array. SetKeymap
        /// allocates 64 bytes for it and treats a nonzero first byte as an acknowledgement.
        /// </summary>
        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int setkeymap_mus(int keyindex, int keycode, [Out] byte[] ack);

        /// <summary>
        /// Without a CharSet setting, DllImport uses its default of ANSI, so keycode is marshalled
        /// as a single-byte string, like the imports that set CharSet.Ansi explicitly.
        /// </summary>
        [DllImport("USBHID.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int setkeymap_mus2(int keyindex, string keycode, [Out] byte[] ack);

        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int getkeymap_mus(int[] keymaps);

        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_vendor_defined(byte[] data, int dataLength, [Out] byte[] ack);

        /// <summary>
        /// Fills a Dev_info through an out parameter, so the struct layout below must match the
        /// native one field for field.
        /// </summary>
        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_device_info_mus(out Dev_info info);

        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_device_info_vendor(out Dev_info info);

        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_light_effect_mus(out Light_effect light);

        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_sleeptime_mus(int sleeptime, int movingtime, int pressingtime, [Out] byte[] ack);

        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr get_sleeptime_mus();

        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_switching_hands_mus(int par, [Out] byte[] ack);

        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_switching_hands_mus();

        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_flash_mus(string data, [Out] byte[] ack);

        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr get_flash_mus();

        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_protocol_version(int[] version);

        [DllImport("USBHID.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_dll_version(byte[] arr);

        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int device_close_mus();

        /// <summary>
        /// Uses sequential layout with default packing. The order, types and fixed array lengths of
        /// the fields set the byte offsets the native side writes to.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct Dev_info
        {
            public int vid;
            public int pid;
            public int usage_page;
            public int usage;
            public int revison;
            /// <summary>
            /// ByValArray embeds exactly three bytes inline, and SN below embeds exactly six.
            /// Changing SizeConst shifts every later field, including Battery and workmode.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] Firmware_Version;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] SN;
            public byte Battery;
            public byte workmode;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct Light_effect
        {
            public int brightness;
            public int brightness_min;
            public int brightness_max;
            public int mode;
            public int mode_min;
            public int mode_max;
            public int speed;
            public int speed_min;
            public int speed_max;
            public int color;
            public int color_min;
            public int color_max;
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void callback_t(int status);

        /// <summary>
        /// The native side keeps only a function pointer to the HotplugCallback. The caller must
        /// hold a reference to the delegate for as long as it may be called, or the garbage
        /// collector can collect it.
        /// </summary>
        [DllImport("USBHID.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void set_hotplug_cb(int vid, HotplugCallback callbackFunc);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void HotplugCallback(StringBuilder data);

        [DllImport("USBHID.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_status_callback(callback_status callbackFunc);
        /// <summary>
        /// SizeConst = 64 tells the marshaller to copy 64 bytes from the native pointer into a new
        /// managed array on every callback.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void callback_status([MarshalAs(UnmanagedType.LPArray, SizeConst = 64)] byte[] keycode);

        [DllImport("USBHID.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_ack_timeout(int timeout);

        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_hid_count(int vid, int pid);

        /// <summary>
        /// Writes into a caller-allocated array. The helpers below pass seven zeroed entries and
        /// treat any entry whose hardware_id is still IntPtr.Zero as empty.
        /// </summary>
        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_device_list(int vid, int pid, int usagePage, int usage, [In, Out]List_Dev[] devlist);

        [DllImport("USBHID.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int device_open_hardwareid(IntPtr hardwareid);

        /// <summary>
        /// Mirrors a native device-list entry. The string fields are raw pointers, so the caller
        /// converts them with Marshal, and device_open_hardwareid takes hardware_id as is.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct List_Dev
        {
            public IntPtr hardware_id;
            public int vendor_id;
            public int product_id;
            public int revision;
            /// <summary>
            /// These point to native memory. DongleExists reads product_string as UTF-16 through
            /// Marshal.PtrToStringUni.
            /// </summary>
            public IntPtr serial_number;
            public IntPtr manufacturer_string;
            public IntPtr product_string;
            public int usagePage;
            public int usage;
        };

        [DllImport("USBHID.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_wireless_status();

        /// <summary>
        /// Each message callback carries a three-byte array, copied in by the marshaller because of
        /// SizeConst = 3.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void callback_msg([MarshalAs(UnmanagedType.LPArray, SizeConst = 3)] byte[] keycode);

        [DllImport("USBHID.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_debounce_time_mus(int debouncetime, [Out] byte[] ack);

        [DllImport("USBHID.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_debounce_time_mus(int[] arr);

        [DllImport("USBHID.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int setlod_mus(string lod, [Out] byte[] ack);

        [DllImport("USBHID.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int getlod_mus([In, Out] int[] arr);

        [DllImport("USBHID.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_msg_callback(callback_msg callbackFunc);

        [DllImport("USBHID.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_battery_led(int led, [Out] byte[] ack);

        [DllImport("USBHID.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_battery_led(int[] led);

        /// <summary>
        /// Pack = 1 removes all padding, so each UInt16 follows the previous field directly and
        /// ReportNumber sits at byte offset 8.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct HID_DEVICE_CONFIG
        {
            public UInt16 Vid;
            public UInt16 Pid;
            public UInt16 UsagePage;
            public UInt16 UsageTlc;
            public byte ReportNumber;
            /// <summary>
            /// Always embeds 20 report entries inline, whatever the value of ReportNumber.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public HID_REPORRID_INFO[] Reports;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct HID_REPORRID_INFO
        {
            public Byte ReportID;
            public UInt16 Usage;
            public UInt16 ReportSize;
            public int inOutFeature;
        }

        /// <summary>
        /// Values are the enum defaults: Hid_Input = 0, Hid_Output = 1 and Hid_Feature = 2.
        /// </summary>
        public enum HID_P_TYPE
        {
            Hid_Input,
            Hid_Output,
            Hid_Feature
        }

        [DllImport("USBHID.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int gettlv();



        /// <summary>
        /// 获取HID编码,不传修饰符(除了Ctrl,Shift,Alt,Win),则按键状态为抬起
        /// </summary>
        /// <param name="press">否按下</param>
        public static string GetHidCode(int key, bool press = false, bool lControl = false, bool lShift = false, bool lAlt = false, bool lWin = false, bool rControl = false, bool rShift = false, bool rAlt = false, bool rWin = false)
        {
            // Looks the int up as a Keys value in the standard table only, so media keys return an
            // empty string here; GetMacroCode falls back to GetMediaCode for those.
            Keys k = (Keys)key;
            if (_hidStandScan.ContainsKey(k))
            {
                string baseStr = _hidStandScan[k];
                if (press)
                {
                    // On press, sets the top bit of the middle byte and keeps the first and last
                    // pairs. For example, Keys.A goes from "000400" to "008400".
                    byte keyByte = Convert.ToByte(baseStr.Substring(2, 2), 16);
                    keyByte |= 0x80;
                    baseStr = baseStr.Substring(0, 2) + keyByte.ToString("X2") + baseStr.Substring(4, 2);
                }

                // keyHex is read after the press flag is applied, so the flag survives into the
                // modifier form. Each set flag ORs in its own bit: lControl 1, lShift 2, lAlt 4,
                // lWin 8, rControl 16, rShift 32, rAlt 64 and rWin 128.
                byte modifiers = 0;
                string keyHex = baseStr.Substring(2, 2);
                if (lControl)
                {
                    modifiers |= 1;
                    // Any modifier replaces the first pair with 05 and puts the combined modifier
                    // byte in the middle; the last pair is dropped. For example, pressed A with
                    // lShift becomes "05" + "02" + "84" = "050284". Because the string is rebuilt
                    // after each flag, the final one holds all bits.
                    baseStr = $"05{modifiers:X2}{keyHex}";
                }

                if (rControl)
                {
                    modifiers |= 16;
                    baseStr = $"05{modifiers:X2}{keyHex}";
                }

                if (lShift)
                {
                    modifiers |= 2;
                    baseStr = $"05{modifiers:X2}{keyHex}";
                }

                if (rShift)
                {
                    modifiers |= 32;
                    baseStr = $"05{modifiers:X2}{keyHex}";
                }

                if (lAlt)
                {
                    modifiers |= 4;
                    baseStr = $"05{modifiers:X2}{keyHex}";
                }

                if (rAlt)
                {
                    modifiers |= 64;
                    baseStr = $"05{modifiers:X2}{keyHex}";
                }

                if (lWin)
                {
                    modifiers |= 8;
                    baseStr = $"05{modifiers:X2}{keyHex}";
                }

                if (rWin)
                {
                    modifiers |= 128;
                    baseStr = $"05{modifiers:X2}{keyHex}";
                }

                // With no modifier flags set, the result is the table string, which may carry the
                // press bit.
                return baseStr;
            }

            // An unlisted key value, for example a media key, gives an empty string, not null.
            return "";

        }

        /// <summary>
        /// Returns the media table code, with the press flag ORed into the last byte when press is
        /// set. For example, Keys.VolumeUp gives "02E900", or "02E980" when pressed. Any key not in
        /// the media table gives an empty string.
        /// </summary>
        public static string GetMediaCode(int key, bool press = false)
        {
            string baseStr = "";
            Keys k = (Keys)key;
            if (_hidMediaScan.ContainsKey(k))
            {
                baseStr = _hidMediaScan[k];
                if (press)
                {
                    byte lastByte = Convert.ToByte(baseStr.Substring(4, 2), 16);
                    lastByte |= 0x80;
                    baseStr = baseStr.Substring(0, 4) + lastByte.ToString("X2");
                }

            }

            return baseStr;
        }

        public static string GetMacroCode(int key, bool press, int ms)
        {
            // Converts the delay to hex, padded to at least four digits. For example, ms = 300
            // gives "12c", padded to "012c". Convert.ToString writes lowercase hex digits, unlike
            // the uppercase table strings.
            string millisecondStr = Convert.ToString(ms, 16).PadLeft(4, '0');
            string macroCode;
            switch (key)
            {
                // Modifier keys are handled here, not through GetHidCode: the press flag 0x80 goes
                // on the last pair, as in "010280" for a pressed LShiftKey. GetHidCode would
                // instead give "018200" for the same key.
                case (int)Keys.LWin:
                    macroCode = press ? "010880" : "010800";
                    break;
                case (int)Keys.RWin:
                    macroCode = press ? "018080" : "018000";
                    break;
                case (int)Keys.LShiftKey:
                    macroCode = press ? "010280" : "010200";
                    break;
                case (int)Keys.RShiftKey:
                    macroCode = press ? "012080" : "012000";
                    break;
                case (int)Keys.LControlKey:
                    macroCode = press ? "010180" : "010100";
                    break;
                case (int)Keys.RControlKey:
                    macroCode = press ? "011080" : "011000";
                    break;
                case (int)Keys.LMenu:
                    macroCode = press ? "010480" : "010400";
                    break;
                case (int)Keys.RMenu:
                    macroCode = press ? "014080" : "014000";
                    break;
                default:
                    // Tries the standard table first. Only an empty result falls through to the
                    // media table, and if both miss, macroCode stays empty.
                    macroCode = GetHidCode(key, press);
                    if (string.IsNullOrWhiteSpace(macroCode))
                    {
                        macroCode = GetMediaCode(key, press);
                    }
                    break;
            }

            if (!string.IsNullOrWhiteSpace(macroCode))
            {
                // Appends the delay low byte first, so "012c" is added as "2c01". A full macro
                // step for pressed A held 300 ms is therefore "0084002c01". The two bytes hold ms
                // values from 0 to 65535. An unknown key gets no delay and returns an empty
                // string.
                macroCode = macroCode + millisecondStr.Substring(2, 2) + millisecondStr.Substring(0, 2);
            }

            return macroCode;
        }

        /// <summary>
        /// Checks for the dongle with the fixed usage page and usage also used by OpenDongle, and
        /// gives its version as a dotted string.
        /// </summary>
        public static bool DongleExists(out string devVer)
        {
            return DongleExists(VID, Dongle_PID, 0xFF60, 0x2, out devVer);
        }

        private static bool DongleExists(int vid, int pid, int usagePage, int usage, out string devVer)
        {
            // The native call fills this seven-entry array. Slots it does not use keep a zero
            // hardware_id and are skipped below.
            var items = new List_Dev[7];
            get_device_list(vid, pid, usagePage, usage, items);
            devVer = "";
            foreach (var item in items)
            {
                // Empty slots are skipped. The first entry with a nonzero hardware_id decides the
                // result, and any later entries are never read.
                if (item.hardware_id == IntPtr.Zero)
                {
                    continue;
                }
                string product = Marshal.PtrToStringUni(item.product_string).ToLower();
                // Formats the revision as four hex digits and turns each pair into a byte. For
                // example, revision 0x0102 gives "0102", which becomes bytes {1, 2}.
                string revisionHex = item.revision.ToString("X4");
                byte[] revisionBytes = new byte[revisionHex.Length / 2];
                for (int k = 0; k < revisionBytes.Length; ++k)
                {
                    revisionBytes[k] = Convert.ToByte(revisionHex.Substring(k * 2, 2), 16);
                }

                devVer = string.Join(".", revisionBytes);
                devVer = devVer + ".0.0";
                return true;
            }

            return false;
        }

        /// <summary>
        /// Opens by VID and Mouse_PID, and returns true only when the native call returns 0.
        /// </summary>
        public static bool OpenMouse()
        {
            int ret = device_open_mus(VID, Mouse_PID);
            return (ret == 0);
        }

        /// <summary>
        /// Lists devices by Dongle_PID with the same usage page and usage as DongleExists, then
        /// opens the first non-empty entry by its hardware id.
        /// </summary>
        public static bool OpenDongle()
        {
            int usagepage = 0xFF60;
            int usage = 0x2;
            var items = new List_Dev[7];
            int ret;
            get_device_list(VID, Dongle_PID, usagepage, usage, items);
            foreach (var item in items)
            {
                if (item.hardware_id == IntPtr.Zero)
                {
                    continue;
                }
                // Returns after the first open attempt, whether it succeeded or not, so later
                // entries are never tried.
                ret = device_open_hardwareid(item.hardware_id);
                return (ret == 0);
            }

            return false;
        }

        /// <summary>
        /// Registers the hotplug callback for VID and then the message callback. Both delegates
        /// must stay referenced by the caller while the native side may still call them.
        /// </summary>
        public static void SetCallBack(HotplugCallback hc, callback_msg mc)
        {
            set_hotplug_cb(VID, hc);
            set_msg_callback(mc);
        }

        public static void SetStatusCallBack(callback_status sc)
        {
            // The registration result is only written to the console and is not returned to the
            // caller.
            var ret = set_status_callback(sc);
            Console.WriteLine(ret);
        }

        /// <summary>
        /// Sends one key mapping, retrying up to repeat times. For example, with repeat = 3 and no
        /// acknowledgement, the call is made three times. If repeat is 0 or less, no call is made
        /// and -1 is returned.
        /// </summary>
        public static int SetKeymap(int keyindex, string keycode, int repeat = 3)
        {
            // A six-character code, such as a GetHidCode or GetMediaCode result, is padded with
            // "0000" to ten characters, the same length as a GetMacroCode step. For example,
            // "000400" becomes "0004000000". Codes of any other length are sent unchanged.
            if (keycode.Length == 6)
            {
                keycode += "0000";
            }
            Console.WriteLine("SetKeymap: " + keycode);
            int ret = -1;
            byte[] ack = new byte[64];
            for (int i = 0; i < repeat; ++i)
            {
                ret = setkeymap_mus2(keyindex, keycode, ack);
                // A try counts as acknowledged only when the call returns zero or more and the
                // device wrote a nonzero first ack byte. The same ack array is reused on every
                // try.
                if (ret >= 0 && ack[0] != 0)
                {
                    break;
                }
            }

            // Returns the result of the last call. After all retries, a non-negative value does
            // not by itself mean the ack check passed.
            return ret;
        }
    }
}

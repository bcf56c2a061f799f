/*
 * Declares the managed side of calls into the native RTKHIDKit.dll: HID device selection, endpoint
 * path listing and the CFU update sequence, plus the structs and enums those calls take. The
 * structs are sequential with Pack = 1, so there is no padding between fields, and fixed-length
 * arrays are embedded with ByValArray. RTKCFUOpenEndPoint returns a device handle through a ref
 * IntPtr, and that handle is the first argument of the description, callback, start and close
 * calls. CfuInfo's STEP_CFU detail codes name the open, description, callback and start stages.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace windows_daltazo_cfu
{
    public class DfuApi
    {
        /// <summary>
        /// Four bytes in total: a one-byte count, a two-byte reserved ushort and one more reserved
        /// byte.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct COMPONENT_INFO_HEADER
        {
            public byte componentCount;

            public ushort reserved0;

            public byte reserved1;
        }

        /// <summary>
        /// With Pack = 1 this is 1 + 4 + 7 × 20 = 145 bytes. The header is private, so callers see
        /// only the id and the seven entries.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct COMPONENT_INFO_REPORT
        {
            public byte id;

            private COMPONENT_INFO_HEADER header;

            /// <summary>
            /// Marshaling copies exactly seven entries inline, so an array whose length differs
            /// from 7 fails to marshal.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public COMPONENT_VERSION_AND_PROPERTY[] componentVersionsAndProperty;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct COMPONENT_PROPERTY
        {
            public uint asUInt32;
        }

        /// <summary>
        /// Four uints make 16 bytes; adding the 4-byte property makes each version-and-property
        /// entry 20 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct COMPONENT_VERSION
        {
            public uint major;

            public uint minor;

            public uint revision;

            public uint build;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct COMPONENT_VERSION_AND_PROPERTY
        {
            public COMPONENT_VERSION ComponentVersion;

            public COMPONENT_PROPERTY ComponentProperty;
        }

        /// <summary>
        /// Four ushorts, one byte and 20 report entries of 9 bytes give 189 bytes. The struct is
        /// passed by value to RTKHIDSetDeviceConstraint and RTKCFUSetDeviceConfig.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct HID_DEVICE_CONFIG
        {
            public ushort Vid;

            public ushort Pid;

            public ushort UsagePage;

            public ushort UsageTlc;

            public byte ReportNumber;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public HID_REPORRID_INFO[] Reports;
        }

        public enum HID_P_TYPE
        {
            Hid_Input,
            Hid_Output,
            Hid_Feature
        }

        /// <summary>
        /// 1 + 2 + 2 + 4 = 9 bytes with no padding.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct HID_REPORRID_INFO
        {
            public byte ReportID;

            public ushort Usage;

            public ushort ReportSize;

            public int inOutFeature;
        }

        /// <summary>
        /// Members without a value count on from 0, so 8762E = 0, 8762G = 1 and 8763E_MOUSE = 2.
        /// The proxy and AU names share 0x1000 and 0x1800, so comparisons and Enum.ToString cannot
        /// tell either pair apart.
        /// </summary>
        public enum IC_PARTNUMBER
        {
            PARTNUMBER_UNKNOWN = -1,
            PARTNUMBER_8762E,
            PARTNUMBER_8762G,
            PARTNUMBER_8763E_MOUSE,
            PARTNUMBER_8763E_PROXY = 0x1000,
            PARTNUMBER_8763EAU = 0x1000,
            PARTNUMBER_8753B_PROXY = 0x1800,
            PARTNUMBER_8753BAU = 0x1800,
            PARTNUMBER_8773C_PROXY = 0x2000,
            PARTNUMBER_NUM = 0x2001
        }

        /// <summary>
        /// Numbered 0 to 4 in declared order, with a uint underlying type.
        /// </summary>
        public enum TYPE_CFU_USAGE_REPORT : uint
        {
            CFU_UPDATE_VERSION_REQ,
            CFU_UPDATE_OFFER_RESP,
            CFU_UPDATE_CONTENT_RESP,
            CFU_UPDATE_OFFER_REQ,
            CFU_UPDATE_CONTENT_REQ
        }

        /// <summary>
        /// There is no StructLayout attribute, but C# structs default to sequential layout: two
        /// uints, 8 bytes, passed by value to the callback.
        /// </summary>
        public struct UPDATE_CALLBACK_INFO
        {
            public uint percentage;

            public uint status;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct UPDATE_CONFIG
        {
            public byte forceIgnoreVersion;

            public byte forceReset;

            public byte forceIgnorePlatformID;
        }

        /// <summary>
        /// A delegate passed to RTKCFURegisterUpdateStatusCallback must stay referenced from
        /// managed code until RTKCFUUnRegisterUpdateStatusCallback. The garbage collector does not
        /// track the native copy and may otherwise collect the delegate.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UpdateStatusCallback(IntPtr hDevice, UPDATE_CALLBACK_INFO info);

        /// <summary>
        /// Equals the SizeConst of HID_DEVICE_CONFIG.Reports; the two must change together.
        /// </summary>
        private const int MAX_REPORT_NUM = 20;

        /// <summary>
        /// Equals the SizeConst of COMPONENT_INFO_REPORT.componentVersionsAndProperty; the two must
        /// change together.
        /// </summary>
        private const int MAX_COMPONENT_NUM = 7;

        [DllImport("RTKHIDKit.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RTKHIDSetDeviceConstraint(HID_DEVICE_CONFIG config);

        [DllImport("RTKHIDKit.dll")]
        public static extern int RTKHIDGetDeviceEPPathListSize();

        /// <summary>
        /// The StringBuilder is marshaled as a UTF-16 buffer of its own capacity, so create it with
        /// room for at least characterNum characters.
        /// </summary>
        [DllImport("RTKHIDKit.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int RTKHIDGetDeviceEPPathList([MarshalAs(UnmanagedType.LPWStr)] StringBuilder str, int characterNum);

        [DllImport("RTKHIDKit.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RTKCFUSetUpdateConfig(UPDATE_CONFIG config);

        [DllImport("RTKHIDKit.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RTKCFUInit(IC_PARTNUMBER partNum);

        [DllImport("RTKHIDKit.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RTKCFUDeInit();

        [DllImport("RTKHIDKit.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RTKCFUSetDeviceConfig(HID_DEVICE_CONFIG config, bool isCheckUsage);

        /// <summary>
        /// CfuInfo's IMG_START_ERR, IMG_ADD_ERR and IMG_STOP_ERR name the start, add and stop
        /// stages of adding images.
        /// </summary>
        [DllImport("RTKHIDKit.dll")]
        public static extern int RTKCFUAddImageStart();

        [DllImport("RTKHIDKit.dll")]
        public static extern int RTKCFUAddImageStop();

        /// <summary>
        /// CharSet.Unicode passes both paths as UTF-16 strings.
        /// </summary>
        [DllImport("RTKHIDKit.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int RTKCFUAddImage(string offerBin, string loaderBin);

        /// <summary>
        /// hDevice is passed by ref, and the handle it receives is the one the later CFU calls take
        /// and RTKCFUCloseEndPoint ends.
        /// </summary>
        [DllImport("RTKHIDKit.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int RTKCFUOpenEndPoint(string devicePath, ref IntPtr hDevice);

        /// <summary>
        /// componentInfo is passed as a raw pointer, so the caller allocates unmanaged memory for
        /// the result, e.g. 145 bytes for a COMPONENT_INFO_REPORT. The caller then reads it back
        /// itself, for example with Marshal.PtrToStructure.
        /// </summary>
        [DllImport("RTKHIDKit.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int RTKCFUGetDeivceDescription([In] IntPtr hDevice, [In][Out] IntPtr componentInfo);

        [DllImport("RTKHIDKit.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int RTKCFURegisterUpdateStatusCallback(IntPtr hDevice, UpdateStatusCallback callback);

        [DllImport("RTKHIDKit.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int RTKCFUStartUpdate(IntPtr hDevice);

        [DllImport("RTKHIDKit.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int RTKCFUUnRegisterUpdateStatusCallback(IntPtr hDevice);

        [DllImport("RTKHIDKit.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int RTKCFUCloseEndPoint(IntPtr hDevice);
    }
}

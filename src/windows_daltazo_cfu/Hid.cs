/*
 * Finds HID devices through SetupAPI and inspects them through hid.dll. GetHidDeviceList collects
 * the interface paths of present HID devices. Each OpenDevice overload opens paths with
 * CreateFile, compares vendor and product IDs from HidD_GetAttributes and reads the serial and
 * product strings. The six-argument overload also matches usage page and usage from the device
 * capabilities and a product name containing "dongle" or "mouse", returning 0 with the matched
 * path or -1. Every handle an overload opens is closed before it returns, so callers get back
 * paths, strings or status codes rather than open handles.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace windows_daltazo_cfu
{
    /// <summary>
    /// Stateless apart from deviceOpened; every search enumerates the devices afresh through
    /// GetHidDeviceList.
    /// </summary>
    class Hid
    {
        /// <summary>
        /// The two-argument OpenDevice searches only while this is false.
        /// </summary>
        private bool deviceOpened = false;
        /// <summary>
        /// The value CreateFile returns on failure; the OpenDevice overloads that return IntPtr
        /// also use it as their result.
        /// </summary>
        static IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);
        #region HID.dll function
        [DllImport("hid.dll")]
        static extern bool HidD_GetPreparsedData(IntPtr hidDeviceObject, out IntPtr PreparsedData);

        [DllImport("hid.dll")]
        static extern bool HidD_FreePreparsedData(IntPtr PreparsedData);

        [DllImport("hid.dll")]
        static extern uint HidP_GetCaps(IntPtr PreparsedData, out HIDP_CAPS Capabilities);

        #endregion HID.dll function

        #region setupAPI.dll function

        [DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern bool SetupDiDestroyDeviceInfoList(IntPtr deviceInfoSet);

        /// <summary>
        /// deviceInfoData is a class, so passing null sends a null pointer; only the interface path
        /// is wanted here.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern bool SetupDiGetDeviceInterfaceDetail(IntPtr deviceInfoSet, ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData,
                                                            IntPtr deviceInterfaceDetailData, int deviceInterfaceDetailDataSize,
                                                            ref int requiredSize, SP_DEVINFO_DATA deviceInfoData);

        [DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern bool SetupDiEnumDeviceInterfaces(IntPtr deviceInfoSet, IntPtr deviceInfoData,
                                                        ref Guid interfaceClassGuid, uint memberIndex,
                                                        ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData);

        [DllImport("hid.dll")]
        static extern void HidD_GetHidGuid(ref Guid HidGuid);

        /// <summary>
        /// Enumerator 0 applies no enumerator filter; the returned set is later freed with
        /// SetupDiDestroyDeviceInfoList.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true)]
        static extern IntPtr SetupDiGetClassDevs(ref Guid ClassGuid,
                                                  uint Enumerator,
                                                  IntPtr HwndParent,
                                                  DIGCF Flags);
        [DllImport("hid.dll")]
        static extern bool HidD_GetProductString(IntPtr HidDeviceObject, IntPtr Buffer, int BufferLength);

        [DllImport("hid.dll")]
        static extern bool HidD_GetSerialNumberString(IntPtr hidDeviceObject, IntPtr buffer, int bufferLength);
        #endregion

        #region kernel32.dll function
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr CreateFile(string fileName, uint desiredAccess, uint shareMode, uint securityAttributes, uint creationDisposition, uint flagsAndAttributes, uint templateFile);

        [DllImport("hid.dll")]
        static extern bool HidD_GetAttributes(IntPtr hidDeviceObject, out HIDD_ATTRIBUTES attributes);

        [DllImport("kernel32.dll")]
        static extern int CloseHandle(IntPtr hObject);
        #endregion


        /// <summary>
        /// Looks for the first device whose vendor and product IDs match and writes its serial and
        /// product strings to debug output. Every path returns INVALID_HANDLE_VALUE and the matched
        /// handle is closed, so the result carries no handle.
        /// </summary>
        public IntPtr OpenDevice(UInt16 vID, UInt16 pID)
        {
            if (!deviceOpened)
            {
                List<string> deviceList = new List<string>();
                GetHidDeviceList(ref deviceList);
                if (deviceList.Count == 0)
                    return INVALID_HANDLE_VALUE;

                for (int index = 0; index < deviceList.Count; index++)
                {
                    Debug.WriteLine(deviceList[index]);
                    // Access 0 asks for neither read nor write; the handle serves only the HidD_
                    // queries, and the share flags let it open while other programs use the
                    // device.
                    IntPtr file = CreateFile(deviceList[index],
                                                0,
                                                DEVICE_READWAY.FILE_SHARE_READ | DEVICE_READWAY.FILE_SHARE_WRITE,
                                                0,
                                                CREATIONDISPOSITION.OPEN_EXISTING,
                                                0x00000080 | 0x40000000,
                                                0);

                    if (file != INVALID_HANDLE_VALUE)
                    {
                        HIDD_ATTRIBUTES attributes;
                        IntPtr deviceStrIntPtr;
                        // A failed attribute read ends the whole search instead of moving on to
                        // the next path.
                        if (!HidD_GetAttributes(file, out attributes))
                        {
                            CloseHandle(file);
                            return INVALID_HANDLE_VALUE;
                        }
                        if (attributes.VendorID != vID || attributes.ProductID != pID)
                        {
                            CloseHandle(file);
                            continue;
                        }

                        // A 512-byte buffer holds up to 256 UTF-16 characters, terminator
                        // included.
                        deviceStrIntPtr = Marshal.AllocHGlobal(512);
                        HidD_GetSerialNumberString(file, deviceStrIntPtr, 512);
                        string deviceStr = Marshal.PtrToStringAuto(deviceStrIntPtr);
                        Debug.WriteLine("deviceStr=" + deviceStr);
                        Debug.WriteLine("VendorID= 0x" + attributes.VendorID.ToString("X4"));
                        Debug.WriteLine("ProductID= 0x" + attributes.ProductID.ToString("X4"));

                        HidD_GetProductString(file, deviceStrIntPtr, 512);
                        string productStr = Marshal.PtrToStringAuto(deviceStrIntPtr);
                        Debug.WriteLine("ProductString=" + productStr);

                        Marshal.FreeHGlobal(deviceStrIntPtr);
                        CloseHandle(file);
                        break;
                    }
                    else
                    {
                        CloseHandle(file);
                    }

                }
                return INVALID_HANDLE_VALUE;
            }

            else
            {
                return INVALID_HANDLE_VALUE;
            }
        }

		/// <summary>
		/// Finds a present HID interface by vendor ID, product ID, usage page and usage, then by
		/// product name. With dongle set, the lowercased product string must contain "dongle",
		/// otherwise "mouse"; for example, "USB Gaming Mouse" matches when dongle is false. Returns
		/// 0 and sets devicePath to the matched interface path. Returns -1 with devicePath "" when
		/// nothing matches, the list is empty or an attribute read fails.
		/// </summary>
		public int OpenDevice(UInt16 vID, UInt16 pID, UInt16 usagePage, UInt16 usage, bool dongle, out string devicePath)
		{
			devicePath = "";
			List<string> deviceList = new List<string>();
			GetHidDeviceList(ref deviceList);
			if (deviceList.Count == 0)
				return -1;

			for (int index = 0; index < deviceList.Count; index++)
			{
				Debug.WriteLine(deviceList[index]);
				IntPtr file = CreateFile(deviceList[index],
											0,
											DEVICE_READWAY.FILE_SHARE_READ | DEVICE_READWAY.FILE_SHARE_WRITE,
											0,
											CREATIONDISPOSITION.OPEN_EXISTING,
											0x00000080 | 0x40000000,
											0);

				if (file != INVALID_HANDLE_VALUE)
				{
					HIDD_ATTRIBUTES attributes;
					IntPtr deviceStrIntPtr;
					if (!HidD_GetAttributes(file, out attributes))
					{
						CloseHandle(file);
						return -1;
					}
					if (attributes.VendorID != vID || attributes.ProductID != pID)
					{
						CloseHandle(file);
						continue;
					}
					// The preparsed data is needed only to read the capabilities and is freed
					// right after.
					IntPtr lpData = new IntPtr();
					HidD_GetPreparsedData(file, out lpData);
					HIDP_CAPS hidcaps = new HIDP_CAPS();
					HidP_GetCaps(lpData, out hidcaps);
					HidD_FreePreparsedData(lpData);

					// One physical device can expose several HID interfaces with the same IDs;
					// usage page and usage pick out the wanted one.
					if (hidcaps.UsagePage != usagePage || hidcaps.Usage != usage)
					{
						CloseHandle(file);
						continue;
					}

					deviceStrIntPtr = Marshal.AllocHGlobal(512);
					HidD_GetSerialNumberString(file, deviceStrIntPtr, 512);
					string deviceStr = Marshal.PtrToStringAuto(deviceStrIntPtr);
					Debug.WriteLine("deviceStr=" + deviceStr);
					Debug.WriteLine("VendorID= 0x" + attributes.VendorID.ToString("X4"));
					Debug.WriteLine("ProductID= 0x" + attributes.ProductID.ToString("X4"));

					// A device without a product string reads as "" and matches neither name.
					if (!HidD_GetProductString(file, deviceStrIntPtr, 512))
						Marshal.WriteInt16(deviceStrIntPtr, 0);
					// Lowercased so the name test below ignores case.
					string productStr = Marshal.PtrToStringAuto(deviceStrIntPtr).ToLower();
					Debug.WriteLine("ProductString=" + productStr);

					Marshal.FreeHGlobal(deviceStrIntPtr);

					// A matching interface whose product name fits neither rule is skipped, and
					// the loop goes on to the next path.
					if (dongle)
					{
						if (productStr.Contains("dongle"))
						{
							CloseHandle(file);
							devicePath = deviceList[index];
							return 0;
						}
					}
					else
					{
						if (productStr.Contains("mouse"))
						{
							CloseHandle(file);
							devicePath = deviceList[index];
							return 0;
						}
					}
				}
				else
				{
					CloseHandle(file);
				}
				CloseHandle(file);
			}
			return -1;
		}

        /// <summary>
        /// Checks one known device path against vID and pID and returns its product string through
        /// productStr. productStr is null when the path can't be opened or the IDs differ, and ""
        /// when the device reports no product string. The IntPtr result is INVALID_HANDLE_VALUE on
        /// every path, since the handle is closed before returning.
        /// </summary>
        public IntPtr OpenDevice(UInt16 vID, UInt16 pID, string devicePath,out string productStr)
        {
			productStr = null;
			IntPtr file = CreateFile(devicePath,
										0,
										DEVICE_READWAY.FILE_SHARE_READ | DEVICE_READWAY.FILE_SHARE_WRITE,
										0,
										CREATIONDISPOSITION.OPEN_EXISTING,
										0x00000080 | 0x40000000,
										0);

			if (file != INVALID_HANDLE_VALUE)
            {
                HIDD_ATTRIBUTES attributes;
                IntPtr deviceStrIntPtr;
                if (!HidD_GetAttributes(file, out attributes))
                {
                    CloseHandle(file);
                    return INVALID_HANDLE_VALUE;
                }
                if (attributes.VendorID != vID || attributes.ProductID != pID)
                {
                    CloseHandle(file);
                    return INVALID_HANDLE_VALUE;
                }
                // The serial number and then the product string are read into the same buffer, and
                // only the product string is kept.
                deviceStrIntPtr = Marshal.AllocHGlobal(512);
                HidD_GetSerialNumberString(file, deviceStrIntPtr, 512);
                Debug.WriteLine("VendorID= 0x" + attributes.VendorID.ToString("X4"));
                Debug.WriteLine("ProductID= 0x" + attributes.ProductID.ToString("X4"));

                // A device without a product string gives "".
                if (!HidD_GetProductString(file, deviceStrIntPtr, 512))
                    Marshal.WriteInt16(deviceStrIntPtr, 0);
                productStr = Marshal.PtrToStringAuto(deviceStrIntPtr);
                Debug.WriteLine("ProductString=" + productStr);

                Marshal.FreeHGlobal(deviceStrIntPtr);
                CloseHandle(file);
            }
            else
            {
                CloseHandle(file);
            }
            return INVALID_HANDLE_VALUE;

        }

        /// <summary>
        /// Flags for SetupDiGetClassDevs; GetHidDeviceList combines PRESENT and DEVICEINTERFACE to
        /// list only the interfaces of present devices.
        /// </summary>
        public enum DIGCF : int
        {
            DIGCF_DEFAULT = 0x00000001,
            DIGCF_PRESENT = 0x00000002,
            DIGCF_ALLCLASSES = 0x00000004,
            DIGCF_PROFILE = 0x00000008,
            DIGCF_DEVICEINTERFACE = 0x00000010,
        }

        /// <summary>
        /// Declared as a class so a null reference can stand for an absent argument; cbSize starts
        /// at the marshaled size of the class.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class SP_DEVINFO_DATA
        {
            public int cbSize = Marshal.SizeOf(typeof(SP_DEVINFO_DATA));
            public Guid classGuid = System.Guid.Empty;
            public int devInst = 0;
            public int reserved = 0;
        }

        /// <summary>
        /// Header of the variable-length detail buffer: cbSize, then the path text beginning at
        /// devicePath. With Pack = 2 its marshaled size is 6 bytes, the value written into cbSize.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        struct SP_DEVICE_INTERFACE_DETAIL_DATA
        {
            internal int cbSize;
            internal short devicePath;
        }



        /// <summary>
        /// CreateFile creation dispositions; only OPEN_EXISTING is used, so no file is ever
        /// created.
        /// </summary>
        static class CREATIONDISPOSITION
        {
            public const uint CREATE_NEW = 0x00000001;
            public const uint CREATE_ALWAYS = 0x00000002;
            public const uint OPEN_EXISTING = 0x00000003;
            public const uint OPEN_ALWAYS = 0x00000004;
            public const uint TRUNCATE_EXISTING = 0x00000005;
        }

        static class DEVICE_READWAY
        {
            public const uint FILE_SHARE_READ = 0x00000001;
            public const uint FILE_SHARE_WRITE = 0x00000002;
            public const uint FILE_SHARE_DELETE = 0x00000004;
        }

        /// <summary>
        /// cbSize must be set to the marshaled struct size before SetupDiEnumDeviceInterfaces is
        /// called, as GetHidDeviceList does.
        /// </summary>
        public struct SP_DEVICE_INTERFACE_DATA
        {
            public Int32 cbSize;
            public Guid interfaceClassGuid;
            public Int32 flags;
            public Int32 reserved;
        }

        /// <summary>
        /// Filled by HidD_GetAttributes; VendorID and ProductID are the fields the OpenDevice
        /// overloads compare.
        /// </summary>
        public struct HIDD_ATTRIBUTES
        {
            public Int32 Size;
            public UInt16 VendorID;
            public UInt16 ProductID;
            public UInt16 VersionNumber;
        }

        /// <summary>
        /// The sequential layout must match the native capabilities structure field for field,
        /// including the 17 reserved values, or the counts after them are read from the wrong
        /// offsets.
        /// </summary>
        public struct HIDP_CAPS
        {
            public UInt16 Usage;
            public UInt16 UsagePage;
            public UInt16 InputReportByteLength;
            public UInt16 OutputReportByteLength;
            public UInt16 FeatureReportByteLength;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
            public UInt16[] Reserved;

            public UInt16 NumberLinkCollectionNodes;
            public UInt16 NumberInputButtonCaps;
            public UInt16 NumberInputValueCaps;
            public UInt16 NumberInputDataIndices;

            public UInt16 NumberOutputButtonCaps;
            public UInt16 NumberOutputValueCaps;
            public UInt16 NumberOutputDataIndices;

            public UInt16 NumberFeatureButtonCaps;
            public UInt16 NumberFeatureValueCaps;
            public UInt16 NumberFeatureDataIndices;
        }


        /// <summary>
        /// Clears deviceList and fills it with the interface paths of present HID devices. Each
        /// path takes two detail calls: one with no buffer to learn the required size, then one
        /// into a buffer of that size.
        /// </summary>
        public static void GetHidDeviceList(ref List<string> deviceList)
        {
            Guid HidGuid = Guid.Empty;
            const Int32 MAX_USB_DEVICES = 64;
            UInt32 index = 0;

            deviceList.Clear();
            HidD_GetHidGuid(ref HidGuid);

            IntPtr info = SetupDiGetClassDevs(ref HidGuid,
                                               0,
                                               IntPtr.Zero,
                                               DIGCF.DIGCF_PRESENT | DIGCF.DIGCF_DEVICEINTERFACE);

            if (info != IntPtr.Zero)
            {
                SP_DEVICE_INTERFACE_DATA interfaceInfo =
                new SP_DEVICE_INTERFACE_DATA();
                interfaceInfo.cbSize = Marshal.SizeOf(interfaceInfo);

                // Indexes 0 to 63 are tried; a failing index is skipped rather than ending the
                // loop, so at most 64 paths are listed.
                for (index = 0; index < MAX_USB_DEVICES; index++)
                {

                    if (SetupDiEnumDeviceInterfaces(info,
                                                     IntPtr.Zero,
                                                     ref HidGuid,
                                                     index,
                                                     ref interfaceInfo))
                    {

                        Int32 dwRequiredSize = 0;
                        // Expected to fail; the call only reports the required buffer size in
                        // dwRequiredSize.
                        SetupDiGetDeviceInterfaceDetail(info, ref interfaceInfo, IntPtr.Zero,
                                                        0, ref dwRequiredSize, null);

                        IntPtr strDetail = Marshal.AllocHGlobal(dwRequiredSize);

                        SP_DEVICE_INTERFACE_DETAIL_DATA interDetail = new SP_DEVICE_INTERFACE_DETAIL_DATA();
                        interDetail.cbSize = Marshal.SizeOf(typeof(SP_DEVICE_INTERFACE_DETAIL_DATA));
                        // Writes cbSize at the start of the buffer; the API checks it before
                        // filling in the path.
                        Marshal.StructureToPtr(interDetail, strDetail, false);
                        if (SetupDiGetDeviceInterfaceDetail(info, ref interfaceInfo, strDetail,
                                                        dwRequiredSize, ref dwRequiredSize, null))
                        {
                            // The path text begins 4 bytes in, right after the int cbSize.
                            deviceList.Add(Marshal.PtrToStringAuto((IntPtr)((int)strDetail + 4)));
                        }

                        Marshal.FreeHGlobal(strDetail);
                    }
                }
            }

            // Frees the device information set returned by SetupDiGetClassDevs.
            SetupDiDestroyDeviceInfoList(info);
        }

    }
}

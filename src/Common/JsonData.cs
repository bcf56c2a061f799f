/*
 * Loads device and config data into shared static state. Init reads the module name and then the
 * config, and only when both succeed fills the menu, record list, predefined keys, mouse
 * sensitivity, macro and preset text data. GetDeviceRate and GetDeviceDpi query the device over
 * HID and copy the results into Config.
 */
using HandyControl.Controls;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Forms;
using Window = System.Windows.Window;

namespace WelleTia.Common
{
    public static partial class JsonData
    {
        public static void Init()
        {
            if (Config.ReadModuleName())
            {
                if(Config.ReadConfig())
                {
                    Init_Menu(); //主菜单显示
                    Init_RecordFile();  //list
                    Init_PredefinedKey();  //键盘预定义
                    Init_MouseSensity();   //鼠标灵敏度
                    Init_MouseMacro();
                    Init_MousePresetText();
                }
            }
        }

        private static void GetDeviceRate()
        {
            int[] rate_info = new int[7];
            // A negative return means the read failed, so the stored rate index is left unchanged;
            // otherwise the first value becomes the index.
            int ret = HidDrive.get_usbreport_rate_mus(rate_info);
            if (ret < 0)
                return;
            Config.Configs.Param.rateIndex = rate_info[0];
        }

        public static void GetDeviceDpi()
        {
            LogHelper.logInfo("\r\nGetDeviceDpi");
            int[] dpi_info = new int[64];
            // The return code is logged; a failed read leaves the settings as they are.
            int ret = HidDrive.getdpi_mus(dpi_info);

            string hex = "";
            for (int i = 0; i < dpi_info.Length; i++)
            {
                // Each value is written as two hex digits plus a space, so the logged line shows
                // the whole 64-entry buffer.
                hex += dpi_info[i].ToString("x2") + " ";
            }
            Console.WriteLine(hex);
            LogHelper.logInfo("get - " + hex);

            LogHelper.logInfo($"result - {ret}");
            if (ret < 0)
                return;
            // The device value is taken as 1-based, so a reported 1 becomes index 0.
            Config.Configs.Param.dpiIndex = dpi_info[0] - 1;
            int dpi_num = dpi_info[1];
            // With a count of 4 the flag is read at 6 + 8 + 1 = 15, and 0xff there turns RGB
            // colour on.
            int dpi_rgb = 6 + 2 * dpi_num + 1;
            if (dpi_info[dpi_rgb].ToString("x2") == "ff")
            {
                Config.dpiColorRGB = true;
            }
            else
            {
                Config.dpiColorRGB = false;
            }

        }

        /// <summary>
        /// These collections are static, so every caller shares the same instances.
        /// </summary>
        public static ObservableCollection<MenuInfo> menuInfos;
        public static ObservableCollection<RecordFiles> recordFiles;
        public static bool interchange = false;
        public static ObservableCollection<PredefinedKey> predefinedKeys;
        public static ObservableCollection<MouseSensity> mouseSensities;
        public static ObservableCollection<Macro> mouseMacro;
        public static ObservableCollection<PresetText> mousePresetText;
    }
}

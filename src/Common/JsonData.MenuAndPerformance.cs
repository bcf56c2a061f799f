using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading.Tasks;

namespace WelleTia.Common
{
    public static partial class JsonData
    {
        /// <summary>
        /// The six pages of the main menu, in the order MainWindow.ShowMainViewEnable indexes
        /// them.
        /// </summary>
        private static void Init_Menu()
        {
            string[] titles = Config.isEnglish
                ? new string[] { "Button", "Performance", "Macro", "Preset Text", "Profile", "About" }
                : new string[] { "按键", "性能", "宏定义", "预设文本", "配置文本", "关于" };
            menuInfos = new ObservableCollection<MenuInfo>();
            for (int i = 0; i < titles.Length; i++)
            {
                menuInfos.Add(new MenuInfo { id = (i + 1).ToString(), title = titles[i] });
            }
        }

        /// <summary>
        /// One entry per profile folder, titled ProfileN in English and 配置N in Chinese.
        /// </summary>
        private static void Init_RecordFile()
        {
            recordFiles = new ObservableCollection<RecordFiles>();
            for (int i = 0; i < Config.records.Count; i++)
            {
                string title = Config.records[i];
                recordFiles.Add(new RecordFiles
                {
                    id = (i + 1).ToString(),
                    title = Config.isEnglish ? title.Replace("配置", "Profile") : title.Replace("Profile", "配置"),
                });
            }
        }

        /// <summary>
        /// Writes a macro's hex steps to device slot macroIndex and gives the device's result.
        /// </summary>
        public static Task<int> SetMacroToDevice(int macroIndex, string data)
        {
            byte[] ack = new byte[64];
            int ret = HidDrive.setmacro_mus(macroIndex, 0, data.Length / 2, data, ack);
            Console.WriteLine(string.Format("宏 - result = macro_set: {0}", ret));
            return Task.FromResult(ret);
        }

        /// <summary>
        /// Saves the Performance page and sends its DPI levels, polling rate, debounce, LOD and
        /// battery LED to the device. Returns "" when every part succeeds, else the failed parts
        /// joined by ",".
        /// </summary>
        public static string Set_Performance()
        {
            try
            {
                string result;
                lock (lockobj)
                {
                    Task<string> task = Task.Run(async () =>
                    {
                        Set_MouseSensity();
                        Config.SaveParam("mousesensitys");
                        List<string> list = new List<string>();
                        byte[] ack = new byte[64];
                        if (HidDrive.setdpi_mus(GetDpiCode(), ack) < 0)
                        {
                            list.Add("DPI");
                        }
                        await Task.Delay(Config.intervalSetDevice);
                        if (HidDrive.set_usbreport_rate_mus(Convert.ToInt32(Config.Configs.Param.rateIndex), ack) < 0)
                        {
                            list.Add("回报率");
                        }
                        await Task.Delay(Config.intervalSetDevice);
                        if (HidDrive.set_debounce_time_mus(listDebounce[Convert.ToInt32(Config.Configs.Param.debounceIndex)], ack) < 0)
                        {
                            list.Add("消除抖动");
                        }
                        await Task.Delay(Config.intervalSetDevice);
                        if (HidDrive.setlod_mus(Convert.ToInt32(Config.Configs.Param.lodIndex).ToString(), ack) < 0)
                        {
                            list.Add("静默高度");
                        }
                        await Task.Delay(Config.intervalSetDevice);
                        if (HidDrive.set_battery_led(Convert.ToInt32(Config.Configs.Param.batteryLed), ack) < 0)
                        {
                            list.Add("电量指示灯");
                        }
                        return string.Join(",", list);
                    });
                    result = task.Result;
                }
                return result;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Level count, current level (1-based), then per level its DPI as two bytes low byte
        /// first and its colour as three bytes RRGGBB: 400 in red gives "9001FF0000".
        /// </summary>
        private static string GetDpiCode()
        {
            int levels = Convert.ToInt32(Config.Configs.Param.levelIndex) + 4;
            int current = Convert.ToInt32(Config.Configs.Param.dpiIndex) + 1;
            StringBuilder code = new StringBuilder(levels.ToString("X2") + current.ToString("X2"));
            for (int i = 0; i < levels; i++)
            {
                string dpi = int.Parse(mouseSensities[i].value).ToString("X4");
                code.Append(dpi.Substring(2, 2) + dpi.Substring(0, 2) + mouseSensities[i].color.TrimStart('#'));
            }
            return code.ToString();
        }
    }

}

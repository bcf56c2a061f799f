/*
 * Keeps application-wide static state: startup, language and device flags, the battery level, the
 * directory list, and two dynamic objects, Configs and user, whose replacement raises
 * StaticPropertyChanged. GetParamWithKey and the module methods all read or write members of
 * Configs, so Configs must be assigned before any of them is called. ReadModuleName lists the
 * folders under configs and loads module.json into Configs.Module, and SaveModule writes that
 * member back to the same file.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;

namespace WelleTia.Common
{
    public partial class Config
    {
        public static List<string> records;
        public static bool isStartup = false;
        public static bool isEnglish = false;
        public static bool isOpenMouse = false;
        public static bool isOpenDongle = false;
        public static bool isWirelessConnect;
        public static int batteryLevel;
        /// <summary>
        /// Only assigning a new object raises the event, with a null sender; setting a member such
        /// as Configs.Module does not.
        /// </summary>
        public static dynamic Configs
        {
            get { return _Configs; }
            set
            {
                _Configs = value;
                StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(nameof(Configs)));
            }
        }    
        public static dynamic user
        {
            get { return _user; }
            set
            {
                _user = value;
                StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(nameof(user)));
            }
        }
        public static event EventHandler<PropertyChangedEventArgs> StaticPropertyChanged;

        public static (bool, string) GetParamWithKey(string key)
        {
            bool find = false;
            string json = "";
            // Reads the entry of Configs.Param whose name equals key; a missing entry is null.
            object result = Configs.Param[key];
            if (result != null)
            {
                find = true;
                json = result.ToString();
            }
            else
            {
                // When there is no entry, a message text is returned in place of a value.
                json = key + ": 参数不存在";
            }
            return (find, json);
        }

        /// <summary>
        /// 记录所有驱动名
        /// </summary>
        private static void GetDirectory()
        {
            records = new List<string>();
            // records is rebuilt on every call, and GetDirectories throws if the configs folder
            // does not exist.
            string[] directories = Directory.GetDirectories(AppDomain.CurrentDomain.BaseDirectory + "\\configs\\");
            for (int i = 0; i < directories.Length; i++)
            {
                records.Add(GetLastPartNameOfPath(directories[i]));
            }
        }

        /// <summary>  
        /// 获取路径最后一节的文件名或文件夹名，考虑特殊情况（路径最后是斜杠）  
        /// </summary>  
        private static string GetLastPartNameOfPath(string path)
        {
            // Trailing separators stay in the match, so "a\b\" yields "b\" and "a\b" yields "b";
            // with no match the result is an empty string.
            string pattern = @"[^/\\]+[/\\]*$";

            Match matchResult = Regex.Match(path, pattern);
            string lastPart = matchResult.Value;

            return lastPart;
        }

        public static bool ReadModuleName()
        {
            bool init = true;
            GetDirectory();
            var path = AppDomain.CurrentDomain.BaseDirectory + "\\configs\\module.json";
            // Whatever GetJson returns becomes Configs.Module, and the method reports failure only
            // when that value is null.
            Configs.Module = GetJson(path);
            if (Configs.Module == null)
                init = false;
            return init;
        }

        public static bool SaveModule()
        {
            bool state = false;
            try
            {
                var path = AppDomain.CurrentDomain.BaseDirectory + "\\configs\\module.json";
                // Returns true only when both serialization and the write succeed; any exception
                // is swallowed and gives false.
                string json = JsonConvert.SerializeObject(Configs.Module);
                File.WriteAllText(path, json);
                state = true;
            }
            catch (Exception)
            {
            }
            return state;
        }
    }
}

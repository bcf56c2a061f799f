/*
 * Loads profile description JSON files from disk and parses them with Json.NET, first swapping a
 * fixed set of UI labels between Chinese and English according to isEnglish. It also writes the
 * user object back to a user.json file under the application's configs folder. SaveJson picks the
 * target folder from an explicit file name first, then a profile tag, then the current module
 * value. Folder names always use Profile rather than 配置, so the Chinese label never reaches the
 * disk path.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Windows;

namespace WelleTia.Common
{
    public partial class Config
    {
        /// <summary>
        /// Static state shared by every caller of Config; both objects start as
        /// ExtensionDynamicObject instances rather than null.
        /// </summary>
        private static object _Configs = new ExtensionDynamicObject();
        private static object _user = new ExtensionDynamicObject();
        public static int MaxDpi = 0;
        public static bool dpiColorRGB = true;
        public static string sDongleVer = "";
        public static bool isReadFwVer = false;
        public static int intervalSetDevice = 400;
        public static string QuickName = "Syvaren Driver.exe"; 


        /// <summary>
        /// 读取描述文件
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static object GetJson(string path)
        {
            object data = null;
            // A missing file returns null instead of throwing, so callers must check the result.
            if (File.Exists(path))
            {
                string js = File.ReadAllText(path);
                // Replacements are plain substring swaps over the whole raw text, touching keys
                // and values alike; for example, with isEnglish true, a value "配置1" becomes
                // "Profile1". The mouse button and DPI entries include their quotes, so they match
                // only whole JSON strings.
                if (isEnglish)
                {
                    js = js.Replace("配置", "Profile");
                    js = js.Replace("\"鼠标左键\"", "\"Left\"");
                    js = js.Replace("\"鼠标右键\"", "\"Right\"");
                    js = js.Replace("\"鼠标中键\"", "\"Middle\"");                    
                    js = js.Replace("\"前进键\"", "\"Forward\"");
                    js = js.Replace("\"后退键\"", "\"Backward\"");

                    js = js.Replace("播放/停止", "Play/Stop");
                    js = js.Replace("音量-", "Volume-");//多媒体键
                    js = js.Replace("音量+", "Volume+");
                    js = js.Replace("静音", "Mute");
                    js = js.Replace("播放器", "Player");
                    js = js.Replace("上一首", "Previous");
                    js = js.Replace("下一首", "Next");
                    js = js.Replace("邮件", "E-mail");
                    js = js.Replace("计算器", "Calculator");



                    js = js.Replace("默认键", "Default");
                    js = js.Replace("火力键", "FirePower");
                    js = js.Replace("三连击", "Triple");
                    // This single character is replaced wherever it appears in the text, not only
                    // where it stands alone as a value.
                    js = js.Replace("无", "None");
                    js = js.Replace("自定义", "Custom");
                    js = js.Replace("\"DPI键\"", "\"DPI\"");
                    js = js.Replace("等级", "Level");

                    js = js.Replace("打开网址", "Open URL");
                    js = js.Replace("运行程序", "Run Program");


                }
                else
                {
                    // The reverse mapping runs when isEnglish is false, so a file saved in either
                    // language is shown in the current one.
                    js = js.Replace("Profile", "配置");
                    js = js.Replace("\"Left\"", "\"鼠标左键\"");
                    js = js.Replace("\"Right\"", "\"鼠标右键\"");
                    js = js.Replace("\"Middle\"", "\"鼠标中键\"");
                    js = js.Replace("\"Forward\"", "\"前进键\"");
                    js = js.Replace("\"Backward\"", "\"后退键\"");

                    js = js.Replace("Play/Stop", "播放/停止");
                    js = js.Replace("Volume-", "音量-");//多媒体键
                    js = js.Replace("Volume+", "音量+");
                    js = js.Replace("Mute", "静音");
                    js = js.Replace("Player", "播放器");
                    js = js.Replace("Previous", "上一首");
                    js = js.Replace("Next", "下一首");
                    js = js.Replace("E-mail", "邮件");
                    js = js.Replace("Calculator", "计算器");


                    js = js.Replace("Default", "默认键");
                    js = js.Replace("FirePower", "火力键");
                    js = js.Replace("Triple", "三连击");
                    // Like the other unquoted swaps, this also changes None where it sits inside
                    // longer words or keys.
                    js = js.Replace("None", "无");
                    js = js.Replace("Custom", "自定义");
                    js = js.Replace("\"DPI\"", "\"DPI键\"");
                    js = js.Replace("Level", "等级");

                    js = js.Replace("Open URL", "打开网址");
                    js = js.Replace("Run Program", "运行程序");
                }
                if (js != null)
                {
                    // With no target type given, Json.NET returns a JToken-based object (a JObject
                    // for an object root), so callers work with the result dynamically.
                    data = JsonConvert.DeserializeObject(js);
                }
            }
            return data;
        }
                        

        /// <summary>
        /// 转字符串为JSON对象
        /// </summary>
        /// <param name="jstring"></param>
        /// <returns></returns>
        public static object StringToJson(string jstring)
        {
            // Unlike GetJson, no label translation is applied here, and malformed input throws to
            // the caller because nothing is caught.
            object data = JsonConvert.DeserializeObject(jstring);
            return data;
        }


        /// <summary>
        /// 保存设置
        /// </summary>
        /// <returns></returns>
        public static bool SaveJson(string file = "", string tag = "")
        {
            bool flag = false;
            try
            {
                
                string filename = "";
                if (string.IsNullOrEmpty(file))
                {
                    if (tag.Contains("配置") || tag.Contains("Profile"))
                    {
                        if (tag.Contains("配置"))
                        {
                            tag = tag.Replace("配置", "Profile");
                        }
                        filename = AppDomain.CurrentDomain.BaseDirectory + "\\configs\\" + tag + "\\user.json";
                    }
                    else
                    {
                        // Reached when the tag is empty or names no profile; the module value is
                        // normalized to Profile in the same way.
                        string module = Config.Configs.Module.module.ToString();
                        if (module.Contains("配置"))
                        {
                            module = module.Replace("配置", "Profile");
                        }
                        filename = AppDomain.CurrentDomain.BaseDirectory + "\\configs\\" + module + "\\user.json";                      
                    }

                }
                else
                {
                    filename = AppDomain.CurrentDomain.BaseDirectory + "\\configs\\" + file + "\\user.json";
                }

                string js = JsonConvert.SerializeObject(user);

                // Any failure, such as a missing configs subfolder, is swallowed by the catch
                // below and reported only through a false return.
                File.WriteAllText(filename, js);

                flag = true;
            }
            catch (Exception)
            {

            }
            return flag;
        }
    }
}

/*
 * Resets the shared mouse and power settings in Config.Configs.Param to preset values, and writes
 * key/mouse macros, returning the result or an error message as text.
 */
using WelleTia;
using HandyControl.Controls;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Windows;

namespace WelleTia.Common
{
    public static partial class JsonData
    {
        public static void Default_Performance()
        {	//鼠标
            Config.Configs.Param.dpiIndex = 3;
            Config.Configs.Param.mousesensitys = null;
            // The sensitivity list is cleared just above, so Init_MouseSensity starts with no
            // earlier values.
            Init_MouseSensity();
            Config.Configs.Param.rateIndex = 2;
            Config.Configs.Param.lodIndex = 0;
            Config.Configs.Param.debounceIndex = 1;
            Config.Configs.Param.levelIndex = 3;
            //电源
            Config.Configs.Param.batteryLed = 0; //电池LED提示

            Config.Configs.Param.wakeUp = 0; //唤醒选项
        }

        public static string Set_MouseButton()
        {
            try
            {
                string result;
                // Blocking on task.Result while holding lockobj lets only one caller sharing this
                // lock run the macro write at a time.
                lock (lockobj)
                {
                    Task<string> task = Task.Run(() =>
                    {
                        return set_key_mouse_macro();
                    });
                    result = task.Result;
                }
                return result;
            }
            catch (Exception ex)
            {
                // Failures, including those task.Result wraps, come back as text instead of being
                // thrown.
                return ex.Message;
            }
        }

    }
}

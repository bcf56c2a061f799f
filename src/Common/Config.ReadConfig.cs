/*
 * Loads the mouse settings for the current module by taking record.json as the base and overlaying
 * values from user.json, both read from a per-module configs folder. The result lands in the
 * shared Configs.Param, and the parsed user file is kept in the user field. ReadConfig blocks
 * until loading ends and then returns true.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Forms;

namespace WelleTia.Common
{
    public partial class Config
    {
        //读取配置文件
        public static bool ReadConfig()
        {
            // The folder name is the module's enum text with "配置" replaced by "Profile".
            string ConfigPath = AppDomain.CurrentDomain.BaseDirectory + "\\configs\\" + ((string)Configs.Module.module.ToString()).Replace("配置","Profile");

            string userPath = ConfigPath + "\\user.json";

            if (!File.Exists(userPath))
            {
                File.Create(userPath).Close();

                // Giving a new user.json the content "{}" means GetJson reads an empty object with
                // all fields null, so every record.json value survives the overlay below.
                File.WriteAllText(userPath, "{}");
            }


            var task = Task.Run(() => {
                var record = GetJson(ConfigPath + "\\record.json");

                user = GetJson(userPath);

                

                // Record values form the base; each later line decides whether the user value
                // replaces them.
                Configs.Param = record;



                // These fields are copied without a null check, so a missing user value also
                // clears the record value.
                Configs.Param.mousemacro = user.mousemacro;

                Configs.Param.mousepresettext = user.mousepresettext;

                //回报率序列
                Configs.Param.rateIndex = user.rateIndex == null ? 0 : user.rateIndex;

                //DPI档位数量
                Configs.Param.dpiIndex = user.dpiIndex == null ? 0 : user.dpiIndex;

                //第一个LOD索引
                Configs.Param.lodIndex = user.lodIndex == null ? 0 : user.lodIndex;

                // A null user value here becomes 0, not the record value.
                Configs.Param.batteryLed = user.batteryLed == null ? 0 : user.batteryLed;

                Configs.Param.wakeUp = user.wakeUp == null ? 0 : user.wakeUp;

                //转速档位数量
                Configs.Param.levelIndex = user.levelIndex == null ? 0 : user.levelIndex;

                //防抖档位数量
                Configs.Param.debounceIndex = user.debounceIndex == null ? 0 : user.debounceIndex;

                Configs.Param.mousesensitys = user.mousesensitys;

                // Button mappings keep the record value when user.json has none.
                Configs.Param.left = user.left == null ? Configs.Param.left : user.left;

                Configs.Param.right = user.right == null ? Configs.Param.right : user.right;

                Configs.Param.wheel_click = user.wheel_click == null ? Configs.Param.wheel_click : user.wheel_click;

                Configs.Param.wheel_down = user.wheel_down == null ? Configs.Param.wheel_down : user.wheel_down;

                Configs.Param.wheel_up = user.wheel_up == null ? Configs.Param.wheel_up : user.wheel_up;

                Configs.Param.key_4 = user.key_4 == null ? Configs.Param.key_4 : user.key_4;

                Configs.Param.key_5 = user.key_5 == null ? Configs.Param.key_5 : user.key_5;

                

                Configs.Param.dpi_key = user.dpi_key == null ? Configs.Param.dpi_key : user.dpi_key;

                Configs.Param.interchange = user.interchange == null ? Configs.Param.interchange : user.interchange;

                return true;
            });

            // Result blocks the caller until the task ends; an exception in the task is rethrown
            // here wrapped in an AggregateException.
            return task.Result;

        }
    }
}

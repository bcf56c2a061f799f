/*
 * Stores a key assignment for the button currently selected on the page into the shared
 * configuration. The selected button's Tag picks which button slot in Config.Configs.Param
 * receives the name, code, macro, message, preset and loop-count values. Codes beginning with "06"
 * are first rewritten to carry the button's own Tag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WelleTia.Common;
using HandyControl.Controls;

namespace WelleTia
{
    /// <summary>
    /// PageButton.xaml 的交互逻辑
    /// </summary>
    public partial class PageButton : Page
    {

        /// <summary>
        /// 设置按键
        /// </summary>
        /// <param name="name">按键名称</param>
        /// <param name="code">按键代码</param>
        /// <param name="macroId">宏代码</param>
        void KeySet(string name, string code, string macroId = "", string msg = "", string presetid="", string presettxt="", string macroloopcount="")
        {
            // With no selected button, or a button without a Tag, nothing is written and the call
            // is silently ignored.
            if (button_select == null) return;
            if (button_select.Tag == null)
                return;
            string buttonid = button_select.Tag.ToString();
            // Writes the target Tag and the incoming code to the console before any rewriting.
            Console.WriteLine("KeySet: " + buttonid + " == " + code);
            // A null code also leaves the configuration untouched.
            if (code == null)
                return;
            // The code needs at least three characters here, because Substring(0, 3) throws on a
            // shorter string such as "06".
            if (code.StartsWith("06"))
            {
                // Keeps the first three characters, then appends the Tag and "00". For example,
                // "06A..." on button "3" becomes "06A300".
                code = code.Substring(0, 3) + buttonid + "00";
            }

            // Only Tags "1", "2", "3", "6", "7" and "8" map to a slot. Any other Tag, such as "4",
            // matches no case, so nothing is stored even after the rewrite above.
            switch (buttonid)
            {
                // Every case assigns all seven fields. Optional arguments left out by the caller
                // therefore overwrite earlier values with empty strings.
                case "1":
                    Config.Configs.Param.left.title = name;
                    Config.Configs.Param.left.code = code;
                    Config.Configs.Param.left.macro_id = macroId;
                    Config.Configs.Param.left.message = msg;
                    Config.Configs.Param.left.preset_id = presetid;
                    Config.Configs.Param.left.preset_txt = presettxt;
                    Config.Configs.Param.left.macro_loop_count = macroloopcount;

                    break;
                case "2":
                    Config.Configs.Param.right.title = name;
                    Config.Configs.Param.right.code = code;
                    Config.Configs.Param.right.macro_id = macroId;
                    Config.Configs.Param.right.message = msg;
                    Config.Configs.Param.right.preset_id = presetid;
                    Config.Configs.Param.right.preset_txt = presettxt;
                    Config.Configs.Param.right.macro_loop_count = macroloopcount;
                    break;
                case "3":
                    Config.Configs.Param.wheel_click.title = name;
                    Config.Configs.Param.wheel_click.code = code;
                    Config.Configs.Param.wheel_click.macro_id = macroId;
                    Config.Configs.Param.wheel_click.message = msg;
                    Config.Configs.Param.wheel_click.preset_id = presetid;
                    Config.Configs.Param.wheel_click.preset_txt = presettxt;
                    Config.Configs.Param.wheel_click.macro_loop_count = macroloopcount;

                    break;
                // Tag "6" writes to key_5, while Tag "7" below writes to key_4.
                case "6":
                    Config.Configs.Param.key_5.title = name;
                    Config.Configs.Param.key_5.code = code;
                    Config.Configs.Param.key_5.macro_id = macroId;
                    Config.Configs.Param.key_5.message = msg;
                    Config.Configs.Param.key_5.preset_id = presetid;
                    Config.Configs.Param.key_5.preset_txt = presettxt;
                    Config.Configs.Param.key_5.macro_loop_count = macroloopcount;
                    break;
                case "7":
                    Config.Configs.Param.key_4.title = name;
                    Config.Configs.Param.key_4.code = code;
                    Config.Configs.Param.key_4.macro_id = macroId;
                    Config.Configs.Param.key_4.message = msg;
                    Config.Configs.Param.key_4.preset_id = presetid;
                    Config.Configs.Param.key_4.preset_txt = presettxt;
                    Config.Configs.Param.key_4.macro_loop_count = macroloopcount;
                    break;
                case "8":
                    Config.Configs.Param.dpi_key.title = name;
                    Config.Configs.Param.dpi_key.code = code;
                    Config.Configs.Param.dpi_key.macro_id = macroId;
                    Config.Configs.Param.dpi_key.message = msg;
                    Config.Configs.Param.dpi_key.preset_id = presetid;
                    Config.Configs.Param.dpi_key.preset_txt = presettxt;
                    Config.Configs.Param.dpi_key.macro_loop_count = macroloopcount;
                    break;
            }
        }
    }
}

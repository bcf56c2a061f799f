/*
 * Handles a click on one of the page's mouse-button controls by making it the current selection
 * and filling the editing panel from saved settings. It updates the previously selected button
 * through Button_MouseLeave, then refills the key list and the macro and preset combos from
 * JsonData. It selects the predefined key whose name matches the button's caption, or the last one
 * if none matches. For the custom key, it reads the button's code, title, loop count and message
 * from Config.Configs.Param by Tag. It then sets the macro, preset, program or URL controls
 * according to the code's prefix.
 */
using WelleTia.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using HandyControl.Controls;

namespace WelleTia {
    /// <summary>
    /// PageButton.xaml 的交互逻辑
    /// </summary>
    public partial class PageButton : System.Windows.Controls.Page {
        private void Button_Click(object sender, RoutedEventArgs e) 
        {
            // The old selection is saved before button_select is overwritten, so it can still be
            // updated once the new button is current.
            System.Windows.Controls.Button buttonOld = null;

            if (button_select != null) {
                buttonOld = button_select;
            }

            button_select = (System.Windows.Controls.Button)sender;
            curMacroTitle = null;
            if (buttonOld != null)
            {
                // This is called directly with null event args, and button_select already points
                // to the new button when it runs.
                Button_MouseLeave(buttonOld, null);
            }

            // Tag must hold an integer string; a null or non-numeric Tag throws here before any
            // panel is filled.
            curSelectKeyTag = int.Parse(button_select.Tag.ToString());
            
            //	右键后内存错误，应该是还没来得及隐藏但是没有数据
            tabview.Visibility = Visibility.Visible;

            //	加载按键
            listPredefine = new List<string>();
            //  UI需要用的
            foreach (PredefinedKey k in JsonData.predefinedKeys)
            {
                // Left and Right are kept out of the list shown in the UI, and DPI is appended as
                // the last entry.
                if (k.name != "Left" && k.name != "Right")
                {
                    listPredefine.Add(k.name);
                }
            }

            listPredefine.Add("DPI");

            PredefinedKey item = JsonData.predefinedKeys.FirstOrDefault(p => 
            {
                // The button content must be a TextBlock or the cast throws; a DPI caption is
                // compared under the localized button_default name instead.
                string current = ((System.Windows.Controls.TextBlock)button_select.Content).Text;
                if (current == "DPI键" || current == "DPI")
                {
                    current = Universal.LanguageString("button_default");
                }
                return p.name == current;
            });
            // If nothing matches, the last predefined key is used; an empty predefinedKeys list
            // would make this index -1 and throw.
            if (item == null) item = JsonData.predefinedKeys[JsonData.predefinedKeys.Count - 1];

            list_box.SelectedItem = item;
            list_box.ScrollIntoView(item);

            // Both combos are cleared before refilling, so repeated clicks do not stack duplicate
            // titles.
            combo_Macros.Items.Clear();
            foreach (Macro m in JsonData.mouseMacro)
            {
                combo_Macros.Items.Add(m.title);
            }

            combo_Preset.Items.Clear();
            foreach (PresetText preset in JsonData.mousePresetText)
            {
                combo_Preset.Items.Add(preset.title);
            }

            // Only the macro branch below sets curMacroCode again, so any other selection leaves
            // it empty.
            curMacroCode = "";

            string code = "";
            string title = "";
            string loop = "";
            string message = "";

            //	自定义宏
            if(item.name=="自定义"|| item.name== "Custom")
            {
                custom.Visibility = Visibility.Visible;

                // If Tag is not a string, "as" yields null and the default case runs. Tags with no
                // case also leave code empty, which leads to the final else branch.
                switch (button_select.Tag as string)
                {
                    case "1": code = Config.Configs.Param.left.code; title = Config.Configs.Param.left.title; loop = Config.Configs.Param.left.macro_loop_count; message = Config.Configs.Param.left.message; break;
                    case "2": code = Config.Configs.Param.right.code; title = Config.Configs.Param.right.title; loop = Config.Configs.Param.right.macro_loop_count; message = Config.Configs.Param.right.message; break;
                    case "3": code = Config.Configs.Param.wheel_click.code; title = Config.Configs.Param.wheel_click.title; loop = Config.Configs.Param.wheel_click.macro_loop_count; message = Config.Configs.Param.wheel_click.message; break;
                    case "6": code = Config.Configs.Param.key_5.code; title = Config.Configs.Param.key_5.title; loop = Config.Configs.Param.key_5.macro_loop_count; message = Config.Configs.Param.key_5.message; break;
                    case "7": code = Config.Configs.Param.key_4.code; title = Config.Configs.Param.key_4.title; loop = Config.Configs.Param.key_4.macro_loop_count; message = Config.Configs.Param.key_4.message; break;
                    case "8": code = Config.Configs.Param.dpi_key.code; title = Config.Configs.Param.dpi_key.title; loop = Config.Configs.Param.dpi_key.macro_loop_count; message = Config.Configs.Param.dpi_key.message; break;
                    default:
                        break;
                }
                if (code.StartsWith("10")) {
                    curMacroCode = code;
                    InitTabStartup();
                    text_custom.Text = "";
                    combo_Macros.SelectedItem = title;
                    radio_default.IsChecked = false;
                    radio_release.IsChecked = false;
                    radio_press.IsChecked = false;
                    radio_count.IsChecked = false;
                    // The count box is reset to 3, and it keeps that value unless the loop value
                    // selects the repeat-count option.
                    text_count.Text = "3";


                    // An empty loop count is read as 0 so int.Parse does not throw; a non-numeric
                    // loop value still throws.
                    if (loop == "")
                    {
                        loop = "0";
                    }

                    // For example, loop "5" reaches the default case, checks radio_count and shows
                    // 5 in text_count, while 10001 and 10002 select press and release.
                    switch (int.Parse(loop))
                    {
                        //  默认
                        case 0:
                            radio_default.IsChecked = true;
                            break;

                        //  按下
                        case 10001:
                            radio_press.IsChecked = true;
                            break;

                        //  松开
                        case 10002:
                            radio_release.IsChecked = true;
                            break;

                        //  多次
                        default:
                            radio_count.IsChecked = true;
                            text_count.Text = loop;
                            break;
                    }
                }
                else if (code.StartsWith("062"))
                {
                    InitTabStartup();
                    combo_Preset.SelectedItem = title;
                }
                else if (code.StartsWith("06"))
                {
                    //  运行程序
                    if (title=="运行程序"|| title=="Run Program")
                    {
                        radio_cmd.IsChecked = true;
                        text_exe.IsEnabled = true;
                        button_exe.IsEnabled = true;

                        text_exe.Text = message;

                        radio_url.IsChecked = false;
                        text_url.IsEnabled = false;
                        txtInit = true;
                        text_url.Text = "";
                    }
                    else
                    {
                        radio_cmd.IsChecked = false;
                        text_exe.IsEnabled = false;
                        button_exe.IsEnabled = false;
                        text_exe.Text = "";

                        radio_url.IsChecked = true;
                        text_url.IsEnabled = true;
                        txtInit = false;
                        text_url.Text = message;
                    }

                }
                else
                {
                    // Any other code, including an empty one, is handed to MatchCustomKey.
                    InitTabStartup();
                    MatchCustomKey();
                }
            }
            else
            {
                // For non-custom keys the custom panel is hidden, and the code, title and loop
                // values read above are left unused.
                custom.Visibility = Visibility.Collapsed;
                InitTabStartup();
            }           
        }
    }
}

/*
 * Resets one button's binding in the shared configuration to its default state, picking the button
 * from the Tag of button_select. Each handled entry gets its title copied back from default_title
 * and its code set to "ffffff". Its macro, loop count, message and preset fields are emptied. Only
 * values in memory change here; this method neither saves nor redraws anything, so a caller must
 * persist or refresh afterwards if needed.
 */
using System.Windows.Controls;

namespace WelleTia
{
    /// <summary>
    /// PageButton.xaml 的交互逻辑
    /// </summary>
    public partial class PageButton : Page
    {
        private void KeySet_Default()
        {
            // With no button selected there is nothing to reset, and calling ToString on a null
            // Tag would throw.
            if (button_select.Tag == null) return;
            // Handled Tag values are "1", "2", "3", "6", "7" and "8"; any other value matches no
            // case and leaves the configuration untouched.
            switch (button_select.Tag.ToString())
            {
                case "1":
                    // The title comes from the entry's own default_title rather than a literal, so
                    // each button gets back its own name.
                    Common.Config.Configs.Param.left.title = Common.Config.Configs.Param.left
                        .default_title;
                    // Every case writes this same code string, so all six entries share one reset
                    // value.
                    Common.Config.Configs.Param.left.code = "ffffff";
                    // Empty strings, not null, are used to clear these fields, so after a reset
                    // they hold "" rather than null.
                    Common.Config.Configs.Param.left.macro_id = "";
                    Common.Config.Configs.Param.left.message = "";
                    Common.Config.Configs.Param.left.macro_loop_count = "";
                    Common.Config.Configs.Param.left.preset_id = "";
                    Common.Config.Configs.Param.left.preset_txt = "";
                    break;
                case "2":
                    Common.Config.Configs.Param.right.title = Common.Config.Configs.Param.right
                        .default_title;
                    Common.Config.Configs.Param.right.code = "ffffff";
                    Common.Config.Configs.Param.right.macro_id = "";
                    Common.Config.Configs.Param.right.macro_loop_count = "";
                    Common.Config.Configs.Param.right.message = "";
                    Common.Config.Configs.Param.right.preset_id = "";
                    Common.Config.Configs.Param.right.preset_txt = "";
                    break;
                case "3":
                    Common.Config.Configs.Param.wheel_click.title = Common.Config.Configs.Param.wheel_click
                        .default_title;
                    Common.Config.Configs.Param.wheel_click.code = "ffffff";
                    Common.Config.Configs.Param.wheel_click.macro_id = "";
                    Common.Config.Configs.Param.wheel_click.macro_loop_count = "";
                    Common.Config.Configs.Param.wheel_click.message = "";
                    Common.Config.Configs.Param.wheel_click.preset_id = "";
                    Common.Config.Configs.Param.wheel_click.preset_txt = "";
                    break;
                // Here the Tag number and the key name differ: "6" resets key_5 and "7" resets
                // key_4, so a Tag must be matched to the entry named in its case.
                case "6":
                    Common.Config.Configs.Param.key_5.title = Common.Config.Configs.Param.key_5
                        .default_title;
                    Common.Config.Configs.Param.key_5.code = "ffffff";
                    Common.Config.Configs.Param.key_5.macro_id = "";
                    Common.Config.Configs.Param.key_5.macro_loop_count = "";
                    Common.Config.Configs.Param.key_5.message = "";
                    Common.Config.Configs.Param.key_5.preset_id = "";
                    Common.Config.Configs.Param.key_5.preset_txt = "";
                    break;
                case "7":
                    Common.Config.Configs.Param.key_4.title = Common.Config.Configs.Param.key_4
                        .default_title;
                    Common.Config.Configs.Param.key_4.code = "ffffff";
                    Common.Config.Configs.Param.key_4.macro_id = "";
                    Common.Config.Configs.Param.key_4.macro_loop_count = "";
                    Common.Config.Configs.Param.key_4.message = "";
                    Common.Config.Configs.Param.key_4.preset_id = "";
                    Common.Config.Configs.Param.key_4.preset_txt = "";
                    break;
                case "8":
                    Common.Config.Configs.Param.dpi_key.title = Common.Config.Configs.Param.dpi_key
                        .default_title;
                    Common.Config.Configs.Param.dpi_key.code = "ffffff";
                    Common.Config.Configs.Param.dpi_key.macro_id = "";
                    Common.Config.Configs.Param.dpi_key.macro_loop_count = "";
                    Common.Config.Configs.Param.dpi_key.message = "";
                    Common.Config.Configs.Param.dpi_key.preset_id = "";
                    Common.Config.Configs.Param.dpi_key.preset_txt = "";
                    break;
            }
        }
    }
}

/*
 * Restores the mouse-button settings held in Config.Configs.Param to their default state in one
 * call. It posts a notification named UNCHECK first and clears the interchange flag. Then each of
 * six button entries gets its title and code copied back from its own default_title and
 * default_code, and its macro, loop count, message and preset fields are set to empty strings.
 * Only the left and right entries have their enable flag written.
 */
namespace WelleTia.Common 
{
    using WelleTia.Common;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Input;
    using System.Windows.Controls;
    using System.Windows.Interop;
    using Microsoft.Win32;
    using System.Windows.Forms;
    using Newtonsoft.Json.Linq;
    using HandyControl.Controls;
    using LinearGradientBrush = System.Windows.Media.LinearGradientBrush;
    using Point = System.Windows.Point;
    using Cursors = System.Windows.Input.Cursors;
    using Application = System.Windows.Application;
    using System.Windows.Forms.VisualStyles;

    public static partial class JsonData
    {
        /// <summary>
        /// Takes no input and returns nothing, and all its effect lands on the shared
        /// Config.Configs.Param object, so callers see the reset values as soon as it returns.
        /// </summary>
        public static void Default_MouseButton()
        {
            CZNotification.Post("UNCHECK", true);
            Config.Configs.Param.interchange = false;
            // Title and code are taken from the entry's stored defaults rather than blanked, so
            // those default fields must already hold values; the same pattern repeats for every
            // button below.
            Config.Configs.Param.left.title = Config.Configs.Param.left.default_title;
            Config.Configs.Param.left.code = Config.Configs.Param.left.default_code;
            // Cleared with empty strings rather than null, so later reads of these fields get an
            // empty value.
            Config.Configs.Param.left.macro_id = "";
            Config.Configs.Param.left.macro_loop_count = "";
            Config.Configs.Param.left.message = "";
            Config.Configs.Param.left.preset_id = "";
            Config.Configs.Param.left.preset_txt = "";
            // The left button ends up disabled and the right one below ends up enabled; these are
            // the only enable writes in the method.
            Config.Configs.Param.left.enable = false;
            Config.Configs.Param.right.title = Config.Configs.Param.right.default_title;
            Config.Configs.Param.right.code = Config.Configs.Param.right.default_code;
            Config.Configs.Param.right.macro_id = "";
            Config.Configs.Param.right.macro_loop_count = "";
            Config.Configs.Param.right.message = "";
            Config.Configs.Param.right.preset_id = "";
            Config.Configs.Param.right.preset_txt = "";
            Config.Configs.Param.right.enable = true;
            // From here on no entry's enable is written, so wheel_click, key_5, key_4 and dpi_key
            // keep whatever enabled state they had before the reset.
            Config.Configs.Param.wheel_click.title = Config.Configs.Param.wheel_click.default_title;
            Config.Configs.Param.wheel_click.code = Config.Configs.Param.wheel_click.default_code;
            Config.Configs.Param.wheel_click.macro_id = "";
            Config.Configs.Param.wheel_click.macro_loop_count = "";
            Config.Configs.Param.wheel_click.message = "";
            Config.Configs.Param.wheel_click.preset_id = "";
            Config.Configs.Param.wheel_click.preset_txt = "";
            Config.Configs.Param.key_5.title = Config.Configs.Param.key_5.default_title;
            Config.Configs.Param.key_5.code = Config.Configs.Param.key_5.default_code;
            Config.Configs.Param.key_5.macro_id = "";
            Config.Configs.Param.key_5.macro_loop_count = "";
            Config.Configs.Param.key_5.message = "";
            Config.Configs.Param.key_5.preset_id = "";
            Config.Configs.Param.key_5.preset_txt = "";
            Config.Configs.Param.key_4.title = Config.Configs.Param.key_4.default_title;
            Config.Configs.Param.key_4.code = Config.Configs.Param.key_4.default_code;
            Config.Configs.Param.key_4.macro_id = "";
            Config.Configs.Param.key_4.macro_loop_count = "";
            Config.Configs.Param.key_4.message = "";
            Config.Configs.Param.key_4.preset_id = "";
            Config.Configs.Param.key_4.preset_txt = "";
            Config.Configs.Param.dpi_key.title = Config.Configs.Param.dpi_key.default_title;
            Config.Configs.Param.dpi_key.code = Config.Configs.Param.dpi_key.default_code;
            Config.Configs.Param.dpi_key.macro_id = "";
            Config.Configs.Param.dpi_key.macro_loop_count = "";
            Config.Configs.Param.dpi_key.message = "";
            Config.Configs.Param.dpi_key.preset_id = "";
            Config.Configs.Param.dpi_key.preset_txt = "";
        }
    }
}

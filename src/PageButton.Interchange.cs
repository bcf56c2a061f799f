/*
 * Swaps the left and right button settings held in the shared Config.Configs object. Each side
 * exchanges its title, code, enable flag, macro, message and preset fields. The left values are
 * saved to locals first, then overwritten from the right, then written to the right.
 */
using WelleTia.Common;
using HandyControl.Controls;
using System;
using System.Windows.Controls;

namespace WelleTia
{
    /// <summary>
    /// PageButton.xaml 的交互逻辑
    /// </summary>
    public partial class PageButton : Page
    {
        /// <summary>
        /// Changes only the in-memory configuration; nothing here saves it or refreshes the page.
        /// </summary>
        private void interchange()
        {
            dynamic dynJson = Config.Configs;
            var leftTitle = dynJson.Param.left.title;
            var leftCode = (string)dynJson.Param.left.code;

            // A code starting with "06" keeps its first three characters and takes the suffix
            // "200" when it moves right, so "06A123" becomes "06A200".
            if (leftCode.StartsWith("06"))
            {
                leftCode = leftCode.Substring(0, 3) + "200";
            }

            var leftEnable = dynJson.Param.left.enable;
            var leftMacroId = dynJson.Param.left.macro_id;
            var leftLoopCount = dynJson.Param.left.macro_loop_count;
            var leftMessage = dynJson.Param.left.message;
            var leftPresetId = dynJson.Param.left.preset_id;
            var leftPresetTxt = dynJson.Param.left.preset_txt;

            // Left is overwritten only after all of its fields were copied into locals above.
            dynJson.Param.left.title = dynJson.Param.right.title;
            string rightCode = (string)dynJson.Param.right.code;
            // A code moving left takes the suffix "100" instead.
            if (rightCode.StartsWith("06"))
            {
                rightCode = rightCode.Substring(0, 3) + "100";
            }

            dynJson.Param.left.code = rightCode;
            dynJson.Param.left.enable = dynJson.Param.right.enable;
            dynJson.Param.left.macro_id = dynJson.Param.right.macro_id;
            dynJson.Param.left.macro_loop_count = dynJson.Param.right.macro_loop_count;
            dynJson.Param.left.message = dynJson.Param.right.message;
            dynJson.Param.left.preset_id = dynJson.Param.right.preset_id;
            dynJson.Param.left.preset_txt = dynJson.Param.right.preset_txt;

            dynJson.Param.right.title = leftTitle;
            dynJson.Param.right.code = leftCode;
            dynJson.Param.right.enable = leftEnable;
            dynJson.Param.right.macro_id = leftMacroId;
            dynJson.Param.right.macro_loop_count = leftLoopCount;
            dynJson.Param.right.message = leftMessage;
            dynJson.Param.right.preset_id = leftPresetId;
            dynJson.Param.right.preset_txt = leftPresetTxt;
        }
    }
}

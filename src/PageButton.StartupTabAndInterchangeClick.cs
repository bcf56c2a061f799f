/*
 * Resets the startup tab's command and URL options to unchecked, disabled and empty, sends label
 * clicks to the jump callback, and copies the interchange checkbox state into the shared config
 * before calling interchange().
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using WelleTia.Common;
using Microsoft.CSharp;
using System.Windows.Forms;
using CheckBox = System.Windows.Controls.CheckBox;
using Border = System.Windows.Controls.Border;

namespace WelleTia
{
    /// <summary>
    /// PageButton.xaml 的交互逻辑
    /// </summary>
    public partial class PageButton : Page
    {
        private void InitTabStartup()
        {
            // Both options start unchecked, with their inputs disabled and cleared.
            radio_cmd.IsChecked = false;
            text_exe.IsEnabled = false;
            button_exe.IsEnabled = false;
            text_exe.Text = "";
            radio_url.IsChecked = false;
            text_url.IsEnabled = false;
            txtInit = true;
            text_url.Text = "";
        }

        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var clickedLabel = (System.Windows.Controls.Label)sender;
            // A Tag of "1" passes true as the second argument; any other Tag passes false. Either
            // way nothing happens while jump_action is null.
            if (clickedLabel.Tag.ToString() == "1")
            {
                jump_action?.Invoke(true,true);
            }         
           else  jump_action?.Invoke(true,false);
        }
        private void CheckBoxChange_Click(object sender, RoutedEventArgs e)
        {
            var checkBox = (CheckBox)sender;
            // The config already holds the new value by the time interchange() runs.
            Config.Configs.Param.interchange = checkBox.IsChecked.Value;
            interchange();
        }
    }
}

/*
 * Handles hover highlighting of the key buttons on this page and the choice between launching a
 * program or opening a URL for a key. Mouse enter and leave swap a tagged button's normal image
 * for its highlighted "_s" image through ChangeButtonSelect, while button_select, the selected
 * button held by the class, keeps its highlight when the mouse leaves it. The radio buttons, the
 * URL box and the file dialog each pass the chosen path or address to KeySet, using "061000" for
 * running a program and "063000" for opening a URL.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WelleTia.Common;
using HandyControl.Controls;
using System.Security.Policy;

namespace WelleTia
{
    /// <summary>
    /// PageButton.xaml 的交互逻辑
    /// </summary>
    public partial class PageButton : Page
    {
        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
            // The selected button's highlight is dropped first, so it and the hovered button are
            // not lit at the same time.
            if (button_select != null)
            {
                ChangeButtonSelect(button_select, false);
            }

            Button btn = (Button)sender;
            // Untagged buttons have no image pair, and ChangeButtonSelect calls Tag.ToString(),
            // which would throw on a null Tag.
            if (btn.Tag != null )
            {
                ChangeButtonSelect(btn, true);
            }
        }

        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            Button btn = (Button)sender;
            // Leaving the selected button keeps its highlight; only other buttons return to their
            // normal image.
            if (btn == button_select)
            {
                return;
            }
            if (btn.Tag != null)
            {
                ChangeButtonSelect(btn, false);
            }
        }

        private void TabControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Marking the mouse-up as handled stops it from bubbling past the tab control to its
            // ancestors.
            e.Handled = true;
        }

        /// <summary>
        /// Each tag selects an image pair, keyN (normal) and keyN_s (highlighted), and only tags 1,
        /// 2, 3, 6, 7 and 8 have one, so any other tag leaves everything unchanged. For example,
        /// Tag "2" with isSelect true hides key2 and shows key2_s, and with false it restores key2.
        /// </summary>
        private void ChangeButtonSelect(Button button, bool isSelect = true)
        {
            if (isSelect)
            {
                switch (button.Tag.ToString())
                {
                    case "1":
                        key1.Visibility = Visibility.Hidden;
                        key1_s.Visibility = Visibility.Visible;
                        break;
                    case "2":
                        key2.Visibility = Visibility.Hidden;
                        key2_s.Visibility = Visibility.Visible;
                        break;
                    case "3":
                        key3.Visibility = Visibility.Hidden;
                        key3_s.Visibility = Visibility.Visible;
                        break;
                    case "6":
                        key6.Visibility = Visibility.Hidden;
                        key6_s.Visibility = Visibility.Visible;
                        break;
                    case "7":
                        key7.Visibility = Visibility.Hidden;
                        key7_s.Visibility = Visibility.Visible;
                        break;
                    case "8":
                        key8.Visibility = Visibility.Hidden;
                        key8_s.Visibility = Visibility.Visible;
                        break;
                }
            }
            else
            {
                switch (button.Tag.ToString())
                {
                    case "1":
                        key1.Visibility = Visibility.Visible;
                        key1_s.Visibility = Visibility.Hidden;
                        break;
                    case "2":
                        key2.Visibility = Visibility.Visible;
                        key2_s.Visibility = Visibility.Hidden;
                        break;
                    case "3":
                        key3.Visibility = Visibility.Visible;
                        key3_s.Visibility = Visibility.Hidden;
                        break;
                    case "6":
                        key6.Visibility = Visibility.Visible;
                        key6_s.Visibility = Visibility.Hidden;
                        break;
                    case "7":
                        key7.Visibility = Visibility.Visible;
                        key7_s.Visibility = Visibility.Hidden;
                        break;
                    case "8":
                        key8.Visibility = Visibility.Visible;
                        key8_s.Visibility = Visibility.Hidden;
                        break;
                }
            }
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton radioButton = (RadioButton)sender;

            // The mode is recognised from the radio's content text in Chinese or English; any
            // other content takes the URL branch.
            if (radioButton.Content.ToString().Equals("运行程序") || radioButton.Content.ToString().Equals("Run Program"))
            {
                text_exe.IsEnabled = true;
                button_exe.IsEnabled = true;
                text_url.IsEnabled = false;
                // KeySet is called only when a path is already entered, so switching modes with an
                // empty box stores nothing.
                if (text_exe.Text.Length>0)
                {
                    KeySet(Universal.LanguageString("button_run_program"), "061000", "", text_exe.Text, "", "", "");
                }
            }
            else
            {
                text_exe.IsEnabled = false;
                button_exe.IsEnabled = false;
                text_url.IsEnabled = true;
                // Focus moves to the URL box so the address can be typed at once.
                text_url.Focus();
                if (text_url.Text.Length > 0)
                {
                    KeySet(Universal.LanguageString("button_open_url"), "063000", "", text_url.Text, "", "", "");
                }
            }
        }

        private void text_url_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Stores the address only while Open URL is ticked; the code that empties the box unticks
            // it first, and tabviewClose clears the selected key first.
            if (radio_url.IsChecked != true) return;
            KeySet(Universal.LanguageString("button_open_url"), "063000", "", text_url.Text, "", "", "");
        }

        private void button_exe_Click(object sender, RoutedEventArgs e)
        {
            // FileName gives the first chosen file, so only that one is shown and stored.
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog
            {
                Multiselect = true,
                Title = Universal.LanguageString("macro_select_file"),
                Filter = "可执行程序(*.exe)|*.exe"
            };
            // ShowDialog returns a nullable bool; on cancel the text box and the stored key stay
            // as they were.
            if (openFileDialog.ShowDialog() == true)
            {
                text_exe.Text = openFileDialog.FileName;
                KeySet(Universal.LanguageString("button_run_program"), "061000", "", openFileDialog.FileName, "", "", "");
            }
        }
    }
}

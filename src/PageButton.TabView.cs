/*
 * Builds and drives a page for reassigning six mouse keys. Each key's button shows its slot's
 * title, and a panel of options for the key held in button_select offers predefined keys, a custom
 * key combination, macros with a trigger mode or repeat count, a program or URL, and preset text.
 * Each option handler turns its choice into a display name and codes and hands them to KeySet, or
 * calls KeySet_Default for the default choice. The custom-key handlers share listSystemKey (the
 * held modifiers), checkedCount, selKey and dic_escapes, which whichever handler runs first builds
 * from escapes. A mouse-up on the page background closes the panel and clears this per-key state.
 */
using WelleTia.Common;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace WelleTia
{
    /// <summary>
    /// pagebutton.xaml 的交互逻辑
    /// </summary>
    public partial class PageButton : Page
    {
        /// <summary>
        /// Builds the page in code: a transparent background grid, a column with the key buttons,
        /// twelve stacked images, a checkbox and the record list, and over them the hidden tabview
        /// panel. Tags carry meaning read later: modifier boxes 1 to 4 index checkKeys from 1, mode
        /// radios 0 to 3 pick the macro order, and labels 1 and 2 tell the two links apart. Both
        /// list boxes bind ItemsSource to the DataContext itself.
        /// </summary>
        public void InitializeComponent()
        {
            Loaded += Page_Loaded;
            IsVisibleChanged += Page_IsVisibleChanged;

            Grid background = new Grid { Background = System.Windows.Media.Brushes.Transparent };
            background.MouseUp += Page_MouseUp;

            StackPanel layout = new StackPanel();

            StackPanel buttonPanel = new StackPanel { Orientation = Orientation.Horizontal };
            // Each key shows its slot's title, with KeySet's mapping of tags to slots.
            Dictionary<string, string> slots = new Dictionary<string, string> { { "1", "left" }, { "2", "right" }, { "3", "wheel_click" }, { "6", "key_5" }, { "7", "key_4" }, { "8", "dpi_key" } };
            foreach (string tag in new string[] { "1", "2", "3", "8", "6", "7" })
            {
                Button keyButton = new Button { Tag = tag, Content = new TextBlock() };
                ((TextBlock)keyButton.Content).SetBinding(TextBlock.TextProperty, slots[tag] + ".title");
                keyButton.Click += Button_Click;
                keyButton.MouseEnter += Button_MouseEnter;
                keyButton.MouseLeave += Button_MouseLeave;
                buttonPanel.Children.Add(keyButton);
            }
            layout.Children.Add(buttonPanel);

            key1 = new Image();
            key1_s = new Image();
            key2 = new Image();
            key2_s = new Image();
            key3 = new Image();
            key3_s = new Image();
            key8 = new Image();
            key8_s = new Image();
            key6 = new Image();
            key6_s = new Image();
            key7 = new Image();
            key7_s = new Image();
            Grid keyImages = new Grid();
            foreach (Image image in new Image[] { key1, key1_s, key2, key2_s, key3, key3_s, key8, key8_s, key6, key6_s, key7, key7_s })
            {
                keyImages.Children.Add(image);
            }
            layout.Children.Add(keyImages);

            checkbox = new CheckBox();
            checkbox.Click += CheckBoxChange_Click;
            layout.Children.Add(checkbox);

            list_record = new ListBox();
            list_record.SelectionChanged += list_record_SelectionChanged;
            list_record.SetBinding(ItemsControl.ItemsSourceProperty, new Binding());
            list_record.DisplayMemberPath = "title";
            layout.Children.Add(list_record);

            tabview = new StackPanel { Visibility = Visibility.Hidden };
            tabview.MouseUp += TabControl_MouseUp;

            list_box = new ListBox();
            list_box.SelectionChanged += list_box_SelectionChanged;
            list_box.SetBinding(ItemsControl.ItemsSourceProperty, new Binding());
            list_box.DisplayMemberPath = "name";
            tabview.Children.Add(list_box);

            custom = new StackPanel { Orientation = Orientation.Horizontal, Visibility = Visibility.Hidden };
            Check_Ctrl = new CheckBox { Content = "Ctrl", Tag = "1" };
            Check_Alt = new CheckBox { Content = "Alt", Tag = "2" };
            Check_Shift = new CheckBox { Content = "Shift", Tag = "3" };
            Check_Win = new CheckBox { Content = "Win", Tag = "4" };
            foreach (CheckBox systemKeyBox in new CheckBox[] { Check_Ctrl, Check_Alt, Check_Shift, Check_Win })
            {
                systemKeyBox.Click += Checkbox_Click;
                systemKeyBox.Checked += Checkbox_SystemKey_Checked;
                custom.Children.Add(systemKeyBox);
            }
            text_custom = new TextBox();
            text_custom.PreviewKeyDown += TextBox_PreviewKeyDown;
            text_custom.PreviewKeyUp += TextBox_PreviewKeyDown;
            custom.Children.Add(text_custom);
            tabview.Children.Add(custom);

            combo_Macros = new HandyControl.Controls.ComboBox();
            combo_Macros.SelectionChanged += combo_Macros_SelectionChanged;
            tabview.Children.Add(combo_Macros);
            Label macroLink = new Label { Tag = "1" };
            macroLink.SetResourceReference(ContentProperty, "button_macro_link");
            macroLink.MouseDown += Label_MouseDown;
            tabview.Children.Add(macroLink);

            StackPanel macroModes = new StackPanel();
            radio_default = new RadioButton { Tag = "0" };
            radio_press = new RadioButton { Tag = "1" };
            radio_release = new RadioButton { Tag = "2" };
            radio_count = new RadioButton { Tag = "3" };
            foreach (RadioButton mode in new RadioButton[] { radio_default, radio_press, radio_release, radio_count })
            {
                mode.Checked += radio_Checked;
                macroModes.Children.Add(mode);
            }
            text_count = new TextBox();
            text_count.TextChanged += text_count_TextChanged;
            text_count.PreviewTextInput += text_count_PreviewTextInput;
            macroModes.Children.Add(text_count);
            tabview.Children.Add(macroModes);

            StackPanel launchPanel = new StackPanel();
            radio_cmd = new RadioButton();
            radio_cmd.SetResourceReference(ContentProperty, "button_run_program");
            radio_cmd.Checked += RadioButton_Checked;
            launchPanel.Children.Add(radio_cmd);
            text_exe = new HandyControl.Controls.TextBox();
            launchPanel.Children.Add(text_exe);
            button_exe = new Button();
            button_exe.Click += button_exe_Click;
            launchPanel.Children.Add(button_exe);
            radio_url = new RadioButton();
            radio_url.SetResourceReference(ContentProperty, "button_open_url");
            radio_url.Checked += RadioButton_Checked;
            launchPanel.Children.Add(radio_url);
            text_url = new HandyControl.Controls.TextBox();
            text_url.TextChanged += text_url_TextChanged;
            launchPanel.Children.Add(text_url);
            tabview.Children.Add(launchPanel);

            combo_Preset = new HandyControl.Controls.ComboBox();
            combo_Preset.SelectionChanged += combo_Preset_SelectionChanged;
            tabview.Children.Add(combo_Preset);
            Label presetLink = new Label { Tag = "2" };
            presetLink.SetResourceReference(ContentProperty, "button_preset_link");
            presetLink.MouseDown += Label_MouseDown;
            tabview.Children.Add(presetLink);

            background.Children.Add(layout);
            background.Children.Add(tabview);
            Content = background;
        }

        /// <summary>
        /// 文本输入快捷键
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Built on first use by splitting each escapes entry on one space into a key name and
            // its display text; entries that don't give exactly two parts are skipped, and a
            // repeated key name would make Add throw.
            if (dic_escapes == null)
            {
                dic_escapes = new Dictionary<string, string>();
                foreach (string escape in escapes)
                {
                    string[] pair = escape.Split(' ');
                    if (pair.Length == 2)
                    {
                        dic_escapes.Add(pair[0], pair[1]);
                    }
                }
            }
            // While Alt is held WPF reports Key.System and puts the real key in SystemKey.
            Key key = ((e.Key != Key.System) ? e.Key : e.SystemKey);
            if (listSystemKey == null)
            {
                listSystemKey = new List<Key>();
            }
            // Modifiers only update listSystemKey here; releases arrive as well because
            // PreviewKeyUp is wired to this handler too.
            if (systemKeys.Contains(key))
            {
                if (e.IsDown)
                {
                    bool held = false;
                    foreach (Key systemKey in listSystemKey)
                    {
                        // Left and right forms of a modifier count as one by their last three
                        // letters: LeftCtrl and RightCtrl both end in "trl", so a second Ctrl is
                        // not added while one is held.
                        string suffix = key.ToString().ToLower().Substring(key.ToString().Length - 3, 3);
                        if (systemKey.ToString().ToLower().Contains(suffix))
                        {
                            held = true;
                            break;
                        }
                    }
                    if (!held)
                    {
                        listSystemKey.Add(key);
                    }
                }
                else if (listSystemKey.Contains(key))
                {
                    listSystemKey.Remove(key);
                }
                // A Win press or release sends the group at once with Key.None as the main key.
                if (key == Key.LWin || key == Key.RWin)
                {
                    SendKeyGroup(Key.None);
                }
            }
            // The main key is sent on its press only: by its release a modifier may be up already.
            else if (e.IsDown)
            {
                TextBox textBox = (TextBox)sender;
                string keyText = "";
                // The escapes table wins over the key's own name.
                if (dic_escapes.ContainsKey(key.ToString()))
                {
                    keyText = dic_escapes[key.ToString()];
                }
                else
                {
                    // Key.D0 to Key.D9 are shown as their digit, so D5 is shown as "5"; NumPad5
                    // becomes "5" through the Replace below.
                    if (key >= Key.D0 && key <= Key.D9)
                    {
                        keyText = (key - Key.D0).ToString();
                    }
                    else
                    {
                        keyText = key.ToString();
                    }
                    keyText = keyText.Replace("NumPad", "");
                }
                // Syncs the four boxes with the held keys and cuts the list to three before it is
                // sent.
                if (listSystemKey.Count > 0)
                {
                    CheckSelectedSystemKey();
                }
                textBox.Text = keyText;
                selKey = key;
                SendKeyGroup(key);
            }
            // Every event is marked handled, so the box never takes typed text; only the
            // assignment above changes it.
            e.Handled = true;
        }

        /// <summary>
        /// 更改系统键
        /// </summary>
        private void Checkbox_Click(object sender, RoutedEventArgs e)
        {
            if (listSystemKey == null)
            {
                listSystemKey = new List<Key>();
            }
            if (dic_escapes == null)
            {
                dic_escapes = new Dictionary<string, string>();
                foreach (string escape in escapes)
                {
                    string[] pair = escape.Split(' ');
                    if (pair.Length == 2)
                    {
                        dic_escapes.Add(pair[0], pair[1]);
                    }
                }
            }
            CheckBox checkBox = (CheckBox)sender;
            if (checkBox.IsChecked.Value)
            {
                // No more than three modifiers are added; the box of a fourth is unticked again.
                if (listSystemKey.Count >= 3)
                {
                    checkBox.IsChecked = false;
                    return;
                }
                // Tags 1 to 4 pick checkKeys[0] to checkKeys[3]: Ctrl, Alt, Shift, Win by the
                // boxes' captions.
                listSystemKey.Add(checkKeys[int.Parse(checkBox.Tag.ToString()) - 1]);
            }
            else
            {
                // Unticking drops every held key that shares the box key's last three letters, so
                // left and right forms of that modifier both go.
                Key key = checkKeys[int.Parse(checkBox.Tag.ToString()) - 1];
                List<Key> remaining = new List<Key>();
                foreach (Key systemKey in listSystemKey)
                {
                    string suffix = key.ToString().ToLower().Substring(key.ToString().Length - 3, 3);
                    if (!systemKey.ToString().ToLower().Contains(suffix))
                    {
                        remaining.Add(systemKey);
                    }
                }
                listSystemKey = remaining;
            }
            // Keeps checkedCount in step for the guard in Checkbox_SystemKey_Checked, then resends
            // with the last main key.
            checkedCount = listSystemKey.Count;
            SendKeyGroup(selKey);
        }

        /// <summary>
        /// 限制最多选择三个系统键
        /// </summary>
        private void Checkbox_SystemKey_Checked(object sender, RoutedEventArgs e)
        {
            if (listSystemKey == null)
            {
                checkedCount = 0;
                listSystemKey = new List<Key>();
            }
            // Runs on every Checked event, including ticks set in code; with three modifiers
            // counted, a fourth box is unticked again.
            if (checkedCount >= 3)
            {
                CheckBox checkBox = (CheckBox)sender;
                checkBox.IsChecked = false;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Trims listSystemKey to its first three keys and clears all boxes. It then ticks one box
        /// per held key, found by "ctrl", "shift", "alt" or "win" in the key's escape text, and
        /// counts them in checkedCount. The count rises only after each tick, so the guard sees at
        /// most two. Every held key needs an entry in dic_escapes or the lookup throws.
        /// </summary>
        private void CheckSelectedSystemKey()
        {
            string text = "";
            checkedCount = 0;
            List<Key> held = listSystemKey;
            if (held.Count > 3)
            {
                listSystemKey = new List<Key>();
                for (int i = 0; i < 3; i++)
                {
                    listSystemKey.Add(held[i]);
                }
            }
            InitCustomKeyGroup();
            foreach (Key systemKey in listSystemKey)
            {
                text = text + dic_escapes[systemKey.ToString()] + "+";
                if (dic_escapes[systemKey.ToString()].ToLower().Contains("ctrl"))
                {
                    Check_Ctrl.IsChecked = true;
                    checkedCount++;
                }
                else if (dic_escapes[systemKey.ToString()].ToLower().Contains("shift"))
                {
                    Check_Shift.IsChecked = true;
                    checkedCount++;
                }
                else if (dic_escapes[systemKey.ToString()].ToLower().Contains("alt"))
                {
                    Check_Alt.IsChecked = true;
                    checkedCount++;
                }
                else if (dic_escapes[systemKey.ToString()].ToLower().Contains("win"))
                {
                    Check_Win.IsChecked = true;
                    checkedCount++;
                }
            }
        }

        /// <summary>
        /// Joins each held modifier's escape text with "+" and appends the custom text, then trims
        /// trailing "+". For example, escapes of "Ctrl" and "Alt" with text "A" give "Ctrl+Alt+A",
        /// and with empty text give "Ctrl+Alt". The HID code comes from curKey's virtual key with
        /// one flag per exact left or right modifier held; Key.None gives virtual key 0.
        /// </summary>
        private void SendKeyGroup(Key curKey)
        {
            string modifiers = "";
            foreach (Key systemKey in listSystemKey)
            {
                modifiers = modifiers + dic_escapes[systemKey.ToString()] + "+";
            }
            KeySet((modifiers + text_custom.Text).TrimEnd('+'), HidDrive.GetHidCode(KeyInterop.VirtualKeyFromKey(curKey), press: false, listSystemKey.Contains(Key.LeftCtrl), listSystemKey.Contains(Key.LeftShift), listSystemKey.Contains(Key.LeftAlt), listSystemKey.Contains(Key.LWin), listSystemKey.Contains(Key.RightCtrl), listSystemKey.Contains(Key.RightShift), listSystemKey.Contains(Key.RightAlt), listSystemKey.Contains(Key.RWin)), "", "", "", "", "");
        }

        /// <summary>
        /// Setting IsChecked to false raises no Checked event, so the guard is not involved here.
        /// </summary>
        private void InitCustomKeyGroup()
        {
            checkedCount = 0;
            Check_Ctrl.IsChecked = false;
            Check_Shift.IsChecked = false;
            Check_Win.IsChecked = false;
            Check_Alt.IsChecked = false;
        }

        /// <summary>
        /// 自定义键
        /// </summary>
        private void MatchCustomKey()
        {
            // Rebuilds the custom panel from the selected button's caption. For example,
            // "Ctrl+Shift+A" ticks Ctrl and Shift, holds their checkKeys and shows "A".
            listSystemKey = new List<Key>();
            InitCustomKeyGroup();
            text_custom.Text = "";
            string caption = ((TextBlock)button_select.Content).Text;
            foreach (string part in caption.Split('+'))
            {
                switch (part.Trim().ToLower())
                {
                    case "win":
                        Check_Win.IsChecked = true;
                        listSystemKey.Add(checkKeys[3]);
                        break;
                    case "ctrl":
                        Check_Ctrl.IsChecked = true;
                        listSystemKey.Add(checkKeys[0]);
                        break;
                    case "alt":
                        Check_Alt.IsChecked = true;
                        listSystemKey.Add(checkKeys[1]);
                        break;
                    case "shift":
                        Check_Shift.IsChecked = true;
                        listSystemKey.Add(checkKeys[2]);
                        break;
                    default:
                        {
                            // Chinese parts and predefined names are skipped, so the text box is
                            // left unchanged for them.
                            if (Universal.isChinese(part) || listPredefine.Contains(part))
                            {
                                continue;
                            }
                            text_custom.Text = part;
                            // Only a one-character part becomes selKey; a longer part leaves
                            // selKey as it was, and a part KeyConverter rejects sets Key.None.
                            if (text_custom.Text.Length == 1)
                            {
                                try
                                {
                                    KeyConverter keyConverter = new KeyConverter();
                                    selKey = (Key)keyConverter.ConvertFromString(part);
                                }
                                catch (Exception)
                                {
                                    selKey = Key.None;
                                }
                            }
                            break;
                        }
                }
            }
        }

        private void list_record_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                RecordFiles recordFiles = (RecordFiles)e.AddedItems[0];
                // The config is saved and JsonData re-initialised before Page_Loaded runs again;
                // the notification goes out last.
                Config.Configs.Module.module = recordFiles.title;
                Config.SaveModule();
                JsonData.Init();
                Page_Loaded(null, null);
                CZNotification.Post("MODULECHANGE", true);
            }
        }

        private void list_box_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                PredefinedKey predefinedKey = (PredefinedKey)e.AddedItems[0];
                // Custom and Default are matched by both their Chinese and English names.
                if (predefinedKey.name.Equals("自定义") || predefinedKey.name.Equals("Custom"))
                {
                    custom.Visibility = Visibility.Visible;
                    MatchCustomKey();
                }
                else if (predefinedKey.name.Equals("默认键") || predefinedKey.name.Equals("Default"))
                {
                    custom.Visibility = Visibility.Hidden;
                    KeySet_Default();
                }
                else
                {
                    custom.Visibility = Visibility.Hidden;
                    text_custom.Focus();
                    KeySet(predefinedKey.name, predefinedKey.code, "", "", "", "", "");
                }
            }
        }

        private void combo_Macros_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                // Stays an empty Macro, with its default id, if no title matches; with duplicate
                // titles the last one wins.
                curMacro = new Macro();
                curMacroTitle = (string)e.AddedItems[0];
                foreach (Macro macro in JsonData.mouseMacro)
                {
                    if (macro.title == curMacroTitle)
                    {
                        curMacro = macro;
                    }
                }
                // The order code follows the mode radios: press 10001, release 10002, count takes
                // the count box's text, otherwise "0".
                string order = "0";
                if (radio_press.IsChecked.Value)
                {
                    order = "10001";
                }
                else if (radio_release.IsChecked.Value)
                {
                    order = "10002";
                }
                else if (radio_count.IsChecked.Value)
                {
                    order = text_count.Text.Trim();
                }
                // The button tag is padded to two digits, so tag "3" gives "100377" and tag "8"
                // gives "100877".
                curMacroCode = "10" + button_select.Tag.ToString().PadLeft(2, '0') + "77";
                KeySet(curMacroTitle, curMacroCode, curMacro.id, "", "", "", order);
            }
        }

        private void combo_Preset_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                PresetText presetText = new PresetText();
                curPresetTextTitle = (string)e.AddedItems[0];
                foreach (PresetText preset in JsonData.mousePresetText)
                {
                    if (preset.title == curPresetTextTitle)
                    {
                        presetText = preset;
                    }
                }
                // The tag is not padded here, so tag "3" gives "062300"; an unmatched title sends
                // an empty PresetText's id and content.
                curPresetTextCode = $"062{button_select.Tag}00";
                KeySet(curPresetTextTitle, curPresetTextCode, "", "", presetText.id, presetText.content, "");
            }
        }

        private void radio_Checked(object sender, RoutedEventArgs e)
        {
            string order = "0";
            RadioButton radioButton = (RadioButton)sender;
            // The four radios are kept exclusive by hand: the one checked is set and the other
            // three are cleared.
            radioButton.IsChecked = true;
            switch (radioButton.Tag.ToString())
            {
                case "0":
                    radio_count.IsChecked = false;
                    radio_release.IsChecked = false;
                    radio_press.IsChecked = false;
                    break;
                case "1":
                    radio_count.IsChecked = false;
                    radio_release.IsChecked = false;
                    radio_default.IsChecked = false;
                    order = "10001";
                    break;
                case "2":
                    radio_count.IsChecked = false;
                    radio_default.IsChecked = false;
                    radio_press.IsChecked = false;
                    order = "10002";
                    break;
                case "3":
                    radio_default.IsChecked = false;
                    radio_release.IsChecked = false;
                    radio_press.IsChecked = false;
                    order = text_count.Text.Trim();
                    break;
            }
            // Until a macro is picked, and again after tabviewClose, curMacroTitle is null and
            // nothing is sent.
            if (curMacroTitle != null)
            {
                KeySet(curMacroTitle, curMacroCode, curMacro.id, "", "", "", order);
            }
        }

        private void text_count_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Typing in the count box switches the mode to count.
            radio_count.IsChecked = true;
            radio_default.IsChecked = false;
            radio_release.IsChecked = false;
            radio_press.IsChecked = false;
            // Values are clamped to 1 to 10000: "20000" becomes "10000" and "0" becomes "1".
            // Setting Text raises this handler again, and the new value is in range. Text that
            // int.TryParse rejects, such as an empty box, is left as it is.
            if (int.TryParse(text_count.Text, out var _) && int.Parse(text_count.Text) >= 10001)
            {
                text_count.Text = "10000";
                text_count.CaretIndex = text_count.Text.Length;
            }
            else if (int.TryParse(text_count.Text, out var _) && int.Parse(text_count.Text) <= 0)
            {
                text_count.Text = "1";
                text_count.CaretIndex = text_count.Text.Length;
            }
            if (curMacroTitle != null)
            {
                KeySet(curMacroTitle, curMacroCode, curMacro.id, "", "", "", text_count.Text.Trim());
            }
        }

        /// <summary>
        /// 只能输入数字
        /// </summary>
        private void text_count_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Any typed text containing a non-digit is rejected.
            e.Handled = new System.Text.RegularExpressions.Regex("[^0-9]+").IsMatch(e.Text);
        }
        #region 点击背景窗口关闭
        private void Page_MouseUp(object sender, MouseButtonEventArgs e)
        {
            tabviewClose();
        }

        private void Img_MouseDown(object sender, MouseButtonEventArgs e)
        {
            tabviewClose();
        }

        /// <summary>
        /// Resets everything tied to the selected key: the button's look, the panel, selKey, both
        /// selected titles, so later radio or count changes send nothing, and the launch boxes.
        /// </summary>
        private void tabviewClose()
        {
            if (button_select != null)
            {
                ChangeButtonSelect(button_select, isSelect: false);
            }
            button_select = null;
            tabview.Visibility = Visibility.Hidden;
            selKey = Key.None;
            curMacroTitle = null;
            curPresetTextTitle = null;
            text_url.Text = "";
            text_exe.Text = "";
            custom.Visibility = Visibility.Hidden;
        }
        #endregion
    }
}

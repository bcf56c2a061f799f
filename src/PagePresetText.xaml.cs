/*
 * Manages the editable list of preset texts held in JsonData.mousePresetText: it creates, renames,
 * deletes and edits entries, and it imports or exports one entry as a text file. Button_Click
 * reads each button's Tag and sends the click to a handler. The selPresetText field is the entry
 * every handler works on; the list's selection handler and InitUI keep it in step with the list
 * box and with which controls are enabled. After a change the list is written out with
 * Save_MousePresetText, and CheckMouseButton copies the new title and content into every mouse
 * button entry whose preset_id matches.
 */
using WelleTia.Common;
using MessageBoxDemo.Components;
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WelleTia {
    public partial class PagePresetText : Page {
        /// <summary>
        /// One shared page, built on the first read of instance and returned on every later read.
        /// </summary>
        private static PagePresetText _instance;
        public static PagePresetText instance {
            get {
                if (_instance is null) {
                    _instance = new PagePresetText();
                }

                return _instance;
            }
        }

        /// <summary>
        /// The entry that save, rename, delete, export and CheckMouseButton act on; it may be null
        /// when nothing is selected.
        /// </summary>
        private PresetText selPresetText;
       
        /// <summary>
        /// Called with true after SaveCurPesetText has stored the content; it is skipped when no
        /// handler is attached.
        /// </summary>
        public Action<bool> tip_action;

        public PagePresetText() {
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e) {
            // The "ENABLE" payload is assigned straight to IsEnabled, so at runtime it must
            // convert to bool.
            CZNotification.Add("ENABLE", new Action<dynamic>(
                (obj) => {
                    this.IsEnabled = obj;
                }));
        }

        private void Page_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // On showing, the list is rebound to the collection and the controls are brought back
            // in step; on hiding, the selection and the naming panel are cleared, so the page
            // opens again with nothing selected.
            if ((bool)e.NewValue) {
                list_box.DataContext = JsonData.mousePresetText;
                InitUI();
            } else {
                selPresetText = null;
                list_box.SelectedIndex = -1;
                Grid_Rename.Visibility = Visibility.Hidden;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e) {
            var b = (Button)sender;
            this.Focus();
            // Every button must have a non-null Tag, because its text chooses the action.
            switch (b.Tag.ToString()) {
                case "5":
                    txt_content.Text = "";
                    break;
                case "6":
                    SaveCurPesetText();
                    break;
                case "10":
                    Grid_Rename.Visibility = Visibility.Visible;
                    // This mode flag is read by SavePresetTextName: "0" adds a new entry and "1"
                    // renames selPresetText.
                    Grid_Rename.Tag = "0";//new
                    CreatePresetText();
                    Txt_NewName.Focus();
                    break;
                case "11":
                    Button button = sender as Button;
                    // The rename and delete buttons sit inside list rows. Climbing to the
                    // enclosing ListBoxItem finds the clicked row, and that row is selected so it
                    // matches selPresetText.
                    ListBoxItem listBoxItem = this.FindParent<ListBoxItem>(button);
                    object dataContext = listBoxItem.DataContext;
                    int index = list_box.ItemContainerGenerator.IndexFromContainer(listBoxItem);
                    list_box.SelectedIndex = index;

                    selPresetText = (PresetText)dataContext;

                    Grid_Rename.Visibility = Visibility.Visible;
                    Grid_Rename.Tag = "1";//rename

                    RenamePresetText();
                    break;
                case "12":
                    Button deleteButton = sender as Button;
                    ListBoxItem deleteItem = this.FindParent<ListBoxItem>(deleteButton);
                    object deleteContext = deleteItem.DataContext;
                    int deleteIndex = list_box.ItemContainerGenerator.IndexFromContainer(deleteItem);
                    list_box.SelectedIndex = deleteIndex;

                    selPresetText = (PresetText)deleteContext;

                    if (selPresetText is not null) {
                        DeleteSelectPresetText();
                    }
                    break;
                case "13":
                    // The list is saved whether or not the import added anything.
                    ReadOtherConfig();
                    JsonData.Save_MousePresetText();
                    break;
                case "14":
                    SavePresetTextFile();
                    break;
                case "20":
                    SavePresetTextName();
                    // On a rejected name SavePresetTextName returns early, but the list is enabled
                    // again here anyway.
                    list_box.IsEnabled = true;
                    break;
                case "21":
                    // Cancel restores the enabled state and closes the panel without changing the
                    // entry.
                    InitUI();
                    list_box.IsEnabled = true;
                    Grid_Rename.Visibility = Visibility.Hidden;
                    break;
            }
        }

        private void SavePresetTextName() {
            // Only spaces are stripped for this test, so a name of spaces alone is refused but
            // other whitespace is not.
            if (Txt_NewName.Text.Replace(" ", "").Equals("")) {
                MessageBoxHelper.Info(string.Format((string)App.Current.Resources["preset_text_enter_name_tips"], Txt_NewName.Text), Universal.LanguageString("tips"), callback => {
                }, MessageBoxWindow.ButtonType.OK);
                return;
            }

            // The match is ordinal and case-sensitive, on the text without leading or trailing
            // spaces as a rename stores it, so "Abc" and "abc" can both exist. In rename mode,
            // entering the unchanged title matches itself and is reported as taken.
            PresetText nameExist = JsonData.mousePresetText.FirstOrDefault(ma => ma.title.Equals(Txt_NewName.Text.Trim()));
            if (nameExist != null) {
                MessageBoxHelper.Info(string.Format((string)App.Current.Resources["preset_text_enter_name_tips2"], Txt_NewName.Text), Universal.LanguageString("tips"), callback => {
                }, MessageBoxWindow.ButtonType.OK);
                // The list and details are enabled again but the naming panel stays visible, so
                // the user can type another name.
                InitUI();
                return;
            }

            switch (Grid_Rename.Tag.ToString()) {
                case "0": //new
                    PresetText insert = new PresetText();
                    // The id is the current tick count as text; delete, save, the selection
                    // handler and CheckMouseButton match entries by this id.
                    insert.id = DateTime.Now.Ticks.ToString();
                    insert.title = Txt_NewName.Text;
                    insert.content = "";
                    JsonData.mousePresetText.Add(insert);

                    // The new entry is appended, so selecting the last index selects it.
                    list_box.SelectedIndex = JsonData.mousePresetText.Count - 1;
                    break;
                case "1"://rename
                    selPresetText.title = Txt_NewName.Text.Trim();
                    break;
            }

            JsonData.Save_MousePresetText();
            // Button mappings that use this id pick up the new title at once.
            CheckMouseButton();

            Grid_Rename.Visibility = Visibility.Hidden;
            InitUI();
        }

        private void CreatePresetText() {
            // The list and details stay disabled while the naming panel is open; InitUI enables
            // them again after a save or cancel.
            Stack_PresetTextList.IsEnabled = false;
            Grid_PresetDetails.IsEnabled = false;
            Grid_Rename.Visibility = Visibility.Visible;
            Txt_NewName.Text = "";
            list_box.IsEnabled = false;
        }

        private void RenamePresetText() {
            Stack_PresetTextList.IsEnabled = false;
            Grid_PresetDetails.IsEnabled = false;
            Grid_Rename.Visibility = Visibility.Visible;
            // The box starts with the current title, which the duplicate check matches if it is
            // left unchanged.
            Txt_NewName.Text = selPresetText.title;
            list_box.IsEnabled = false;
        }

        private void DeleteSelectPresetText() {
            // Nothing is removed unless the user answers OK in the prompt.
            MessageBoxHelper.Ask(string.Format((string)App.Current.Resources["preset_text_delete_tips"], selPresetText.title), Universal.LanguageString("tips"), callback => {
                if (callback == MessageBoxResult.OK) {

                    foreach (var item in JsonData.mousePresetText) {
                        if (item.id == selPresetText.id) {
                            // The loop breaks right after Remove, so the changed collection is
                            // never enumerated again.
                            JsonData.mousePresetText.Remove(item);

                            list_box.SelectedIndex = -1;
                            // Calling the handler with null args takes its else branch: the
                            // deleted id is no longer found, so selPresetText becomes null and the
                            // text box is emptied.
                            list_box_SelectionChanged(null, null);
                            break;
                        }
                    }

                    JsonData.Save_MousePresetText();//save all json to file

                    InitUI();
                }
            }, MessageBoxWindow.ButtonType.OKCancel);

        }

        private void SavePresetTextFile() {
            if (selPresetText is not null) {
                SaveFileDialog sfd = new SaveFileDialog() {
                    Title = Universal.LanguageString("macro_save_other"),
                    DefaultExt = "preset",
                    Filter = "txt files (*.txt)|*.txt",
                };

                if (sfd.ShowDialog() == true) {
                    // Joining a single element gives just the content, so the file is title, one
                    // ↖, then the content. For title "Hi" and content "a↖b" it writes "Hi↖a↖b",
                    // and ReadOtherConfig reads it back as "Hi" and "a↖b".
                    string output = string.Join("↖", new string[] {
                        selPresetText.content
                    });

                    output = selPresetText.title + "↖" + output;
                    File.WriteAllText(sfd.FileName, output);
                }
            }
        }

        private void ReadOtherConfig() {
            OpenFileDialog ofd = new OpenFileDialog() {
                Multiselect = false,
                Title = Universal.LanguageString("macro_select_file"),
                Filter = "txt files (*.txt)|*.txt"
            };

            if (ofd.ShowDialog() == true) {
                string text = File.ReadAllText(ofd.FileName);

                // Files without a ↖ are refused with a message and nothing is added.
                if (!string.IsNullOrEmpty(text) && text.Contains("↖")) {
                    // The text holds a ↖, so a split with a limit of 2 gives exactly two parts and
                    // parts[1] exists.
                    string[] parts = text.Split(new[] { '↖' }, 2);
                    if (parts.Length != 0) {
                        // Part 0 is the title and part 1 the content, which keeps any further ↖.
                        string title = parts[0];

                        PresetText isSameNameExist = JsonData.mousePresetText.FirstOrDefault(ma => ma.title.Equals(title));
                        if (isSameNameExist is not null) {
                            // A taken title gets the first free numbered suffix: if "Hi" and
                            // "Hi(1)" exist, the import is named "Hi(2)". The search stops after
                            // 9999.
                            for (int i = 1; i < 10000; i++) {
                                isSameNameExist = JsonData.mousePresetText.FirstOrDefault(ma => ma.title.Equals(string.Format("{0}({1})", title, i)));

                                if (isSameNameExist is null) {
                                    title = string.Format("{0}({1})", title, i);
                                    break;
                                }
                            }
                        }

                        PresetText insert = new PresetText();
                        insert.id = DateTime.Now.Ticks.ToString();
                        insert.title = title;
                        insert.content = parts[1];
                        JsonData.mousePresetText.Add(insert);

                        // The imported entry is appended last and selected.
                        list_box.SelectedIndex = JsonData.mousePresetText.Count - 1;
                    }

                } else {
                    MessageBoxHelper.Info(Universal.LanguageString("preset_text_tips"), Universal.LanguageString("tips"), callback => {
                    }, MessageBoxWindow.ButtonType.OK);
                }
            }
        }

        #region preset text
        private void SaveCurPesetText() {
            try {
                // Without a selection there is nothing to save, and no save, callback or button
                // update happens.
                if (selPresetText is null) return;

                selPresetText.content = txt_content.Text;
                bool isExist = false;
                for (int i = 0; i < JsonData.mousePresetText.Count; i++) {
                    PresetText item = JsonData.mousePresetText[i];
                    // The entry with the same id is replaced. If none is found, such as after that
                    // entry was deleted, the selected entry is appended again.
                    if (item.id == selPresetText.id) {
                        JsonData.mousePresetText[i] = selPresetText;
                        isExist = true;
                        break;
                    }
                }

                if (!isExist) {
                    JsonData.mousePresetText.Add(selPresetText);
                }

                tip_action?.Invoke(true);

                // CheckMouseButton runs before the file save, so buttons bound to this preset get
                // the new content in memory first.
                CheckMouseButton();

                JsonData.Save_MousePresetText();
                InitUI();
            } catch (Exception e) {
                Console.WriteLine(e.Message);
            }
        }
        #endregion

        /// <summary>
        /// Enables the list, drops the selection when the list is empty, and selects selPresetText
        /// again. The export, save and clear buttons and the text box are disabled only when
        /// nothing is selected; enabling them is left to the selection and text handlers.
        /// </summary>
        private void InitUI() {
            Stack_PresetTextList.IsEnabled = true;
            list_box.IsEnabled = true;

            if (list_box.Items.Count == 0) {
                selPresetText = null;
            }

            if (selPresetText is not null) {
                list_box.SelectedItem = selPresetText;
                txt_content.IsEnabled = true;
            }

            Grid_PresetDetails.IsEnabled = true;
            if (list_box.Items.Count == 0 || selPresetText is null) {
                btn_export.IsEnabled = false;
                btn_save.IsEnabled = false;
                btn_clear.IsEnabled = false;
                txt_content.IsEnabled = false;
            }
        }

        /// <summary>
        /// selPresetText must be non-null here, since each of the eight button entries compares its
        /// preset_id with selPresetText.id.
        /// </summary>
        private void CheckMouseButton() {
            if (Config.Configs.Param.left.preset_id == selPresetText.id) {
                Config.Configs.Param.left.title = selPresetText.title;
                Config.Configs.Param.left.preset_txt = selPresetText.content;
            }

            if (Config.Configs.Param.right.preset_id == selPresetText.id) {
                Config.Configs.Param.right.title = selPresetText.title;
                Config.Configs.Param.right.preset_txt = selPresetText.content;
            }

            if (Config.Configs.Param.wheel_click.preset_id == selPresetText.id) {
                Config.Configs.Param.wheel_click.title = selPresetText.title;
                Config.Configs.Param.wheel_click.preset_txt = selPresetText.content;
            }

            if (Config.Configs.Param.wheel_down.preset_id == selPresetText.id) {
                Config.Configs.Param.wheel_down.title = selPresetText.title;
                Config.Configs.Param.wheel_down.preset_txt = selPresetText.content;
            }

            if (Config.Configs.Param.wheel_up.preset_id == selPresetText.id) {
                Config.Configs.Param.wheel_up.title = selPresetText.title;
                Config.Configs.Param.wheel_up.preset_txt = selPresetText.content;
            }

            if (Config.Configs.Param.key_4.preset_id == selPresetText.id) {
                Config.Configs.Param.key_4.title = selPresetText.title;
                Config.Configs.Param.key_4.preset_txt = selPresetText.content;
            }

            if (Config.Configs.Param.key_5.preset_id == selPresetText.id) {
                Config.Configs.Param.key_5.title = selPresetText.title;
                Config.Configs.Param.key_5.preset_txt = selPresetText.content;
            }

            if (Config.Configs.Param.dpi_key.preset_id == selPresetText.id) {
                Config.Configs.Param.dpi_key.title = selPresetText.title;
                Config.Configs.Param.dpi_key.preset_txt = selPresetText.content;
            }
        }

        private void list_box_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e is not null && e.AddedItems.Count > 0) {
                btn_export.IsEnabled = true;
                txt_content.IsEnabled = true;

                // The added item becomes the entry all other handlers act on.
                selPresetText = (PresetText)e.AddedItems[0];

                // Setting Text raises TextChanged, which enables save. Save is disabled only
                // afterwards, so loading an entry does not count as an edit.
                txt_content.Text = selPresetText.content;

                btn_save.IsEnabled = false;
                btn_clear.IsEnabled = false;
                if (txt_content.Text.Length > 0) {
                    btn_clear.IsEnabled = true;
                }

            } else {
                PresetText find = null;
                // When the selection is cleared, selPresetText is kept if its id is still in the
                // list, so InitUI can select it again. Otherwise it and the text box are cleared.
                if (selPresetText is not null) {
                    find = JsonData.mousePresetText.FirstOrDefault(m => m.id.Equals(selPresetText.id));
                }

                if (find is null) {
                    selPresetText = null;
                    txt_content.Text = "";
                }
            }
        }

        private void Page_PreviewKeyDown(object sender, KeyEventArgs e) {

        }

        private void Page_PreviewKeyUp(object sender, KeyEventArgs e) {

        }

        private void txt_content_TextChanged(object sender, TextChangedEventArgs e) {
            // Any edit enables save, and clear follows whether the box holds text.
            btn_save.IsEnabled = true;
            if (txt_content.Text.Length == 0) {
                btn_clear.IsEnabled = false;
            } else {
                btn_clear.IsEnabled = true;
            }
        }

        /// <summary>
        /// Walks up the visual tree one parent at a time and returns the first ancestor of type T.
        /// It returns null on reaching the root.
        /// </summary>
        private T FindParent<T>(DependencyObject child) where T : DependencyObject {
            DependencyObject parent = VisualTreeHelper.GetParent(child);

            if (parent is null) return null;

            if (parent is T parent1) return parent1;

            return this.FindParent<T>(parent);
        }
    }
}

/*
 * Drives a WPF page for recording, editing, importing and exporting keyboard and mouse macros held
 * in JsonData.mouseMacro. Selecting a macro in list_box parses its stored space-separated entries
 * into macroInfos, which list_info shows. The page's preview key handlers append or insert entries
 * there while record_mode is 1 or 2. SaveCurMacro checks that every down has a matching up before
 * it writes the entries back and calls JsonData.SaveMacro. Button_Click routes every toolbar
 * button by its Tag string. buttonStatus holds the enable flags the page binds to and is created
 * when the page first becomes visible, so the click and selection handlers depend on that having
 * happened.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WelleTia;
using WelleTia.Common;
using Microsoft.Win32;
using Newtonsoft.Json;
using us = WelleTia.Common.Universal;

namespace WelleTia
{
    public partial class PageMacro : Page
    {
        /// <summary>
        /// Becomes the page DataContext on each show. It is replaced by a new instance only when no
        /// macro is selected; otherwise the existing one is kept and refreshed.
        /// </summary>
        public MacroButtonStatus buttonStatus { get; set; }                                                             //当前按鈕狀態
        private static PageMacro _instance;                                                                             //单体創建模式
        /// <summary>
        /// Creates one shared page on first access and returns that same object afterwards; the
        /// public constructor can still build other instances.
        /// </summary>
        public static PageMacro instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PageMacro();
                }
                return _instance;
            }
        }
        #region Translate Language
        /// <summary>
        /// Used with HWND_BROADCAST and WM_INPUTLANGCHANGEREQUEST to ask every top-level window to
        /// switch input language when insert mode starts or stops.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "PostMessage")]
        private static extern bool PostMessage(int hwnd, uint msg, IntPtr wparam, IntPtr lparam);
        /// <summary>
        /// The handle it returns for en or cn is passed as the lparam of the language-change
        /// request, and KLF_ACTIVATE also activates the layout as it loads.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "LoadKeyboardLayout")]
        static extern IntPtr LoadKeyboardLayout(string pwszKLID, uint flags);
        private static uint WM_INPUTLANGCHANGEREQUEST = 0x0050;
        private static int HWND_BROADCAST = 0xffff;
        /// <summary>
        /// Layout identifier strings for LoadKeyboardLayout: en is requested when insert mode
        /// starts, and cn is requested when it stops, but only if the input culture was zh-CN at
        /// the start.
        /// </summary>
        private static string en = "00000409";
        private static string cn = "00000804";
        private static uint KLF_ACTIVATE= 0x00000001;

        /// <summary>
        /// Returns the culture name of the active input language, such as "zh-CN". Button_Click
        /// compares this name literally.
        /// </summary>
        private static string GetCultureType()
        {
            return System.Windows.Forms.InputLanguage.CurrentInputLanguage.Culture.Name;
        }
        #endregion

        /// <summary>
        /// Entries of selMacro as objects. They are rebuilt on every list_box selection and changed
        /// in place by recording, deletion and interval edits, and SaveCurMacro alone writes them
        /// back to selMacro.MacroInfos.
        /// </summary>
        ObservableCollection<MacroInfo> macroInfos;                                                      //当前选中的宏信息集合
        private Macro selMacro;                                                                         //选中的宏
        /// <summary>
        /// Position where insert mode puts the next recorded event. It is taken from the list_info
        /// selection and advanced after each insert, so a run of inserted keys keeps its order.
        /// </summary>
        int insert_index = 0;                                                                             //当前选中宏信息的序号

        /// <summary>
        /// Called with true after a successful SaveCurMacro; the null-conditional call lets it stay
        /// unset.
        /// </summary>
        public System.Action<bool> tip_action;                                                                     //右上角飘窗通知

        /// <summary>
        /// Keys whose down event is still waiting for an up event during the pairing check in
        /// SaveCurMacro; rebuilt on each save.
        /// </summary>
        List<string> key_checks;
        Dictionary<string, string> dic_escapes;                                                         //特殊键
        /// <summary>
        /// Modifier keys held while text_button has focus, at most one per kind (Ctrl, Shift, Alt,
        /// Win); see the last-three-letters test in text_button_PreviewKeyDown.
        /// </summary>
        List<Key> listSystemKey;                                                                        //记录按下的控制键列表
        int checkedCount = 0;                                                                           //控制宏列表--复选框计数器

        #region 宏按钮字典
        /// <summary>
        /// Maps both the Chinese and the English captions, and the internal names themselves, to
        /// the internal names. A stored key such as "Left" is therefore also recognised as a mouse
        /// button when an entry is opened for editing.
        /// </summary>
        Dictionary<string, string> dictMouseButton = new Dictionary<string, string>() {
            {"鼠标左键","Left"},{"鼠标右键","Right"},{"鼠标中键","Middle"},{"前进键","Forward"},{"后退键","Backward"},
            {"Left","Left"},{"Right","Right"},{"Middle","Middle"},{"Forward","Forward"},{"Backward","Backward"}
        };
        /// <summary>
        /// key_message strings for a mouse button's down event. FindKeyPair builds the up event
        /// from the first two characters plus "0000", so "040200" becomes "040000".
        /// </summary>
        Dictionary<string, string> dictMouseButtonValue = new Dictionary<string, string>() {
            {"Left","040100"},{"Right","040200"},{"Middle","040400"},{"Forward","040800"},{"Backward","041000"}
        };
        #endregion
        /// <summary>
        /// True when insert mode started under a zh-CN input culture, so that stopping insert
        /// switches back to the cn layout.
        /// </summary>
        bool languageBack = false;
        public PageMacro()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Last recorded key event as "Key IsDown" text, e.g. "A True". An identical event right
        /// after it is dropped, which filters auto-repeat while a key is held, but pressing A after
        /// releasing it still records because "A False" came between.
        /// </summary>
        private string k_event = null;

        /// <summary>
        /// Millisecond timestamp of the last recorded entry, 0 meaning none yet. It is reset
        /// whenever the record button toggles, so the first entry of a take gets "0ms".
        /// </summary>
        private long previous = 0;

        private int record_mode = -1;                                               //record_mode:当前录制模式，1为录制状态, 2为插入状态，其他为不录制状态

        #region 转义符
        /// <summary>
        /// Pairs of a WPF key name and the text shown for it, split on the single space into
        /// dic_escapes on first use. For example, "Oem6 ]" shows "]", and both LeftCtrl and
        /// RightCtrl show "Ctrl".
        /// </summary>
        string[] escapes = new string[] {"LeftCtrl Ctrl","RightCtrl Ctrl","LeftShift Shift","RightShift Shift",
                                         "LeftAlt Alt","RightAlt Alt","LWin Win","RWin Win",
                                         "Oem3 `","OemMinus -","OemPlus =","Subtract -","Add +","Decimal .",
                                         "OemQuestion /","OemPeriod .","OemComma ,","OemQuotes '","Oem1 ;",
                                         "Oem5 \\","Oem6 ]","OemOpenBrackets [","Divide /","Multiply *"
        };
        /// <summary>
        /// Holds the decimal virtual-key code of the key last chosen in text_button; FindKeyPair
        /// writes it into keyboard entries when the edit is applied.
        /// </summary>
        string newKeyMessage = "";                                                                  //记录在热键设置时按键信息
        /// <summary>
        /// Keys that text_button_PreviewKeyDown treats as modifiers: they set the box text without
        /// marking the event handled and are tracked in listSystemKey.
        /// </summary>
        Key[] systemKeys = new Key[] { Key.LeftAlt,Key.RightAlt,Key.LeftCtrl,Key.RightCtrl,Key.LeftShift,Key.RightShift,Key.LWin,Key.RWin};      //记录系统控制键
        #endregion

        /// <summary>
        /// Interval mode chosen in the UI: "0" keeps recorded intervals, "1" locks them to
        /// text_lock, "2" sets them to zero. SaveCurMacro copies it into selMacro.status.
        /// </summary>
        private string curStatus = "";

        /// <summary>
        /// Registers two notifications and fills both combo boxes with localised captions. The
        /// MODULECHANGE handler drops the selection and clears list_info through Dispatcher.Invoke,
        /// so the binding is changed on the UI thread whichever thread raises the notification.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The ENABLE payload is cast straight to bool, so it must be a bool.
            CZNotification.Add("ENABLE", (obj) => IsEnabled = (bool)obj);
            CZNotification.Add("MODULECHANGE", (obj) =>
            {
                selMacro = null;
                Dispatcher.Invoke(() => list_info.DataContext = null);
            });
            cb_operation.Items.Clear();
            cb_operation.Items.Add(us.LanguageString("macro_mouse_buttons"));
            cb_operation.Items.Add(us.LanguageString("macro_keyboard_keys"));
            cb_operation.SelectedIndex = 0;

            // The button captions go in the same order as the first five values of dictMouseButton
            // (Left, Right, Middle, Forward, Backward); case "8" maps a stored key to a combo
            // index on that assumption.
            cb_button.Items.Clear();
            cb_button.Items.Add(us.LanguageString("button_left"));
            cb_button.Items.Add(us.LanguageString("button_right"));
            cb_button.Items.Add(us.LanguageString("button_middle"));
            cb_button.Items.Add(us.LanguageString("button_forward"));
            cb_button.Items.Add(us.LanguageString("button_backward"));
            cb_button.SelectedIndex = 0;
        }

        /// <summary>
        /// 界面可见性变化事件（初始化UI）
        /// </summary>
        private void Page_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // On show, InitUI reselects selMacro. With no selection a fresh status object shows
            // the no-macro style; otherwise the existing flags are recomputed from the current
            // entries.
            if ((bool)e.NewValue == true)
            {
                InitUI();
                if (selMacro == null)
                {
                    buttonStatus = new MacroButtonStatus();
                    buttonStatus.nomacro_style();

                }
                else
                {
                    buttonStatus.check_selmacro(macroInfos, true);

                }
                list_box.DataContext = JsonData.mouseMacro;
                
                DataContext = buttonStatus;
            }
            else
            {
                // On hide, the selection is cleared and both overlay panels close, so a
                // half-finished rename or edit is discarded.
                selMacro = null;
                list_box.SelectedIndex = -1;
                Grid_Rename.Visibility = Visibility.Hidden;
                Grid_Edit.Visibility = Visibility.Collapsed;
                // Sends btn_record through Button_Click, the path a click on it takes, so the page
                // leaves recording before it is hidden.
                if (record_mode == 1)
                {
                    Button_Click(btn_record, null);
                }
                
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button clickButton = (Button)sender;
            this.Focus();
            switch (clickButton.Tag.ToString())
            {
                // Toggles recording between 1 and 3, where 3 is the stopped value that the key
                // handlers ignore like anything other than 1 or 2; -1 goes to 1, 1 to 3 and 3 back
                // to 1.
                case "1":
                    record_mode = record_mode == 1 ? 3 : 1;
                    Txt_StartRecord.Text = record_mode == 1 ?us.LanguageString("macro_record_stop") : us.LanguageString("macro_record_start");
                    if (record_mode == 1)
                    {
                        buttonStatus.enable21 = false;
                        Img_StartRecord.Visibility = Visibility.Hidden;
                        Img_StartRecord_s.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        buttonStatus.enable21 = true;
                        Img_StartRecord.Visibility = Visibility.Visible;
                        Img_StartRecord_s.Visibility = Visibility.Hidden;
                    }
                    buttonStatus.record_style(record_mode, macroInfos);
                    list_box.IsEnabled = buttonStatus.enablelist;
                    // Restarting the interval clock means the first event after any toggle gets
                    // "0ms" instead of the gap since the previous take.
                    previous = 0;
                    break;
                // Toggles insert mode between 2 and 3 the same way; the new entries go in at
                // insert_index.
                case "3":
                    record_mode = record_mode == 2 ? 3 : 2;
                    Txt_Insert.Text = record_mode == 2 ? us.LanguageString("macro_insert_stop") : us.LanguageString("macro_insert_key");
                    buttonStatus.insert_style(record_mode, macroInfos);
                    list_box.IsEnabled = buttonStatus.enablelist;

                    if (record_mode == 2)
                    {
                        Img_Insert.Visibility = Visibility.Hidden;
                        Img_Insert_s.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        Img_Insert.Visibility = Visibility.Visible;
                        Img_Insert_s.Visibility = Visibility.Hidden;
                    }

                    // Starting insert records whether the input culture was zh-CN, then broadcasts
                    // a request for the en layout so key names come out as English keys. Stopping
                    // restores cn only in that case; the Console lines print the culture before
                    // and after the request.
                    if (record_mode == 2)
                    {
                        Console.WriteLine(GetCultureType());
                        if (GetCultureType() == "zh-CN"){
                            languageBack = true;    
                        }
                        else
                        {
                            languageBack = false;
                        }
                        PostMessage(HWND_BROADCAST, WM_INPUTLANGCHANGEREQUEST, IntPtr.Zero, LoadKeyboardLayout(en, KLF_ACTIVATE));
                        Console.WriteLine(GetCultureType());
                        // Selecting the first row raises list_info_SelectionChanged, which sets
                        // insert_index to 0, so inserts start at the top unless another row is
                        // picked.
                        list_info.SelectedIndex = 0;
                    }
                    else
                    {
                        if (languageBack)
                        {
                            PostMessage(HWND_BROADCAST, WM_INPUTLANGCHANGEREQUEST, IntPtr.Zero, LoadKeyboardLayout(cn, KLF_ACTIVATE));
                        }
                    }

                    break;
                // Removes the entry with the largest id, and on equal ids the later one, because
                // <= lets later items replace the candidate. Inserted entries get newer
                // millisecond ids than appended ones, so this can remove a row from the middle of
                // the list.
                case "4":
                    MacroInfo delMacro = null;
                    foreach (MacroInfo item in macroInfos)
                    {
                        if (delMacro == null)
                        {
                            delMacro = item;
                        }
                        else
                        {
                            if (delMacro.id <= item.id)
                            {
                                delMacro = item;
                            }
                        }
                    }
                    buttonStatus.IsEdit = true;
                    // insert_style runs before Remove, so it sees the list with the entry still in
                    // it.
                    buttonStatus.insert_style(record_mode, macroInfos);
                    macroInfos.Remove(delMacro);
                    break;
                // Clears every entry and sets record_mode to -1, which leaves any record or insert
                // mode.
                case "5":
                    record_mode = -1;
                    macroInfos.Clear();
                    buttonStatus.IsEdit = true;
                    buttonStatus.insert_style(record_mode, macroInfos);
                    break;
                case "6":// 保存当前宏
                    // record_mode is reset before saving so that no further key presses are
                    // recorded into the list being written.
                    record_mode = -1;
                    SaveCurMacro();
                    break;
                case "7":       // 修改宏信息
                    // Applies the edit panel. An empty interval becomes "0", so the entry stores
                    // "0ms". FindKeyPair then rewrites both the selected entry and its matching up
                    // or down partner. interval_orginal changes only when the macro is saved.
                    if (buttonStatus.selInfo != null)
                    {
                        if (text_interval.Text.Length == 0)
                        {
                            text_interval.Text = "0";
                        }
                        buttonStatus.selInfo.interval = text_interval.Text + "ms";
                        FindKeyPair();
                        Grid_Edit.Visibility = Visibility.Collapsed;
                    }
                    break;
                case "8":       // 编辑键信息
                    // Opens the edit panel prefilled from the selected entry. For a mouse key the
                    // combo index comes from IndexOf over the dictionary values, e.g. "Middle"
                    // gives 2, the third caption. newKeyMessage starts as the entry's own code, so
                    // keeping the key keeps its code.
                    if (buttonStatus.selInfo != null)
                    {
                        if (text_interval.Text.Equals(""))
                        {
                            text_interval.Text = "0";
                        }
                        buttonStatus.selInfo.interval = text_interval.Text + "ms";
                        newKeyMessage = buttonStatus.selInfo.key_message;
                        if (dictMouseButton.Keys.Contains(buttonStatus.selInfo.key))
                        {
                            cb_operation.SelectedIndex = 0;
                            int index = dictMouseButton.Values.ToList().IndexOf(buttonStatus.selInfo.key);
                            cb_button.SelectedIndex = index;
                            cb_button.Visibility = Visibility.Visible;
                            text_button.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            cb_operation.SelectedIndex = 1;
                            text_button.Text = buttonStatus.selInfo.key;
                            cb_button.Visibility = Visibility.Hidden;
                            text_button.Visibility = Visibility.Visible;
                        }
                        buttonStatus.enable6 = true;
                        buttonStatus.IsEdit = true;
                        Grid_Edit.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        MessageBoxDemo.Components.MessageBoxHelper.Info(us.LanguageString("macro_record_tips5"), us.LanguageString("tips"), res =>
                        { }, MessageBoxDemo.Components.MessageBoxWindow.ButtonType.OK);
                    }
                    break;

                #region 宏名称操作
                case "10":      //新建宏
                    // Tag "0" tells SaveMacroName to create a macro rather than rename one.
                    Grid_Rename.Visibility = Visibility.Visible;
                    Grid_Rename.Tag = "0";
                    CreateMacro();
                    Txt_NewName.Focus();
                    buttonStatus.create_style(true, macroInfos);
                    break;
                case "11":      //重命名
                    Button btn_rename = sender as Button;
                    //以下一段是重要的公式，当用户点击了列表项中的某个区域时，触发了宏命令，此时想要获取当前的列表项对象，需要用以下方法
                    ListBoxItem lbi_rename = FindParent<ListBoxItem>(btn_rename);
                    object obj_item_rename = lbi_rename.DataContext;
                    // The index comes from the item container, and setting SelectedIndex raises
                    // list_box_SelectionChanged, which loads the clicked macro's entries before
                    // selMacro is also assigned here.
                    int index_rename = list_box.ItemContainerGenerator.IndexFromContainer(lbi_rename);
                    list_box.SelectedIndex = index_rename;
                    //填充到SelMacro
                    selMacro = (Macro)obj_item_rename;
                    Grid_Rename.Visibility = Visibility.Visible;
                    // Tag "1" tells SaveMacroName to rename selMacro.
                    Grid_Rename.Tag = "1";
                    RenameMacro();
                    buttonStatus.create_style(true, macroInfos);
                    break;
                case "12":      //删除列表指定项
                    Button btn_delete = sender as Button;
                    // Finds the row the same way as rename, so the macro deleted is the one whose
                    // row held the button, not whatever was selected before.
                    ListBoxItem lbi_delete = FindParent<ListBoxItem>(btn_delete);
                    object obj_item_delete = lbi_delete.DataContext;
                    int index_delete = list_box.ItemContainerGenerator.IndexFromContainer(lbi_delete);
                    list_box.SelectedIndex = index_delete;
                    //填充到SelMacro
                    selMacro = (Macro)obj_item_delete;
                    if (selMacro != null)
                    {
                        DeleteSelectMacro();
                    }
                    break;
                case "13":
                    // The imported macro is added and selected first, then the whole list is
                    // persisted.
                    ReadOtherConfig();
                    JsonData.SaveMacro();
                    break;
                case "14":
                    SaveMacorFile();
                    break;
                case "20":      // 保存宏名称修改
                    SaveMacroName();
                    buttonStatus.create_style(false, macroInfos);
                    list_box.IsEnabled = true;
                    break;
                case "21":      // 取消宏名称修改
                    InitUI();                                                           // 更改按钮为可使用状态
                    list_box.IsEnabled = true;
                    Grid_Rename.Visibility = Visibility.Hidden;
                    buttonStatus.create_style(false, macroInfos);
                    break;
                    #endregion
            }
        }

        /// <summary>
        /// 保存宏名
        /// </summary>
        private void SaveMacroName()
        {
            // Text of only spaces counts as empty. The early return skips InitUI, so the name
            // panel and the disabled lists stay as they are.
            if (Txt_NewName.Text.Replace(" ", "").Equals(""))
            {
                MessageBoxDemo.Components.MessageBoxHelper.Info(us.LanguageString("macro_enter_name_tips"), us.LanguageString("tips"), res =>
                    { }, MessageBoxDemo.Components.MessageBoxWindow.ButtonType.OK);
                return;
            }
            // Names must be unique by exact, case-sensitive comparison, without leading or
            // trailing spaces as a rename stores them. On a clash the rename panel stays open.
            var m = JsonData.mouseMacro.FirstOrDefault(ma => ma.title.Equals(Txt_NewName.Text.Trim()));
            if (m != null)
            {
                MessageBoxDemo.Components.MessageBoxHelper.Info(string.Format((string)Application.Current.Resources["macro_enter_name_tips2"], Txt_NewName.Text), us.LanguageString("tips"), res =>
                    { }, MessageBoxDemo.Components.MessageBoxWindow.ButtonType.OK);
            }
            else
            {
                // Grid_Rename.Tag decides the action: "0" was set by the create button and "1" by
                // the rename button.
                switch (Grid_Rename.Tag.ToString())
                {
                    case "0":       //新建-保存
                        // The id is the tick count as a string, unlike entry ids, which are
                        // milliseconds.
                        Macro _mouseMacro = new Macro();
                        _mouseMacro.id = DateTime.Now.Ticks.ToString();
                        _mouseMacro.title = Txt_NewName.Text;
                        _mouseMacro.MacroInfos = new string[] { };
                        JsonData.mouseMacro.Add(_mouseMacro);
                        // Selecting the new last row raises list_box_SelectionChanged, which sets
                        // selMacro to the new macro before the slot sync below reads selMacro.id.
                        list_box.SelectedIndex = JsonData.mouseMacro.Count - 1;
                        break;

                    case "1":       //重命名-保存
                        selMacro.title = Txt_NewName.Text.Trim();
                        break;
                }
                // The macro list is persisted before the eight button slots in
                // Config.Configs.Param that refer to this macro's id get the new title.
                JsonData.SaveMacro();
                // 同步按键配置中引用该宏的名称
                if (Config.Configs.Param.left.macro_id == selMacro.id) Config.Configs.Param.left.title = selMacro.title;
                if (Config.Configs.Param.right.macro_id == selMacro.id) Config.Configs.Param.right.title = selMacro.title;
                if (Config.Configs.Param.wheel_click.macro_id == selMacro.id) Config.Configs.Param.wheel_click.title = selMacro.title;
                if (Config.Configs.Param.wheel_down.macro_id == selMacro.id) Config.Configs.Param.wheel_down.title = selMacro.title;
                if (Config.Configs.Param.wheel_up.macro_id == selMacro.id) Config.Configs.Param.wheel_up.title = selMacro.title;
                if (Config.Configs.Param.key_4.macro_id == selMacro.id) Config.Configs.Param.key_4.title = selMacro.title;
                if (Config.Configs.Param.key_5.macro_id == selMacro.id) Config.Configs.Param.key_5.title = selMacro.title;
                if (Config.Configs.Param.dpi_key.macro_id == selMacro.id) Config.Configs.Param.dpi_key.title = selMacro.title;
                // The panel closes only on success. After a duplicate name it stays open while
                // InitUI below still re-enables the lists.
                Grid_Rename.Visibility = Visibility.Hidden;
            }
            InitUI();
        }
        /// <summary>
        /// 进入宏名编辑
        /// </summary>
        private void CreateMacro()
        {
            // Disables the list and the details while a name is typed; InitUI re-enables them
            // after save or cancel.
            Stack_MacroList.IsEnabled = false;
            Grid_MacroDetails.IsEnabled = false;
            Grid_Rename.Visibility = Visibility.Visible;
            Txt_NewName.Text = "";
            list_box.IsEnabled = false;
        }
        /// <summary>
        /// 重命名宏
        /// </summary>
        private void RenameMacro()
        {
            Stack_MacroList.IsEnabled = false;
            Grid_MacroDetails.IsEnabled = false;
            Grid_Rename.Visibility = Visibility.Visible;
            // Prefills the current title, so selMacro must be set before this is called, as case
            // "11" does.
            Txt_NewName.Text = selMacro.title;
            list_box.IsEnabled = false;
        }
        /// <summary>
        /// 删除指定宏
        /// </summary>
        private void DeleteSelectMacro()
        {
            // Asks for confirmation and deletes only on OK. The loop breaks right after Remove
            // because changing a collection during foreach throws on the next step.
            MessageBoxDemo.Components.MessageBoxHelper.Ask(
                string.Format((string)Application.Current.Resources["macro_delete_tips"], selMacro.title),
                us.LanguageString("tips"),
                callback =>
                {
                    if (callback == MessageBoxResult.OK)
                    {
                        foreach (var m in JsonData.mouseMacro)
                        {
                            if (m.id == selMacro.id)
                            {
                                JsonData.mouseMacro.Remove(m);
                                list_box.SelectedIndex = -1;
                                // With null arguments the else branch runs; selMacro is no longer
                                // in the list, so the selection, the entry list and the buttons
                                // are all cleared.
                                list_box_SelectionChanged(null, null);
                                break;
                            }
                        }
                        JsonData.SaveMacro();
                        InitUI();
                    }
                }, MessageBoxDemo.Components.MessageBoxWindow.ButtonType.OKCancel);
        }
        private void SaveMacorFile()
        {
            // Does nothing without a selected macro. It exports the stored entries, not unsaved
            // edits still in macroInfos.
            if (selMacro != null)
            {
                var sfd = new SaveFileDialog()
                {
                    Title = us.LanguageString("macro_save_other"),
                    DefaultExt = "macro",
                    Filter = "macro files (*.macro)|*.macro"
                };
                if (sfd.ShowDialog() == true)
                {

                    // Format is the title followed by each entry, all joined by "↖". A macro "M"
                    // with entries a and b is written as "M↖a↖b", which ReadOtherConfig splits
                    // back apart.
                    string ret = string.Join("↖", selMacro.MacroInfos);
                    ret = selMacro.title + "↖" + ret;
                    File.WriteAllText(sfd.FileName, ret);
                }
            }
        }

        /// <summary>
        /// 读取宏文件
        /// </summary>
        private void ReadOtherConfig()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = false;
            openFileDialog.Title = us.LanguageString("macro_select_file");
            openFileDialog.Filter = "macro files (*.macro)|*.macro";
            if (openFileDialog.ShowDialog() == true)
            {
                string InMacroStr = File.ReadAllText(openFileDialog.FileName);
                if (!string.IsNullOrEmpty(InMacroStr))
                {
                    // Element 0 is the title and the rest are entry strings. They are copied
                    // without checks here and parsed only when list_box_SelectionChanged loads the
                    // macro.
                    string[] MacroArray = InMacroStr.Split('↖');
                    if (MacroArray.Length > 0)
                    {
                        string title = MacroArray[0];
                        Macro _sameTitle = JsonData.mouseMacro.FirstOrDefault(ma => ma.title.Equals(title));
                        // A taken title gets the first free numeric suffix: with "M" and "M(1)"
                        // present, the import becomes "M(2)". If suffixes 1 to 9999 are all taken,
                        // the title stays unchanged.
                        if (_sameTitle != null)
                        {
                            for (int i = 1; i < 10000; i++)
                            {
                                _sameTitle = JsonData.mouseMacro.FirstOrDefault(
                                    ma => ma.title.Equals(string.Format("{0}({1})", title, i))
                                );
                                if (_sameTitle == null)
                                {
                                    title = string.Format("{0}({1})", title, i);
                                    break;
                                }
                            }
                        }
                        Macro _mouseMacro = new Macro();
                        _mouseMacro.id = DateTime.Now.Ticks.ToString();
                        _mouseMacro.title = title;
                        // One slot per entry, skipping the title; a file with only a title gives
                        // an empty macro.
                        _mouseMacro.MacroInfos = new string[MacroArray.Length - 1];
                        Array.Copy(MacroArray, 1, _mouseMacro.MacroInfos, 0, _mouseMacro.MacroInfos.Length);
                        JsonData.mouseMacro.Add(_mouseMacro);
                        // Selecting the new last row loads it; its status is null, so
                        // list_box_SelectionChanged sets it to "0".
                        list_box.SelectedIndex = JsonData.mouseMacro.Count - 1;
                    }
                }
            }


        }

        /// <summary>
        /// 保存当前宏 
        /// </summary>
        private void SaveCurMacro()
        {
            try
            {
                // The interval mode is copied before validation, so it reaches selMacro even when
                // a check below fails and nothing else is stored.
                selMacro.status = curStatus;
                // Entries are built apart and stored only once they all pass the checks below.
                string[] entries = new string[macroInfos.Count];

                key_checks = new List<string>();
                for (int i = 0; i < macroInfos.Count; i++)
                {
                    MacroInfo info = macroInfos[i];
                    // Pairing rule: each "↑" must close an earlier unmatched "↓" of the same key,
                    // and none may stay open. A↓ B↓ A↑ B↑ passes, a lone A↑ fails with tips2, and
                    // a lone A↓ fails with tips1 naming A.
                    if (info.flag.Equals("↓"))
                    {
                        key_checks.Add(info.key);
                    }
                    else
                    {
                        if (key_checks.Contains(info.key))
                        {
                            key_checks.Remove(info.key);
                        }
                        else
                        {
                            MessageBoxDemo.Components.MessageBoxHelper.Info(string.Format((string)Application.Current.Resources["macro_record_tips2"], info.key), us.LanguageString("tips"), res =>
                            { }, MessageBoxDemo.Components.MessageBoxWindow.ButtonType.OK);
                            return;
                        }
                    }

                    // The interval shown now becomes the new original, so after a save normal mode
                    // reverts to these values, not the first recorded ones.
                    info.interval_orginal = info.interval;
                    // An entry without a key code cannot be stored and stops the save with tips3.
                    if (info.key_message == "")
                    {
                        MessageBoxDemo.Components.MessageBoxHelper.Info(string.Format((string)Application.Current.Resources["macro_record_tips3"], info.key), us.LanguageString("tips"), res =>
                        { }, MessageBoxDemo.Components.MessageBoxWindow.ButtonType.OK);
                        return;
                    }
                    // Six space-separated fields: id, interval, device, flag, key and code. A
                    // recorded entry has an empty device and becomes e.g. "1234 0ms  ↓ A 65",
                    // which still splits into six fields.
                    entries[i] = string.Format("{0} {1} {2} {3} {4} {5}", info.id, info.interval, info.device, info.flag, info.key, info.key_message);

                }
                if (key_checks.Count > 0)
                {
                    MessageBoxDemo.Components.MessageBoxHelper.Info(string.Format((string)Application.Current.Resources["macro_record_tips1"], string.Join(",", key_checks)), us.LanguageString("tips"), res =>
                    { }, MessageBoxDemo.Components.MessageBoxWindow.ButtonType.OK);
                    return;
                }
                selMacro.MacroInfos = entries;

                bool Iscontains = false;

                // Replaces the stored macro with the same id, or appends it when it is not in the
                // list yet.
                for (int i = 0; i < JsonData.mouseMacro.Count; i++)
                {
                    Macro item = JsonData.mouseMacro[i];
                    if (item.id == selMacro.id)
                    {
                        JsonData.mouseMacro[i] = selMacro;
                        Iscontains = true;
                        break;
                    }
                }
                if (!Iscontains)
                {
                    JsonData.mouseMacro.Add(selMacro);
                }

                tip_action?.Invoke(true);

                JsonData.SaveMacro();
                InitUI();


            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

        }


        /// <summary>
        /// 重置界面（在选中、保存、取消、删除操作时被调用！）
        /// </summary>
        private void InitUI()
        {
            // Re-enables the list and details and reselects selMacro. The export button is only
            // disabled here; list_box_SelectionChanged enables it.
            Stack_MacroList.IsEnabled = true;
            list_box.IsEnabled = true;
            if (selMacro != null)
                list_box.SelectedItem = selMacro;
            Grid_MacroDetails.IsEnabled = true;

            if (list_box.Items.Count == 0 || selMacro == null)
            {
                btn_export.IsEnabled = false;
            }
        }

        private void RecordKeyEvent(KeyEventArgs keyEvent)
        {
            // Keys pressed with Alt arrive as Key.System, with the real key in SystemKey.
            Key key = keyEvent.Key == Key.System ? keyEvent.SystemKey : keyEvent.Key;
            string _event = string.Format("{0} {1}", key, keyEvent.IsDown);
            buttonStatus.IsEdit = true;
            if (k_event == null)
            {
                k_event = _event;
            }
            else
            {
                if (k_event.Equals(_event))
                {
                    return;
                }
                else
                {
                    k_event = _event;
                }
            }

            // Recording stops accepting entries at 50, showing tips4 for each further event.
            if (macroInfos.Count >= 50)
            {
                MessageBoxDemo.Components.MessageBoxHelper.Info(us.LanguageString("macro_record_tips4"), us.LanguageString("tips"), res =>
                { }, MessageBoxDemo.Components.MessageBoxWindow.ButtonType.OK);
                return;
            }

            MacroInfo macroInfo = new MacroInfo();
            // Ticks divided by 10000 gives milliseconds, the unit used for ids and intervals.
            macroInfo.id = DateTime.Now.Ticks / 10000;
            macroInfo.key = key.ToString();
            // Digit row names like "D5" become "5"; other names starting with D, such as "Delete",
            // are longer than two characters and stay as they are.
            if (macroInfo.key.Length == 2 && macroInfo.key.StartsWith("D"))
            {

                macroInfo.key = macroInfo.key.Replace("D", "");
            }
            macroInfo.key = macroInfo.key.Replace("NumPad", "");
            // Stores the Win32 virtual-key code as a decimal string.
            macroInfo.key_message = KeyInterop.VirtualKeyFromKey(key).ToString();
            macroInfo.flag = keyEvent.IsDown ? "↓" : "↑";
            // The gap since the previous entry; events at 1000 ms and 1250 ms give the second one
            // "250ms".
            if (previous == 0)
            {
                macroInfo.interval_orginal = "0ms";

            }
            else
            {
                macroInfo.interval_orginal = string.Format("{0}ms", macroInfo.id - previous);

            }
            // The shown interval follows the current mode, while interval_orginal always keeps the
            // measured gap so normal mode can restore it.
            if (radio_normal.IsChecked.Value)
            {
                macroInfo.interval = macroInfo.interval_orginal;
            }
            else if (radio_lock.IsChecked.Value)
            {
                macroInfo.interval = text_lock.Text + "ms";
            }
            else
            {
                macroInfo.interval = "0ms";
            }
            previous = macroInfo.id;
            macroInfo.device = "";
            // Insert mode puts the entry at insert_index and advances it, so consecutive key
            // events stay in order.
            if (record_mode == 2)
            {
                macroInfos.Insert(insert_index, macroInfo);
                insert_index++;
            }
            else
            {
                macroInfos.Add(macroInfo);
            }
        }
        /// <summary>
        /// 选中修改时被调用
        /// </summary>
        private void list_box_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null e (from DeleteSelectMacro) or a selection with nothing added goes to the else
            // branch.
            if (e != null && e.AddedItems.Count > 0)
            {
                btn_export.IsEnabled = true;
                string interval = "";
                selMacro = (Macro)e.AddedItems[0];
                list_info.DataContext = null;
                buttonStatus.IsEdit = false;
                buttonStatus.enable22 = false;
                // Entries are parsed into a fresh collection so edits stay off selMacro until
                // saved.
                macroInfos = new ObservableCollection<MacroInfo>();

                for (int i = 0; i < selMacro.MacroInfos.Length; i++)
                {
                    string macroInfo = selMacro.MacroInfos[i];
                    // Split on single spaces, so the empty device field of "1234 0ms  ↓ A 65"
                    // still counts as one of the six fields.
                    string[] infos = macroInfo.Split(' ');
                    // An entry with fewer than six fields stops the load here, before the radios
                    // are set and before list_info is bound.
                    if (infos.Length < 6)
                    {
                        return;
                    }
                    MacroInfo info = new MacroInfo();
                    info.id = Int64.Parse(infos[0]);
                    info.interval = infos[1];
                    info.interval_orginal = infos[1];
                    info.device = infos[2];
                    info.flag = infos[3];
                    info.key = infos[4];
                    info.key_message = infos[5];
                    


                    macroInfos.Add(info);
                    // Keeps the last entry's interval; lock mode shows it as the locked value,
                    // since all entries share it then.
                    interval = info.interval;

                }
                
                buttonStatus.enable21 = true;

                if (selMacro.status == null)
                {
                    selMacro.status = "0";
                }
                curStatus = selMacro.status;

                // curStatus is set before the radio is checked. radio_Checked then calls
                // MarkStatus with the stored status and sees no change. For lock mode, setting
                // text_lock afterwards re-applies that value to all entries through
                // text_lock_TextChanged.
                switch (curStatus)
                {
                    case "1":
                        radio_lock.IsChecked = true;
                        text_lock.Text = interval.Replace("ms", "");
                        break;
                    case "2":
                        radio_zero.IsChecked = true;
                        text_lock.Text = "50";
                        break;
                    default:
                        radio_normal.IsChecked = true;
                        text_lock.Text = "50";
                        break;
                }

                list_info.DataContext = macroInfos;
                buttonStatus.check_selmacro(macroInfos, true);
            }
            else
            {
                // Clears the view only when the previous macro is gone from the list; a selection
                // cleared while the macro still exists keeps the loaded entries.
                var m = selMacro != null
                    ? JsonData.mouseMacro.FirstOrDefault(ma => ma.id.Equals(selMacro.id))
                    : null;

                if (m == null)
                {
                    selMacro = null;
                    list_info.DataContext = null;
                    buttonStatus.selInfo = null;
                    buttonStatus.nomacro_style();
                }
            }
        }
        /// <summary>
        /// 宏信息选择变化
        /// </summary>
        private void list_info_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                // insert_index follows the picked row, so insert mode places new keys before it.
                buttonStatus.selInfo = (MacroInfo)e.AddedItems[0];

                text_interval.Text = buttonStatus.selInfo.interval.Replace("ms", "");


                insert_index = macroInfos.IndexOf(buttonStatus.selInfo);
                // The edit flags turn on only outside recording and insert mode.
                if (record_mode != 1 && record_mode != 2)
                {
                    buttonStatus.enable7 = true;
                    buttonStatus.enable22 = true;
                }
            }
            else
            {
                buttonStatus.selInfo = null;
                buttonStatus.enable7 = false;
            }
        }
        /// <summary>
        /// 宏信息长度，发生变化（录制模式时，列表自动滚动）
        /// </summary>
        private void list_info_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Adding rows grows the list, and this keeps the newest row selected and visible while
            // recording. In insert mode it selects the row just after the inserted ones.
            if (record_mode == 1)
            {
                list_info.SelectedIndex = list_info.Items.Count - 1;
                list_info.ScrollIntoView(list_info.SelectedItem);
            }
            else if (record_mode == 2)
            {
                list_info.SelectedIndex = insert_index;
                list_info.ScrollIntoView(list_info.SelectedItem);
            }
            else
            {
                if (list_info.Items.Count == 0)
                {
                    if (buttonStatus != null)
                    {
                        buttonStatus.enable3 = false;
                        buttonStatus.enable4 = false;
                    }

                }
            }
        }

        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marking the event handled keeps recorded keys from also acting on the page's
            // controls.
            if (record_mode == 1 || record_mode == 2)
            {
                RecordKeyEvent(e);
                e.Handled = true;
            }
        }

        private void Page_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (record_mode == 1 || record_mode == 2)
            {
                RecordKeyEvent(e);
                e.Handled = true;
            }
        }

        private void text_interval_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Text that does not parse as a short is rejected, so "7" passes and "a" or "-" do
            // not.
            if (!short.TryParse(e.Text, out var value)) e.Handled = true;   // 只允许输入数字
        }

        private void text_interval_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Backspace and Delete always pass so the number can be edited.
            if (e.Key == Key.Back || e.Key == Key.Delete)
            {
                e.Handled = false;
                return;
            }



            // Only D0–D9 and NumPad0–NumPad9 pass. Apart from Back and Delete above, every other
            // key is swallowed, including Tab and the arrow keys.
            if (e.Key >= Key.D0 && e.Key <= Key.D9 || e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }

        }

        private void cb_operation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                // The mouse branch is chosen by comparing the shown text with two literal
                // captions.
                if (e.AddedItems[0].ToString() == "鼠标按键"||e.AddedItems[0].ToString() == "Mouse Buttons")
                {
                    text_button.Visibility = Visibility.Hidden;
                    if (cb_button.SelectedItem != null)           // 持久化储存
                    {
                        // Before the combo is reset to its first item, the mapped name of the
                        // current choice is copied into text_button.
                        text_button.Text = dictMouseButton[cb_button.SelectedItem.ToString()];
                    }
                    cb_button.SelectedIndex = 0;
                    cb_button.Visibility = Visibility.Visible;
                }
                else
                {
                    cb_button.Visibility = Visibility.Hidden;
                    text_button.Visibility = Visibility.Visible;
                }
            }
        }

        private void cb_button_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                // Turns the shown caption into the internal name, e.g. the middle button's caption
                // into "Middle", which FindKeyPair looks up in dictMouseButtonValue.
                text_button.Text = dictMouseButton[e.AddedItems[0].ToString()];
                Console.WriteLine(text_button.Text);
            }
        } 

        private void text_button_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // dic_escapes is built once from escapes on the first key press in this box.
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


            Key key = e.Key == Key.System ? e.SystemKey : e.Key;
            if (listSystemKey == null)
            {
                listSystemKey = new List<Key>();
            }
            // Modifier keys show their full name (e.g. "LeftCtrl") instead of the escape text, and
            // the event is not marked handled.
            if (systemKeys.Contains(key))
            {
                if (e.IsDown)                                           //按下操作
                {
                    bool exist = false;
                    foreach (Key systemKey in listSystemKey)
                    {
                        // Modifiers are matched by the last three letters of their lower-case
                        // name: "LeftCtrl" and "RightCtrl" both give "trl", so a held left Ctrl
                        // blocks adding the right one.
                        string last3 = key.ToString().ToLower().Substring(key.ToString().Length - 3, 3);
                        if (systemKey.ToString().ToLower().Contains(last3))
                        {
                            exist = true;
                            break;
                        }
                    }
                    if (!exist)                                         //不存在则记录
                    {
                        listSystemKey.Add(key);
                    }
                }
                else                                                    //鬆开操作 ，列表是否包含，包含则移除
                {
                    // Release removes only the exact key; releasing a side that was never added
                    // changes nothing.
                    if (listSystemKey.Contains(key))
                    {
                        listSystemKey.Remove(key);
                    }
                }

                text_button.Text = key.ToString();
                newKeyMessage = KeyInterop.VirtualKeyFromKey(key).ToString();
            }
            else
            {
                TextBox tb = (TextBox)sender;
                string text = "";
                // Other keys show the escape text, the bare digit, or the key name without
                // "NumPad", e.g. NumPad4 shows "4".
                if (dic_escapes.ContainsKey(key.ToString()))
                {
                    text = dic_escapes[key.ToString()];
                }
                else
                {
                    if (key >= Key.D0 && key <= Key.D9)
                    {
                        // Subtracting Key.D0 gives the digit, e.g. Key.D7 gives "7".
                        text = (key - Key.D0).ToString();
                    }
                    else
                    {
                        text = key.ToString();
                    }
                    text = text.Replace("NumPad", "");




                }
                tb.Text = text;
                newKeyMessage = KeyInterop.VirtualKeyFromKey(key).ToString();
                // Marking the key handled stops the typed character from also going into the box,
                // so the text stays exactly as set here.
                e.Handled = true;
            }



        }

        private void FindKeyPair()
        {
            // Updates the selected entry and its partner event. The partner search uses the old
            // key, so it must run before selInfo.key is overwritten below.
            MacroInfo match_info = new MacroInfo();
            Console.WriteLine(buttonStatus.selInfo.key);
            // Finds the selected entry by id. If none matches, cur_index stays -1 and cur_flag
            // empty, and the forward search starts at row 0.
            int cur_index = -1;
            string cur_flag = "";
            for (int i = 0; i < macroInfos.Count; i++)
            {
                var item = macroInfos[i];

                if (item.id == buttonStatus.selInfo.id)
                {
                    cur_index = i;
                    cur_flag = item.flag;
                    break;
                }

            }
            // An up event searches backward for the nearest earlier down of the same key; a down
            // searches forward for the next up.
            if (cur_flag == "↑")
            {
                for (int i = cur_index - 1; i >= 0; i--)
                {
                    match_info = macroInfos[i];
                    if (match_info.key == buttonStatus.selInfo.key && match_info.flag != cur_flag)
                    {
                        macroInfos[i].key = text_button.Text;                                           
                        if (cb_button.Visibility == Visibility.Visible)
                        {
                            // The partner found backward is a down event, so it gets the full
                            // mouse code.
                            macroInfos[i].key_message = dictMouseButtonValue[text_button.Text];
                        }
                        else
                        {
                            macroInfos[i].key_message = newKeyMessage;
                        }
                        break;
                    }
                }
            }
            else
            {
                for (int i = cur_index + 1; i < macroInfos.Count; i++)
                {
                    match_info = macroInfos[i];
                    if (match_info.key == buttonStatus.selInfo.key && match_info.flag != cur_flag)
                    {
                        macroInfos[i].key = text_button.Text;                        
                        if (cb_button.Visibility == Visibility.Visible)
                        {
                            macroInfos[i].key_message = dictMouseButtonValue[text_button.Text].Substring(0, 2) + "0000";     //当用户选择鼠标按键时，自动赋予松开的键码
                        }
                        else
                        {
                            macroInfos[i].key_message = newKeyMessage;
                        }
                        break;
                    }
                }
            }
            // Only text before the first space becomes the selected entry's key.
            buttonStatus.selInfo.key = text_button.Text.Split(' ')[0];
            // A mouse up entry gets the two-character prefix plus "0000", a down gets the full
            // code, and a keyboard key gets newKeyMessage.
            if (cb_button.Visibility == Visibility.Visible)
            {
                if (buttonStatus.selInfo.flag == "↑")
                {
                    buttonStatus.selInfo.key_message = dictMouseButtonValue[text_button.Text].Substring(0, 2) + "0000";
                }
                else
                {
                    buttonStatus.selInfo.key_message = dictMouseButtonValue[text_button.Text];
                }
            }
            else
            {
                buttonStatus.selInfo.key_message = newKeyMessage;
            }

        }

        private void radio_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton radioButton = (RadioButton)sender;
            // The three radios are unchecked by hand, and each mode rewrites every entry's shown
            // interval: normal restores originals, lock uses text_lock, zero uses "0ms".
            switch (radioButton.Tag)
            {
                case "0":
                    radio_lock.IsChecked = false;
                    radio_zero.IsChecked = false;
                    foreach (MacroInfo item in macroInfos)
                    {
                        item.interval = item.interval_orginal;
                    }
                    break;
                case "1":
                    radio_normal.IsChecked = false;
                    radio_zero.IsChecked = false;
                    // An empty lock box becomes "50", so locked entries read "50ms".
                    if (text_lock.Text.Length == 0) { text_lock.Text = "50"; }
                    foreach (MacroInfo item in macroInfos)
                    {
                        item.interval = text_lock.Text + "ms";
                    }
                    break;
                case "2":
                    radio_normal.IsChecked = false;
                    radio_lock.IsChecked = false;
                    foreach (MacroInfo item in macroInfos)
                    {
                        item.interval = "0ms";
                    }
                    break;
            }
            // The mode is marked only when there are entries to apply it to.
            if (macroInfos.Count != 0)
            {
                MarkStatus(radioButton.Tag.ToString());
            }
        }

        /// <summary>
        /// 标记当前状态对应按钮
        /// </summary>
        /// <param name="tag"></param>
        void MarkStatus(string tag)
        {
            // enable6 is set only when the chosen mode differs from the stored status, so
            // switching back to the saved mode clears it.
            if (selMacro == null) return;

            curStatus = tag;
            if (curStatus != selMacro.status)
            {
                buttonStatus.enable6 = true;
            }
            else
            {
                buttonStatus.enable6 = false;
            }
        }

        private void text_lock_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            // Spaces are stripped here, and setting Text raises this handler once more with the
            // cleaned text.
            textBox.Text = textBox.Text.Replace(" ", "");
            // Intervals change only while lock mode is checked and entries are loaded.
            if (macroInfos == null || (bool)!radio_lock.IsChecked)
            {
                return;
            }
            foreach (MacroInfo item in macroInfos)
            {
                item.interval = textBox.Text + "ms";
            }
            if (macroInfos.Count != 0)
            {
                buttonStatus.enable6 = true;
            }
        }

        private static void SwitchToLanguageMode(string cultureType)
        {
            // Switches the input language only when the culture is installed; otherwise nothing
            // happens.
            var languageCollection = System.Windows.Forms.InputLanguage.InstalledInputLanguages;
            if (languageCollection.Cast<System.Windows.Forms.InputLanguage>().Any(i => i.Culture.Name == cultureType))
                System.Windows.Forms.InputLanguage.CurrentInputLanguage = System.Windows.Forms.InputLanguage.FromCulture(System.Globalization.CultureInfo.GetCultureInfo(cultureType));
        }

        private T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            // Walks up the visual tree from the child and returns the first ancestor of type T, or
            // null at the root.
            var parent = System.Windows.Media.VisualTreeHelper.GetParent(child);
            if (parent == null)
                return null;
            var parentType = parent as T;
            return parentType ?? FindParent<T>(parent);
        }
    }
}

/*
 * Key-assignment settings page, reached through a lazily created shared instance. On load it
 * subscribes to two notifications, binds the predefined keys, parameters and record files, picks
 * the record file matching the current module, and sets the checkbox from the stored interchange
 * value. Each time the page becomes visible it refills the macro and preset-text combo boxes. When
 * the page is hidden, the tab view is collapsed.
 */
using WelleTia.Common;
using HandyControl.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using MessageBox = HandyControl.Controls.MessageBox;

namespace WelleTia {
    /// <summary>
    /// PageButton.xaml 的交互逻辑
    /// </summary>
    public partial class PageButton : Page {

        /// <summary>
        /// Backing field for instance, created on first read of the property.
        /// </summary>
        private static PageButton _instance;

        public static PageButton instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PageButton();
                }
                return _instance;
            }
        }
        /// <summary>
        /// Public delegate taking two flags; it is not invoked in the code shown here.
        /// </summary>
        public Action<bool, bool> jump_action;
        private Button button_select;
        //键值转换
        private Dictionary<string, string> dic_escapes;
        /// <summary>
        /// Each entry holds a key name and its display text, separated by a single space, for
        /// example "OemMinus -".
        /// </summary>
        private string[] escapes = {
            "LeftCtrl Ctrl", "RightCtrl Ctrl", "LeftShift Shift", "RightShift Shift", "LeftAlt Alt", "RightAlt Alt", "LWin Win", "RWin Win", "Oem3 `", "OemMinus -", "OemPlus =", "Subtract -", "Add +", "Decimal .", "OemQuestion /", "OemPeriod .",
            "OemComma ,", "OemQuotes '", "Oem1 ;", "Oem5 \\", "Oem6 ]", "OemOpenBrackets [", "Divide /", "Multiply *"
        };

        //预定义按键列表
        private List<string> listPredefine;
        //按键通用
        private int curSelectKeyTag = 0;
        private bool txtInit = true;
        private List<Key> listSystemKey;
        /// <summary>
        /// Covers both left and right modifier keys. checkKeys below lists only the left-hand ones.
        /// </summary>
        private Key[] systemKeys = { Key.LeftAlt, Key.RightAlt, Key.LeftCtrl, Key.RightCtrl, Key.LeftShift, Key.RightShift, Key.LWin, Key.RWin };
        private Key[] checkKeys = { Key.LeftCtrl, Key.LeftAlt, Key.LeftShift, Key.LWin };
        private int checkedCount = 0;
        private Key selKey = Key.None;
        //宏
        private Macro curMacro = null;
        private string curMacroTitle = null;
        private string curMacroCode = null;
        //预设文本
        private string curPresetTextTitle = null;
        private string curPresetTextCode = null;
        public PageButton () {
            InitializeComponent();
        }



        private void Page_Loaded (object sender , RoutedEventArgs e) {
            // "UNCHECK" clears the checkbox. "ENABLE" collapses the tab view and enables or
            // disables the whole page with the payload.
            CZNotification.Add("UNCHECK", (obj) => { checkbox.IsChecked = false;});
            CZNotification.Add("ENABLE", (obj) => {
                tabview.Visibility = Visibility.Collapsed;
                IsEnabled = obj;
            });
            //刷新列表
            list_record.SelectionChanged -= new SelectionChangedEventHandler(list_record_SelectionChanged);
            list_box.DataContext = JsonData.predefinedKeys;
            DataContext = Config.Configs.Param;
            list_record.DataContext = JsonData.recordFiles;
            // The module name is rewritten into the current language, then only last characters
            // are compared. For example, "Profile2" and "配置2" both end in '2' and match.
            RecordFiles rFile = JsonData.recordFiles.FirstOrDefault(r => {
                string module = Config.Configs.Module.module.ToString();
                if (Config.isEnglish) {
                    module = module.Replace("配置", "Profile");
                } else {
                    module = module.Replace("Profile", "配置");
                }
                return r.title.Substring(r.title.Length - 1).Equals(module.Substring(module.Length - 1));
            });
            if (rFile == null) {
                // Falls back to the first record file, so recordFiles must hold at least one
                // entry.
                rFile = JsonData.recordFiles[0];
            }
            list_record.SelectedItem = rFile;
            // An empty interchange value counts as unchecked; otherwise it is converted to a bool.
            if (string.IsNullOrEmpty(Config.Configs.Param.interchange.ToString())) {
                checkbox.IsChecked = false;
            } else {
                checkbox.IsChecked = Config.Configs.Param.interchange.ToObject<bool>();
            }
            list_record.SelectionChanged += new SelectionChangedEventHandler(list_record_SelectionChanged);
        }

        private void Page_IsVisibleChanged (object sender , DependencyPropertyChangedEventArgs e) {
            // Lists are cleared and rebuilt each time the page is shown, so they pick up added or
            // renamed macros and preset texts without duplicates.
            if ((bool)e.NewValue) {
                //载入宏到列表
                combo_Macros.Items.Clear();
                foreach (Macro item in JsonData.mouseMacro) {
                    combo_Macros.Items.Add(item.title);
                }
                //预设文本到列表
                combo_Preset.Items.Clear();
                foreach (PresetText item in JsonData.mousePresetText) {
                    combo_Preset.Items.Add(item.title);
                }
            } else {
                tabview.Visibility = Visibility.Collapsed;
            }
        }


    }
}

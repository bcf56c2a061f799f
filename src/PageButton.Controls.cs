/*
 * Declares the private control fields of the partial PageButton page: image pairs for keys 1, 2,
 * 3, 6, 7 and 8, check boxes, lists, panels, text boxes, combo boxes, radio buttons and one
 * button. The class's other parts fill these fields and read them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using HandyControl.Controls;
using Prism.Mvvm;
using WelleTia;
using static WelleTia.MainWindow;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace WelleTia
{
    /// <summary>
    /// PageButton.xaml 的交互逻辑
    /// </summary>
    public partial class PageButton : System.Windows.Controls.Page
    {
        // The controls InitializeComponent (PageButton.TabView.cs) creates.
        private System.Windows.Controls.Image key1, key1_s, key2, key2_s, key3, key3_s, key6, key6_s, key7, key7_s, key8, key8_s;
        /// <summary>
        /// Ctrl, Alt, Shift and Win each get their own check box, separate from the general
        /// checkbox.
        /// </summary>
        private System.Windows.Controls.CheckBox checkbox, Check_Ctrl, Check_Alt, Check_Shift, Check_Win;
        private System.Windows.Controls.ListBox list_record, list_box;
        private System.Windows.Controls.StackPanel tabview, custom;
        private System.Windows.Controls.TextBox text_custom, text_count;
        /// <summary>
        /// Both combo boxes are HandyControl types rather than standard WPF ones.
        /// </summary>
        private HandyControl.Controls.ComboBox combo_Macros, combo_Preset;
        private System.Windows.Controls.RadioButton radio_default, radio_press, radio_release, radio_count, radio_cmd, radio_url;
        /// <summary>
        /// These two text boxes are HandyControl types, unlike text_custom and text_count.
        /// </summary>
        private HandyControl.Controls.TextBox text_exe, text_url;
        private System.Windows.Controls.Button button_exe;
    }
}

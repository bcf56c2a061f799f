/*
 * Binds a settings page to the "Param" section of Config.Configs. InitData fills check boxes,
 * combo boxes and the DPI stage list from that section, using defaults for missing indexes, and
 * each selection or click handler writes its new index or 0/1 flag straight back. Handlers
 * registered on load re-run parts of this setup when the CURRENTDPILEVEL, RATE or ENABLE
 * notifications arrive. Typed DPI values are clamped to 100–26000 and written into the selected
 * stage's value. A colour picker builds a hue/saturation palette into Bitmap and writes the
 * sampled pixel into curSensity.color, so InitAreaColor must run before any pixel is sampled.
 */
using WelleTia.Common;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WelleTia
{
    /// <summary>
    /// PagePerformance.xaml 的交互逻辑
    /// </summary>
    public partial class PagePerformance : Page
    {
        /// <summary>
        /// Backing field for instance; it stays null until instance is first read.
        /// </summary>
        private static PagePerformance _instance;

        /// <summary>
        /// Creates the page on first read and returns that same object afterwards; the constructor
        /// is still public, so other instances can also be made.
        /// </summary>
        public static PagePerformance instance => _instance ?? (_instance = new PagePerformance());

        public PagePerformance()
        {
            InitializeComponent();
        }

        int leave = 0;
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {

            // InitSelectLevel changes list_box, so it is run through Dispatcher.Invoke to reach
            // the UI thread.
            CZNotification.Add("CURRENTDPILEVEL", (obj) =>
            {
                Dispatcher.Invoke(() => { InitSelectLevel(); });
            });
            // The RATE and ENABLE payloads are unboxed straight to bool, so a sender must pass a
            // boolean or the cast throws InvalidCastException.
            CZNotification.Add("RATE", (obj) => {
                InitRate((bool)obj);
            });
            // ENABLE rebuilds the rate list for the current connection type and then reloads every
            // control from the config.
            CZNotification.Add("ENABLE", (obj) => {
                IsEnabled = (bool)obj;
                InitRate(Config.isWirelessConnect);
                InitData();
            });

            /*初始化鼠标Dpi界面数据*/
            InitData();

            this.Stack_Color.Visibility = Visibility.Collapsed;
        }
        private void Page_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == true)
            {
                InitRate(Config.isWirelessConnect);
            }
        }
        /// <summary>
        /// Order matters: each combo box is cleared and refilled before its SelectedIndex is set
        /// from the config, and the stage list can only be built after cb_level has a selection,
        /// because its length comes from the selected level.
        /// </summary>
        private void InitData()
        {
            check_battery_led.IsChecked = Convert.ToInt32(Config.Configs["Param"]["batteryLed"]) != 0;

            check_wake_up.IsChecked = Convert.ToInt32(Config.Configs["Param"]["wakeUp"]) != 0;

            // Clearing raises SelectionChanged with no added items, which the handler ignores, so
            // the saved lodIndex is not overwritten with -1.
            cb_lod.Items.Clear();
            foreach (var item in Config.Configs["Param"]["lod"])
            {
                cb_lod.Items.Add(item.ToString());
            }
            // A missing index is written back into the config as the default, so later reads find
            // a value.
            if (Config.Configs["Param"]["lodIndex"] == null)
            {
                Config.Configs["Param"]["lodIndex"] = 0;
            }
            cb_lod.SelectedIndex = Config.Configs["Param"]["lodIndex"];

            cb_debounce.Items.Clear();
            foreach (var item in Config.Configs["Param"]["debounce"])
            {
                cb_debounce.Items.Add(item.ToString());
            }
            // A debounceIndex above 2 is reset to 1; for example, a saved 3 becomes 1. Negative
            // values are not checked.
            if (Config.Configs["Param"]["debounceIndex"] == null || Config.Configs["Param"]["debounceIndex"] > 2)
            {
                Config.Configs["Param"]["debounceIndex"] = 1;
            }
            cb_debounce.SelectedIndex = Config.Configs["Param"]["debounceIndex"];

            cb_level.Items.Clear();
            // cb_level always offers 4, 5, 6 and 7 stages, so the default index 2 selects 6.
            for (int i = 4; i <= 7; i++)
            {
                cb_level.Items.Add(i.ToString());
            }
            if (Config.Configs["Param"]["levelIndex"] == null)
            {
                Config.Configs["Param"]["levelIndex"] = 2;
            }
            // When the index changes, setting SelectedIndex raises cb_level_SelectionChanged,
            // which saves the index and already fills list_box; the lines below then build the
            // list again.
            cb_level.SelectedIndex = Config.Configs["Param"]["levelIndex"];

            ObservableCollection<MouseSensity> mouses = new ObservableCollection<MouseSensity>();
            // Takes the first N entries of JsonData.mouseSensities, where N is the selected stage
            // count; for example, level "5" uses indices 0 to 4.
            for (int i = 0; i < int.Parse(cb_level.SelectedItem.ToString()); i++)
            {
                mouses.Add(JsonData.mouseSensities[i]);
            }
            this.list_box.ItemsSource = mouses;

            InitSelectLevel();

        }

        private void InitSelectLevel()
        {
            int dpiIndex = Config.Configs["Param"]["dpiIndex"];
            // A saved stage past the end of the list falls back to index 1, not 0; for example,
            // dpiIndex 6 with only 5 stages selects index 1.
            if (dpiIndex >= this.list_box.Items.Count)
            {
                this.list_box.SelectedIndex = 1;
            }
            else
            {
                this.list_box.SelectedIndex = dpiIndex;
            }
        }

        private void InitRate(bool isWifi)
        {
            // Items are changed through Dispatcher.Invoke, so notification handlers can call this
            // method without being on the UI thread.
            this.Dispatcher.Invoke(() =>
            {
                cb_rate.Items.Clear();
                foreach (var item in Config.Configs["Param"]["grades"])
                {
                    if (isWifi)
                    {
                        // On a wireless connection the list stops at the "8000" entry, leaving out
                        // that grade and every later one, so the list's length depends on where
                        // 8000 sits in grades.
                        if (item.ToString() == "8000")
                        {
                            break;
                        }
                    }
                    cb_rate.Items.Add(item.ToString());
                }
                // When wireless, a saved rateIndex of 5 is shown as index 4. Items.Clear has
                // already reset the selection, so this change raises cb_rate_SelectionChanged and
                // 4 is then stored in the config.
                cb_rate.SelectedIndex = isWifi && Config.Configs["Param"]["rateIndex"].ToObject<int>() == 5 ? 4 : Config.Configs["Param"]["rateIndex"];
            });
        }

        private void ToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            this.list_box.Visibility = Visibility.Collapsed;
        }

        private void ToggleButton_Unchecked(object sender, RoutedEventArgs e)
        {
            this.list_box.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 鼠标扫描
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_rate_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The AddedItems check skips the event raised when Items.Clear empties the box, which
            // would otherwise save -1.
            if (e.AddedItems.Count > 0)
            {
                Config.Configs["Param"]["rateIndex"] = cb_rate.SelectedIndex;
            }
        }

        /// <summary>
        /// 静默高度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_lod_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                Config.Configs["Param"]["lodIndex"] = cb_lod.SelectedIndex;
            }
        }

        /// <summary>
        /// 消除抖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_debounce_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                Config.Configs["Param"]["debounceIndex"] = cb_debounce.SelectedIndex;
            }
        }

        /// <summary>
        /// Rebuilds the stage list for the new count and reselects the saved stage, using the same
        /// fallback to index 1 as InitSelectLevel.
        /// </summary>
        private void cb_level_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                Config.Configs["Param"]["levelIndex"] = cb_level.SelectedIndex;
                ObservableCollection<MouseSensity> collections = new ObservableCollection<MouseSensity>();
                for (int i = 0; i < int.Parse(cb_level.SelectedItem.ToString()); i++)
                {
                    collections.Add(JsonData.mouseSensities[i]);
                }
                // Replacing ItemsSource clears list_box's selection. That event carries no added
                // items, so dpiIndex is left as saved and can be restored below.
                this.list_box.ItemsSource = collections;

                int dpiIndex = Config.Configs["Param"]["dpiIndex"];
                if (dpiIndex >= list_box.Items.Count)
                {
                    list_box.SelectedIndex = 1;
                }
                else
                {
                    list_box.SelectedIndex = dpiIndex;
                }
            }
        }
        /// <summary>
        /// The stage whose colour the picker edits; it is set by a list_box selection and by a
        /// colour label click.
        /// </summary>
        private MouseSensity curSensity;
        /// <summary>
        /// 鼠标灵敏度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void list_box_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The guard skips the event raised when ItemsSource is replaced, so dpiIndex is not
            // overwritten with -1.
            if (e.AddedItems.Count > 0)
            {
                MouseSensity mouse = (MouseSensity)e.AddedItems[0];
                Console.WriteLine(mouse.title);
                curSensity = mouse;
                // The slider binds to the chosen stage's value, and text_dpi mirrors the slider.
                dpi_slider.DataContext = mouse;
                Config.Configs["Param"]["dpiIndex"] = list_box.SelectedIndex;
            }
        }

        private void Mouse_Property_Click(object sender, RoutedEventArgs e)
        {
            // Opens the Windows Mouse control panel applet through rundll32.
            Process.Start("RunDLL32.exe", "shell32.dll,Control_RunDLL main.cpl @0");
        }

        /// <summary>
        /// TextBox键盘按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Txt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox textBox = (TextBox)sender;

                SetTextValue(textBox, true);
            }
        }
        /// <summary>
        /// 限制TextBox输入内容只能为数字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Txt_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Each typed chunk must parse as a 16-bit integer, so letters and symbols are dropped
            // while digits get through.
            if (!Int16.TryParse(e.Text, out _))
                e.Handled = true;
        }
        /// <summary>
        /// TextBox输入时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Txt_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            // Strips any spaces that reach the box. The caret is then moved to the end, because
            // assigning Text would otherwise leave it at the start.
            textBox.Text = textBox.Text.Replace(" ", "");
            textBox.Select(textBox.Text.Length, 0);

            SetTextValue(textBox);
        }
        /// <summary>
        /// 校验TextBox中的DPI值，并同步到滑块
        /// <param name="isEnter">是否是回车结束</param>
        /// </summary>
        private void SetTextValue(TextBox tb, bool isEnter = false)
        {
            // While typing, only values from 100 to 26000 reach the box's own level (and the slider,
            // when that level is the selected one). Typing 5 on the way to 500 leaves the box
            // untouched, and empty text waits for Enter, which sets 100.
            int value = 100;
            // Text that does not fit in an int, such as "99999999999", fails to parse and is
            // treated as 100.
            if (tb.Text.Length != 0)
            {
                try
                {
                    value = int.Parse(tb.Text.Trim());
                }
                catch (Exception)
                {
                    value = 100;
                }
            }
            else
            {
                if (isEnter)
                {
                    ((MouseSensity)tb.DataContext).value = value.ToString();
                    tb.Text = value.ToString();
                }
                return;
            }
            // Out-of-range values are clamped only in the local variable; for example, typing
            // 30000 leaves 30000 shown until Enter or focus loss.
            if (value < 100)
            {
                value = 100;
            }
            else if (value > 26000)
            {
                value = 26000;
            }
            else
            {
                // A value in range is written to the stage and back into the box on every
                // keystroke. Writing Text here raises TextChanged again with the same digits.
                if (isEnter == false)
                {
                    ((MouseSensity)tb.DataContext).value = value.ToString();
                    tb.Text = value.ToString();
                }
            }
            // On Enter the clamped value is passed through Universal.Round with 100 before it is
            // stored; for example, 30000 is first clamped to 26000.
            if (isEnter)
            {
                value = Universal.Round(value, 100);
                ((MouseSensity)tb.DataContext).value = value.ToString();
                tb.Text = value.ToString();
            }
        }
        /// <summary>
        /// 失去焦点时,如果TextBox中没有任何内容,则把100赋给TextBox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Txt_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            // When focus leaves, empty text becomes 100 and other text is clamped to 100–26000 or
            // passed through Universal.Round with 100. The new Text then reaches SetTextValue
            // through TextChanged.
            if (tb.Text.Length == 0)
            {
                tb.Text = "100";
            }
            else
            {
                if (int.Parse(tb.Text) > 26000)
                {
                    tb.Text = "26000";
                }
                else if (int.Parse(tb.Text) < 100)
                {
                    tb.Text = "100";
                }
                else
                {
                    tb.Text = Universal.Round(int.Parse(tb.Text), 100).ToString();
                }
            }
        }

        /// <summary>
        /// 将选中的颜色赋给当前DPI档位
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void list_color_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                // Stores the chosen entry's string form as the colour of the current stage.
                curSensity.color = e.AddedItems[0].ToString();
            }
        }

        private void Lbl_Color_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Border lblSender = (Border)sender;

            Console.WriteLine(lblSender.Background);
            Console.WriteLine(lblSender.Tag);
            string htmlCode = "#" + lblSender.Background.ToString().Substring(3);
            foreach (MouseSensity item in JsonData.mouseSensities)
            {
                // The object cast makes this a reference comparison between the title and the
                // label's Tag, not a string comparison. If nothing matches, curSensity keeps its
                // previous stage.
                if ((object)item.title == lblSender.Tag)
                {
                    curSensity = item;
                    break;
                }
            }
            string title = curSensity.title;
            Console.WriteLine(title);
            // The last character of the title is read as a 1-based stage number; for example, a
            // title ending in "3" selects index 2. Only one digit is read.
            list_box.SelectedIndex = int.Parse(curSensity.title.Substring(title.Length - 1)) - 1;
            // The palette is regenerated before the panel is shown, and this also hides the thumb
            // until the canvas is clicked.
            InitAreaColor();
            Stack_Color.Visibility = Visibility.Visible;
        }
        private void Stack_Color_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var p = e.GetPosition(Stack_Color);
            // Clicks inside the canvas area, taken as offset 30 across and 180 down within
            // Stack_Color, keep the panel open, and any other click closes it. For a 256 by 160
            // canvas this is X 30–286 and Y 180–340.
            if (p.X >= 30 && p.X <= canvas.ActualWidth + 30 && p.Y >= 180 && p.Y <= canvas.ActualHeight + 180)
            {
                this.Stack_Color.Visibility = Visibility.Visible;
            }
            else
            {
                this.Stack_Color.Visibility = Visibility.Collapsed;
            }
        }

        private void canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            thumb.Visibility = Visibility.Visible;
            var position = e.GetPosition(canvas);
            // The thumb is centred on the click and clamped so it stays wholly inside the canvas;
            // for example, a click at X 2 with a 10-wide thumb gives -3, which becomes 0.
            double x = position.X - thumb.ActualWidth / 2;
            double y = position.Y - thumb.ActualHeight / 2;
            var cWidth = canvas.ActualWidth - thumb.ActualWidth;
            var cHeight = canvas.ActualHeight - thumb.ActualHeight;
            if (x < 0) x = 0; else if (x > cWidth) x = cWidth;
            if (y < 0) y = 0; else if (y > cHeight) y = cHeight;
            Canvas.SetLeft(thumb, x);
            Canvas.SetTop(thumb, y);
            // The colour is sampled at the raw click point, not at the clamped thumb centre, so
            // near an edge the two can differ.
            GetAreaColor(position);
        }
        /// <summary>
        /// 拖动拾色圆点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Thumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            var thumb = sender as System.Windows.Controls.Primitives.Thumb;
            // Moves the thumb by the drag delta with the same clamp as a click, then samples the
            // colour under the thumb's centre.
            var left = Canvas.GetLeft(thumb) + e.HorizontalChange;
            var top = Canvas.GetTop(thumb) + e.VerticalChange;
            var cWidth = canvas.ActualWidth - thumb.ActualWidth;
            var cHeight = canvas.ActualHeight - thumb.ActualHeight;
            if (left < 0) left = 0; else if (left > cWidth) left = cWidth;
            if (top < 0) top = 0; else if (top > cHeight) top = cHeight;
            Canvas.SetLeft(thumb, left);
            Canvas.SetTop(thumb, top);

            GetAreaColor();
        }
        private void GetAreaColor(Point? thumbPosition = null)
        {
            if (thumbPosition == null)
            {
                // When no point is given, the thumb's centre is converted into canvas coordinates.
                thumbPosition = thumb.TranslatePoint(new Point(thumb.ActualWidth / 2, thumb.ActualHeight / 2), canvas);
            }
            int x = (int)thumbPosition?.X;
            int y = (int)thumbPosition?.Y;
            // Canvas coordinates are used directly as bitmap pixel indices, and points outside the
            // bitmap leave the colour unchanged.
            if (x >= 0 && x < Bitmap.PixelWidth && y >= 0 && y < Bitmap.PixelHeight)
            {
                // The whole bitmap is copied on each call. With Bgra32 each pixel is 4 bytes, so a
                // 256-wide bitmap has a stride of 1024.
                int stride = Bitmap.PixelWidth * (Bitmap.Format.BitsPerPixel / 8);
                byte[] pixels = new byte[Bitmap.PixelHeight * stride];
                Bitmap.CopyPixels(new Int32Rect(0, 0, Bitmap.PixelWidth, Bitmap.PixelHeight), pixels, stride, 0);

                // Bgra32 stores blue, green, red and alpha in that byte order, hence the reversed
                // indices; for example, pixel (10, 2) in a 256-wide bitmap starts at 2 * 1024 + 40
                // = 2088.
                int index = y * stride + x * (Bitmap.Format.BitsPerPixel / 8);
                var clr = Color.FromArgb(pixels[index + 3], pixels[index + 2], pixels[index + 1], pixels[index]);

                Console.WriteLine($"转换前：{clr}");
                var curColor = clr.ToString();
                // Color.ToString gives "#AARRGGBB", and dropping the first three characters leaves
                // "RRGGBB"; for example, opaque red "#FFFF0000" becomes "#FF0000" once the hash is
                // added back.
                if (curColor.Length > 7)
                {
                    curColor = curColor.Substring(3);
                }
                Console.WriteLine("转换后：" + curColor);
                curSensity.color = "#" + curColor;
            }
        }
        private void InitAreaColor()
        {
            int width = 256;
            int height = 160;
            // A new 256 by 160 Bgra32 bitmap replaces the previous one each time this runs.
            Bitmap = new WriteableBitmap(width, height, 96, 96, PixelFormats.Bgra32, null);
            this.DataContext = this;
            // The back buffer is written only between Lock and Unlock, and AddDirtyRect tells WPF
            // which region to redraw.
            Bitmap.Lock();
            IntPtr pBackBuffer = Bitmap.BackBuffer;
            int stride = Bitmap.BackBufferStride;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Hue runs left to right and saturation top to bottom, each from 0 to 1, at
                    // full value, so the top row is white and the bottom row holds fully saturated
                    // colours.
                    double h = (double)x / (width - 1);
                    double s = (double)y / (height - 1);
                    double v = 1.0;

                    HSVToRGB(h, s, v, out byte r, out byte g, out byte b);
                    // Bytes are written in Bgra32 order with alpha 255. The index uses
                    // BackBufferStride, which can be larger than width * 4.
                    int index = y * stride + x * 4;
                    System.Runtime.InteropServices.Marshal.WriteByte(pBackBuffer, index, b);
                    System.Runtime.InteropServices.Marshal.WriteByte(pBackBuffer, index + 1, g);
                    System.Runtime.InteropServices.Marshal.WriteByte(pBackBuffer, index + 2, r);
                    System.Runtime.InteropServices.Marshal.WriteByte(pBackBuffer, index + 3, 255);
                }
            }
            Bitmap.AddDirtyRect(new Int32Rect(0, 0, width, height));
            Bitmap.Unlock();
            this.thumb.Visibility = Visibility.Hidden;
        }
        private void HSVToRGB(double h, double s, double v, out byte r, out byte g, out byte b)
        {
            // Zero saturation gives a grey of brightness v; at v = 1 all three channels are 255.
            if (s == 0)
            {
                b = g = r = (byte)(v * 255);
                return;
            }

            int i;
            double f, p, q, t;

            // hPrime picks one of six hue sectors and f is the position inside that sector; for
            // example, h = 0.25, s = 1, v = 1 gives i = 1, f = 0.5 and q = 0.5, so r = 127, g =
            // 255, b = 0.
            double hPrime = h * 6;
            i = (int)Math.Floor(hPrime);
            f = hPrime - i;

            p = v * (1 - s);
            q = v * (1 - s * f);
            t = v * (1 - s * (1 - f));

            switch (i)
            {
                case 0:
                    r = (byte)(v * 255);
                    g = (byte)(t * 255);
                    b = (byte)(p * 255);
                    break;
                case 1:
                    r = (byte)(q * 255);
                    g = (byte)(v * 255);
                    b = (byte)(p * 255);
                    break;
                case 2:
                    r = (byte)(p * 255);
                    g = (byte)(v * 255);
                    b = (byte)(t * 255);
                    break;
                case 3:
                    r = (byte)(p * 255);
                    g = (byte)(q * 255);
                    b = (byte)(v * 255);
                    break;
                case 4:
                    r = (byte)(t * 255);
                    g = (byte)(p * 255);
                    b = (byte)(v * 255);
                    break;
                // Sector 5 lands here, and so does i = 6, which is reached only at h = 1. At h =
                // 1, f is 0, so q = v and the result is r = v, g = p, b = v.
                default:
                    r = (byte)(v * 255);
                    g = (byte)(p * 255);
                    b = (byte)(q * 255);
                    break;
            }
        }

        /// <summary>
        /// The palette image; it is null until InitAreaColor first runs, and it raises no change
        /// notification.
        /// </summary>
        public WriteableBitmap Bitmap { get; set; }


        /// <summary>
        /// ComboBox获取焦点时,恢复ListBox中已保存的选中项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void combo_GotFocus(object sender, RoutedEventArgs e)
        {
            // Reselects the saved stage in the list when a combo box gains focus.
            this.list_box.SelectedIndex = Config.Configs["Param"]["dpiIndex"];
        }

        /// <summary>
        /// 保存电量指示灯开关
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void check_battery_led_Click(object sender, RoutedEventArgs e)
        {
            // Stored as 1 or 0, which matches the != 0 test InitData uses when reading the value
            // back.
            Config.Configs["Param"]["batteryLed"] = (bool)check_battery_led.IsChecked ? 1 : 0;
        }

        private void check_wake_up_Click(object sender, RoutedEventArgs e)
        {
            Config.Configs["Param"]["wakeUp"] = (bool)check_wake_up.IsChecked ? 1 : 0;
        }

        private void bord_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Moving focus to txt_hide makes a focused DPI box lose focus, so Txt_LostFocus
            // normalises its text before the saved stage is reselected.
            txt_hide.Focus();
            list_box.SelectedIndex = Config.Configs["Param"]["dpiIndex"];
        }
    }
}

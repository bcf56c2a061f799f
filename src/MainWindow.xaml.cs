using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using HandyControl.Controls;
using Window = HandyControl.Controls.Window;
using System.Windows.Interop;
using WelleTia.Common;
using System.Windows.Threading;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Diagnostics;
using MessageBoxDemo.Components;
using Microsoft.Win32;

namespace WelleTia
{
	/// <summary>
	/// MainWindow.xaml 的交互逻辑
	/// </summary>
	public partial class MainWindow : Window
	{

		[DllImport("user32.dll", EntryPoint = "keybd_event", SetLastError = true)]
		private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, nuint dwExtraInfo);
		
		private static readonly object lockTxt = new object();

		/// <summary>
		/// WM_USER + 0x65. On receiving it, the window is shown and restored.
		/// </summary>
		public const int WM_PROCESSISRUNNING = 0x465;

		/// <summary>
		/// Native code holds these delegates, so they must stay referenced for as long as it can
		/// call them. These static fields keep them referenced.
		/// </summary>
		private static HidDrive.callback_msg callbackMsg;

		private SideMenuItem sideMenuItem = null;
		private string LastSelectTitle;
		//用于硬件更新类的状态回调类
		private static HidDrive.callback_status statusCallBack;
		/// <summary>
		/// 硬件信息回调
		/// </summary>
		private static HidDrive.HotplugCallback callback;

		public MainWindow()
		{
			InitializeComponent();
			if (App.toTray)
			{
				this.WindowState = WindowState.Minimized;
			}
			else
			{
				this.WindowState = WindowState.Normal;
			}

			
			this.SourceInitialized += win_SourceInitialized;

		}

		void win_SourceInitialized(object sender, EventArgs e)
		{
			// The HWND only exists from SourceInitialized, so the hook cannot be attached in the
			// constructor.
			HwndSource hwndSource = PresentationSource.FromVisual(this) as HwndSource;
			if (hwndSource != null)
			{
				hwndSource.AddHook(new HwndSourceHook(WndProc));
			}
		}
		private bool disHot = false;
		private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			switch (msg)
			{
				case WM_PROCESSISRUNNING:
					{
						Show();
						WindowState = WindowState.Normal;
						break;
					}
			}

			// handled is left false, so WPF still processes every message.
			return IntPtr.Zero;
		}

		/// <summary>
		/// Closing never exits the app. The tray icon is added and the window only hides.
		/// </summary>
		private void Window_Closing(object sender, CancelEventArgs e)
		{
			App.AddTrayIcon();
			Hide();
			e.Cancel = true;
		}

		public static void PressKey(Keys key, bool up)
		{

			if (up)
			{
				// Flag 2 is KEYEVENTF_KEYUP and flag 1 is KEYEVENTF_EXTENDEDKEY, so both the press
				// and the release are sent as extended keys.
				keybd_event((byte)key, 0x45, 2 | 1, 0);
			}
			else
			{
				keybd_event((byte)key, 0x45, 0 | 1, 0);
			}
		}

		private bool isSetComplete = true;
		/// <summary>
		/// Each report byte becomes two lowercase hex digits, so {0x06, 0x21, 0x00} gives "062100".
		/// The high digit of the second byte picks the action (1 launch, 2 paste preset text, 3
		/// open URL) and the low digit picks the button. Reports of any other length or value do
		/// nothing.
		/// </summary>
		private void callback_Msg(byte[] bs)
		{
			string keycode = "";
			for (int x = 0; x < bs.Length; x++)
			{
				keycode += String.Format("{0:x2}", bs[x]);
			}
			Console.WriteLine($"keycode:{keycode}");
			String topath = "";
			string presetText = "";
			String url = "";
			switch (keycode)
			{
				case "061100":
					topath = Config.Configs.Param.left.message;

					// An empty message means nothing is launched.
					if (topath.Length > 0)
					{
						StartPath(topath);
					}

					break;
				case "061200":
					topath = Config.Configs.Param.right.message;
					if (topath.Length > 0)
					{
						StartPath(topath);
					}

					break;
				case "061300":
					topath = Config.Configs.Param.wheel_click.message;
					if (topath.Length > 0)
					{
						StartPath(topath);
					}

					break;
				case "061600":
					topath = Config.Configs.Param.key_5.message;
					if (topath.Length > 0)
					{
						StartPath(topath);
					}

					break;
				case "061700":
					topath = Config.Configs.Param.key_4.message;
					if (topath.Length > 0)
					{
						StartPath(topath);
					}

					break;
				case "061800":
					topath = Config.Configs.Param.dpi_key.message;
					if (topath.Length > 0)
					{
						StartPath(topath);
					}
					break;
				case "063100":
					url = Config.Configs.Param.left.message;
					OpenUrl(url);
					break;
				case "063200":
					url = Config.Configs.Param.right.message;
					OpenUrl(url);
					break;
				case "063300":
					url = Config.Configs.Param.wheel_click.message;
					OpenUrl(url);
					break;
				case "063600":
					url = Config.Configs.Param.key_5.message;
					OpenUrl(url);
					break;
				case "063700":
					url = Config.Configs.Param.key_4.message;
					OpenUrl(url);
					break;
				case "063800":
					url = Config.Configs.Param.dpi_key.message;
					OpenUrl(url);
					break;
				case "062100":
					presetText = Config.Configs.Param.left.preset_txt;
					EnterPresetText(presetText);
					break;
				case "062200":
					presetText = Config.Configs.Param.right.preset_txt;
					EnterPresetText(presetText);
					break;
				case "062300":
					presetText = Config.Configs.Param.wheel_click.preset_txt;
					EnterPresetText(presetText);
					break;
				case "062600":
					presetText = Config.Configs.Param.key_5.preset_txt;
					EnterPresetText(presetText);
					break;
				case "062700":
					presetText = Config.Configs.Param.key_4.preset_txt;
					EnterPresetText(presetText);
					break;
				case "062800":
					presetText = Config.Configs.Param.dpi_key.preset_txt;
					EnterPresetText(presetText);
					break;
			}
		}

		private void OpenUrl(string url)
		{
			// An empty URL shows a notice instead. Dispatcher.Invoke lets this be called from any
			// thread.
			if (url.Length > 0)
			{
				StartPath(url);
			}
			else
			{
				this.Dispatcher.Invoke(() =>
				{
					MessageBoxHelper.Info(Universal.LanguageString("button_open_url_tips2"), Universal.LanguageString("tips"), (callback =>
					{
						// OK callback
					}), MessageBoxWindow.ButtonType.OK);
				});
			}
		}

		/// <summary>
		/// Starts a program, document or URL. A failed start is only logged: the device callback
		/// thread that calls this has no handler, and an exception there ends the program.
		/// </summary>
		private void StartPath(string path)
		{
			try
			{
				Process.Start(path);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// WPF clipboard calls need an STA thread, so a new one is made for each paste. The lock
		/// and the 300 ms sleep keep successive calls at least 300 ms apart. The preset text stays
		/// on the clipboard afterwards.
		/// </summary>
		private void EnterPresetText(string str)
		{
			lock (lockTxt)
			{
				var thread = new Thread(new ThreadStart(() =>
				{
					try
					{
						
						System.Windows.Clipboard.Clear();
						System.Windows.Clipboard.Flush();
						
						System.Windows.Clipboard.SetText(str);
						System.Windows.Clipboard.Flush();
						SendKeys.SendWait("^{v}");
					}
					catch (Exception ex)
					{
						Console.WriteLine(ex.Message);
					}
				}));
				thread.TrySetApartmentState(ApartmentState.STA);
				thread.Start();
				Thread.Sleep(300);
			}

		}

		/// <summary>
		/// USB连接后触发的检测设备事件
		/// </summary>
		private bool Init_USB()
		{
			//硬件打开回调
			Config.isOpenMouse = false;
			Config.isOpenDongle = false;
			// Runs on the thread pool, so the awaits never resume on the caller's context and
			// task.Result can block without deadlocking. redo is decremented before each attempt
			// and the loop ends at 0 or once either device opens, giving at most three attempts.
			Task<bool> task = Task.Run(async () =>
			{
				int redo = 3;
				bool isConnect;
				do
				{
					redo--;
					await Task.Delay(300);
					bool is_open = HidDrive.OpenMouse();
					Config.isOpenMouse = is_open;
					if (is_open)
					{
						LogHelper.logInfo($"==== Mouse has been opened ====");
						await Task.Delay(1000);
						HidDrive.gettlv();
					}
					else
					{
						LogHelper.logInfo($"==== Mouse invalid ====");
						// Cleared so that no firmware version is kept while no wired mouse
						// answers.
						JsonData.firmware = "";
						await Task.Delay(300);
						is_open = HidDrive.OpenDongle();

						Config.isOpenDongle = is_open;
						if (is_open)
						{
							LogHelper.logInfo($"==== Dongle has been opened ====");
							HidDrive.DongleExists(out Config.sDongleVer);
							CZNotification.Post("DEVICEADDING", true);
							Config.isWirelessConnect = false;
							await Task.Delay(1000);

							HidDrive.gettlv();
						}
						else
						{
							LogHelper.logInfo($"==== Dongle invalid ====");
							Config.isWirelessConnect = false;
							Config.sDongleVer = "";
						}
					}

					isConnect = !Config.isOpenMouse && !Config.isOpenDongle && redo > 0;
				}
				while (isConnect);
				return Config.isOpenMouse || Config.isOpenDongle;
			});
			// Blocks the calling thread until the whole scan ends.
			return task.Result;
		}

		/// <summary>
		/// Text containing "369B_FFFF" is ignored. Any other text without "Adding" is a removal:
		/// "0024" clears the receiver state, and anything else clears the wired mouse state. In
		/// both cases the devices are scanned again.
		/// </summary>
		public void CallBack(StringBuilder data)
		{

			LogHelper.logInfo($"CallBack: {data}");
			if (data.ToString().Contains("369B_FFFF"))
			{

			}
			else
			{
				if (!data.ToString().Contains("Adding"))
				{
					if (data.ToString().Contains("0024"))
					{
						Config.isOpenDongle = false;
						Config.isWirelessConnect = false;
						Config.sDongleVer = "";
					}
					else
					{
						Config.isOpenMouse = false;
					}
				}


				if (!Init_USB())
				{
					// disHot stays true while UPDATING is posted as true, so the unavailable page
					// is not shown during that time.
					if(!disHot)
					{
						ShowMainViewUnable();
					}
				}
				



			}
		}

		/// <summary>
		///     只有鼠标插拔触发时会运行
		/// </summary>
		public void StatusCallBack(byte[] datas)
		{
			
			LogHelper.logInfo("StatusCallBack: " + BitConverter.ToString(datas));
			if ((datas[2] == 0x00) && (datas[1] == 0x00))
			{
				if(!disHot)
				{
					ShowMainViewUnable(); // mouse is not conncted
				}
				
			}
			else
			{
				byte[] verName = new byte[2];
				for (var i = 15; i <= 16; i++)
				{
					verName[i - 15] = datas[i];
				}

				JsonData.firmware = string.Join(".", verName);
				JsonData.firmware += ".0.0";
				Console.WriteLine("fw: " + JsonData.firmware);
				// Zero readings are ignored, so the last known level is kept.
				if ((datas[7] != 0x00) && (Config.batteryLevel != datas[7]))
				{
					Config.batteryLevel = datas[7];
				}


				switch (datas[1])
				{
					case 0x01:
						Config.isOpenMouse = false;
						Config.isOpenDongle = true;
						
						// With both version bytes zero, the receiver link is not marked connected
						// and the view is left as it was.
						if (JsonData.firmware != "0.0.0.0")
						{
							Config.isWirelessConnect = true;
							ShowMainViewEnable();
							CZNotification.Post("RATE", true);
							CZNotification.Post("DEVICEADDING", true);
						}
						break;
					case 0x02:
						Config.isOpenMouse = true;
						Config.isOpenDongle = false;
						Config.isWirelessConnect = false;
						ShowMainViewEnable();
						CZNotification.Post("RATE", false);
						CZNotification.Post("DEVICEADDING", true);
						
						break;
				}

				// Zero leaves the stored level unchanged. Otherwise the level becomes a zero-based
				// index, e.g. 3 becomes 2.
				if (datas[10] != 0x00)
				{
					Config.Configs.Param.dpiIndex = (datas[10] - 1);
					CZNotification.Post("CURRENTDPILEVEL", true);
				}
			}
		}

		/// <summary>
		/// loaded state
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			IntPtr hWnd = new WindowInteropHelper(this).Handle;

			
			// On a tray start, the window is hidden through the closing path. Its state is then
			// set back to Normal while hidden, so a later Show comes up restored. toTray is
			// cleared so this runs only once.
			Task.Run(() => {


				if (App.toTray)
				{
					this.Dispatcher.Invoke(() =>
					{
						CancelEventArgs ce = new CancelEventArgs();
						Window_Closing(this, ce);
					});


					this.Dispatcher.Invoke(() => this.WindowState = WindowState.Normal);
					App.toTray = false;

				}
			});


			CZNotification.Add("ENABLE", (obj) =>
			{
				this.Dispatcher.Invoke(() =>
				{
					list_box.IsEnabled = obj;
					Btn_OK.IsEnabled = obj;
					Btn_Default.IsEnabled = obj;
				});
			});

			CZNotification.Add("UPDATING", (obj) =>
			{
				disHot = obj;
			});

			Task.Run(async () =>
				{
					JsonData.Init();
					this.Dispatcher.Invoke(() =>
					{
						list_box.DataContext = JsonData.menuInfos;
						// JsonData.menuInfos must not be empty at this point.
						list_box.SelectedItem = JsonData.menuInfos[0];
					});
					// The unavailable page stays until a status report enables the view.
					ShowMainViewUnable();

					// 回调指向方法
					callback = CallBack;
					callbackMsg = callback_Msg;
					//注册回调
					HidDrive.SetCallBack(callback, callbackMsg);
					//防止GC清除
					GC.KeepAlive(callback);
					GC.KeepAlive(callbackMsg);

					//用于硬件更新类的状态回调类
					statusCallBack = StatusCallBack;
					//注册回调
					HidDrive.SetStatusCallBack(statusCallBack);
					//防止GC清除
					GC.KeepAlive(statusCallBack);
				
					Init_USB();
			});
			
		}

		private void ShowMainViewUnable() {
			this.Dispatcher.Invoke(() => {
				CZNotification.Post("MESSAGEBOXCLOSE", true);
				stack_left.Visibility = Visibility.Collapsed;
				Img_Battery.Visibility = Visibility.Hidden;
				Lbl_BatteryValue.Visibility = Visibility.Hidden;
				Img_Connect.Visibility = Visibility.Hidden;
				Btn_OK.Visibility = Visibility.Hidden;
				Btn_Default.Visibility = Visibility.Hidden;
				list_box.IsEnabled = false;
				list_box.UnselectAll();
				Navigation.Navigate(PageUnable.instance);
			});
		}
		private void ShowMainViewEnable() {
			this.Dispatcher.Invoke(() =>{
				Config.isReadFwVer = true;
				stack_left.Visibility = Visibility.Visible;
				Img_Connect.Visibility = Visibility.Visible;
				// The battery level is shown only on a wireless link.
				Img_Battery.Visibility = Config.isWirelessConnect ? Visibility.Visible : Visibility.Hidden;
				Lbl_BatteryValue.Visibility = Img_Battery.Visibility;
				Lbl_BatteryValue.Content = Config.batteryLevel + "%";
				Btn_OK.Visibility = Visibility.Visible;
				Btn_Default.Visibility = Visibility.Visible;
				list_box.IsEnabled = true;
				list_box.DataContext = JsonData.menuInfos;
				// Indices 0 to 5 must match the order of JsonData.menuInfos. Titles are matched in
				// both languages. A title with no case leaves nothing selected.
				switch (LastSelectTitle) {
					case "按键":
					case "Button":
						list_box.SelectedItem = JsonData.menuInfos[0];
						break;
					case "性能":
					case "Performance":
						list_box.SelectedItem = JsonData.menuInfos[1];
						break;
					case "宏定义":
					case "Macro":
						list_box.SelectedItem = JsonData.menuInfos[2];
						break;
					case "预设文本":
					case "Preset Text":
						list_box.SelectedItem = JsonData.menuInfos[3];
						break;
					case "配置文本":
					case "Profile":
						list_box.SelectedItem = JsonData.menuInfos[4];
						break;
					case "关于":
					case "About":
						list_box.SelectedItem = JsonData.menuInfos[5];
						break;
				}
			});
		}

		private void Navigation_Navigating(object sender, NavigatingCancelEventArgs e)
		{
			// Back navigation is cancelled, so the page only changes through explicit Navigate
			// calls.
			if (e.NavigationMode == NavigationMode.Back)
			{
				e.Cancel = true;
			}
		}

		private void list_box_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// UnselectAll raises this event with no added items, and that case is ignored.
			if (e.AddedItems.Count > 0)
			{
				MenuInfo item = (MenuInfo)e.AddedItems[0];
				LastSelectTitle = item.title;
				switch (item.title)
				{
					case "按键":
					case "Button":
						Navigation.Navigate(PageButton.instance);
						canvas_button.Visibility = Visibility.Visible;
						if (PageButton.instance.jump_action == null)
						{
							PageButton.instance.jump_action = jump;
						}
						break;
					case "灯效":
						Navigation.Navigate(PageLighting.instance);
						break;
					case "性能":
					case "Performance":
						Navigation.Navigate(PagePerformance.instance);
						canvas_button.Visibility = Visibility.Visible;
						break;
					case "预设文本":
					case "Preset Text":
						Navigation.Navigate(PagePresetText.instance);
						if (PagePresetText.instance.tip_action == null)
						{
							PagePresetText.instance.tip_action = tips;
						}
						canvas_button.Visibility = Visibility.Collapsed;
						break;
					case "配置文本":
					case "Profile":
						Navigation.Navigate(PageSetText.instance);
						canvas_button.Visibility = Visibility.Collapsed;
						break;
					case "宏定义":
					case "Macro":
						Navigation.Navigate(PageMacro.instance);
						if (PageMacro.instance.tip_action == null)
						{
							PageMacro.instance.tip_action = tips;
						}
						canvas_button.Visibility = Visibility.Collapsed;
						break;
					case "设置":
						Navigation.Navigate(PageSet.instance);
						break;
					case "关于":
					case "About":
						Navigation.Navigate(PageAbout.instance);
						canvas_button.Visibility = Visibility.Collapsed;
						break;
				}

			}
		}

		private void tips(bool b)
		{
			System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
			{
				Lbl_Tips_Details.Content = Universal.LanguageString("tips_saving");
				Border_Tips.Visibility = Visibility.Visible;
				Task.Run(async () =>
				{
					await Task.Delay(1000);
					System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => {
						Border_Tips.Visibility = Visibility.Hidden;
					}));
				});
			}));

		}

		/// <summary>
		/// Selects list entry 2 when macro is true and entry 3 otherwise.
		/// </summary>
		private void jump(bool b, bool macro)
		{
			System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
			{
				if (macro)
				{
					list_box.SelectedIndex = 2;
				}
				else
				{
					list_box.SelectedIndex = 3;
				}

			}));
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			var this_btn = (System.Windows.Controls.Button)sender;
			// Tag "111" is OK and sends the settings. Any other tag is Default, which resets the
			// current page and then sends it through the OK path.
			var tag = this_btn.Tag.ToString();
			if (tag == "111")
			{
				// An open receiver alone is not enough. A wired mouse or a live wireless link is
				// required.
				if (Config.isOpenMouse || Config.isWirelessConnect)
				{
					Task.Run(() =>
					{
						this.Dispatcher.Invoke(() =>
						{
							SetButtonEnable(false);
							timerout = new DispatcherTimer();
							timerout.Interval = TimeSpan.FromSeconds(5);
							timerout.Tick += timer_Manual_Tick;
							startTime = DateTime.Now;
							timerout.Start();
						});
						// Only the Button and Performance pages send settings, but the completion
						// message appears for every page.
						String str = "";
						switch (LastSelectTitle)
						{
							case "按键":
							case "Button":
								str = JsonData.Set_MouseButton();
								break;
							case "性能":
							case "Performance":
								str = JsonData.Set_Performance();
								break;
						}
						this.Dispatcher.Invoke(() =>
						{
							SetButtonEnable(true);
							String msg = Universal.LanguageString("tips_setting_complete");
							MessageBoxHelper.Info(msg, Universal.LanguageString("tips"), (callback =>
							{
								// OK callback
							}), MessageBoxWindow.ButtonType.OK);
						});
					});
				}
				else
				{
					MessageBoxHelper.Info(Universal.LanguageString("tips_disconnect_tips"), Universal.LanguageString("tips"), (callback =>
					{
						// OK callback
					}), MessageBoxWindow.ButtonType.OK);
				}

			}
			else
			{
				switch (LastSelectTitle)
				{
					case "按键":
					case "Button":
						JsonData.Default_MouseButton();
						break;
					case "性能":
					case "Performance":
						JsonData.Default_Performance();
						break;
				}
				Button_Click(Btn_OK, null);
			}
		}

		DispatcherTimer timerout;
		DateTime startTime;
		/// <summary>
		/// Ticks every 5 s. If the send is still running 60 s after the click, the controls are
		/// re-enabled and a failure message is shown. Once the send finishes, the next tick stops
		/// the timer.
		/// </summary>
		private void timer_Manual_Tick(object sender, EventArgs e) {
			if (!isSetComplete) {
				if ((DateTime.Now - startTime).TotalSeconds >= 60) {    // 60 seconds
					timerout.Stop();
					this.Dispatcher.Invoke(() => {
						SetButtonEnable(true);
						String msg = Universal.LanguageString("tips_setting_failed");
						MessageBoxHelper.Info(msg, Universal.LanguageString("tips"), (callback =>
						{
							// OK callback
						}), MessageBoxWindow.ButtonType.OK);
					});
				}
			}
			else {
				timerout.Stop();    // stop counting down
			}
		}
		/// <summary>
		/// isSetComplete mirrors the enabled state, and it is what the timeout timer checks.
		/// </summary>
		private void SetButtonEnable(bool enable = true)
		{
			isSetComplete = enable;    // set to false, in waiting for setting now.
			if (enable) {
				Border_Tips.Visibility = Visibility.Hidden;
				Btn_OK.IsEnabled = true;
				Btn_Default.IsEnabled = true;
				list_box.IsEnabled = true;
				CZNotification.Post("ENABLE", true);
			}
			else {
				Lbl_Tips_Details.Content = Universal.LanguageString("tips_setting");
				// set to false, in waiting for setting now.
				Border_Tips.Visibility = Visibility.Visible;
				Btn_Default.IsEnabled = false;
				Btn_OK.IsEnabled = false;
				list_box.IsEnabled = false;
				CZNotification.Post("ENABLE", false);
			}
		}
	}
}

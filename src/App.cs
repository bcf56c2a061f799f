/*
 * Starts the application as a single instance with a tray icon, then applies settings read from
 * systemsetting.ini in the base directory. A named mutex decides whether another instance already
 * holds the name. If one does, every other process with the same name is sent WM_PROCESSISRUNNING
 * and this process exits before the language and startup steps run. Otherwise the tray icon is
 * added, a language resource dictionary is moved to the end of the merged dictionaries, and a
 * "startup=" entry makes SetMeAutoStart add or remove shortcuts to this executable in the user's
 * Startup folder.
 */
namespace WelleTia
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Security.Principal;
    using System.Threading;
	using System.Windows;
	using System.Windows.Forms;
    using IWshRuntimeLibrary;
    using WelleTia.Common;

    using File = System.IO.File;

	public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Held in a field so the mutex stays referenced while the App lives, and the first
        /// instance keeps owning the name.
        /// </summary>
        private System.Threading.Mutex mutex;

        private static System.Windows.Forms.NotifyIcon trayIcon;
        public const Int32 WM_PROCESSISRUNNING = 0x465;

        /// <summary>
        /// Set when any launch argument equals "-minimize"; the match is exact and case-sensitive.
        /// </summary>
        public static bool toTray;
        private Process process;

        [System.Runtime.InteropServices.DllImport("User32.dll")]
        public static extern Int32 SendMessage(IntPtr hWnd, Int32 Msg, Int32 wParam, Int32 lParam);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr FindWindow(String lpClassName, String lpWindowName);
        [System.Runtime.InteropServices.DllImport("User32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern Int32 GetWindowThreadProcessId(IntPtr hwnd, out Int32 ID);

		private void ApplicationStartup(object sender, StartupEventArgs e)
        {
			for (int i = 0; i < e.Args.Length; i++)
			{
				if (e.Args[i] == "-minimize")
				{
					toTray = true;
				}
			}
            bool isNew;
            // Passing true requests initial ownership; isNew comes back false when a mutex with
            // this name already exists, which marks a second launch.
            mutex = new System.Threading.Mutex(true, "Syvaren Driver", out isNew);

            if (!isNew)
            {
                Process currentInstance = Process.GetCurrentProcess();
                // Processes are matched by process name, so other copies of the same executable
                // are found; the current process is skipped below.
                Process[] otherInstances = Process.GetProcessesByName(currentInstance.ProcessName);

                foreach (Process otherInstance in otherInstances)
                {
                    if (otherInstance.Id != currentInstance.Id)
                    {
                        HandleRunningInstance(otherInstance);
                    }
                }
                // Exits at once with -1, so ChangeLanguage and AutoStartup run only in the first
                // instance.
                Environment.Exit(-1);
            }
            else
            {
                AddTrayIcon();
            }

            ChangeLanguage();
            AutoStartup();
        }

        private void ApplicationExit(object sender, System.Windows.ExitEventArgs e)
        {
            RemoveTrayIcon();
        }
        /// <summary>
        /// MainWindowHandle is zero when the process has no visible main window, for example when
        /// that window is hidden. The window is then looked up by its title and messaged only if it
        /// belongs to that process, so a window of another program with the same title is left
        /// alone.
        /// </summary>
        public static void HandleRunningInstance(Process process)
        {
            IntPtr hWnd = process.MainWindowHandle;
            if (hWnd == IntPtr.Zero)
            {
                hWnd = FindWindow(null, "Syvaren Driver");
				int pid = -1;
				GetWindowThreadProcessId(hWnd, out pid);
				if (pid == process.Id)
				{
					SendMessage(hWnd, App.WM_PROCESSISRUNNING, 0, 0);
				}
			}
            else
            {
                SendMessage(hWnd, App.WM_PROCESSISRUNNING, 0, 0);
            }
        }
        public static void AddTrayIcon()
        {
            // Creates the icon only once; later calls change nothing until RemoveTrayIcon resets
            // the field.
            if (trayIcon == null)
            {
                trayIcon = new System.Windows.Forms.NotifyIcon()
                {
                    Icon = new System.Drawing.Icon(AppDomain.CurrentDomain.BaseDirectory + "\\Image\\icon.ico"),
                    Text = "Syvaren Driver"
                };

                trayIcon.Visible = true;
                // Double-clicking shows the main window and restores it from a minimized state;
                // the Show menu item does the same.
                trayIcon.DoubleClick += (object sender, EventArgs e) => { System.Windows.Application.Current.MainWindow.Show(); System.Windows.Application.Current.MainWindow.WindowState = System.Windows.WindowState.Normal; };
                var exit = new System.Windows.Forms.MenuItem();
                var show = new System.Windows.Forms.MenuItem();
                exit.Text = "Exit";
                show.Text = "Syvaren Driver";

                exit.Click += (object sender, EventArgs e) => { System.Windows.Application.Current.Shutdown(); };
                show.Click += (object sender, EventArgs e) => { System.Windows.Application.Current.MainWindow.Show(); System.Windows.Application.Current.MainWindow.WindowState = System.Windows.WindowState.Normal; };

                var menu = new System.Windows.Forms.ContextMenu();

                menu.MenuItems.Add(show);
                menu.MenuItems.Add("-");
                menu.MenuItems.Add(exit);
                trayIcon.ContextMenu = menu;
            }
            else return;
        }

        public static void RemoveTrayIcon()
        {
            if (trayIcon != null)
            {
                // Hidden before disposal so the icon leaves the notification area; the null reset
                // lets AddTrayIcon build a new one.
                trayIcon.Visible = false;
                trayIcon.Dispose();
                trayIcon = null;
            }
        }

        /// <summary>
        /// The whole ini file is lowercased, so key and value match in any case. The language is
        /// the five characters right after "language=", so "language=en-US" gives "en-us", and
        /// fewer than five remaining characters make Substring throw. Any value containing "en"
        /// sets Config.isEnglish, and "zh-cn" stays when the key is absent.
        /// </summary>
        private void ChangeLanguage()
        {
            string tmpLanguage = "zh-cn";		// default
            string systemSettingFile = AppDomain.CurrentDomain.BaseDirectory + "\\systemsetting.ini";
            string systemSettingStr = File.ReadAllText(systemSettingFile).ToLower();
            string tmpFlag = "language=";
            if (systemSettingStr.Contains(tmpFlag))
            {
                int index = systemSettingStr.IndexOf(tmpFlag);
                tmpLanguage = systemSettingStr.Substring(index + tmpFlag.Length, 5);
            }
            if (tmpLanguage.ToLower().Contains("en"))
            {
                Config.isEnglish = true;
            }
            else
            {
                Config.isEnglish = false;
            }
            string requestedCulture = string.Format("pack://application:,,,/Syvaren Driver;component/Languages/{0}.xaml", tmpLanguage);
            List<ResourceDictionary> srcList = new List<ResourceDictionary>();
            foreach (ResourceDictionary item in Current.Resources.MergedDictionaries)
            {
                if (item.Source.ToString().Contains("en-us") || item.Source.ToString().Contains("zh-cn"))
                {
                    srcList.Add(item);
                }
            }
            // A language with no bundled dictionary takes the one that Config.isEnglish names.
            ResourceDictionary resourceDictionary = srcList.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedCulture))
                ?? srcList.FirstOrDefault(d => d.Source.OriginalString.Contains(Config.isEnglish ? "en-us" : "zh-cn"));
            // Removing and re-adding moves the dictionary to the end of MergedDictionaries. WPF
            // resolves a key from the last merged dictionary that defines it, so this dictionary's
            // strings take precedence.
            Current.Resources.MergedDictionaries.Remove(resourceDictionary);
            Current.Resources.MergedDictionaries.Add(resourceDictionary);
        }

        /// <summary>
        /// "startup=1" turns the startup shortcut on, and any other character after "=", or none,
        /// turns it off. Without the key the shortcut is left alone and isStartup stays false.
        /// </summary>
        private void AutoStartup()
        {
            Config.isStartup = false;
            string systemSettingFile = AppDomain.CurrentDomain.BaseDirectory + "\\systemsetting.ini";
            string systemSettingStr = File.ReadAllText(systemSettingFile).ToLower();
            string tmpFlag = "startup=";
            if (systemSettingStr.Contains(tmpFlag))
            {
                int index = systemSettingStr.IndexOf(tmpFlag);
                Config.isStartup = systemSettingStr.Substring(index + tmpFlag.Length).StartsWith("1");
                // Runs only when the key exists, bringing the Startup folder in line with the
                // setting.
                SetMeAutoStart(Config.isStartup);
            }
        }

        private string sysStartPath
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.Startup); }
        }

        private string appAllPath
        {
            get { return Process.GetCurrentProcess().MainModule.FileName; }
        }

		private string desktopPath
		{
			get { return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory); }
		}

		/// <summary>
		/// Turning on keeps exactly one shortcut to this executable. With three matches, the ones
		/// at index 1 and 2 are deleted, and with none, a shortcut named Config.QuickName is
		/// created. Turning off deletes every matching shortcut, and shortcuts to other targets are
		/// never touched.
		/// </summary>
		public void SetMeAutoStart(bool onOff = true)
        {
			if (onOff)
			{
                List<string> quicks = GetQuickFromFolder(sysStartPath, appAllPath);
                if (quicks.Count >= 2)
                {
                    for (int i = 1; i < quicks.Count; i++)
                    {
                        DeleteFile(quicks[i]);
                    }
                }
                else if (quicks.Count < 1)
                {
                    this.CreateShortcut(sysStartPath, Config.QuickName, appAllPath, Config.QuickName);
                }
            }
			else
            {
                List<string> quicks = GetQuickFromFolder(sysStartPath, appAllPath);
                if (quicks.Count > 0)
                {
                    for (int i = 0; i < quicks.Count; i++)
                    {
                        DeleteFile(quicks[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Writes shortcutName.lnk into directory and creates the folder if needed. The working
        /// directory is the target's folder, and the icon defaults to the target itself. Any
        /// exception is swallowed and reported only as false.
        /// </summary>
        private bool CreateShortcut(string directory, string shortcutName, string targetPath,
                                        string description = null, string iconLocation = null)
        {
            try
            {

                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                string shortcutPath = Path.Combine(directory, string.Format("{0}.lnk", shortcutName));
                WshShell shell = new WshShell();
                IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(shortcutPath);
                shortcut.TargetPath = targetPath;
                shortcut.WorkingDirectory = Path.GetDirectoryName(targetPath);
                shortcut.WindowStyle = 1;
                shortcut.Description = description;
                shortcut.IconLocation = string.IsNullOrWhiteSpace(iconLocation) ? targetPath : iconLocation;
                shortcut.Save();
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

		/// <summary>
		/// Lists the .lnk files directly in directory, without subfolders, whose target equals
		/// targetPath by exact, case-sensitive comparison; a folder without shortcuts gives an
		/// empty list.
		/// </summary>
		private List<string> GetQuickFromFolder(string directory, string targetPath)
		{
			List<string> quicks = new List<string>();
			quicks.Clear();
			string appPath = null;
			string[] paths = Directory.GetFiles(directory, "*.lnk");
			if (paths == null || paths.Length < 1)
				return quicks;

			for (int i = 0; i < paths.Length; i++)
			{
				appPath = this.GetAppPathFromQuick(paths[i]);
				if (appPath == targetPath)
				{
					quicks.Add(paths[i]);
				}
			}

			return quicks;
        }

		private string GetAppPathFromQuick(string shortcutPath)
		{
			// CreateShortcut on an existing path loads that shortcut rather than making a new one;
			// a missing file gives "", so it cannot match a real target.
			if (File.Exists(shortcutPath))
			{
				WshShell shell = new WshShell();
				IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(shortcutPath);
				
				return shortcut.TargetPath;
			}
			else
			{
				return "";
			}
		}

		private void DeleteFile(string path)
		{
			var attr = File.GetAttributes(path);
			if (attr == FileAttributes.Directory)
			{
				Directory.Delete(path, true);
			}
			else
			{
				File.Delete(path);
			}
		}

		/// <summary>
		/// Adds a shortcut named quickName that points to appPath in desktopPath, but only when no
		/// shortcut there already targets appPath; its description is always Config.QuickName.
		/// </summary>
		public void CreateDesktopQuick(string desktopPath = "", string quickName = "", string appPath = "")
		{
			List<string> quicks = GetQuickFromFolder(desktopPath, appPath);
			if (quicks.Count < 1)
			{
				this.CreateShortcut(desktopPath, quickName, appPath, Config.QuickName);
			}
		}
	}
}

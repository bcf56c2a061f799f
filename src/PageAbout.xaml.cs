/*
 * Shows the About page for a mouse and its wireless receiver, and flashes new firmware to either
 * one. At construction it picks the highest-numbered .bin file in the fw and dongle folders and
 * reads a version string out of each. The upgrade buttons compare those file versions with the
 * device versions. They then launch an external flashing tool whose output lines drive the
 * progress bar. When the tool reports "download done.", the next DEVICEADDING notification
 * re-reads the device version and decides between success and failure. The page also keeps a
 * startup flag in systemsetting.ini and a matching shortcut in the user's Startup folder.
 */
using WelleTia.Common;
using IWshRuntimeLibrary;
using MessageBoxDemo.Components;
using System;
using System.Collections.Generic;
using System.CodeDom;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using static WelleTia.Common.HidDrive;
using System.Runtime.InteropServices;
using System.Security.Principal;
using File = System.IO.File;

namespace WelleTia
{
    /// <summary>
    /// PageAbout.xaml 的交互逻辑
    /// </summary>
    public partial class PageAbout : Page
    {
        /// <summary>
        /// Backing store for the shared page, created on the first read of instance and reused
        /// after that.
        /// </summary>
        private static PageAbout _instance;
        public static PageAbout instance
        {
            get
            {
                if (_instance == null)
                    _instance = new PageAbout();
                return _instance;
            }
        }


        /// <summary>
        /// Path of the chosen mouse firmware file, set once by InitFwFileDatas; empty when no file
        /// qualifies.
        /// </summary>
        private string fwFilePath = "";

        private string fileFwVer = "";

        /// <summary>
        /// Path of the chosen receiver firmware file, set the same way.
        /// </summary>
        private string dongleFilePath = "";

        private string fileDongleVer = "";

        /// <summary>
        /// Target of the current flash: true for the mouse, false for the receiver. StartOTA reads
        /// it for the product id and file, and the reconnect handler reads it to pick which
        /// versions to compare.
        /// </summary>
        private bool isMouse;

        /// <summary>
        /// Set when the tool prints "download done."; the next DEVICEADDING notification then
        /// checks the result instead of just refreshing the labels.
        /// </summary>
        private bool isWaitingReconnect;

        /// <summary>
        /// Limits each outcome to one message box; it is cleared after "download done." and when
        /// the user confirms a box.
        /// </summary>
        private bool isNoti;

        /// <summary>
        /// True from StartOTA until a result is known; it stops the DEVICEADDING handler from
        /// refreshing labels while a flash runs.
        /// </summary>
        private bool isUpdating;

        public PageAbout()
        {

            InitializeComponent();


            // The build text is fixed; only the prefix comes from the language strings.
            label_ver.Content = Universal.LanguageString("driver_ver") + "v1.0 bulid 0182";

            // The bundled files are scanned only here, so files added while the app runs are not
            // seen until a new page is built.
            InitFwFileDatas();

            isWaitingReconnect = false;

            isUpdating = false;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // ENABLE turns the whole page on or off; ShowUpdateUI posts false and ShowMsgBox posts
            // true.
            CZNotification.Add("ENABLE", (obj) => {

                this.IsEnabled =(bool)obj;
            });

            CZNotification.Add("DEVICEADDING", (obj) => {
                
                // The handler's work runs on the UI thread because it touches controls and may be
                // raised from elsewhere.
                this.Dispatcher.Invoke(new Action(() => {

                    if (isWaitingReconnect)
                    {
                        bool isErr;

                        if (isMouse)
                        {
                            InitMouseFwData();

                            DongleExists(out Config.sDongleVer);

                            InitDongleFwData();

                            isErr = int.Parse(fileFwVer.Replace(".", "")) > int.Parse(JsonData.firmware.Replace(".", ""));

                        }
                        else
                        {
                            // DongleExists writes the fresh receiver version into
                            // Config.sDongleVer through its out parameter, and that value is
                            // compared next.
                            DongleExists(out Config.sDongleVer);

                            InitDongleFwData();

                            isErr = int.Parse(fileDongleVer.Replace(".", "")) > int.Parse(Config.sDongleVer.Replace(".", ""));

                        }


                        if (isErr)
                        {
                            // Several DEVICEADDING events can arrive after one flash; isNoti keeps
                            // the outcome box to a single showing.
                            if (!isNoti)
                            {
                                isNoti = true;

                                ShowMsgBox(Universal.LanguageString("about_upgrade_failed"));
                         
                            }

                        }
                        else
                        {
                            this.Dispatcher.Invoke(new Action(() => {

                                Progress_FW.Value = 100;

                                Lbl_Tips.Content = Universal.LanguageString("about_upgrade_success");
                                   
                            }));
                            

                            if (!isNoti)
                            {
                                isNoti = true;

                                ShowMsgBox(Universal.LanguageString("about_upgrade_success")??"");
                         
                            }
                            
                        }

                        // Both flags are cleared after either outcome, so later device arrivals go
                        // back to the plain refresh path.
                        isWaitingReconnect = false;

                        isUpdating = false;


                    }
                    else
                    {
                        // Outside a flash, a newly added device just refreshes the name and both
                        // version labels.
                        if (!isUpdating)
                        {
                            InitDeviceName();

                            InitMouseFwData();

                            DongleExists(out Config.sDongleVer);

                            InitDongleFwData();
                        }
                    }
                    
                }));


            });


            // Starts in idle state: progress hidden and the idle image shown, the same state
            // ShowMsgBox restores.
            stack_progress.Visibility= Visibility.Hidden;

            ImageBrush autoupgrade_brush = new ImageBrush();

            autoupgrade_brush.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Image/about_mouse.png"));

            stack_update.Background = autoupgrade_brush;



        }

        private void Page_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            bool isVisible = (bool)e.NewValue;

            if (isVisible)
            {
                InitDeviceName();

                InitMouseFwData();

                // The receiver is queried only while no version is cached; an empty string forces
                // a query.
                if (Config.sDongleVer.Length == 0)
                {
                    DongleExists(out Config.sDongleVer);
                }

                InitDongleFwData();

                // The checkbox mirrors the cached flag; Check_AutoStartup_Click is what writes it
                // back.
                Check_AutoStartup.IsChecked = Config.isStartup;
            }


        }


        private void InitFwFileDatas(){


            fwFilePath = FindFilePath();

            fileFwVer = GetFwVerFromBin(fwFilePath);

            // Passing false makes FindFilePath scan the dongle folder instead of the fw folder.
            dongleFilePath = FindFilePath(false);

            fileDongleVer = GetFwVerFromBin(dongleFilePath);

        }


         

        #region 鼠标
        //--------------------------鼠标------------------------------

        private void InitMouseFwData()
        {

            label_fw.Content = Universal.LanguageString("about_fw_ver") + JsonData.firmware;

            if (JsonData.firmware.Replace("0", "").Replace(".", "").Length == 0)
            {
                Btn_FwUpgrade.IsEnabled = false;
            }
            else
            {
                Btn_FwUpgrade.IsEnabled = true;
            }

        }


        private void InitDongleFwData()
        {
            // Same rule as the mouse label; the prefix is read straight from the application
            // resources.
            label_dongle_fw.Content = (string)Application.Current.Resources["about_dongle_fw_ver"] + Config.sDongleVer;


            if (Config.sDongleVer.Replace("0", "").Replace(".", "").Length == 0)
            {
                Btn_DongleUpgrade.IsEnabled = false;
            }
            else
            {
                Btn_DongleUpgrade.IsEnabled = true;
            }
        }

        /// <summary>
        /// Chooses one of two fixed model names by Config.isOpenMouse.
        /// </summary>
        private void InitDeviceName()
        {
            string deviceName;

            if (Config.isOpenMouse)
                deviceName = "Syvaren Gaming Mouse";
            else
                deviceName = "Syvaren SLE Wireless Mouse";


            label_device_name.Content = Universal.LanguageString("about_device_name") + deviceName;

        }

        /// <summary>
        /// 读取FW信息
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private string GetFwVerFromBin(string path)
        {
            // Stays empty unless parsing succeeds; any exception below, including an empty path
            // when no file was found, is caught and leaves it empty.
            string version = "";

            try
            {
            
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    long offset = 1024;

                    // The version block is read at byte 2048 of the file (1024 * 2).
                    long newOffset = offset * 2;

                    fs.Seek(newOffset, SeekOrigin.Begin);

                    int length = 38; // 读取的字节数

                    byte[] buffer = new byte[length];

                    int bytesRead = fs.Read(buffer, 0, length);

                    if (bytesRead > 0)
                    {
                        Console.WriteLine(BitConverter.ToString(buffer));
                        
                        // The bytes are read as ASCII and the version is taken as the second
                        // '_'-separated field.
                        string mouseRead = Encoding.ASCII.GetString(buffer, 0, bytesRead);

                        string[] strData = mouseRead.Split('_');

                        if (strData.Length >= 2)
                        {
                            string versionField = strData[1];

                            // Each dot-separated part is parsed as an integer to drop leading
                            // zeros, so "01.02" becomes "1.2"; a non-numeric part throws and is
                            // caught below.
                            string[] numbers = versionField.Split('.');

                            for (int i = 0; i < numbers.Length; i++)
                            {
                                int number = int.Parse(numbers[i]);

                                numbers[i] = number.ToString();
                            }

                            version = String.Join(".", numbers);

                            version += ".0.0";

                            if (version.StartsWith("0."))
                            {
                                version = version.Substring(2);
                            }
                        }

                    }
                    else
                    {
                        Console.WriteLine("读取设备信息出错");
                    }

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return version;


        }

        private void Btn_FwUpgrade_Click(object sender, RoutedEventArgs e)
        {
            // Guards run in order: Config.isOpenMouse must be true, the device version must be
            // non-zero, the file must be newer, and then the user must confirm.
            if(!Config.isOpenMouse)
            {
                MessageBoxHelper.Info(Universal.LanguageString("about_fw_upgrade_unable1"), Universal.LanguageString("tips"), (callback) =>
                {



                }, MessageBoxWindow.ButtonType.OK);

                return;

            }


            if (JsonData.firmware.Replace("0", "").Replace(".", "").Length == 0)
            {
                MessageBoxHelper.Info(Universal.LanguageString("about_fw_upgrade_unable2"), Universal.LanguageString("tips"), (callback) =>
                {
                    


                }, MessageBoxWindow.ButtonType.OK);

            

                return;
            }


            // Proceeds only when the bundled file's number is greater than the device's. An equal
            // or lower file, or none, shows the "unable3" message.
            bool isNewer = fileFwVer.Length > 0 && int.Parse(fileFwVer.Replace(".", "")) > int.Parse(JsonData.firmware.Replace(".", ""));
            

            if (!isNewer)
            {
            
                MessageBoxHelper.Info((string)Application.Current.Resources["about_fw_upgrade_unable3"], Universal.LanguageString("tips"), (callback) =>
                {


                }, MessageBoxWindow.ButtonType.OK);

                
                return;
            }

            // The resource text is a format string whose {0} is the file's version.
            MessageBoxHelper.Ask(String.Format((string)Application.Current.Resources["about_fw_upgrade_confirm"], fileFwVer), Universal.LanguageString("tips"), (callback) =>
            {
               

                    if (callback == MessageBoxResult.OK)
                    {
                      
                        // "\r\n" fills the {0} slot, so the in-progress text breaks onto two
                        // lines.
                        ShowUpdateUI(String.Format((string)Application.Current.Resources["about_fw_updating"], "\r\n"));
                        
                        // Must be set before StartOTA, which reads it for the product id and file
                        // path.
                        isMouse = true;

                        StartOTA();

                    }
                

            }, MessageBoxWindow.ButtonType.OKCancel);

            

        }


       


        #endregion


        #region 接收器
        //--------------------------接收器------------------------------


        private void Btn_DongleUpgrade_Click(object sender, RoutedEventArgs e)
        {
            
            // Same rule for the receiver. The receiver's version is not guarded here, so a
            // non-numeric value makes int.Parse throw.
            bool isNewer = fileDongleVer.Length > 0 && int.Parse(fileDongleVer.Replace(".", "")) > int.Parse(Config.sDongleVer.Replace(".", ""));


            if (!isNewer)
            {

                MessageBoxHelper.Info(Universal.LanguageString("about_fw_upgrade_unable3"), Universal.LanguageString("tips"), (callback) =>
                {

                }, MessageBoxWindow.ButtonType.OK);

                return;
            }

            // Unlike the mouse path, there is no mode or zero-version check here; only the version
            // comparison and the confirmation gate the flash.
            MessageBoxHelper.Ask(String.Format((string)Application.Current.Resources["about_dongle_fw_upgrade_confirm"], fileDongleVer), Universal.LanguageString("tips"), (callback) =>
            {
              

                    if (callback == MessageBoxResult.OK)
                    {

                        ShowUpdateUI(String.Format((string)Application.Current.Resources["about_dongle_fw_updating"], "\r\n"));

                        // Marks the receiver as the target before StartOTA reads it.
                        isMouse = false;

                        StartOTA();


                    }

                

            }, MessageBoxWindow.ButtonType.OKCancel);
        }


        #endregion

        #region 更新固件

        private void StartOTA()
        {

            LogHelper.logInfo("StartOTA");

            // Blocks the DEVICEADDING refresh path until a result arrives.
            isUpdating = true;

            Progress_FW.Value = 0;


         
            string vid = "0x369B";
            string pid = isMouse ? "0x0093" : "0x00a4";
            // The file is one of the two paths chosen at construction; an empty path is still
            // passed through to the tool.
            string fwPath = isMouse ? fwFilePath : dongleFilePath;

            // The tool runs from the BurnTool folder under the app directory. It gets the vendor
            // id, product id, HID usage, usage page and quoted firmware path as arguments.
            var startInfo = new ProcessStartInfo
            {
                FileName = AppDomain.CurrentDomain.BaseDirectory + @"BurnTool\BurnTool.exe",
                Arguments  = $"-bs25dfu -vid:" + vid + " -pid:" + pid + " -usage:0x01 -usagepage:0xffb1 -bin:\"" + fwPath + "\"",
                CreateNoWindow = true,
    
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                RedirectStandardInput = true,
                WindowStyle = ProcessWindowStyle.Hidden,
                UseShellExecute = false,
                Verb = "RunAs",
            };

            var process = new Process
            {
                StartInfo = startInfo
            };

            // Both output streams are read line by line through these handlers, which run off the
            // UI thread.
            process.OutputDataReceived += P_OutputDataReceived;

            process.ErrorDataReceived += P_ErrorDataReceived;

            process.EnableRaisingEvents = true;

            // Start returns at once; progress and completion come only from the output handler.
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        private void P_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            // A null line marks the end of the stream; each non-null error line is only printed to
            // the console.
            if (e.Data != null)
            {
                Console.WriteLine(e.Data);
            }

        }

        
        private void P_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
           
            if(e.Data != null)
            {

                // Every non-null output line is logged before it is checked for failure, progress
                // or completion.
                LogHelper.logInfo(e.Data);

                // A failure line is checked first, so it is never read as a progress line. The
                // last progress line also ends with "download done.", so that check stands on its
                // own.
                if (e.Data.Contains("failed") || e.Data.Contains("Error during download"))
                {
                    ShowMsgBox(Universal.LanguageString("about_upgrade_failed"));

                    isUpdating = false;
                }
                else if (e.Data.Contains("Download") && e.Data.Contains("%") && e.Data.Contains("bytes"))
                {

                    //[DfuSe] Download [=========================] 100% 18432 bytes, download done.

                    string[] tempStr = e.Data.Replace(" ", "").Split(']');

                    // The percentage follows the last ']', after the bar.
                    string[] progress = tempStr[tempStr.Length - 1].Split('%');

                    this.Dispatcher.Invoke(new Action(() => {

                        // A reported 100% is shown as 99, so the bar reaches 100 only when the
                        // reconnect handler confirms the new version.
                        if (int.Parse(progress[0]) == 100)
                        {
                            Progress_FW.Value = 99;
                        }
                        else
                        {
                            Progress_FW.Value = int.Parse(progress[0]);
                        }


                    }));
                    
                    


                }
                // Completion is matched without regard to case. Clearing isNoti here lets the
                // reconnect handler show its one outcome box.
                if (e.Data.ToLower().Contains("download done."))
                {
                    isWaitingReconnect = true;

                    isNoti = false;
                }
               
            }

            
        }

     

        /// <summary>
        /// Shows an OK box on the UI thread; Invoke blocks the calling thread, such as the tool's
        /// output thread, until the delegate has run.
        /// </summary>
        private void ShowMsgBox(string details)
        {
            this.Dispatcher.Invoke(new Action(() => {

                MessageBoxHelper.Ask(details, Universal.LanguageString("tips"), (callback) =>
                {
                    // Confirming the box restores the idle state that ShowUpdateUI replaced.
                    if (callback == MessageBoxResult.OK)
                    {
                        // The mouse button is re-enabled directly, while the receiver button goes
                        // back through InitDongleFwData's zero check.
                        Btn_FwUpgrade.IsEnabled = true;

                        InitDongleFwData();

                        stack_progress.Visibility = Visibility.Hidden;

                        ImageBrush autoupgrade_brush = new ImageBrush();

                        autoupgrade_brush.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Image/about_mouse.png"));

                        stack_update.Background = autoupgrade_brush;

                        // ENABLE true re-enables this page through its own ENABLE handler;
                        // UPDATING false is for other listeners.
                        CZNotification.Post("ENABLE", true);
                        CZNotification.Post("UPDATING", false);

                        isNoti = false;

      
                    }
                }, MessageBoxWindow.ButtonType.OK);


            }));
           
        }

        /// <summary>
        /// Switches the page to its in-progress look and turns off both upgrade buttons so a second
        /// flash cannot start.
        /// </summary>
        private void ShowUpdateUI(string details)
        {

            CZNotification.Post("UPDATING", true);

            // Because this page also listens for ENABLE, posting false disables the whole page
            // until ShowMsgBox posts true.
            CZNotification.Post("ENABLE", false);

            Btn_FwUpgrade.IsEnabled = false;

            Btn_DongleUpgrade.IsEnabled = false;

            stack_progress.Visibility = Visibility.Visible;


            ImageBrush autoupgrade_brush = new ImageBrush();

            autoupgrade_brush.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Image/about_mouse_update.png"));

            stack_update.Background = autoupgrade_brush;

            Lbl_Tips.Content = details;

        }


        /// <summary>
        /// Returns the .bin file whose last '_'-separated name part is the largest number, or "" if
        /// there is none. Example: a_b_3.bin and a_b_12.bin give a_b_12.bin.
        /// </summary>
        private string FindFilePath(bool isMouse = true)
        {

            string result = "";

            string filePath = "";

            if (isMouse)
            {
                filePath = AppDomain.CurrentDomain.BaseDirectory + "\\fw";
            }
            else
            {
                filePath = AppDomain.CurrentDomain.BaseDirectory + "\\dongle";
            }


            // The search includes subfolders. The folder must exist, and every file name must end
            // in an integer part or int.Parse throws.
            string[] files = Directory.GetFiles(filePath, "*.bin", SearchOption.AllDirectories);

            int maxNum = 0;


            foreach (string file in files)
            {

                string fileName = Path.GetFileNameWithoutExtension(file);

                string[] nameParts = fileName.Split('_');



                int number = int.Parse(nameParts[nameParts.Length - 1]);

                // Only a strictly greater number replaces the choice, so ties keep the earlier
                // file and a number of 0 is never chosen.
                if (number > maxNum)
                {

                    maxNum = number;

                    result = file;
                }



            }


            return result;





        }


        #endregion


        private void Check_AutoStartup_Click(object sender, RoutedEventArgs e)
        {


            // The cached flag is updated first; both the ini write and the shortcut change use it.
            Config.isStartup = (bool)Check_AutoStartup.IsChecked;


            string filePathStart = AppDomain.CurrentDomain.BaseDirectory + "\\systemsetting.ini";

            // The whole file is lowercased and trailing line breaks are trimmed, and it is saved
            // back in that form.
            string str = File.ReadAllText(filePathStart).ToLower().TrimEnd('\n').TrimEnd('\r');

            int length = str.Length;

            // The last character of the file is the startup flag. It becomes '1' or '0', so
            // "...=0" turns into "...=1". An empty file makes Substring throw.
            string withoutFlag = str.Substring(0, length - 1);

            char startupFlag = Config.isStartup ? '1' : '0';

            string updated = withoutFlag + startupFlag;

            Console.WriteLine("原始字符串: " + str);
            Console.WriteLine("替换后字符串: " + updated);

            // Overwrites the file with the new flag as its last character.
            File.WriteAllText(filePathStart, updated);

            // Keeps the Startup-folder shortcut in step with the flag just written.
            SetMeAutoStart(Config.isStartup);
            

        }



        /// <summary>
        /// The current user's Startup folder, where the startup shortcut lives.
        /// </summary>
        private string sysStartPath
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.Startup);
            }
        }

        /// <summary>
        /// Full path of the running executable, which shortcuts are matched against.
        /// </summary>
        private string appAllPath
        {
            get
            {
                return Process.GetCurrentProcess().MainModule.FileName;
            }
        }

        private string desktopPath
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            }
        }

        /// <summary>
        /// 设置开机启动
        /// </summary>
        /// <param name="onOff"></param>
        public void SetMeAutoStart(bool onOff = true)
        {




            // Turning on leaves exactly one matching shortcut. It keeps the first one found and
            // deletes the rest, or creates one if none exist; with exactly one, nothing changes.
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
                    // The shortcut's file name and its description are both Config.QuickName.
                    CreateShortcut(sysStartPath, Config.QuickName, appAllPath, Config.QuickName);

                }


            }
            else
            {

                // Turning off deletes every shortcut in the Startup folder whose target is this
                // executable.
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
        /// 创建快捷方式
        /// </summary>
        /// <param name="directory">快捷方式放置的目录</param>
        /// <param name="shortcutName">快捷方式名</param>
        /// <param name="targetPath">应用程序目录</param>
        /// <param name="description">说明</param>
        /// <param name="iconLocation">图标路径</param>
        private bool CreateShortcut(string directory, string shortcutName, string targetPath, string description = null, string iconLocation = null)
        {
            // Any failure, including in the shell object, is swallowed and reported only as a
            // false return.
            try
            {
                // Creates the folder first so the shortcut file can be saved into it.
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                string shortcutPath = Path.Combine(directory, string.Format("{0}.lnk", shortcutName));
                WshShell shell = new WshShell();
                IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(shortcutPath);//创建快捷方式对象
                shortcut.TargetPath = targetPath;//指定目标路径
                shortcut.WorkingDirectory = Path.GetDirectoryName(targetPath);//设置起始位置
                shortcut.WindowStyle = 1;//设置运行方式，默认为常规窗口
                shortcut.Description = description;//设置备注
                // With no icon given, the target executable supplies the icon.
                shortcut.IconLocation = string.IsNullOrWhiteSpace(iconLocation) ? targetPath : iconLocation;//设置图标路径
                shortcut.Save();//保存快捷方式
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        private List<string> GetQuickFromFolder(string directory, string targetPath)
        {
            List<string> tempList = new List<string>();


            tempList.Clear();

            string AppPath = null;
            // Only .lnk files directly in the folder are checked, not subfolders.
            string[] fileArray = Directory.GetFiles(directory, "*.lnk");

            if (null == fileArray || fileArray.Length < 1)
            {
                return tempList;
            }

            for (int i = 0; i < fileArray.Length; i++)
            {
                AppPath = GetAppPathFromQuick(fileArray[i]);
                // Targets are compared as exact strings, so the same path with different letter
                // case does not match.
                if (AppPath == targetPath)
                {
                    tempList.Add(fileArray[i]);
                }
            }

            return tempList;

        }


        private string GetAppPathFromQuick(string shortcutPath)
        {

            // A missing file yields "", which never equals a real executable path.
            if (File.Exists(shortcutPath))
            {
                WshShell shell = new WshShell();
                IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(shortcutPath);//创建快捷方式对象

                return shortcut.TargetPath;
            }
            else
            {
                return "";
            }

        }

        private void DeleteFile(string path)
        {
            // Only attributes exactly equal to Directory take the recursive folder delete;
            // anything else goes to File.Delete.
            FileAttributes attr = File.GetAttributes(path);
            //判断是否为文件夹  
            if (attr == FileAttributes.Directory)
            {
                Directory.Delete(path, true);
            }
            else
            {
                File.Delete(path);
            }
        }



        public void CreateDesktopQuick(string desktopPath = "", string quickName = "", string appPath = "")
        {

            List<string> quicks = GetQuickFromFolder(desktopPath, appPath);



            // A shortcut is created only when none in that folder already targets appPath, so
            // repeated calls add nothing.
            if (quicks.Count < 1)
            {
                CreateShortcut(desktopPath, quickName, appPath, Config.QuickName);

            }


           

        }




    }
}

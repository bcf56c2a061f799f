using WelleTia.Common;
using MessageBoxDemo.Components;
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WelleTia {
    /// <summary>
    /// Imports a settings file into a profile and exports a profile's settings.
    /// </summary>
    public partial class PageSetText : Page {
        private static PageSetText _instance;
        public static PageSetText instance {
            get {
                if (_instance is null) {
                    _instance = new PageSetText();
                }

                return _instance;
            }
        }

        public PageSetText() {
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e) {
            // The posted value must convert to bool, or the dynamic assignment throws at run time.
            CZNotification.Add("ENABLE", new Action<dynamic>(
                (obj) => {
                    this.IsEnabled = obj;
                }));
        }

        private void Page_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // On show the current profile is picked.
            if ((bool)e.NewValue) {
                list_box.DataContext = JsonData.recordFiles;
                // Both sides go through FolderName, so 配置1 matches Profile1. If nothing matches,
                // nothing is picked.
                list_box.SelectedItem = JsonData.recordFiles.FirstOrDefault(r => FolderName(r.title) == FolderName(Config.Configs.Module.module.ToString()));
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e) {
            // Tags come from the XAML: 1 import, 2 export.
            if (!(list_box.SelectedItem is RecordFiles record)) return;
            string folder = FolderName(record.title);
            // Any other Tag does nothing.
            switch (((Button)sender).Tag.ToString()) {
                case "1":
                    ImportProfile(folder);
                    break;
                case "2":
                    ExportProfile(folder);
                    break;
            }
        }

        private void ImportProfile(string folder) {
            OpenFileDialog ofd = new OpenFileDialog() {
                Title = Universal.LanguageString("macro_select_file"),
                Filter = "json files (*.json)|*.json"
            };
            // A cancelled dialog imports nothing.
            if (ofd.ShowDialog() != true) return;

            // Kept so it can be put back below when the import targets a profile other than the
            // current one.
            dynamic currentUser = Config.user;
            Config.ReadConfig(ofd.FileName, folder);
            // An import into the current profile reloads the page data and tells the other pages
            // that the module changed.
            if (folder == FolderName(Config.Configs.Module.module.ToString())) {
                JsonData.Init();
                CZNotification.Post("MODULECHANGE", true);
            } else {
                // ReadConfig leaves the imported settings in Config.user; the current profile
                // keeps its own.
                Config.user = currentUser;
            }
            MessageBoxHelper.Info(Universal.LanguageString("profile_import_success"), Universal.LanguageString("tips"), callback => {
            }, MessageBoxWindow.ButtonType.OK);
        }

        private void ExportProfile(string folder) {
            SaveFileDialog sfd = new SaveFileDialog() {
                Title = Universal.LanguageString("macro_save_other"),
                DefaultExt = "json",
                Filter = "json files (*.json)|*.json"
            };
            if (sfd.ShowDialog() != true) return;

            // A profile never loaded has no user.json yet: it holds no changes.
            string userPath = AppDomain.CurrentDomain.BaseDirectory + "\\configs\\" + folder + "\\user.json";
            // The text is copied without being parsed, so the export holds exactly what user.json
            // holds.
            File.WriteAllText(sfd.FileName, File.Exists(userPath) ? File.ReadAllText(userPath) : "{}");
            MessageBoxHelper.Info(Universal.LanguageString("profile_export_success"), Universal.LanguageString("tips"), callback => {
            }, MessageBoxWindow.ButtonType.OK);
        }

        /// <summary>
        /// The folder under configs that holds a profile: 配置2 and Profile2 are both Profile2.
        /// </summary>
        private static string FolderName(string title) {
            // English titles pass through unchanged, and a null title throws.
            return title.Replace("配置", "Profile");
        }
    }
}

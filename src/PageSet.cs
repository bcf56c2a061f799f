using System.Windows.Controls;

namespace WelleTia
{
    /// <summary>
    /// The settings page MainWindow navigates to for a menu entry titled 设置; the menu holds no
    /// such entry.
    /// </summary>
    public class PageSet : Page
    {
        private static PageSet _instance;

        public static PageSet instance => _instance ?? (_instance = new PageSet());
    }
}

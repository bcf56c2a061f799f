/*
 * Builds the lighting page and gives out one shared instance through a static property that
 * creates it on first use.
 */
using System.Windows;
using System.Windows.Controls;
using HandyControl.Controls;
using Prism.Mvvm;
using WelleTia;
using ColorPicker = HandyControl.Controls.ColorPicker;

namespace WelleTia
{
    /// <summary>
    /// PageLighting.xaml 的交互逻辑
    /// </summary>
    public partial class PageLighting : Page
    {
        static PageLighting _instance;
        public static PageLighting instance
        {
            // The first read creates the page and later reads return that same object.
            get { if (_instance == null) { _instance = new PageLighting(); } return _instance; }
        }
        /// <summary>
        /// Because the constructor is public, pages apart from the shared instance can still be
        /// made.
        /// </summary>
        public PageLighting()
        {
            InitializeComponent();
        }
    }
}

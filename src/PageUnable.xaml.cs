using System.Windows.Controls;

namespace WelleTia
{
    /// <summary>
    /// Shown while no mouse or receiver answers.
    /// </summary>
    public partial class PageUnable : Page
    {
        private static PageUnable _instance;

        public static PageUnable instance => _instance ?? (_instance = new PageUnable());

        public PageUnable()
        {
            InitializeComponent();
        }
    }
}

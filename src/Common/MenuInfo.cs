/*
 * Bindable data holders for menu pages, profile entries, predefined keys and DPI levels, plus a
 * plain DPI range record. Each bindable property goes through Prism's SetProperty, which stores
 * the value and raises PropertyChanged only when it differs from the old one, so bound WPF views
 * refresh on change.
 */
using Prism.Mvvm;
using System.Windows;
using System.Windows.Media;

namespace WelleTia.Common
{
    public class MenuInfo : BindableBase
    {
        private string _id;

        public string id { get => _id; set => SetProperty(ref _id, value); }

        private string _title;

        public string title { get => _title; set => SetProperty(ref _title, value); }

        private ImageSource _icon;

        public ImageSource icon { get => _icon; set => SetProperty(ref _icon, value); }

        private ImageSource _icon2;

        public ImageSource icon2 { get => _icon2; set => SetProperty(ref _icon2, value); }

        private ImageSource _icon3;

        public ImageSource icon3 { get => _icon3; set => SetProperty(ref _icon3, value); }
    }


    public class RecordFiles : BindableBase
    {
        private string _id;

        public string id { get => _id; set => SetProperty(ref _id, value); }

        private string _title;

        public string title { get => _title; set => SetProperty(ref _title, value); }
    }

    public class PredefinedKey : BindableBase
    {
        private string _id;

        public string id { get => _id; set => SetProperty(ref _id, value); }

        private string _name;

        public string name { get => _name; set => SetProperty(ref _name, value); }

        private string _code;
        public string code { get => _code; set => SetProperty(ref _code, value); }
    }

    /// <summary>
    /// One DPI level. GetDpiCode in JsonData parses value as a decimal integer and strips a leading
    /// '#' from color, so value should hold digits and color a #RRGGBB string.
    /// </summary>
    public class MouseSensity : BindableBase
    {
        private string _lv;
        public string lv { get => _lv; set => SetProperty(ref _lv, value); }

        private string _title;
        public string title { get => _title; set => SetProperty(ref _title, value); }

        private string _value;
        public string value { get => _value; set => SetProperty(ref _value, value); }

        private string _color;
        public string color { get => _color; set => SetProperty(ref _color, value); }
    }

    /// <summary>
    /// Unlike the other classes it has no change notification, so views bound to it do not update
    /// when its values are set.
    /// </summary>
    public class MouseInfo
    {
        public int dpi_lv { get; set; }
        public int dpi_min { get; set; }

        public int dpi_max { get; set; }
    }

}

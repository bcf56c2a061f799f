/*
 * Holds three string values of a preset entry as properties that notify bound views when they
 * change.
 */
using Prism.Mvvm;

namespace WelleTia
{
    public class PresetText : BindableBase
    {
        private string _id;
        public string id
        {
            get => _id;
            // SetProperty stores the value and raises PropertyChanged only when it differs from
            // the current one.
            set => this.SetProperty(ref _id, value);
        }

        private string _title;
        public string title
        {
            get => _title;
            set => this.SetProperty(ref _title, value);
        }

        private string _content;
        public string content
        {
            get => _content;
            set => this.SetProperty(ref _content, value);
        }
    }
}

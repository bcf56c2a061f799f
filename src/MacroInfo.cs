using Prism.Mvvm;

namespace WelleTia
{
    /// <summary>
    /// One step of a macro as PageMacro lists and edits it. id is the millisecond timestamp of
    /// the key event.
    /// </summary>
    public class MacroInfo : BindableBase
    {
        /// <summary>
        /// Long, because a millisecond timestamp passes int.MaxValue (2,147,483,647 ms) after about
        /// 24.8 days.
        /// </summary>
        private long _id;
        public long id
        {
            get => _id;
            set => this.SetProperty(ref _id, value);
        }

        /// <summary>
        /// Text with its unit, as in the "50ms" of a saved step.
        /// </summary>
        private string _interval;
        public string interval
        {
            get => _interval;
            set => this.SetProperty(ref _interval, value);
        }

        private string _interval_orginal;
        public string interval_orginal
        {
            get => _interval_orginal;
            set => this.SetProperty(ref _interval_orginal, value);
        }

        private string _device;
        public string device
        {
            get => _device;
            set => this.SetProperty(ref _device, value);
        }

        private string _flag;
        public string flag
        {
            get => _flag;
            set => this.SetProperty(ref _flag, value);
        }

        private string _key;
        public string key
        {
            get => _key;
            set => this.SetProperty(ref _key, value);
        }

        private string _key_message;
        public string key_message
        {
            get => _key_message;
            set => this.SetProperty(ref _key_message, value);
        }
    }
}

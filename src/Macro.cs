using Prism.Mvvm;

namespace WelleTia
{
    /// <summary>
    /// A recorded macro. MacroInfos holds one step a string: "id interval device flag key
    /// key_message" (PageMacro.SaveCurMacro).
    /// </summary>
    public class Macro : BindableBase
    {
        private string _id;
        public string id
        {
            get => _id;
            set => this.SetProperty(ref _id, value);
        }

        private string _title;
        public string title
        {
            get => _title;
            set => this.SetProperty(ref _title, value);
        }

        private string _status;
        public string status
        {
            get => _status;
            set => this.SetProperty(ref _status, value);
        }

        private string[] _MacroInfos;
        public string[] MacroInfos
        {
            get => _MacroInfos;
            set => this.SetProperty(ref _MacroInfos, value);
        }
    }
}

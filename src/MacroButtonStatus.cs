using Prism.Mvvm;
using System.Collections.ObjectModel;

namespace WelleTia
{
    /// <summary>
    /// PageMacro's DataContext. The enable flags are numbered by the Tags of the buttons they
    /// drive: 1 record, 3 insert, 4 undo, 6 save, 7 the edit panel's OK, 22 edit; 21 drives
    /// clear and the interval choices; enablelist the macro list.
    /// </summary>
    public class MacroButtonStatus : BindableBase
    {
        private MacroInfo _selInfo;
        public MacroInfo selInfo { get => _selInfo; set => SetProperty(ref _selInfo, value); }

        private bool _IsEdit;
        public bool IsEdit { get => _IsEdit; set => SetProperty(ref _IsEdit, value); }

        private bool _enablelist;
        public bool enablelist { get => _enablelist; set => SetProperty(ref _enablelist, value); }

        private bool _enable1;
        public bool enable1 { get => _enable1; set => SetProperty(ref _enable1, value); }

        private bool _enable3;
        public bool enable3 { get => _enable3; set => SetProperty(ref _enable3, value); }

        private bool _enable4;
        public bool enable4 { get => _enable4; set => SetProperty(ref _enable4, value); }

        private bool _enable6;
        public bool enable6 { get => _enable6; set => SetProperty(ref _enable6, value); }

        private bool _enable7;
        public bool enable7 { get => _enable7; set => SetProperty(ref _enable7, value); }

        private bool _enable21;
        public bool enable21 { get => _enable21; set => SetProperty(ref _enable21, value); }

        private bool _enable22;
        public bool enable22 { get => _enable22; set => SetProperty(ref _enable22, value); }

        /// <summary>
        /// No macro picked: every button off, the list on so one can be picked.
        /// </summary>
        public void nomacro_style()
        {
            AllOff();
            enablelist = true;
        }

        /// <summary>
        /// A macro picked: record on; insert, undo, clear and edit as its steps allow; save off
        /// until an edit.
        /// </summary>
        public void check_selmacro(ObservableCollection<MacroInfo> infos, bool listEnabled)
        {
            SelectedStyle(infos);
            enablelist = listEnabled;
            enable6 = false;
        }

        /// <summary>
        /// Mode 1 is recording: only the record button stays on. Any other mode goes back to the
        /// picked-macro state, with save on when there are steps.
        /// </summary>
        public void record_style(int mode, ObservableCollection<MacroInfo> infos)
        {
            if (mode == 1)
            {
                AllOff();
                enable1 = true;
                return;
            }
            SelectedStyle(infos);
            enable6 = HasSteps(infos);
        }

        /// <summary>
        /// Mode 2 is inserting: only the insert button stays on. Any other mode goes back to the
        /// picked-macro state, with save on after an edit that leaves steps.
        /// </summary>
        public void insert_style(int mode, ObservableCollection<MacroInfo> infos)
        {
            if (mode == 2)
            {
                AllOff();
                enable3 = true;
                return;
            }
            SelectedStyle(infos);
            enable6 = IsEdit && HasSteps(infos);
        }

        /// <summary>
        /// True while a macro is being named: everything off. False (OK or Cancel): back to the
        /// picked-macro state, or to no macro when none is picked.
        /// </summary>
        public void create_style(bool creating, ObservableCollection<MacroInfo> infos)
        {
            if (creating)
            {
                AllOff();
            }
            else if (infos == null)
            {
                nomacro_style();
            }
            else
            {
                insert_style(0, infos);
            }
        }

        private void SelectedStyle(ObservableCollection<MacroInfo> infos)
        {
            bool steps = HasSteps(infos);
            enablelist = true;
            enable1 = true;
            enable3 = steps;
            enable4 = steps;
            enable21 = steps;
            enable7 = steps && selInfo != null;
            enable22 = enable7;
        }

        private void AllOff()
        {
            enablelist = false;
            enable1 = false;
            enable3 = false;
            enable4 = false;
            enable6 = false;
            enable7 = false;
            enable21 = false;
            enable22 = false;
        }

        private static bool HasSteps(ObservableCollection<MacroInfo> infos)
        {
            return infos != null && infos.Count > 0;
        }
    }
}

using WelleTia.Common.Mouse;
using WelleTia.ViewModel.Panel;




namespace WelleTia.Common
{
    public static partial class JsonData
    {

    }

}

using Newtonsoft.Json;
using Prism.Mvvm;
using System.Threading.Tasks;

namespace WelleTia.Common
{
    public partial class Config
    {
        public static bool ReadConfig(string path,string file)
        {
            Task<bool> res = Task.Run(() =>
               {
                   var imported = GetJson(path);
                   // A missing file leaves user and the profile's file as they are.
                   if (imported == null)
                       return false;

                   user = imported;

                   SaveParam("", file);
                   return true;
               });

            // Blocks the caller until loading finishes; any failure is rethrown as
            // AggregateException.
            return res.Result;
        }
    }
}

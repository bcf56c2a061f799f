/*
 * Loads settings from Config.Configs.Param into JsonData's static collections: the interchange
 * flag, the predefined key list and the mouse sensitivity levels. Sensitivity levels are stored in
 * the config as a JSON array of property dictionaries. When none is stored, a default table is
 * built, serialized back into the config and saved, then read the same way as a stored value.
 * Level titles follow Config.isEnglish.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace WelleTia.Common
{
    public static partial class JsonData
    {
        private static void KeySetInfo()
        {
            // Converts the config token to bool and overwrites the static field.
            interchange = Config.Configs.Param.interchange.ToObject<bool>();
        }
        private static void Init_PredefinedKey()
        {
            // The collection is recreated on each call, so calling again rebuilds the list instead
            // of appending to it.
            predefinedKeys = new ObservableCollection<PredefinedKey>();
            foreach (var item in Config.Configs.Param.predefined_key)
            {
                PredefinedKey temp = new PredefinedKey
                {
                    id = item.id.ToString(),
                    name = item.name.ToString(),
                    code = item.code.ToString(),
                };
                predefinedKeys.Add(temp);
            }
        }

        public static void Init_MouseSensity()
        {
            mouseSensities = new ObservableCollection<MouseSensity>();
            string ms = Config.Configs.Param.mousesensitys;
            // A null value means no levels are stored yet, so the defaults are generated and
            // persisted.
            if (ms == null)
            {
                // Each entry is "value,hexcolor"; for example, "800,FFA500" at index 1 becomes lv
                // "2", value "800" and color "#FFA500".
                string[] SensityArray = "400,FF0000|800,FFA500|1200,FFFF00|1600,00FF00|3200,00FFFF|6400,0000FF|26000,FFFFFF".Split('|');

                ObservableCollection<Dictionary<string, object>> DictionaryList = new ObservableCollection<Dictionary<string, object>>();
                for (int i = 0; i < SensityArray.Length; i++)
                {
                    string[] sensitys = SensityArray[i].Split(',');
                    MouseSensity temp = new MouseSensity{
                        lv = (i + 1).ToString(),
                        title = Config.isEnglish ? "Level" + (i + 1) : "等级" + (i + 1),
                        value = sensitys[0],
                        color = "#" + sensitys[1],
                    };
                    // Copies every public property into a dictionary keyed by property name, which
                    // is the JSON shape that GetObject reads back below.
                    var comDic = temp.GetType().GetProperties().ToDictionary(q => q.Name, q => q.GetValue(temp, null));
                    DictionaryList.Add(comDic);
                }
                Config.Configs.Param.mousesensitys = JsonConvert.SerializeObject(DictionaryList);
                Config.SaveParam("mousesensitys", "");
            }

            // Parses the stored JSON string, whether it was just written above or loaded earlier.
            ObservableCollection<Dictionary<string, object>> mousesensitys = JsonConvert.DeserializeObject<ObservableCollection<Dictionary<string, object>>>(Config.Configs.Param.mousesensitys.ToString());
            for (int i = 0; i < mousesensitys.Count; i++)
            {
                MouseSensity item = GetObject<MouseSensity>(mousesensitys[i]);
                MouseSensity sensity;
                // Entries before the last are used as stored. The last entry is rebuilt with lv
                // and title taken from its position and the current language, keeping only its
                // value and color. For example, with seven entries, index 6 gets lv "7" and title
                // "Level7".
                if (i < mousesensitys.Count - 1)
                {
                    sensity = GetObject<MouseSensity>(mousesensitys[i]);
                    sensity.color = item.color;
                }
                else
                {
                    sensity = new MouseSensity
                    {
                        lv = (i + 1).ToString(),
                        title = Config.isEnglish ? "Level" + (i + 1) : "等级" + (i + 1),
                        value = item.value,
                        color = item.color,
                    };
                }
                mouseSensities.Add(sensity);
            }
        }
    }
}

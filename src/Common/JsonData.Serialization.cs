/*
 * Converts the mouse sensitivity, macro and preset text collections to and from JSON strings kept
 * in Config.Configs.Param. Saving reads each item's public properties into a name-to-value
 * dictionary and serializes the list of dictionaries. Macros and preset texts are then persisted
 * with Config.SaveParam, while sensitivities are only written into Param. Loading deserializes a
 * list of dictionaries and rebuilds each item with GetObject. Each Init method creates a new empty
 * collection before reading, so the collection is empty rather than null when nothing is stored.
 */
using WelleTia.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace WelleTia.Common
{
    /// <summary>
    /// 参数記録処理クラス
    /// </summary>
    public static partial class JsonData
    {
        #region 変数定義
        #region テキスト固定変数定義

        public static string firmware = "";
        public static string sn = "";

        #endregion

        #region オブジェクト

        private static object lockobj = new object();
        private static string[] keys = new string[]
        {
        "left",
        "right",
        "wheel_click",
        "key_4",
        "key_5",
        "dpi_key"
        };
        private static int[] listDebounce = new int[]
        {
            2,
            4,
            8
        };

        #endregion

        #endregion

        #region 機能定義
        #region JSON 設定記録
        /// <summary>
        /// When mouseSensities is null, the stored string is left as it was. Unlike SaveMacro, this
        /// method does not call Config.SaveParam.
        /// </summary>
        private static void Set_MouseSensity()
        {
            if (mouseSensities != null)
            {
                ObservableCollection<Dictionary<string, object>> data_json = new ObservableCollection<Dictionary<string, object>>();
                foreach (var item in mouseSensities)
                {
                    var prop = item.GetType().GetProperties();
                    // Each item becomes one dictionary keyed by property name, so the JSON holds
                    // one object per item. For example, a property Dpi = 800 is written as "Dpi":
                    // 800.
                    var JsonDic = prop.ToDictionary(q => q.Name, q => q.GetValue(item));
                    data_json.Add(JsonDic);
                }
                Config.Configs.Param.mousesensitys = JsonConvert.SerializeObject(data_json);
            }
        }

        public static T GetObject<T>(this Dictionary<string, object> dict)
        {
            // The cast holds because GetObject builds an instance of exactly the type it is given.
            return (T)GetObject(dict, typeof(T));
        }

        public static object GetObject(this Dictionary<string, object> dict, Type type)
        {

            // Activator.CreateInstance needs a public parameterless constructor and throws if the
            // type has none.
            var obj = Activator.CreateInstance(type);

            foreach (var kv in dict)
            {
                // The name lookup is case-sensitive. Keys with no matching public property are
                // skipped, so extra JSON fields are ignored and properties missing from the JSON
                // keep the values set by the constructor.
                var prop = type.GetProperty(kv.Key);
                if (prop == null)
                    continue;

                object value = kv.Value;
                // Newtonsoft returns JSON arrays inside an object-valued dictionary as JArray, so
                // each element is turned into its string form to fit a string[] property; ["a", 1]
                // becomes { "a", "1" }. A value stored as null is set as null.
                Type thatType = kv.Value?.GetType();
                if (thatType == typeof(JArray))
                {
                    List<string> strings = new List<string>();
                    foreach (JToken token in (JArray)kv.Value)
                    {
                        strings.Add(token.ToString());
                    }
                    value = strings.ToArray();
                }
                // A value that is already a nested dictionary is turned into the property's own
                // type by the same method, recursively.
                if (value is Dictionary<string, object>)
                    value = ((Dictionary<string, object>)value).GetObject(prop.PropertyType);
              
                // Only the array and dictionary cases are converted. Any other value must already
                // be assignable to the property type, or SetValue throws.
                prop.SetValue(obj, value, null);
            }

            return obj;

        }
        #region マクロ処理

        private static void Init_MouseMacro()
        {
            mouseMacro = new ObservableCollection<Macro>();
            // A null string means no macros are stored, so the collection stays empty.
            var str = (string)Config.Configs.Param.mousemacro;
            if(str != null)
            { 
                // The stored JSON must be an array of objects, one per Macro, as SaveMacro writes
                // it.
                var macrolist = (ObservableCollection<Dictionary<string, object>>)JsonConvert.DeserializeObject<ObservableCollection<Dictionary<string, object>>>(Config.Configs.Param.mousemacro.ToString());
                for (int i = 0; i < macrolist.Count; i++)
                {
                    var item = GetObject<Macro>(macrolist[i]);
                    mouseMacro.Add(item);
                }
            }
        }

        public static void SaveMacro()
        {
            if (mouseMacro != null)
            {
                ObservableCollection<Dictionary<string, object>> data_json = new ObservableCollection<Dictionary<string, object>>();
                foreach (var item in mouseMacro)
                {
                    var prop = item.GetType().GetProperties();
                    var JsonDic = prop.ToDictionary(q => q.Name, q => q.GetValue(item));
                    data_json.Add(JsonDic);
                }
                // Param must hold the new string before SaveParam runs, because SaveParam is what
                // persists the value.
                Config.Configs.Param.mousemacro = JsonConvert.SerializeObject(data_json);
                Config.SaveParam("mousemacro");
            }
        }


        #endregion

        #region 自定義文本

        private static void Init_MousePresetText()
        {
            mousePresetText = new ObservableCollection<PresetText>();
            var str = (string)Config.Configs.Param.mousepresettext;
            if (str != null)
            {
                // The JSON is read the same way as the macro list, one object per PresetText.
                var presetlist = (ObservableCollection<Dictionary<string, object>>)JsonConvert.DeserializeObject<ObservableCollection<Dictionary<string, object>>>(Config.Configs.Param.mousepresettext.ToString());
                for (int i = 0; i < presetlist.Count; i++)
                {
                    var item = GetObject<PresetText>(presetlist[i]);
                    mousePresetText.Add(item);
                }
            }
        }

        public static void Save_MousePresetText()
        {
            if (mousePresetText != null)
            {
                ObservableCollection<Dictionary<string, object>> data_json = new ObservableCollection<Dictionary<string, object>>();
                foreach (var item in mousePresetText)
                {
                    var prop = item.GetType().GetProperties();
                    var JsonDic = prop.ToDictionary(q => q.Name, q => q.GetValue(item));
                    data_json.Add(JsonDic);
                }
                // Param.mousepresettext is updated first, and then SaveParam is called with
                // "presettext".
                Config.Configs.Param.mousepresettext = JsonConvert.SerializeObject(data_json);
                Config.SaveParam("presettext");
            }
        }

        #endregion

        #endregion
        #endregion

    }
}

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WelleTia;
using WelleTia.Common;
using Xunit;

namespace SyvarenDriver.Tests
{
    public class JsonDataTests
    {
        [Fact]
        public void Set_Performance_saves_the_page_and_sends_the_levels_the_device_reports_back()
        {
            Profile.Load();
            JsonData.Init_MouseSensity();
            JsonData.mouseSensities[1].value = "500";
            Config.Configs.Param.dpiIndex = 1;

            // An empty string is the success result.
            Assert.Equal("", JsonData.Set_Performance());

            // Cleared first, so the 1 read back below can only come from the device.
            Config.Configs.Param.dpiIndex = 0;
            JsonData.GetDeviceDpi();
            Assert.Equal(1, (int)Config.Configs.Param.dpiIndex);
            int[] dpi = new int[64];
            HidDrive.getdpi_mus(dpi);
            Assert.Equal(new[] { 4, 500, 0xFFA500 }, new[] { dpi[1], dpi[8], dpi[9] });
            JObject user = JObject.Parse(File.ReadAllText(Profile.UserJson("Profile1")));
            // mousesensitys is stored as a JSON string inside user.json, so it is parsed a second
            // time.
            Assert.Equal("500", JArray.Parse((string)user["mousesensitys"])[1]["value"]);
        }

        [Fact]
        public void Macros_and_preset_texts_are_saved_and_read_back()
        {
            Profile.Load();
            JsonData.mouseMacro = new ObservableCollection<Macro>
            {
                new Macro { id = "7", title = "Fire", status = "0", MacroInfos = new[] { "5000 50ms  ↓ A 65", "5050 30ms  ↑ A 65" } }
            };
            JsonData.SaveMacro();
            // The second text has no content, to check that a null survives the round trip.
            JsonData.mousePresetText = new ObservableCollection<PresetText> { new PresetText { id = "8", title = "Hi", content = "hello" }, new PresetText { id = "9", title = "Empty" } };
            JsonData.Save_MousePresetText();

            // Reloading from disk shows that the values went through user.json, not only memory.
            Assert.True(Config.ReadConfig());
            var macros = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>((string)Config.Configs.Param.mousemacro);
            Macro macro = macros[0].GetObject<Macro>();
            Assert.Equal("Fire", macro.title);
            Assert.Equal(new[] { "5000 50ms  ↓ A 65", "5050 30ms  ↑ A 65" }, macro.MacroInfos);
            var texts = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>((string)Config.Configs.Param.mousepresettext);
            Assert.Equal("hello", texts[0].GetObject<PresetText>().content);
            Assert.Null(texts[1].GetObject<PresetText>().content);
        }

        [Fact]
        public void Init_MouseSensity_builds_seven_defaults_and_rebuilds_only_the_last_level()
        {
            Profile.Load();
            JsonData.Init_MouseSensity();
            Assert.Equal(7, JsonData.mouseSensities.Count);
            Assert.Equal(new[] { "400", "#FF0000", "等级1" }, new[] { JsonData.mouseSensities[0].value, JsonData.mouseSensities[0].color, JsonData.mouseSensities[0].title });
            Assert.Equal("26000", JsonData.mouseSensities[6].value);

            // Two stored levels. The first stays as stored. The last keeps its value and colour
            // but takes lv and title from its position, so 9 and B become 2 and 等级2.
            Config.Configs.Param.mousesensitys = "[{\"lv\":\"5\",\"title\":\"A\",\"value\":\"800\",\"color\":\"#000001\"},{\"lv\":\"9\",\"title\":\"B\",\"value\":\"900\",\"color\":\"#000002\"}]";
            JsonData.Init_MouseSensity();
            Assert.Equal(new[] { "5", "A" }, new[] { JsonData.mouseSensities[0].lv, JsonData.mouseSensities[0].title });
            Assert.Equal(new[] { "2", "等级2", "900", "#000002" }, new[] { JsonData.mouseSensities[1].lv, JsonData.mouseSensities[1].title, JsonData.mouseSensities[1].value, JsonData.mouseSensities[1].color });
        }

        [Fact]
        public void Default_Performance_restores_the_indices_and_the_default_levels()
        {
            Profile.Load();
            Config.Configs.Param.mousesensitys = "[{\"lv\":\"1\",\"title\":\"A\",\"value\":\"800\",\"color\":\"#000001\"}]";
            // Default_Performance sets 2 here, not the 0 a freshly loaded profile has.
            Config.Configs.Param.rateIndex = 5;

            JsonData.Default_Performance();

            Assert.Equal(new[] { 3, 2, 0, 1, 3 }, new[] { (int)Config.Configs.Param.dpiIndex, (int)Config.Configs.Param.rateIndex, (int)Config.Configs.Param.lodIndex, (int)Config.Configs.Param.debounceIndex, (int)Config.Configs.Param.levelIndex });
            // The one stored level is replaced by all seven defaults.
            Assert.Equal(7, JsonData.mouseSensities.Count);
            Assert.Equal("400", JsonData.mouseSensities[0].value);
        }

        [Fact]
        public void Default_MouseButton_restores_default_titles_and_codes()
        {
            Profile.Load();
            Config.Configs.Param.interchange = true;
            Config.Configs.Param.left.title = "Fire";
            Config.Configs.Param.left.code = "100177";
            // Default_MouseButton clears this to an empty string rather than removing it.
            Config.Configs.Param.left.macro_id = "7";
            Config.Configs.Param.key_4.title = "音量+";
            Config.Configs.Param.key_4.code = "02E900";

            JsonData.Default_MouseButton();

            Assert.False((bool)Config.Configs.Param.interchange);
            Assert.Equal(new[] { "鼠标左键", "040100", "" }, new[] { (string)Config.Configs.Param.left.title, (string)Config.Configs.Param.left.code, (string)Config.Configs.Param.left.macro_id });
            Assert.Equal(new[] { "前进键", "040800" }, new[] { (string)Config.Configs.Param.key_4.title, (string)Config.Configs.Param.key_4.code });
        }
    }
}

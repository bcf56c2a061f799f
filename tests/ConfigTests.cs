using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using WelleTia.Common;
using Xunit;

namespace SyvarenDriver.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void Loads_profile_one_in_either_language_and_creates_its_user_file()
        {
            Profile.Load(english: false);
            // Profile.Load deleted every user.json, so loading writes a fresh empty one for the
            // current profile.
            Assert.Equal("{}", File.ReadAllText(Profile.UserJson("Profile1")));
            Assert.Equal("配置1", (string)Config.Configs.Module.module);
            // Sorted first, so the test does not depend on the order in which Config.records lists
            // the folders.
            Assert.Equal(new[] { "Profile1", "Profile2", "Profile3" }, Config.records.ToArray().OrderBy(r => r));
            Assert.Equal("鼠标左键", (string)Config.Configs.Param.left.title);
            Assert.Equal("8000", (string)Config.Configs.Param.grades[5]);
            Assert.Equal(3, ((JArray)Config.Configs.Param.debounce).Count);
            Assert.Equal("自定义", (string)Config.Configs.Param.predefined_key.Last.name);

            Profile.Load(english: true);
            Assert.Equal("Profile1", (string)Config.Configs.Module.module);
            Assert.Equal("Left", (string)Config.Configs.Param.left.title);
            Assert.Equal("Custom", (string)Config.Configs.Param.predefined_key.Last.name);
        }

        [Fact]
        public void Imports_a_settings_file_into_a_profile_and_loads_it_over_the_record()
        {
            Profile.Load();
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "{\"dpiIndex\": 2, \"left\": {\"title\": \"音量+\", \"code\": \"02E900\"}}");

            Assert.True(Config.ReadConfig(file, "Profile2"));
            File.Delete(file);
            Assert.Equal(2, (int)JObject.Parse(File.ReadAllText(Profile.UserJson("Profile2")))["dpiIndex"]);
            // The source file is gone now: ReadConfig returns false and leaves Profile2's
            // user.json as it was.
            Assert.False(Config.ReadConfig(file, "Profile2"));
            Assert.Equal(2, (int)JObject.Parse(File.ReadAllText(Profile.UserJson("Profile2")))["dpiIndex"]);

            // 配置2 names the Profile2 folder, so the argument-less ReadConfig below reads what was
            // just imported.
            Config.Configs.Module.module = "配置2";
            Assert.True(Config.ReadConfig());
            Assert.Equal(2, (int)Config.Configs.Param.dpiIndex);
            Assert.Equal("02E900", (string)Config.Configs.Param.left.code);
            // Settings absent from the import keep the shipped values: right's title and a
            // rateIndex of 0.
            Assert.Equal("鼠标右键", (string)Config.Configs.Param.right.title);
            Assert.Equal(0, (int)Config.Configs.Param.rateIndex);
        }

        [Fact]
        public void GetParamWithKey_finds_a_setting_and_names_a_missing_one()
        {
            Profile.Load();
            Assert.Equal((true, "0"), Config.GetParamWithKey("dpiIndex"));
            Assert.Equal((false, "nothing: 参数不存在"), Config.GetParamWithKey("nothing"));
        }

        [Fact]
        public void GetJson_gives_null_for_a_missing_file()
        {
            Assert.Null(Config.GetJson(Path.Combine(Path.GetTempPath(), "missing-settings.json")));
        }

        /// <summary>
        /// An empty file name falls back to the tag when the tag names a profile. pagebutton names
        /// none, so the current Profile1 is used.
        /// </summary>
        [Theory]
        [InlineData("Profile3", "配置2", "Profile3")]
        [InlineData("", "配置2", "Profile2")]
        [InlineData("", "pagebutton", "Profile1")]
        public void SaveJson_picks_the_folder_then_the_tag_then_the_current_profile(string file, string tag, string expected)
        {
            Profile.Load();
            // Profile.Load wrote this file, so it is removed to tell a new write apart.
            File.Delete(Profile.UserJson("Profile1"));
            Config.user = JObject.Parse("{\"mark\": 1}");

            Assert.True(Config.SaveJson(file, tag));
            foreach (string folder in new[] { "Profile1", "Profile2", "Profile3" })
            {
                Assert.Equal(folder == expected, File.Exists(Profile.UserJson(folder)));
            }
        }
    }
}

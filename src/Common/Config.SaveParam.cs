/*
 * Copies one group of settings, chosen by tag, from Configs.Param into user, then passes file and
 * tag on to SaveJson.
 */
namespace WelleTia.Common
{
	public partial class Config
	{
		public static void SaveParam(string tag, string file = "")
		{
			// Each case copies only its own group of fields; a tag not listed copies nothing but
			// still reaches SaveJson.
			switch (tag)
			{
				case "pagebutton":
					user.left = Configs.Param.left;
					user.right = Configs.Param.right;
					user.wheel_click = Configs.Param.wheel_click;
					user.wheel_down = Configs.Param.wheel_down;
					user.wheel_up = Configs.Param.wheel_up;
					user.key_4 = Configs.Param.key_4;
					user.key_5 = Configs.Param.key_5;
					user.dpi_key = Configs.Param.dpi_key;
					user.interchange = Configs.Param.interchange;
					break;
				case "mousemacro":
					user.mousemacro = Configs.Param.mousemacro;
					break;
				// The sensitivity list is copied together with the rate, DPI, LOD, battery LED,
				// wake-up, debounce and level settings.
				case "mousesensitys":
					user.mousesensitys = Configs.Param.mousesensitys;
					user.rateIndex = Configs.Param.rateIndex;
					user.dpiIndex = Configs.Param.dpiIndex;
					user.lodIndex = Configs.Param.lodIndex;
					user.batteryLed = Configs.Param.batteryLed;
					user.wakeUp = Configs.Param.wakeUp;
					user.debounceIndex = Configs.Param.debounceIndex;
					user.levelIndex = Configs.Param.levelIndex;
					break;
				case "presettext":
					user.mousepresettext = Configs.Param.mousepresettext;
					break;
			}
			// Called after the switch, so any copied fields are already set on user when SaveJson
			// runs.
			SaveJson(file, tag);
		}
	}
}

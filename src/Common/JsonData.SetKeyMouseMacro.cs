/*
 * Pushes the saved button layout and mouse macros to the device over HID and returns a message for
 * the caller. It first checks that every button bound to a macro has steps, returning a formatted
 * tip if any is empty. It then sets the swap-hands mode and uploads each macro's steps into a
 * numbered slot. Macro buttons are mapped one at a time with SetKeymap, each call followed by a
 * Config.intervalSetDevice delay. All other buttons are gathered into one hex buffer, which is
 * sent as a single vendor-defined report. The result is empty on success, or a comma-separated
 * list of labels for failed writes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Threading.Tasks;

namespace WelleTia.Common
{
    public static partial class JsonData
    {
		/// <summary>
		/// Returns early, before touching the device, when a validation tip applies. Otherwise it
		/// returns "" when the final report succeeds, and "按键" when set_vendor_defined reports a
		/// negative result.
		/// </summary>
		public static async Task<string> set_key_mouse_macro()
        {
            // The validation pass covers the whole of JsonData.keys, so a bad macro stops the
            // method before any device write.
            for (int i = 0; i < JsonData.keys.Length; i++)
            {
                string keyCode = Config.Configs.Param[JsonData.keys[i]].code;
                // A code starting with "10" marks a button bound to a macro. Init_MouseMacro
                // reloads mouseMacro so that titles are matched against the stored macro list.
                if (keyCode.StartsWith("10"))
                {
                    JsonData.Init_MouseMacro();
                    foreach (Macro macro in JsonData.mouseMacro)
                    {
                        if (macro.title == Config.Configs.Param[JsonData.keys[i]].title.ToString())
                        {
                            if (macro.MacroInfos.Length == 0)
                            {
                                return string.Format((string)Application.Current.Resources["button_macro_tips4"], macro.title);
                            }
                        }
                    }
                }
            }
            // Runs only after validation has passed.
            Config.SaveParam("pagebutton", "");
            string buffer = "";
            int count = 0;
            int macroIndex = 0;
            List<string> list = new List<string>();
            byte[] ack = new byte[64];
            // Set when left and right are already written into buffer, so the main loop skips them
            // rather than adding them a second time.
            bool leftRightInBuffer = false;
            bool interchange = Config.Configs.Param.interchange.ToObject<bool>();
            // The swap-hands flag is always sent to the device first. The three preset records are
            // added only when the left and right titles match the layout expected for that mode:
            // swapped when interchange is on, normal when it is off. Each preset adds 3 to count,
            // one per record.
            if (interchange)
            {
                HidDrive.set_switching_hands_mus(1, ack);
                bool leftIsRight = Config.Configs.Param.left.title.ToString() == "鼠标右键" || Config.Configs.Param.left.title.ToString() == "Right";
                bool rightIsLeft = Config.Configs.Param.right.title.ToString() == "鼠标左键" || Config.Configs.Param.right.title.ToString() == "Left";
                if (leftIsRight && rightIsLeft)
                {
                    count += 3;
                    buffer += "460301";
                    buffer += "480801ffffff0000";
                    buffer += "480802ffffff0000";
                    leftRightInBuffer = true;
                }
            }
            else
            {
                HidDrive.set_switching_hands_mus(0, ack);
                if ((Config.Configs.Param.left.title.ToString() == "鼠标左键" || Config.Configs.Param.left.title.ToString() == "Left")
                    && (Config.Configs.Param.right.title.ToString() == "鼠标右键" || Config.Configs.Param.right.title.ToString() == "Right"))
                {
                    count += 3;
                    buffer += "460300";
                    buffer += "480801ffffff0000";
                    buffer += "480802ffffff0000";
                    leftRightInBuffer = true;
                }
            }
            for (int i = 0; i < JsonData.keys.Length; i++)
            {
                // Empty entries in keys are skipped. The position i still advances, so the slot
                // numbers (i + 1) of the remaining keys do not change.
                if (JsonData.keys[i] == "")
                {
                    continue;
                }
                string keyCode = Config.Configs.Param[JsonData.keys[i]].code;
                if (keyCode.StartsWith("10"))
                {
                    JsonData.Init_MouseMacro();
                    foreach (Macro item in JsonData.mouseMacro)
                    {
                        if (item.title == Config.Configs.Param[JsonData.keys[i]].title.ToString())
                        {
                            StringBuilder stringBuilder = new StringBuilder();
                            // Each macro line is split on spaces. Field 1 is the delay with an
                            // "ms" suffix, field 3 is the arrow that marks press or release, and
                            // field 5 is the code.
                            foreach (string line in item.MacroInfos)
                            {
                                string[] parts = line.Split(' ');
                                string stepCode;
                                // A 6-character field 5 is used as raw hex. The delay is appended
                                // as 4 hex digits with the two bytes swapped: 300 ms becomes
                                // "012c", which is appended as "2c01".
                                if (parts[5].Length == 6)
                                {
                                    int delay = int.Parse(parts[1].Replace("ms", ""));
                                    string delayHex = Convert.ToString(delay, 16).PadLeft(4, '0');
                                    string head = parts[5].Trim();
                                    stepCode = head + delayHex.Substring(2, 2) + delayHex.Substring(0, 2);
                                }
                                else
                                {
                                    // A line with an empty code field adds nothing to the macro.
                                    if (parts[5] == "")
                                    {
                                        continue;
                                    }
                                    // Any other code is parsed as a number and encoded by
                                    // GetMacroCode, together with the press flag (true when field
                                    // 3 is "↓") and the delay.
                                    stepCode = HidDrive.GetMacroCode(int.Parse(parts[5]), parts[3] == "↓", int.Parse(parts[1].Replace("ms", "")));
                                }
                                stringBuilder.Append(stepCode);
                            }
                            Console.WriteLine(stringBuilder.ToString());
                            // Each matching macro is written to the next free slot. The key code
                            // then points at that slot: macroIndex 1 gives "100177". If several
                            // macros share the title, each is uploaded, and the last one's slot is
                            // the code that is kept.
                            await JsonData.SetMacroToDevice(macroIndex, stringBuilder.ToString());
                            keyCode = "10" + macroIndex.ToString().PadLeft(2, '0') + "77";
                            await Task.Delay(Config.intervalSetDevice);
                            macroIndex++;
                        }
                    }
                    // Adds the loop count as 4 hex digits: "5" gives "0005", and an empty value
                    // gives "0000". Keys not listed here get no loop-count suffix.
                    switch (JsonData.keys[i])
                    {
                        case "left":
                            if (Config.Configs.Param.left.macro_loop_count.ToString() == "")
                            {
                                keyCode += "0000";
                            }
                            else
                            {
                                keyCode += Convert.ToString(int.Parse(Config.Configs.Param.left.macro_loop_count.ToString()), 16).PadLeft(4, '0');
                            }
                            break;
                        case "right":
                            if (Config.Configs.Param.right.macro_loop_count.ToString() == "")
                            {
                                keyCode += "0000";
                            }
                            else
                            {
                                keyCode += Convert.ToString(int.Parse(Config.Configs.Param.right.macro_loop_count.ToString()), 16).PadLeft(4, '0');
                            }
                            break;
                        case "wheel_click":
                            if (Config.Configs.Param.wheel_click.macro_loop_count.ToString() == "")
                            {
                                keyCode += "0000";
                            }
                            else
                            {
                                keyCode += Convert.ToString(int.Parse(Config.Configs.Param.wheel_click.macro_loop_count.ToString()), 16).PadLeft(4, '0');
                            }
                            break;
                        case "key_4":
                            if (Config.Configs.Param.key_4.macro_loop_count.ToString() == "")
                            {
                                keyCode += "0000";
                            }
                            else
                            {
                                keyCode += Convert.ToString(int.Parse(Config.Configs.Param.key_4.macro_loop_count.ToString()), 16).PadLeft(4, '0');
                            }
                            break;
                        case "key_5":
                            if (Config.Configs.Param.key_5.macro_loop_count.ToString() == "")
                            {
                                keyCode += "0000";
                            }
                            else
                            {
                                keyCode += Convert.ToString(int.Parse(Config.Configs.Param.key_5.macro_loop_count.ToString()), 16).PadLeft(4, '0');
                            }
                            break;
                        case "dpi_key":
                            if (Config.Configs.Param.dpi_key.macro_loop_count.ToString() == "")
                            {
                                keyCode += "0000";
                            }
                            else
                            {
                                keyCode += Convert.ToString(int.Parse(Config.Configs.Param.dpi_key.macro_loop_count.ToString()), 16).PadLeft(4, '0');
                            }
                            break;
                    }
                    if (keyCode == "")
                    {
                        continue;
                    }
                    // Macro buttons are mapped directly, using the 1-based slot i + 1, and are not
                    // included in the batched buffer.
                    int keymapResult = HidDrive.SetKeymap(i + 1, keyCode, 3);
                    Console.WriteLine(string.Format("宏 - result = key_set: {0}", keymapResult));
                    await Task.Delay(Config.intervalSetDevice);
                }
                else
                {
                    // Covers buttons that are not macros. Left and right are skipped when the
                    // preset records already cover them.
                    if (leftRightInBuffer && (JsonData.keys[i].Equals("left") || JsonData.keys[i].Equals("right")))
                    {
                        continue;
                    }
                    count++;
                    // A code equal to its default is sent as "ffffff". A 6-character code is
                    // padded with "0000", so each record is 8 bytes: "4808", the slot as 2 hex
                    // digits, then the 10-character code.
                    if (Config.Configs.Param[JsonData.keys[i]].code == Config.Configs.Param[JsonData.keys[i]].default_code)
                    {
                        keyCode = "ffffff";
                    }
                    if (keyCode.Length == 6)
                    {
                        keyCode += "0000";
                    }
                    buffer = buffer + "4808" + (i + 1).ToString("X2") + keyCode;
                }
            }
            // The packet is the record count, then the buffer length in bytes, then the records.
            // For example, the three preset records alone give count 3 and 3 + 8 + 8 = 19 bytes,
            // so the packet starts "0313".
            string countHex = count.ToString("X2");
            int length = buffer.Length / 2;
            string packet = countHex + length.ToString("X2") + buffer;
            Console.WriteLine("key - code: " + packet);
            // Converts the hex string to bytes two characters at a time. This relies on every
            // appended piece having an even number of hex characters.
            byte[] data = new byte[packet.Length / 2];
            for (int j = 0; j < packet.Length; j += 2)
            {
                data[j / 2] = Convert.ToByte(packet.Substring(j, 2), 16);
            }
            // The ack buffer is the same one used for the earlier swap-hands call.
            int setResult = HidDrive.set_vendor_defined(data, data.Length, ack);
            if (setResult < 0)
            {
                list.Add("按键");
            }
            Console.WriteLine(string.Format("result = key_set: {0}", setResult));
            return string.Join(",", list);
        }

    }
}

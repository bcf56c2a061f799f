using System;
using System.IO;
using WelleTia.Common;
using Xunit;

namespace SyvarenDriver.Tests
{
    /// <summary>
    /// Loads the shipped profiles as the build copied them to the test output, each test from a
    /// clean state: no user.json, profile 1 current.
    /// </summary>
    internal static class Profile
    {
        public static string UserJson(string folder)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "configs", folder, "user.json");
        }

        public static void Load(bool english = false)
        {
            // Started at system startup or from a shortcut, the program runs in another folder.
            Environment.CurrentDirectory = Path.GetTempPath();
            Config.isEnglish = english;
            Config.intervalSetDevice = 0;
            foreach (string folder in new[] { "Profile1", "Profile2", "Profile3" })
            {
                File.Delete(UserJson(folder));
            }
            Assert.True(Config.ReadModuleName());
            Assert.True(Config.ReadConfig());
        }
    }
}

// Stand-in for IWshRuntimeLibrary, the Windows Script Host COM library that makes .lnk files:
// CreateShortcut and the IWshShortcut members the project uses. Save writes a plain text file
// holding the target, and CreateShortcut on an existing file reads that target back.
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        string WorkingDirectory { get; set; }
        int WindowStyle { get; set; }
        string Description { get; set; }
        string IconLocation { get; set; }
        void Save();
    }

    public class WshShell
    {
        public object CreateShortcut(string pathLink)
        {
            return new Shortcut(pathLink);
        }

        private class Shortcut : IWshShortcut
        {
            private readonly string path;

            public Shortcut(string path)
            {
                this.path = path;
                if (File.Exists(path))
                {
                    TargetPath = File.ReadAllText(path);
                }
            }

            public string TargetPath { get; set; }
            public string WorkingDirectory { get; set; }
            public int WindowStyle { get; set; }
            public string Description { get; set; }
            public string IconLocation { get; set; }

            public void Save()
            {
                File.WriteAllText(path, TargetPath);
            }
        }
    }
}

/*
 * Loads three extensions with button1, checks some items and clicks button2, then inspects the
 * disk: each checked extension must be copied into the backup folder and then deleted, while a
 * refused removal must leave every extension folder in place, including when a script named xcopy
 * placed first on PATH only makes the backup folder.
 */
using System.Diagnostics;

namespace ChromeExtensionCleaner.Tests
{
    public class RemoveTests : FormHarness
    {
        public RemoveTests()
        {
            foreach (var id in new[] { "aaaa", "bbbb", "cccc" })
            {
                // icon.txt holds the id, so a backup's content can be matched to the extension it
                // came from.
                AddExtension(id, ("manifest.json", "{\"name\":\"Name " + id + "\"}"), ("icons/icon.txt", id));
            }
        }

        /// <summary>
        /// The list keeps the form's order, unlike the sorted Items, so the id is read back as the
        /// text before the first space.
        /// </summary>
        private string IdAt(int index) => ((string)List.Items[index]).Split(' ')[0];

        [Fact]
        public void BacksUpAndDeletesTheCheckedExtensions()
        {
            Click("button1");
            List.SetItemChecked(0, true);
            List.SetItemChecked(2, true);

            Assert.Equal(1, Click("button2"));

            foreach (var id in new[] { IdAt(0), IdAt(2) })
            {
                Assert.False(Directory.Exists(Path.Combine(ExtensionsFolder, id)));
                Assert.Equal(id, File.ReadAllText(Path.Combine(BackupFolder, id, "1.0", "icons", "icon.txt")));
            }
            // The unchecked middle item keeps its folder and gets no backup.
            Assert.True(Directory.Exists(Path.Combine(ExtensionsFolder, IdAt(1))));
            Assert.False(Directory.Exists(Path.Combine(BackupFolder, IdAt(1))));
        }

        [Fact]
        public void RefusedRemovalsChangeNothingOnDisk()
        {
            // Before a load, and with nothing checked: a message and no backup folder.
            Assert.Equal(1, Click("button2"));
            Click("button1");
            Assert.Equal(1, Click("button2"));
            Assert.False(Directory.Exists(BackupFolder));

            // An existing backup for the first checked id stops the removal there.
            Directory.CreateDirectory(Path.Combine(BackupFolder, IdAt(0)));
            List.SetItemChecked(0, true);
            List.SetItemChecked(2, true);

            Assert.Equal(1, Click("button2"));

            // All three folders remain, so nothing was deleted, not even the third checked item,
            // whose backup was never made.
            Assert.Equal(3, Directory.GetDirectories(ExtensionsFolder).Length);
            Assert.False(Directory.Exists(Path.Combine(BackupFolder, IdAt(2))));

            // An xcopy that only makes the backup folder: dddd holds only a file, the other only a
            // subfolder, and neither is in its backup, so each is kept.
            var kept = IdAt(2);
            var bin = Path.Combine(BackupFolder, "..", "bin");
            Directory.CreateDirectory(bin);
            // The script turns backslashes into slashes and creates only the directory named by
            // the last quoted path in its first argument.
            File.WriteAllText(Path.Combine(bin, "xcopy"),
                "#!/bin/sh\nmkdir -p \"$(printf '%s' \"$1\" | tr '\\\\' / | sed 's/.*\" //; s/\"$//')\"\n");
            // The file must be executable to run when it is found through PATH.
            Process.Start("chmod", "+x " + Path.Combine(bin, "xcopy")).WaitForExit();
            Directory.CreateDirectory(Path.Combine(ExtensionsFolder, "dddd"));
            File.WriteAllText(Path.Combine(ExtensionsFolder, "dddd", "manifest.json"), "{}");
            var path = Environment.GetEnvironmentVariable("PATH");
            // The folder is put before the old PATH, separated by a colon, so this xcopy is found
            // first.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            Click("button1");
            foreach (var id in new[] { "dddd", kept })
            {
                // FindString locates the item that starts with the id, wherever it sits in the
                // list.
                List.SetItemChecked(List.FindString(id), true);
                Assert.Equal(1, Click("button2"));
                Assert.True(Directory.Exists(Path.Combine(ExtensionsFolder, id)));
                // The item is unchecked again so the next pass has only one checked item.
                List.SetItemChecked(List.FindString(id), false);
            }
            // PATH is restored because the process environment outlives this test.
            Environment.SetEnvironmentVariable("PATH", path);
        }
    }
}

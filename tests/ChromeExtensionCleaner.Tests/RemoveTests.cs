namespace ChromeExtensionCleaner.Tests
{
    public class RemoveTests : FormHarness
    {
        public RemoveTests()
        {
            foreach (var id in new[] { "aaaa", "bbbb", "cccc" })
            {
                AddExtension(id, ("manifest.json", "{\"name\":\"Name " + id + "\"}"), ("icons/icon.txt", id));
            }
        }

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

            Assert.Equal(3, Directory.GetDirectories(ExtensionsFolder).Length);
            Assert.False(Directory.Exists(Path.Combine(BackupFolder, IdAt(2))));
        }
    }
}

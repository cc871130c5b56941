/*
 * Fills a fresh Extensions folder with version folders, clicks button1 to load them, and compares
 * the list's sorted "id - name" lines against the expected names: a plain manifest name, a
 * localized __MSG_ name, and an extension with no manifest.
 */
namespace ChromeExtensionCleaner.Tests
{
    public class LoadTests : FormHarness
    {
        [Fact]
        public void ListsEveryExtensionByIdAndName()
        {
            // Each id gets a 1.0 version folder, and the name comes from the manifest.json inside
            // it.
            AddExtension("aaaa", ("manifest.json", "{\"name\":\"Plain name\"}"));
            // Both en and nl are present, and the expected line shows the nl text is taken over
            // the en one.
            AddExtension("bbbb",
                ("manifest.json", "{\"name\":\"__MSG_extName__\"}"),
                ("_locales/en/messages.json", "{\"extName\":{\"message\":\"Engelse naam\"}}"),
                ("_locales/nl/messages.json", "{\"extName\":{\"message\":\"Nederlandse naam\"}}"));
            // With no manifest.json the expected line keeps the "id - " prefix and leaves the name
            // empty.
            AddExtension("cccc", ("readme.txt", "no manifest"));

            // A load that finds the folder opens no message box.
            Assert.Equal(0, Click("button1"));

            Assert.Equal(new[] { "aaaa - Plain name", "bbbb - Nederlandse naam", "cccc - " }, Items);
        }

        [Fact]
        public void MessageNamesFollowTheLocaleAndKeyRules()
        {
            // en is taken when there is no nl, whatever other locale stands beside it.
            AddExtension("enen",
                ("manifest.json", "{\"name\":\"__MSG_appName__\"}"),
                ("_locales/de/messages.json", "{\"appName\":{\"message\":\"Deutsch\"}}"),
                ("_locales/en/messages.json", "{\"appName\":{\"message\":\"English\"}}"));
            // The key matches whatever its case, and all values of the entry are joined.
            AddExtension("case",
                ("manifest.json", "{\"name\":\"__MSG_APPNAME__\"}"),
                ("_locales/fr/messages.json", "{\"appName\":{\"message\":\"Nom\",\"description\":\"Le nom\"}}"));
            // A key that no file holds, and a folder with no messages.json, keep the raw text.
            AddExtension("nokey",
                ("manifest.json", "{\"name\":\"__MSG_missing__\"}"),
                ("_locales/en/messages.json", "{\"appName\":{\"message\":\"Other\"}}"));
            AddExtension("nofile", ("manifest.json", "{\"name\":\"__MSG_appName__\"}"));

            Click("button1");

            Assert.Equal(new[]
            {
                "case - Nom |Le nom",
                "enen - English",
                "nofile - __MSG_appName__",
                "nokey - __MSG_missing__",
            }, Items);
        }

        [Fact]
        public void MissingExtensionsFolderGivesAMessageAndAnEmptyList()
        {
            AddExtension("aaaa", ("manifest.json", "{\"name\":\"Plain name\"}"));
            Click("button1");
            // The folder is deleted after a first load, so the second load must clear the earlier
            // items rather than keep them.
            Directory.Delete(ExtensionsFolder, true);

            // The one box is the message about the missing folder.
            Assert.Equal(1, Click("button1"));

            Assert.Empty(Items);
        }
    }
}

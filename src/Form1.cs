/*
 * Lists the extension folders under the default Chrome profile in a checked list. For each item
 * the user checks, it copies the folder to a backup location and then deletes it. Loading fills
 * the list box and _plugins in the same order, one entry per extension folder, and removal uses
 * that shared order to map each checked item back to its folder. Display names come from each
 * extension's manifest.json, looked up in a messages.json file when the name is a message
 * reference. Removal needs a prior load, and each extension is deleted only after its backup has
 * been checked.
 */
using ChromeExtensionCleaner.Models;
using System.Diagnostics;
using System.Text;
using System.Text.Json;

namespace ChromeExtensionCleaner
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Manifest names of the form __MSG_key__ point to an entry in a messages.json file instead
        /// of holding the text itself.
        /// </summary>
        private const string _messagePrefix = "__MSG_";

        /// <summary>
        /// Filled by button1_Click in step with extensionListBox.Items, so entry n describes list
        /// item n; button2_Click depends on this.
        /// </summary>
        private readonly List<ChromePlugin> _plugins = new List<ChromePlugin>();

        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_ResizeEnd(object sender, EventArgs e)
        {
            // Keeps the list 50 pixels narrower than the form's outer width after each resize.
            extensionListBox.Width = this.Width - 50;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Both collections are cleared together so a reload keeps their indexes aligned.
            extensionListBox.Items.Clear();
            _plugins.Clear();


            // Only the Default profile is scanned; each subfolder here is named by an extension
            // id.
            var root = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                @"Google\Chrome\User Data\Default\Extensions");

            if (!Directory.Exists(root))
            {
                MessageBox.Show($"Could not find folder {root}, so could not load extensions.");
                return;
            }

            var directories = Directory.GetDirectories(root);

            foreach (var directory in directories)
            {
                var id = Path.GetFileName(directory);

                // An extension without any manifest.json gets an empty name, giving an item text
                // like "id - ".
                var name = GetExtensionName(directory);

                extensionListBox.Items.Add($"{id} - {name}");

                // Position is the index of the item just added, which equals this entry's index in
                // _plugins.
                _plugins.Add(new ChromePlugin
                {
                    Location = directory,
                    Name = name,
                    Position = extensionListBox.Items.Count - 1,
                });
            }
        }

        private string GetExtensionName(string directory)
        {
            // The search is recursive, so a manifest below the id folder is found; when there are
            // several, the first path returned is used.
            var manifestFiles = Directory.GetFiles(directory, "manifest.json", SearchOption.AllDirectories);

            if (!manifestFiles.Any())
            {
                return string.Empty;
            }

            // The id folder, not the manifest's own folder, is passed on, so the messages.json
            // search also covers all of its subfolders.
            return  GetNameFromManifest(directory, manifestFiles[0]);
        }

        private string GetNameFromManifest(string rootPath, string fileName)
        {
            var document = JsonSerializer.Deserialize<JsonDocument>(File.ReadAllText(fileName));
            if (document == null)
            {
                return string.Empty;
            }
            var properties = document.RootElement.EnumerateObject();

            // Only the first top-level "name" property decides the result; a manifest without one
            // yields an empty string.
            while (properties.MoveNext())
            {
                if (properties.Current.Name != "name")
                {
                    continue;
                }

                // read from the properties: __MSG_extName__ --> _messagePrefix
                // extName is the code to use with the found message file

                var value = properties.Current.Value.ToString();

                if (value.StartsWith(_messagePrefix))
                {
                    // Only values starting with the prefix are looked up; plain names are returned
                    // as they are.
                    value = ReadDescriptionFromResource(rootPath, value);
                }
                return value;
            }

            return string.Empty;
        }

        private string ReadDescriptionFromResource(string directory, string value)
        {
            // For example, __MSG_extName__ loses the six-character prefix to give extName__, and
            // lowercasing plus trimming trailing underscores gives extname; keys in the messages
            // file are lowercased before comparing, so the match ignores case.
            string readKey = value.Substring(_messagePrefix.Length).ToLower().TrimEnd('_');

            var messageFiles = Directory.GetFiles(directory, "messages.json", SearchOption.AllDirectories);

            if (messageFiles.Count() == 0)
            {
                // Without any messages file, the raw __MSG_ reference is shown as the name.
                return value;
            }


            // Locale choice: nl files if any exist, otherwise en files, otherwise every
            // messages.json found.
            // Paths are put into '\' first, so that the checks also hold where '/' separates folders.
            messageFiles = messageFiles.Select(file => file.Replace(Path.DirectorySeparatorChar, '\\')).ToArray();
            var hasNL = messageFiles.Any(file => file.ToLower().Contains(@"\nl\messages.json"));
            var hasEN = messageFiles.Any(file => file.ToLower().Contains(@"\en\messages.json"));



            var fileList = hasNL == false ? messageFiles : messageFiles.Where(file => file.ToLower().Contains(@"\nl\messages.json"));

            if (!hasNL && hasEN)
            {
                fileList = messageFiles.Where(file => file.ToLower().Contains(@"\en\messages.json"));
            }

            // The first file holding the key wins; if no file has it, the raw reference is
            // returned at the end.
            foreach (var file in fileList)
            {

                var document = JsonSerializer.Deserialize<JsonDocument>(File.ReadAllText(file));
                if (document == null)
                {
                    continue;
                }
                var properties = document.RootElement.EnumerateObject();

                while (properties.MoveNext())
                {
                    //continue, when not found

                    if (properties.Current.Name.ToLower() != readKey)
                    {
                        continue;
                    }

                    if (properties.Current.Value.GetType() == typeof(JsonElement))
                    {
                        var valueProps = properties.Current.Value.EnumerateObject();

                        var output = new StringBuilder();

                        // All properties of the entry are joined: for {"message": "Foo",
                        // "description": "Bar"} the builder holds "Foo |Bar |", and trimming gives
                        // "Foo |Bar".
                        while (valueProps.MoveNext())
                        {
                            output.Append($"{valueProps.Current.Value} |");
                        }

                        return output.ToString().TrimEnd(' ', '|');
                    }

                    return properties.Current.Value.ToString();

                }

            }

            return value;
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // _plugins is empty before the first load, or when the profile folder had no extension
            // subfolders.
            if (!_plugins.Any())
            {
                MessageBox.Show("Reload the list with items");
                return;
            }


            if (extensionListBox.CheckedItems.Count == 0)
            {
                MessageBox.Show("No items selected!");
                return;
            }

            var index = 0;

            // index advances for every item, checked or not, so _plugins[index] stays the entry
            // for item.
            foreach (var item in extensionListBox.Items)
            {
                // Item texts start with the folder id, which is unique within one folder, so each
                // checked text matches exactly one list item.
                if (!extensionListBox.CheckedItems.Contains(item))
                {
                    index++;
                    continue;
                }
                var selectedPlugin = _plugins[index++];

                if (selectedPlugin is null)
                {
                    continue;
                }

                // Stops at the first failure; extensions handled earlier in the loop have already
                // been backed up and deleted.
                if (!BackupPlugin(selectedPlugin))
                {
                    MessageBox.Show($"Back-up of {selectedPlugin.Name} failed. No changes made.");
                    return;
                }
            }

            // Neither the list nor _plugins is updated here, so deleted extensions stay listed
            // until the next load.
            MessageBox.Show("All selected items are deleted. Refresh the list.");
        }

        private bool BackupPlugin(ChromePlugin plugin)
        {
            // Backups go to the roaming application data folder, under
            // ChromePluginBackupForCleaning, one subfolder per extension id.
            var appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            if (string.IsNullOrEmpty(appDataFolder))
            {
                return false;
            }

            var backupFolderPath = Path.Combine(appDataFolder, @"ChromePluginBackupForCleaning");


            if (!Directory.Exists(backupFolderPath))
            {
                Directory.CreateDirectory(backupFolderPath);

                // Waits one second before checking that the folder exists; if it still does not,
                // nothing is copied or deleted.
                System.Threading.Thread.Sleep(1000);

                if (!Directory.Exists(backupFolderPath))
                {
                    return false;
                }
            }


            try
            {
                backupFolderPath = Path.Combine(backupFolderPath, plugin.GetFolderName);

                // An existing backup for this id is never overwritten: the method returns false
                // and the extension stays in place.
                if (Directory.Exists(backupFolderPath))
                {
                    return false;
                }

                using (Process process = new Process())
                {

                    var sourcePath = plugin.Location;
                    if (!sourcePath.EndsWith(@"\"))
                    {
                        sourcePath = sourcePath + @"\";
                    }

                    if (!backupFolderPath.EndsWith(@"\"))
                    {
                        backupFolderPath = backupFolderPath + @"\";
                    }

                    process.StartInfo.FileName = "xcopy";
                    // /e copies all subfolders including empty ones, /y overwrites without
                    // prompting, and /I treats the destination as a folder when it does not exist
                    // yet.
                    process.StartInfo.Arguments =
                            "\"" + sourcePath + "\"" + " " +
                            "\"" + backupFolderPath + "\"" + " " +
                            "/e" + " " +
                            "/y" + " " +
                            "/I";
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.UseShellExecute = false;
                    process.Start();
                    // Blocks the UI thread until xcopy ends; the exit code is not read, and
                    // success is judged by the checks below.
                    process.WaitForExit();


                    if (!Directory.Exists(backupFolderPath))
                    {
                        return false;
                    }

                    // Only the top level is compared: each file and subfolder directly under the
                    // extension folder must exist by name in the backup, and their contents are
                    // not checked.
                    var sourceFiles = Directory.GetFiles(plugin.Location);
                    var sourceDirectories = Directory.GetDirectories(plugin.Location);


                    foreach (var f in sourceFiles)
                    {
                        if (!File.Exists(Path.Combine(backupFolderPath, Path.GetFileName(f))))
                        {
                            return false;
                        }
                    }

                    foreach (var f in sourceDirectories)
                    {
                        if (!Directory.Exists(Path.Combine(backupFolderPath, Path.GetFileName(f))))
                        {
                            return false;
                        }
                    }
                }

                // delete
                Directory.Delete(plugin.Location, true);

                // Pauses one second after the recursive delete, then reports failure if the folder
                // is still present.
                Thread.Sleep(1000);

                if (Directory.Exists(plugin.Location))
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception during backup or deletion ends in false after its message is
                // written to the console.
                Console.WriteLine(ex.Message);
                return false;
            }

            return true;
        }
    }
}

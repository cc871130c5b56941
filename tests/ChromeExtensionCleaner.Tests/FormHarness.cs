using System.Reflection;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ChromeExtensionCleaner.Tests
{
    /// <summary>
    /// Shows Form1 with LocalApplicationData and ApplicationData pointed at fresh folders, and
    /// clicks its buttons, closing the message boxes that a click opens.
    /// </summary>
    public abstract class FormHarness : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        protected FormHarness()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(_root, "data"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(_root, "config"));
            Form = new Form1();
            Form.Show();
        }

        protected Form1 Form { get; }

        protected string ExtensionsFolder =>
            Path.Combine(_root, "data", "Google", "Chrome", "User Data", "Default", "Extensions");

        protected string BackupFolder => Path.Combine(_root, "config", "ChromePluginBackupForCleaning");

        protected CheckedListBox List => Control<CheckedListBox>("extensionListBox");

        protected List<string> Items => List.Items.Cast<string>().OrderBy(item => item).ToList();

        /// <summary>
        /// Writes an extension folder id/1.0 with the given files, each a relative path and its text.
        /// </summary>
        protected void AddExtension(string id, params (string Path, string Text)[] files)
        {
            var folder = Path.Combine(ExtensionsFolder, id, "1.0");
            Directory.CreateDirectory(folder);
            foreach (var (path, text) in files)
            {
                var file = Path.Combine(folder, path);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, text);
            }
        }

        /// <summary>
        /// Clicks the named button and returns how many message boxes it opened.
        /// </summary>
        protected int Click(string button)
        {
            var boxes = 0;
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f != Form).ToList())
                    {
                        box.Close();
                        boxes++;
                    }
                };
                timer.Start();
                Control<Button>(button).PerformClick();
            }
            return boxes;
        }

        private T Control<T>(string name) =>
            (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);

        public void Dispose()
        {
            Form.Dispose();
            if (Directory.Exists(_root))
            {
                Directory.Delete(_root, true);
            }
        }
    }
}

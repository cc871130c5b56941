/*
 * One extension's folder path, display name and list index; GetFolderName returns the folder's own
 * name, its id.
 */
namespace ChromeExtensionCleaner.Models
{
    internal class ChromePlugin
    {
        internal string Location { get; set; }

        internal string Name { get; set; }

        internal int Position { get; set; }

        internal string GetFolderName
        {
            get { return Path.GetFileName(Location); }
        }
    }
}

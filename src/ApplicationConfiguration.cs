namespace ChromeExtensionCleaner
{
    internal static class ApplicationConfiguration
    {
        /// <summary>
        ///  Bootstrap application configuration: visual styles and the default text rendering.
        /// </summary>
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}

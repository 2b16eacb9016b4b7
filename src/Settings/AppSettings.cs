namespace PriceChecker.Designer.Settings
{
    public class AppSettings
    {
        public bool CheckUpdatesOnStartup { get; set; } = true;

        /// <summary>
        /// The folder with version.txt and the setup program: http(s), file or a plain path.
        /// </summary>
        public string UpdatesUrl { get; set; }
    }
}

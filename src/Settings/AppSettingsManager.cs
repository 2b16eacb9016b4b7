/*
 * Loads the settings from a UTF-8 XML file when that file exists, and otherwise starts from
 * defaults. Save writes the same object back to the file.
 */
using System.IO;
using System.Text;
using Shell.Infrastructure;

namespace PriceChecker.Designer.Settings
{
    public class AppSettingsManager
    {
        private readonly string _file;

        public AppSettingsManager(string file)
        {
            _file = file;
            Settings = File.Exists(file)
                ? XmlSerializationHelper.XmlDeserialize<AppSettings>(File.ReadAllText(file, Encoding.UTF8))
                : new AppSettings();
        }

        public AppSettings Settings { get; }

        /// <summary>
        /// Save overwrites the whole file, and its folder must already exist.
        /// </summary>
        public void Save() => File.WriteAllText(_file, XmlSerializationHelper.XmlSerialize(Settings), Encoding.UTF8);
    }
}

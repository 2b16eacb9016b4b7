/*
 * Resolves files in the updates folder from the configured location. It reads the latest version
 * from a text file there and downloads the setup program into the temporary folder. WebClient
 * handles http(s) and file addresses the same way.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace PriceChecker.Designer.Update
{
    /// <summary>
    /// Reads the updates folder: version.txt with the latest version, and the setup program.
    /// </summary>
    public class UpdateService
    {
        private const string VersionFileName = "version.txt";
        private const string SetupFileName = "PriceChecker.Designer.Setup.exe";

        public async Task<Version> GetLatestVersion(string updatesUrl)
        {
            using (var client = new WebClient())
            {
                var text = await client.DownloadStringTaskAsync(GetUri(updatesUrl, VersionFileName));
                // Surrounding whitespace, such as a trailing newline, is trimmed. Text that is not
                // a version makes Parse throw.
                return Version.Parse(text.Trim());
            }
        }

        public async Task<string> DownloadSetup(string updatesUrl)
        {
            // The name in the temp folder is fixed, so each download replaces the file from an
            // earlier one.
            var path = Path.Combine(Path.GetTempPath(), SetupFileName);
            using (var client = new WebClient())
            {
                await client.DownloadFileTaskAsync(GetUri(updatesUrl, SetupFileName), path);
            }
            return path;
        }

        private static Uri GetUri(string updatesUrl, string file) =>
            new Uri(new Uri(updatesUrl.TrimEnd('/', '\\') + "/"), file);
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PriceChecker.Designer.RecentFiles
{
    /// <summary>
    /// Keeps the last opened profiles in a text file, one path a line, newest first.
    /// </summary>
    public class RecentFilesManager
    {
        private const int MaxCount = 10;
        private readonly string _file;

        public RecentFilesManager(string file)
        {
            _file = file;
        }

        public IList<string> Get() => File.Exists(_file) ? File.ReadAllLines(_file).ToList() : new List<string>();

        public void Add(string path)
        {
            var files = new[] { path }
                .Concat(Get().Where(x => !string.Equals(x, path, StringComparison.OrdinalIgnoreCase)))
                .Take(MaxCount);
            File.WriteAllLines(_file, files);
        }
    }
}

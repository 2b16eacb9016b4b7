/*
 * One entry of the recent-files list: its path, and a command that passes that path to the open
 * action supplied by the caller.
 */
using System;
using System.Windows.Input;
using PriceChecker.Designer.Infrastructure;

namespace PriceChecker.Designer.RecentFiles
{
    public class RecentFileForOpenViewModel
    {
        public RecentFileForOpenViewModel(string path, Action<string> open)
        {
            Path = path;
            Open = new DelegatingCommand(() => open(path));
        }

        public string Path { get; }

        public ICommand Open { get; }
    }
}

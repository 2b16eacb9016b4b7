/*
 * Starts the designer. It logs the start and makes sure a shared data folder under the common
 * application data exists. It then builds the main view model with the undo/redo manager, the
 * recent-files list and the settings file kept in that folder, and shows the main window with that
 * view model as its DataContext.
 */
using System;
using System.IO;
using System.Windows;
using NLog;
using PriceChecker.Designer.Infrastructure;
using PriceChecker.Designer.RecentFiles;
using PriceChecker.Designer.Settings;
using PriceChecker.Designer.UndoRedo;
using PriceChecker.Designer.Update;
using PriceChecker.Designer.ViewModels;

namespace PriceChecker.Designer
{
    public partial class App : Application
    {
        private readonly Logger _log = LogManager.GetCurrentClassLogger();

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            _log.Info("Запуск дизайнера");

            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "RALRELIN", "PriceChecker", "Designer");
            // CreateDirectory does nothing when the folder already exists. It has to run before
            // anything writes RecentFiles.txt or Settings.xml there.
            Directory.CreateDirectory(folder);
            var designer = new DesignerViewModel(
                new UndoRedoManager(),
                new RecentFilesManager(Path.Combine(folder, "RecentFiles.txt")),
                new MessageCreator(),
                new AppSettingsManager(Path.Combine(folder, "Settings.xml")),
                new UpdateService());
            new MainWindow { DataContext = designer }.Show();
        }
    }
}

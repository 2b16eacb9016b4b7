/*
 * Backs the settings dialog. It takes the update options from the settings manager and offers an
 * immediate update check. Save stores the options and reports any failure both in the log and in a
 * message. The check command is gated by a Fact over the controller's flag, so the command is off
 * while a check runs.
 */
using System;
using System.Windows.Input;
using NLog;
using PriceChecker.Designer.Infrastructure;
using PriceChecker.Designer.Update;

namespace PriceChecker.Designer.Settings
{
    /// <summary>
    /// Edits copies of the settings; they are written back only by Save.
    /// </summary>
    public class SettingsViewModel
    {
        private readonly MessageCreator _messageCreator;
        private readonly AppSettingsManager _appSettingsManager;
        private readonly Logger _log = LogManager.GetCurrentClassLogger();

        public SettingsViewModel(MessageCreator messageCreator, AppSettingsManager appSettingsManager, UpdatesController updatesController)
        {
            _messageCreator = messageCreator;
            _appSettingsManager = appSettingsManager;
            CheckUpdatesOnStartup = appSettingsManager.Settings.CheckUpdatesOnStartup;
            UpdatesUrl = appSettingsManager.Settings.UpdatesUrl;
            // The async lambda becomes an async void Action. Errors in the check itself are caught
            // inside the controller.
            CheckForUpdates = new DelegatingCommand(async () => await updatesController.CheckForUpdates(),
                new Fact(updatesController.CanCheckForUpdates));
        }

        public int CanvasWidth { get; set; }

        public int CanvasHeight { get; set; }

        public bool CheckUpdatesOnStartup { get; set; }

        public string UpdatesUrl { get; set; }

        public ICommand CheckForUpdates { get; }

        public bool Save()
        {
            try
            {
                // The values go into the shared settings object before the file is written. If
                // writing fails, they stay changed in memory even though the file is not.
                _appSettingsManager.Settings.CheckUpdatesOnStartup = CheckUpdatesOnStartup;
                _appSettingsManager.Settings.UpdatesUrl = UpdatesUrl;
                _appSettingsManager.Save();
                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Ошибка сохранения настроек");
                _messageCreator.ShowError($"Ошибка сохранения настроек:{Environment.NewLine}{ex}");
                // Returning false keeps the dialog open.
                return false;
            }
        }
    }
}

/*
 * Checks for a newer version and installs it. It reads the latest version from the configured
 * location and compares it with the running assembly's version. If the user agrees and the owner
 * allows closing, it downloads the setup program, starts it and exits. CanCheckForUpdates is false
 * for the whole check. The startup check never shows a message; the manual check reports both the
 * up-to-date case and errors.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;
using NLog;
using PriceChecker.Designer.Infrastructure;
using PriceChecker.Designer.Refs.Infrastructure;
using PriceChecker.Designer.Settings;
using Shell.Shared;

namespace PriceChecker.Designer.Update
{
    public class UpdatesController
    {
        private readonly UpdateService _updateService;
        private readonly AppSettingsManager _appSettingsManager;
        private readonly IClosable _closable;
        private readonly MessageCreator _messageCreator;
        private readonly Logger _log = LogManager.GetCurrentClassLogger();

        public UpdatesController(UpdateService updateService, AppSettingsManager appSettingsManager, IClosable closable, MessageCreator messageCreator)
        {
            _updateService = updateService;
            _appSettingsManager = appSettingsManager;
            _closable = closable;
            _messageCreator = messageCreator;
        }

        /// <summary>
        /// False while a check runs.
        /// </summary>
        public Observable<bool> CanCheckForUpdates { get; } = new Observable<bool> { Value = true };

        public Task CheckForUpdates() => Check(false);

        /// <summary>
        /// Checks at start only when the settings ask for it, and then quietly: errors are only logged.
        /// </summary>
        public async Task OnLoaded()
        {
            if (_appSettingsManager.Settings.CheckUpdatesOnStartup)
                await Check(true);
        }

        private async Task Check(bool quiet)
        {
            // The flag is cleared first and set again in the finally block, so it comes back even
            // after a failure.
            CanCheckForUpdates.Value = false;
            try
            {
                // The location is read on each check, so a location saved in the settings is used
                // by the next check.
                var updatesUrl = _appSettingsManager.Settings.UpdatesUrl;
                var latest = await _updateService.GetLatestVersion(updatesUrl);
                if (latest <= Assembly.GetExecutingAssembly().GetName().Version)
                {
                    if (!quiet)
                        _messageCreator.ShowInfo("Установлена последняя версия.");
                    return;
                }

                // The owner is asked about closing only after the user agrees. If either answer is
                // no, nothing is downloaded.
                if (!_messageCreator.AskUserYesNo($"Доступна новая версия {latest}. Установить?") || !_closable.CanClose())
                    return;

                var setup = await _updateService.DownloadSetup(updatesUrl);
                Process.Start(setup);
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                // Errors are always logged, but the message box appears only on a manual check.
                _log.Error(ex, "Ошибка проверки обновлений");
                if (!quiet)
                    _messageCreator.ShowError($"Ошибка проверки обновлений:{Environment.NewLine}{ex}");
            }
            finally
            {
                CanCheckForUpdates.Value = true;
            }
        }
    }
}

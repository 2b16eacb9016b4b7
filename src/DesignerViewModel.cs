/*
 * Main view model of the profile designer. It holds the editable forms, the selected form, the
 * profile name and the canvas size, and it backs the menu commands. Every way of replacing the
 * profile (new, open file, recent file, built-in profile) first runs SaveProfileIfNessesery and
 * then goes through Load. Load deserializes the XML, rebuilds Forms, resets the path and clears
 * undo history. ProfileName and the canvas size change only through undoable commands in the
 * shared UndoRedoManager. HasLoadedProfile decides whether the save prompt appears.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Input;
using NLog;
using PriceChecker.Designer.Infrastructure;
using PriceChecker.Designer.Profiles;
using PriceChecker.Designer.RecentFiles;
using PriceChecker.Designer.Refs.Infrastructure;
using PriceChecker.Designer.Settings;
using PriceChecker.Designer.UndoRedo;
using PriceChecker.Designer.Update;
using Shell.Exchange.Online.InfoKey.DeviceProfile;
using Shell.Infrastructure;
using Shell.Shared;

namespace PriceChecker.Designer.ViewModels
{
    /// <summary>
    /// Also serves as the closable window's model: CanClose is checked before closing, and OnLoaded
    /// starts the update checks.
    /// </summary>
    public class DesignerViewModel : BasicViewModel, IClosable
    {
        private readonly UndoRedoManager _undoRedo;
        private readonly RecentFilesManager _recentFiles;
        private readonly MessageCreator _messageCreator;
        private readonly AppSettingsManager _appSettingsManager;
        private readonly UpdatesController _updateController;
        private readonly Logger _log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Null when the profile has no forms, because Load selects Forms.FirstOrDefault().
        /// </summary>
        private FormViewModel _selectedForm;
        private string _profileName;
        private int _canvasWidth;
        private int _canvasHeight;

        public ObservableCollection<FormViewModel> Forms { get; } = new ObservableCollection<FormViewModel>();

        public FormViewModel SelectedForm
        {
            get { return _selectedForm; }
            set { SetProperty(ref _selectedForm, value); }
        }

        /// <summary>
        /// Null after every Load. It is set only by LoadFromFile, after a file has loaded without
        /// error.
        /// </summary>
        public Observable<string> ProfilePath { get; } = new Observable<string>();

        public ObservableCollection<RecentFileForOpenViewModel> RecentFilesForOpen { get; } = new ObservableCollection<RecentFileForOpenViewModel>();

        public string ProfileName
        {
            get => _profileName;
            // Goes through the undo-tracked SetProperty below, so a rename can be undone.
            set => SetProperty((x, v) => x._profileName = v, _profileName, value);
        }

        public int CanvasWidth
        {
            get => _canvasWidth;
            set => SetProperty((x, v) => x._canvasWidth = v, _canvasWidth, value);
        }

        public int CanvasHeight
        {
            get => _canvasHeight;
            set => SetProperty((x, v) => x._canvasHeight = v, _canvasHeight, value);
        }

        /// <summary>
        /// Set to true only after a file or built-in profile loads. Load resets it to false, so
        /// after NewFile it stays false and no save prompt is shown.
        /// </summary>
        public Observable<bool> HasLoadedProfile { get; } = new Observable<bool>();

        public DesignerViewModel(UndoRedoManager undoRedo, RecentFilesManager recentFiles, MessageCreator messageCreator, AppSettingsManager appSettingsManager,
            UpdateService updateService)
        {
            _undoRedo = undoRedo;
            _recentFiles = recentFiles;
            _messageCreator = messageCreator;
            _appSettingsManager = appSettingsManager;
            // The controller receives this view model and the same message creator, so update
            // dialogs share the designer's UI.
            _updateController = new UpdatesController(updateService, _appSettingsManager, this, _messageCreator);

            // The 800x600 defaults are assigned to the fields, not the properties, so they do not
            // create undo entries.
            _canvasWidth = 800;
            _canvasHeight = 600;
            UpdateRecentFiles();
        }

        private void UpdateRecentFiles()
        {
            // The list is rebuilt from scratch. Each entry gets LoadFromFile as its callback, so
            // opening a recent file also asks to save first.
            RecentFilesForOpen.Clear();
            foreach (var file in _recentFiles.Get())
            {
                RecentFilesForOpen.Add(new RecentFileForOpenViewModel(file, LoadFromFile));
            }

            OnPropertyChanged(nameof(RecentFilesForOpen));
        }

        /// <summary>
        /// A new command object is built each time the property is read, with availability taken
        /// from the undo manager's CanUndo fact.
        /// </summary>
        public ICommand Undo => new DelegatingCommand(() => _undoRedo.Undo(), new Fact(_undoRedo.CanUndo));

        public ICommand Redo => new DelegatingCommand(() => _undoRedo.Redo(), new Fact(_undoRedo.CanRedo));

        public ICommand OpenFile => new DelegatingCommand(OpenFileImpl);

        private void OpenFileImpl()
        {
            var dialog = new OpenFileDialog();
            dialog.Filter = "Файл интерфейса (*.xml)|*.xml|Все файлы (*.*)|*.*";
            dialog.Title = "Выберите файл интерфейса";
            // A cancelled dialog leaves the current profile untouched.
            if (!dialog.ShowDialog())
            {
                return;
            }

            LoadFromFile(dialog.FileName);
        }

        /// <summary>
        /// Each name is a resource looked up next to DefaultProfiles by LoadStandardProfile.
        /// </summary>
        public ICommand LoadNorsazo => new DelegatingCommand(() => LoadStandardProfile("Norsazo800x600.xml"));
        public ICommand LoadStandard => new DelegatingCommand(() => LoadStandardProfile("StandardRU800x600.xml"));
        public ICommand LoadStandardNoSumRU => new DelegatingCommand(() => LoadStandardProfile("StandardNoSumRU800x600.xml"));
        public ICommand LoadStandardKZ => new DelegatingCommand(() => LoadStandardProfile("StandardKZ800x600.xml"));
        public ICommand LoadStandardTM => new DelegatingCommand(() => LoadStandardProfile("StandardTM800x600.xml"));

        public ICommand Exit => new DelegatingCommand(ExitImpl);

        private void ExitImpl()
        {
            // Exit is aborted if the user cancels the prompt or the save fails.
            if (!SaveProfileIfNessesery())
            {
                return;
            }
            Environment.Exit(0);
        }

        /// <summary>
        /// Returns true when the caller may discard the current profile. No loaded profile gives
        /// true without asking. Cancel (null) gives false, No gives true, and Yes returns
        /// SaveFileImpl's result, so a cancelled save dialog or a write error also aborts the
        /// caller.
        /// </summary>
        private bool SaveProfileIfNessesery()
        {
            if (!HasLoadedProfile.Value)
            {
                return true;
            }

            var res = _messageCreator.AskUserYesNoCancel("Сохранить текущий профиль?");
            if (res == null)
            {
                return false;
            }

            if (res == false)
            {
                return true;
            }

            return SaveFileImpl();
        }

        public ICommand NewFile => new DelegatingCommand(NewFileImpl);

        private void NewFileImpl()
        {
            if (SaveProfileIfNessesery())
            {
                // An empty Profile is serialized and sent through Load, so a new document gets the
                // same reset as a loaded one.
                Load(XmlSerializationHelper.XmlSerialize(new Profile()));
            }
        }

        /// <summary>
        /// Saving is enabled only while at least one form exists. The Fact watches the Forms
        /// collection for changes.
        /// </summary>
        public ICommand SaveFile => new DelegatingCommand(() => SaveFileImpl(), new Fact(Forms, () => Forms.Count > 0));

        private bool SaveFileImpl()
        {
            var dialog = new SaveFileDialog();
            dialog.Title = "Укажите файл для сохранения интерфейса";
            // Proposes the profile name as the file name; for example, "Main" becomes "Main.xml".
            // An empty name keeps the dialog's own default.
            dialog.FileName = string.IsNullOrEmpty(ProfileName) ? dialog.FileName : ProfileName + ".xml";
            dialog.Filter = "Файл интерфейса (*.xml)|*.xml|Все файлы (*.*)|*.*";
            if (!dialog.ShowDialog())
            {
                return false;
            }

            try
            {
                // Only the name and the forms are saved; canvas size and ProfilePath are not part
                // of the file.
                var profile = new Profile()
                {
                    Name = ProfileName,
                    Forms = Forms.Select(x => x.ToForm()).ToList()
                };

                var content = XmlSerializationHelper.XmlSerialize(profile);
                // Serialization and write errors both land in the catch below. A successful save
                // does not update ProfilePath or the recent files list.
                File.WriteAllText(dialog.FileName, content, Encoding.UTF8);
                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Ошибка сохранения интерфейса");
                _messageCreator.ShowError($"Ошибка сохранения интерфейса:{Environment.NewLine}{ex}");
                return false;
            }
        }

        /// <summary>
        /// Reading and parsing have separate try blocks so the user sees which step failed.
        /// </summary>
        private void LoadFromFile(string profilePath)
        {
            if (!SaveProfileIfNessesery())
            {
                return;
            }

            string content;
            try
            {
                content = File.ReadAllText(profilePath, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Ошибка чтения файла интерфейса '{profilePath}'");
                _messageCreator.ShowError($"Ошибка чтения файла интерфейса:{Environment.NewLine}{ex}");
                return;
            }

            try
            {
                Load(content);
                // Must come after Load, because Load resets ProfilePath to null.
                ProfilePath.Value = profilePath;

                // A file joins the recent list only after it loads successfully.
                _recentFiles.Add(profilePath);
                UpdateRecentFiles();

                HasLoadedProfile.Value = true;
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Ошибка загрузки интерфейса");
                _messageCreator.ShowError($"Ошибка загрузки интерфейса:{Environment.NewLine}{ex}");
            }
        }

        private void LoadStandardProfile(string prrofileName)
        {
            if (!SaveProfileIfNessesery())
            {
                return;
            }

            try
            {
                // Reads the resource text by name; a missing resource ends up in the catch with
                // the usual error message.
                var profile = ResourceHelper.GetResource(typeof(DefaultProfiles), prrofileName);
                Load(profile);

                HasLoadedProfile.Value = true;
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Ошибка загрузки интерфейса '{prrofileName}'");
                _messageCreator.ShowError($"Ошибка загрузки интерфейса:{Environment.NewLine}{ex}");
            }
        }

        private void Load(string content)
        {
            // Deserializing before Forms.Clear means malformed XML throws while the current forms
            // are still intact.
            var profile = XmlSerializationHelper.XmlDeserialize<Profile>(content);

            Forms.Clear();
            // The flag is cleared here, and only the callers set it back to true after a
            // successful load.
            HasLoadedProfile.Value = false;

            foreach (var formDto in profile.Forms)
            {
                // Each form shares the undo manager and gets this view model as its owner.
                var formVm = new FormViewModel(formDto, _undoRedo, this, _messageCreator);
                Forms.Add(formVm);
            }

            // Writes the field directly and raises the change notification itself, so loading does
            // not create an undo entry.
            _profileName = profile.Name;
            OnPropertyChanged(nameof(ProfileName));

            ProfilePath.Value = null;       // Создали профиль заново, по этому сбрасываем путь.
            SelectedForm = Forms.FirstOrDefault();
            // Clearing history keeps Undo from stepping back into the previous profile.
            _undoRedo.Clear();
        }

        public void EnsureSelected(FormViewModel form)
        {
            // Skips the assignment when the form is already selected, so no redundant change
            // notification is raised.
            if (SelectedForm == form)
            {
                return;
            }

            SelectedForm = form;
        }

        public ICommand ShowSettings => new DelegatingCommand(ShowSettingsImpl);

        private void ShowSettingsImpl()
        {
            // The dialog edits a copy of the canvas size. The values are applied only when it
            // returns true.
            var dlg = new SettingsDialog();

            var vm = new SettingsViewModel(_messageCreator, _appSettingsManager, _updateController);
            vm.CanvasWidth = CanvasWidth;
            vm.CanvasHeight = CanvasHeight;
            dlg.DataContext = vm;
            var res = dlg.ShowDialog();
            if (res == true)
            {
                // Assigned through the undoable setters, so a canvas resize from settings can be
                // undone.
                CanvasWidth = vm.CanvasWidth;
                CanvasHeight = vm.CanvasHeight;
            }
        }

        public ICommand ShowLogsFolder => new DelegatingCommand(ShowLogsFolderImpl);

        private void ShowLogsFolderImpl()
        {
            try
            {
                // Builds the path under the common application data folder, for example
                // C:\ProgramData on typical Windows installs.
                var logsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "RALRELIN", "PriceChecker", "Designer", "Logs");
                // Passing a folder path to Process.Start opens it in the shell. Failures are only
                // logged; the user sees no message.
                Process.Start(logsFolder);
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Ошибка открытия папки с логами");
            }
        }

        public Observable<bool> CanCheckForUpdates => _updateController.CanCheckForUpdates;

        /// <summary>
        /// The command is enabled by the controller's CanCheckForUpdates observable.
        /// </summary>
        public ICommand CheckForUpdates => new DelegatingCommand(CheckForUpdatesImpl, new Fact(CanCheckForUpdates));

        /// <summary>
        /// Async void: the command returns at the first await, and later exceptions are not passed
        /// back to the caller.
        /// </summary>
        private async void CheckForUpdatesImpl()
        {
            await _updateController.CheckForUpdates();
        }

        public bool CanClose()
        {
            // Closing is allowed only when the save prompt allows it, the same rule as Exit.
            return SaveProfileIfNessesery();
        }

        public async void OnLoaded()
        {
            await _updateController.OnLoaded();
        }

        private void SetProperty<T>(Action<DesignerViewModel, T> setter, T oldValue, T newValue, [CallerMemberName] string member = null)
        {
            // Equal values are ignored, so no empty undo steps are recorded.
            if (Equals(oldValue, newValue))
            {
                return;
            }

            // The field is not assigned here. The setter runs inside the undo command, and each
            // run also raises PropertyChanged for the calling member's name, so undo and redo both
            // refresh the binding.
            _undoRedo.Add(new ValueChangeUndoRedoCommand<DesignerViewModel, T>(this, (t, v) =>
            {
                setter(t, v);
                OnPropertyChanged(member);
            }, oldValue, newValue), true);
        }
    }
}

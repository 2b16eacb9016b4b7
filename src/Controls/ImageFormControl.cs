/*
 * Holds the image path of one form control and lets the user pick a new image through a file
 * dialog. A chosen file is checked by decoding it before it is kept. Every change of the path goes
 * through the shared undo/redo manager, and Serialize writes the current path back into the
 * control description.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using PriceChecker.Designer.Infrastructure;
using PriceChecker.Designer.Refs.Infrastructure;
using PriceChecker.Designer.UndoRedo;
using Shell.Exchange.Online.InfoKey.DeviceProfile;

namespace PriceChecker.Designer.ViewModels.Controls
{
    public class ImageFormControl : BasicViewModel, IFormControl
    {
        private readonly UndoRedoManager _undoRedo;
        private readonly FormControlViewModel _owner;
        private readonly MessageCreator _messageCreator;
        private string _imagePath;

        /// <summary>
        /// The starting path comes from the description, and no undo step is recorded for it.
        /// </summary>
        public ImageFormControl(Control description, UndoRedoManager undoRedo, FormControlViewModel owner, MessageCreator messageCreator)
        {
            _undoRedo = undoRedo;
            _owner = owner;
            _messageCreator = messageCreator;
            _imagePath = description.Image;
        }

        /// <summary>
        /// Undoable: each apply or revert reselects the owner.
        /// </summary>
        public string ImagePath
        {
            get => _imagePath;
            set
            {
                if (_imagePath == value)
                    return;

                // The setter only records a command. The field is written inside the lambda, which
                // the manager runs now (execute is true) and again on each undo and redo. The
                // equality check above keeps a repeated value from becoming an empty undo step.
                _undoRedo.Add(new ValueChangeUndoRedoCommand<ImageFormControl, string>(this, (t, v) =>
                {
                    _owner.EnsureSelected();
                    t._imagePath = v;
                    t.OnPropertyChanged(nameof(ImagePath));
                }, _imagePath, value), true);
            }
        }

        /// <summary>
        /// A new command object is built each time this property is read.
        /// </summary>
        public ICommand ChooseImage => new DelegatingCommand(ChooseImageImpl);

        private void ChooseImageImpl()
        {
            var dialog = new OpenFileDialog();
            dialog.Title = "Выберите изображение";
            dialog.Filter = "Изображения (*.png;*.jpg;*.bmp;*.gif)|*.png;*.jpg;*.jpeg;*.bmp;*.gif|Все файлы (*.*)|*.*";
            // The wrapper gives false on both cancel and close, and then nothing changes.
            if (!dialog.ShowDialog())
            {
                return;
            }

            try
            {
                // OnLoad reads the whole file at once, so a file that is not an image fails here
                // and is reported instead of stored. The decoded image itself is dropped.
                BitmapDecoder.Create(new Uri(dialog.FileName), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
            catch (Exception ex)
            {
                _messageCreator.ShowError($"Файл не является изображением:{Environment.NewLine}{ex.Message}");
                return;
            }

            // Setting the property, rather than the field, makes the choice a single undoable
            // step.
            ImagePath = dialog.FileName;
        }

        public void Serialize(Control control)
        {
            control.Image = ImagePath;
        }
    }
}

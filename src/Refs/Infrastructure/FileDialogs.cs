/*
 * Thin wrappers over the WPF open and save dialogs that expose the title, filter and file name.
 * Each wrapper owns one dialog instance.
 */
namespace PriceChecker.Designer.Refs.Infrastructure
{
    public class FileDialog<TDialog> where TDialog : Microsoft.Win32.FileDialog, new()
    {
        private readonly TDialog _dialog = new TDialog();

        public string Title { get => _dialog.Title; set => _dialog.Title = value; }

        public string Filter { get => _dialog.Filter; set => _dialog.Filter = value; }

        public string FileName { get => _dialog.FileName; set => _dialog.FileName = value; }

        /// <summary>
        /// The platform dialog returns a nullable bool. Cancel, close and null all give false here.
        /// </summary>
        public bool ShowDialog() => _dialog.ShowDialog() == true;
    }

    public class OpenFileDialog : FileDialog<Microsoft.Win32.OpenFileDialog>
    {
    }

    public class SaveFileDialog : FileDialog<Microsoft.Win32.SaveFileDialog>
    {
    }
}

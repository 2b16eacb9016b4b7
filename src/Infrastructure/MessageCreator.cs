/*
 * Shows message boxes that all use one fixed caption, for errors, information and questions. For
 * questions, the pressed button is turned into a bool.
 */
using System.Windows;

namespace PriceChecker.Designer.Infrastructure
{
    public class MessageCreator
    {
        private const string Caption = "Дизайнер профилей";

        public void ShowError(string message) => MessageBox.Show(message, Caption, MessageBoxButton.OK, MessageBoxImage.Error);

        public void ShowInfo(string message) => MessageBox.Show(message, Caption, MessageBoxButton.OK, MessageBoxImage.Information);

        /// <summary>
        /// Any answer other than Yes gives false.
        /// </summary>
        public bool AskUserYesNo(string question) =>
            MessageBox.Show(question, Caption, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;

        /// <summary>
        /// Null when the user cancels.
        /// </summary>
        public bool? AskUserYesNoCancel(string question)
        {
            var res = MessageBox.Show(question, Caption, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
            // Yes gives true, No gives false and Cancel gives null.
            return res == MessageBoxResult.Cancel ? (bool?)null : res == MessageBoxResult.Yes;
        }
    }
}

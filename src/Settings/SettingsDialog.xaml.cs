/*
 * Code-behind of the settings window. OK closes it with a true result only when the view model
 * saved without error; otherwise the window stays open.
 */
using System.Windows;

namespace PriceChecker.Designer.Settings
{
    public partial class SettingsDialog : Window
    {
        public SettingsDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            if (((SettingsViewModel)DataContext).Save())
                DialogResult = true;
        }
    }
}

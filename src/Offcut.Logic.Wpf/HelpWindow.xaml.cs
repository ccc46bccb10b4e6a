/*
 * Code-behind for the help window, which shows the license status taken from the shared
 * LicenseService instance. The status text and button caption are refreshed when the window is
 * built, and again after the activation dialog closes with a true result.
 */
using System.Windows;
using Offcut.Logic.Services.Licensing;
using Offcut.Logic.Views;

namespace Offcut.Logic
{
    public partial class HelpWindow : Window
    {
        private readonly LicenseService _license = LicenseService.Instance;

        public HelpWindow()
        {
            InitializeComponent();
            RefreshLicenseStatus();
        }

        public void RefreshLicenseStatus()
        {
            // Initialize runs on every refresh so the text reflects the service's current state,
            // such as a key that was just entered.
            _license.Initialize();
            LicenseStatusText.Text = _license.GetStatusUiText();
            EnterKeyButton.Content = _license.IsLicensed ? "View License…" : "Enter License Key…";
        }

        private void EnterKeyButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The window opens with mandatoryGate set to false because it is reached from help,
            // and this window owns it.
            var win = new ActivationWindow(mandatoryGate: false)
            {
                Owner = this
            };
            if (win.ShowDialog() == true)
            {
                RefreshLicenseStatus();
            }
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

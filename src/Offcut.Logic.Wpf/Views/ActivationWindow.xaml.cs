/*
 * License key dialog in two modes: optional with Cancel, or a mandatory gate with Quit that
 * refuses to close until the app may run. Activate passes the key to the shared license service,
 * reinitializes it on success and closes with a true result; failures show the service's message.
 * When already licensed, key entry is disabled and Activate just closes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Offcut.Logic.Services.Licensing;

namespace Offcut.Logic.Views;

public partial class ActivationWindow : Window
{
    private readonly LicenseService _license = LicenseService.Instance;
    private readonly bool _mandatoryGate;
    private bool _closingForAppQuit;

    public ActivationWindow(bool mandatoryGate = false)
    {
        _mandatoryGate = mandatoryGate;
        InitializeComponent();

        _license.Initialize();

        SecondaryButton.Content = mandatoryGate ? "Quit" : "Cancel";
        SecondaryButton.IsCancel = !mandatoryGate;

        if (mandatoryGate)
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ShowInTaskbar = true;
            Topmost = true;
            // Topmost only for the first appearance, bringing the gate forward without keeping it
            // above other windows.
            Loaded += (_, _) => Topmost = false;
            IntroTextBlock.Text = "Your Offcut Logic trial has ended. Enter your license key from your purchase email, or Quit to exit.";
        }
        else
        {
            IntroTextBlock.Text = _license.GetActivationIntroText();
        }

        if (_license.IsLicensed)
        {
            KeyTextBox.IsEnabled = false;
            ActivateButton.IsEnabled = false;
            IntroTextBlock.Text = _license.GetStatusUiText();
        }

        ErrorTextBlock.Text = string.Empty;
        ErrorTextBlock.Visibility = Visibility.Collapsed;
    }

    protected override void OnClosing(CancelEventArgs e)
    {
        // Blocks closing a mandatory gate, including from the title bar, unless Quit was pressed,
        // a license now exists, or launching is still allowed.
        if (_mandatoryGate && !_closingForAppQuit && !_license.IsLicensed && !_license.CanLaunch())
        {
            e.Cancel = true;
            return;
        }

        base.OnClosing(e);
    }

    private async void Activate_Click(object sender, RoutedEventArgs e)
    {
        ErrorTextBlock.Visibility = Visibility.Collapsed;
        ErrorTextBlock.Text = string.Empty;

        if (_license.IsLicensed)
        {
            DialogResult = true;
            Close();
            return;
        }

        // Inputs stay disabled during the awaited call so a second click cannot start another
        // activation; finally re-enables them on every path.
        ActivateButton.IsEnabled = false;
        KeyTextBox.IsEnabled = false;
        try
        {
            var result = await _license.TryActivateAsync(KeyTextBox.Text);
            if (!result.Success)
            {
                ErrorTextBlock.Text = result.Message;
                ErrorTextBlock.Visibility = Visibility.Visible;
                return;
            }

            _license.Initialize();
            DialogResult = true;
            Close();
        }
        finally
        {
            KeyTextBox.IsEnabled = true;
            ActivateButton.IsEnabled = true;
        }
    }

    private void Secondary_Click(object sender, RoutedEventArgs e)
    {
        // Quit on the mandatory gate sets the flag that lets OnClosing allow the close; for the
        // optional dialog it stays false.
        _closingForAppQuit = _mandatoryGate;
        DialogResult = false;
        Close();
    }
}

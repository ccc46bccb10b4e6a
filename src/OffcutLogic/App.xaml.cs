/*
 * Blocks startup until the license service allows launch, showing a modal activation window on
 * each failed check and reloading license state afterwards. Cancelling activation shuts the app
 * down; otherwise the main window is shown.
 */
using System.Windows;
using Offcut.Logic.Services.Licensing;
using Offcut.Logic.Views;

namespace Offcut.Logic.App;

public partial class App : Application
{
    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);

        var license = LicenseService.Instance;
        license.Initialize();
        while (!license.CanLaunch())
        {
            var act = new ActivationWindow(mandatoryGate: true)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ShowInTaskbar = true
            };
            act.ShowDialog();
            // Reloads license state the activation window may have changed, so the following check
            // sees it.
            license.Initialize();
            // DialogResult is nullable, so closing the window (null) quits just like false.
            if (act.DialogResult != true)
            {
                Shutdown();
                return;
            }

            if (license.CanLaunch())
                break;

            MessageBox.Show(
                "Activation was not finished. Paste the license key from your purchase email, or Quit to exit.",
                "Offcut Logic — License",
                MessageBoxButton.OK,
                MessageBoxImage.Information);
        }

        var main = new MainWindow
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen
        };
        // WPF makes the first window created the MainWindow, which may have been an activation
        // window, so it is set explicitly.
        MainWindow = main;
        main.Show();
    }
}

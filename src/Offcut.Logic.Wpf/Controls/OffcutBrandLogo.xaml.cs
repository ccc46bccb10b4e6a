using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Offcut.Logic;

/// <summary>Uses the real logo PNG when present; otherwise a text placeholder.</summary>
public partial class OffcutBrandLogo : UserControl
{
    public OffcutBrandLogo() => InitializeComponent();

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        try
        {
            // The assembly name in this URI must match the built assembly, or the image is never
            // found.
            var uri = new Uri("pack://application:,,,/Offcut.Logic.Wpf;component/Assets/Images/logo-full.png", UriKind.Absolute);
            // If the resource is absent this constructor throws, so the visibility swap below
            // never runs and the placeholder stays shown.
            LogoImage.Source = new BitmapImage(uri);
            LogoImage.Visibility = Visibility.Visible;
            LogoPlaceholder.Visibility = Visibility.Collapsed;
        }
        catch
        {
            // PNG missing — keep placeholder (drop logo-full.png in Assets/Images to display the real mark).
        }
    }
}

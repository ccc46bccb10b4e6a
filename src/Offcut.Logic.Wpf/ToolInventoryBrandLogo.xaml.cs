/*
 * Swaps the placeholder for the logo when the control loads, reading the picture from an embedded
 * resource by pack URI; any failure while building the image leaves the placeholder visible.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Offcut.Logic;

/// <summary>Tool Inventory window logo — pack URI only (Assets/Images/tool-inventory-logo.png).</summary>
public partial class ToolInventoryBrandLogo : UserControl
{
    public ToolInventoryBrandLogo()
    {
        InitializeComponent();
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        try
        {
            var uri = new Uri(
                "pack://application:,,,/Offcut.Logic.Wpf;component/Assets/Images/tool-inventory-logo.png",
                UriKind.Absolute);
            LogoImage.Source = new BitmapImage(uri);
            // Image is shown and placeholder hidden only after the bitmap was created without
            // throwing.
            LogoImage.Visibility = Visibility.Visible;
            LogoPlaceholder.Visibility = Visibility.Collapsed;
        }
        catch
        {
            /* keep placeholder text */
        }
    }
}

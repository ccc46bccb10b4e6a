/*
 * Switches a tool-brand editor between a plain text box and a catalog combo box, depending on
 * whether the category uses the brand picker. In combo mode, picking the catalog's custom label
 * shows a second text box for a typed name. ResolveBrand reads the brand back from whichever
 * controls are active, and SelectBrand fills them from a stored name. Both rely on Refresh having
 * already loaded the combo for the same category.
 */
using System.Linq;
using System.Windows.Controls;
using Offcut.Logic.Core;

namespace Offcut.Logic;

internal static class ShopToolBrandPicker
{
    private const string CustomBrandChoice = ShopToolBrandCatalog.CustomLabel;

    public static void Refresh(ShopToolCategory category, ComboBox brandCombo, TextBox brandBox, TextBox brandCustomBox)
    {
        if (!ShopToolBrandCatalog.UsesBrandPicker(category))
        {
            brandCombo.Visibility = System.Windows.Visibility.Collapsed;
            brandCustomBox.Visibility = System.Windows.Visibility.Collapsed;
            brandBox.Visibility = System.Windows.Visibility.Visible;
            brandCombo.ItemsSource = null;
            return;
        }

        brandBox.Visibility = System.Windows.Visibility.Collapsed;
        brandCombo.Visibility = System.Windows.Visibility.Visible;
        brandCombo.ItemsSource = ShopToolBrandCatalog.ForCategory(category);
        // Choosing the first entry and then syncing visibility clears any custom box left visible
        // by the previous category.
        brandCombo.SelectedIndex = 0;
        UpdateCustomVisibility(brandCombo, brandCustomBox);
    }

    public static void UpdateCustomVisibility(ComboBox brandCombo, TextBox brandCustomBox)
    {
        // Only an exact, case-sensitive match on the custom label counts, so a brand that merely
        // looks similar stays a normal catalog choice.
        var isCustom = brandCombo.SelectedItem is string name
                       && string.Equals(name, CustomBrandChoice, System.StringComparison.Ordinal);
        brandCustomBox.Visibility = isCustom ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        if (isCustom)
        {
            brandCustomBox.Focus();
        }
    }

    public static string ResolveBrand(ShopToolCategory category, ComboBox brandCombo, TextBox brandBox, TextBox brandCustomBox)
    {
        if (!ShopToolBrandCatalog.UsesBrandPicker(category))
        {
            return brandBox.Text.Trim();
        }

        if (brandCombo.SelectedItem is string selected
            && !string.Equals(selected, CustomBrandChoice, System.StringComparison.Ordinal))
        {
            return selected;
        }

        // This is reached when the custom label is selected or nothing is selected, so the typed
        // custom name is returned.
        return brandCustomBox.Text.Trim();
    }

    public static void SelectBrand(ShopToolCategory category, ComboBox brandCombo, TextBox brandBox, TextBox brandCustomBox, string brandName)
    {
        if (!ShopToolBrandCatalog.UsesBrandPicker(category))
        {
            brandBox.Text = brandName;
            return;
        }

        // The match ignores case, so a stored name differing only in capitals selects the catalog
        // entry and takes the catalog's spelling. Names not in the catalog are shown as the custom
        // choice, with the name placed in the custom box.
        var match = ShopToolBrandCatalog.ForCategory(category).FirstOrDefault(b =>
            string.Equals(b, brandName, System.StringComparison.OrdinalIgnoreCase));
        if (match is not null && !string.Equals(match, CustomBrandChoice, System.StringComparison.Ordinal))
        {
            brandCombo.SelectedItem = match;
            brandCustomBox.Clear();
        }
        else
        {
            brandCombo.SelectedItem = CustomBrandChoice;
            brandCustomBox.Text = brandName;
        }

        UpdateCustomVisibility(brandCombo, brandCustomBox);
    }
}

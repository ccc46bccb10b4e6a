/*
 * Holds constant identifiers for the licensing proxy app and the expected product.
 */
namespace Offcut.Logic.Services.Licensing;

/// <summary>Shared licensing constants.</summary>
internal static class OffcutLicensingOptions
{
    public const string ProxyAppId = "YOUR_PROXY_APP_ID";
    public const string ExpectedCreemProductId = "YOUR_CREEM_PRODUCT_ID";
}

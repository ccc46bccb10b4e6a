/*
 * Result handed to callers of TryActivateAsync without any ids; success has an empty message and
 * limit failures carry the shared limit text.
 */
namespace Offcut.Logic.Services.Licensing;

public readonly record struct LicenseActivationResult(bool Success, string Message, bool ActivationLimitReached)
{
    public static LicenseActivationResult Ok() => new(true, string.Empty, false);

    public static LicenseActivationResult Fail(string message) => new(false, message, false);

    public static LicenseActivationResult ForActivationLimit() =>
        new(false, LannoTroLicenseClient.ActivationLimitReachedMessage, true);
}

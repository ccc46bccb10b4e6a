/*
 * Outcome of one proxy call. The factories keep fields consistent: success has an empty message,
 * failures have null ids, and only ForActivationLimit sets ActivationLimitReached.
 */
namespace Offcut.Logic.Services.Licensing;

public readonly record struct LannoTroLicenseResult(
    bool Success,
    string? InstanceId,
    string? ProductId,
    string Message,
    bool ActivationLimitReached)
{
    public static LannoTroLicenseResult Ok(string instanceId, string? productId = null) =>
        new(true, instanceId, productId, string.Empty, false);

    public static LannoTroLicenseResult Fail(string message) => new(false, null, null, message, false);

    public static LannoTroLicenseResult ForActivationLimit() =>
        new(false, null, null, LannoTroLicenseClient.ActivationLimitReachedMessage, true);
}

/*
 * Decides whether the app may run by combining a stored license with a 14-day trial clock, both
 * kept as files in the app data directory. Each public query first calls Initialize, which rereads
 * the DPAPI-encrypted license file and loads or creates the trial start file only when no license
 * loads. TryActivateAsync sends a pasted key and a persisted device name through
 * LannoTroLicenseClient; on success it writes the encrypted license file and sets IsLicensed.
 * Every Initialize call resets IsLicensed, while TrialStartedUtc is set only when unlicensed.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Text.Json;

namespace Offcut.Logic.Services.Licensing;

/// <summary>Trial clock + Creem Purchase license activation through the license proxy.</summary>
public sealed class LicenseService
{
    /// <summary>
    /// The private constructor below keeps this the single instance.
    /// </summary>
    public static LicenseService Instance { get; } = new();

    public const string ActivationLimitReachedMessage = LannoTroLicenseClient.ActivationLimitReachedMessage;

    private const int TrialDays = 14;
    private const string TrialFileName = "trial-state.json";
    private const string LicenseFileName = "license-envelope.bin";
    private static readonly JsonSerializerOptions JsonOpt = new() { PropertyNameCaseInsensitive = true };
    /// <summary>
    /// Extra entropy used for both Protect and Unprotect. Changing it makes existing license files
    /// undecryptable, and TryLoadLicenseEnvelope then deletes them.
    /// </summary>
    private static readonly byte[] ProtectedEntropy = Encoding.UTF8.GetBytes("Offcut.Logic.LicenseBlob.v1");

    private readonly LannoTroLicenseClient _licenseClient = new();

    private LicenseService()
    {
    }

    /// <summary>
    /// Creates the app data directory if needed, so every file read and write below finds it; each
    /// path lookup checks again.
    /// </summary>
    private static string AppDir
    {
        get
        {
            var dir = AppDataPaths.AppDirectory;
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            return dir;
        }
    }

    private static string TrialPath => Path.Combine(AppDir, TrialFileName);

    private static string LicensePath => Path.Combine(AppDir, LicenseFileName);

    public bool IsLicensed { get; private set; }

    public DateTime TrialStartedUtc { get; private set; }

    /// <summary>
    /// For example, a trial started at midnight on day 1 has its deadline at midnight on day 15.
    /// </summary>
    public DateTime TrialDeadlineUtc => TrialStartedUtc.AddDays(TrialDays);

    /// <summary>
    /// IsLicensed is reset before loading, so a license file deleted since the last call is
    /// noticed. The trial file is touched only when unlicensed, so a licensed run never creates
    /// one.
    /// </summary>
    public void Initialize()
    {
        IsLicensed = false;
        TryLoadLicenseEnvelope();
        if (IsLicensed)
        {
            return;
        }

        EnsureTrialClock();
    }

    public bool CanLaunch()
    {
        Initialize();
        if (IsLicensed)
        {
            return true;
        }

        // The deadline moment itself still counts as inside the trial.
        return DateTime.UtcNow <= TrialDeadlineUtc;
    }

    public string GetStatusUiText()
    {
        Initialize();
        if (IsLicensed)
        {
            return "Licensed on this Windows profile. Key stored locally (re-enter if you change PCs).";
        }

        var now = DateTime.UtcNow;
        if (now > TrialDeadlineUtc)
        {
            return "Trial ended. Enter your Offcut Logic license key from your purchase email.";
        }

        // Remaining hours are rounded up to whole days: 30 hours left is 1.25 days and is shown as
        // 2. Max keeps the value from going below zero.
        var days = (int)Math.Ceiling(Math.Max(0d, (TrialDeadlineUtc - now).TotalHours) / 24.0);
        return $"Trial: about {days} day(s) left (ends {TrialDeadlineUtc:yyyy-MM-dd} UTC).";
    }

    public string GetActivationIntroText()
    {
        Initialize();
        if (IsLicensed)
        {
            return "This copy is already licensed.";
        }

        if (DateTime.UtcNow > TrialDeadlineUtc)
        {
            return "Your 14-day trial has ended. Paste the license key from your Offcut Logic purchase email.";
        }

        // Uses the same rounding as GetStatusUiText; for example, one hour left shows as 1 day.
        var days = (int)Math.Ceiling(Math.Max(0d, (TrialDeadlineUtc - DateTime.UtcNow).TotalHours) / 24.0);
        return $"About {days} day(s) left in your trial. Enter a license key now or keep using the trial.";
    }

    /// <summary>Activate a Creem Purchase key via the license proxy and bind this PC.</summary>
    public async Task<LicenseActivationResult> TryActivateAsync(string pastedKey, CancellationToken cancellationToken = default)
    {
        // An already licensed copy returns success without contacting the server.
        Initialize();
        if (IsLicensed)
        {
            return LicenseActivationResult.Ok();
        }

        var trimmed = pastedKey.Trim();

        if (trimmed.Length == 0)
        {
            return LicenseActivationResult.Fail("Paste the license key from your purchase email.");
        }

        // Short letter-only phrases are rejected locally before any network call is made.
        if (LooksLikeLegacyUnlockPhrase(trimmed))
        {
            return LicenseActivationResult.Fail(
                "Paste the full license key from your purchase email — it is longer and usually contains dashes.");
        }

        // The persisted name is reused across attempts, so repeated activations from this profile
        // send the same instance name.
        var deviceName = GetOrCreateDeviceName();
        var activation = await _licenseClient
            .ActivateAsync(trimmed, deviceName, cancellationToken);

        // A success without an instance id counts as failure because there would be nothing to
        // store. The limit case keeps its own result.
        if (!activation.Success || string.IsNullOrWhiteSpace(activation.InstanceId))
        {
            return activation.ActivationLimitReached
                ? LicenseActivationResult.ForActivationLimit()
                : LicenseActivationResult.Fail(activation.Message);
        }

        // If saving fails, activation is reported as failed and IsLicensed stays false, so the
        // next attempt goes to the server again.
        try
        {
            SaveLicenseEnvelope(trimmed, activation.InstanceId);
        }
        catch (Exception ex)
        {
            return LicenseActivationResult.Fail("Could not save license: " + ex.Message);
        }

        IsLicensed = true;
        return LicenseActivationResult.Ok();
    }

    /// <summary>
    /// Loads or creates the trial start, normalizes it to UTC and writes it back on every call.
    /// </summary>
    private void EnsureTrialClock()
    {
        var now = DateTime.UtcNow;
        try
        {
            DateTime started;
            if (File.Exists(TrialPath))
            {
                var dto = JsonSerializer.Deserialize<TrialFileDto>(File.ReadAllText(TrialPath), JsonOpt);
                // A missing, unparsable-to-null or default timestamp restarts the trial at the
                // current time.
                if (dto is null || dto.TrialStartedUtc == default)
                {
                    started = now;
                }
                else if (dto.TrialStartedUtc.Kind == DateTimeKind.Unspecified)
                {
                    // A timestamp without a kind is taken as already UTC rather than converted
                    // from local time.
                    started = DateTime.SpecifyKind(dto.TrialStartedUtc, DateTimeKind.Utc);
                }
                else
                {
                    started = dto.TrialStartedUtc.Kind == DateTimeKind.Utc ? dto.TrialStartedUtc : dto.TrialStartedUtc.ToUniversalTime();
                }
            }
            else
            {
                started = now;
            }

            // A start more than two minutes in the future is clamped to now. For example, a start
            // one hour ahead becomes now, while one minute ahead is kept.
            if (started > now.AddMinutes(2))
            {
                started = now;
            }

            TrialStartedUtc = started;
            // Rewriting the file on every call stores the normalized UTC value and creates the
            // file on first run.
            File.WriteAllText(TrialPath, JsonSerializer.Serialize(new TrialFileDto { TrialStartedUtc = TrialStartedUtc }, JsonOpt));
        }
        catch
        {
            // On any read, parse or write error, the trial restarts at now and the file is
            // removed, so the next run also starts from that run's current time.
            TrialStartedUtc = now;
            try
            {
                File.Delete(TrialPath);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Sets IsLicensed only when the file decrypts for the current Windows user and holds both a
    /// key and an instance id. A missing file leaves things unchanged, and any other failure
    /// deletes the file. The stored key is not rechecked with the server here.
    /// </summary>
    private void TryLoadLicenseEnvelope()
    {
        try
        {
            if (!File.Exists(LicensePath))
            {
                return;
            }

            var cipher = File.ReadAllBytes(LicensePath);
            // CurrentUser scope means only the same Windows user who wrote the file can decrypt
            // it; otherwise Unprotect throws and the catch below runs.
            var plain = ProtectedData.Unprotect(cipher, ProtectedEntropy, DataProtectionScope.CurrentUser);
            var json = Encoding.UTF8.GetString(plain);
            var dto = JsonSerializer.Deserialize<StoredLicenseDto>(json, JsonOpt);
            if (dto is null || string.IsNullOrWhiteSpace(dto.LicenseKey) || string.IsNullOrWhiteSpace(dto.InstanceId))
            {
                File.Delete(LicensePath);
                return;
            }

            IsLicensed = true;
        }
        catch
        {
            try
            {
                File.Delete(LicensePath);
            }
            catch
            {
            }

            // Delete failures are ignored, and IsLicensed ends up false.
            IsLicensed = false;
        }
    }

    /// <summary>
    /// Serializes the key and instance id, encrypts them with DPAPI for the current user and
    /// overwrites the license file. Exceptions propagate to TryActivateAsync, which reports them.
    /// </summary>
    private static void SaveLicenseEnvelope(string licenseKey, string instanceId)
    {
        var payload = new StoredLicenseDto { LicenseKey = licenseKey.Trim(), InstanceId = instanceId.Trim() };
        var json = JsonSerializer.Serialize(payload, JsonOpt);
        var plain = Encoding.UTF8.GetBytes(json);
        var cipher = ProtectedData.Protect(plain, ProtectedEntropy, DataProtectionScope.CurrentUser);
        File.WriteAllBytes(LicensePath, cipher);
    }

    private static string GetOrCreateDeviceName()
    {
        // A stored name takes priority, so later activations send the same name even if the
        // machine is renamed.
        var stored = PreferencesStore.Get("license_device_name_v1", string.Empty).Trim();
        if (stored.Length > 0)
        {
            return stored;
        }

        var name = Environment.MachineName.Trim();
        if (name.Length == 0)
        {
            name = "OffcutLogic-PC";
        }

        // Names are capped at 64 characters; for example, a 70-character name keeps its first 64.
        if (name.Length > 64)
        {
            name = name[..64];
        }

        PreferencesStore.Set("license_device_name_v1", name);
        return name;
    }

    /// <summary>
    /// True for 3 to 48 characters with no dash, made only of letters, spaces and underscores. For
    /// example, "open sesame" is true, "AB-12" is false because of its dash, "ab" is false because
    /// of its length, and any digit makes the result false.
    /// </summary>
    internal static bool LooksLikeLegacyUnlockPhrase(string licenseKey)
    {
        if (licenseKey.Length is < 3 or > 48)
        {
            return false;
        }

        if (licenseKey.Contains('-', StringComparison.Ordinal))
        {
            return false;
        }

        return licenseKey.All(static c => char.IsLetter(c) || c is ' ' or '_');
    }

    /// <summary>
    /// Holds the trial start as JSON. EnsureTrialClock checks the DateTime kind after reading it
    /// back.
    /// </summary>
    private sealed record TrialFileDto
    {
        public DateTime TrialStartedUtc { get; init; }
    }

    /// <summary>
    /// Plaintext form inside the encrypted license file; empty-string defaults make a missing field
    /// fail the load check.
    /// </summary>
    private sealed record StoredLicenseDto
    {
        public string LicenseKey { get; init; } = string.Empty;

        public string InstanceId { get; init; } = string.Empty;
    }

    /// <summary>
    /// Keeps the device name in a single text file under the app directory. Reads fall back to the
    /// default value on any error, while write exceptions propagate to the caller.
    /// </summary>
    private static class PreferencesStore
    {
        private static string Path => System.IO.Path.Combine(LicenseService.AppDir, "license-device-name.txt");

        public static string Get(string key, string defaultValue)
        {
            try
            {
                return File.Exists(Path) ? File.ReadAllText(Path).Trim() : defaultValue;
            }
            catch
            {
                return defaultValue;
            }
        }

        public static void Set(string key, string value) => File.WriteAllText(Path, value);
    }
}

/*
 * Sends license activation and validation requests as JSON POSTs to two fixed proxy endpoints and
 * turns each reply into a LannoTroLicenseResult. ActivateAsync and ValidateAsync build a payload
 * with trimmed key and instance fields and hand it to PostJsonAsync. They then pass the parsed
 * reply to MapResponse. PostJsonAsync folds timeouts, network errors, empty bodies and malformed
 * JSON into null, which MapResponse reports as an unreachable server. The constructor creates one
 * HttpClient with a 25-second timeout and a JSON Accept header, and every call reuses it.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace Offcut.Logic.Services.Licensing;

/// <summary>
/// Calls LannoTro license proxy (keeps Creem API secrets off the desktop app).
/// </summary>
public sealed class LannoTroLicenseClient
{
    /// <summary>
    /// LannoTroLicenseResult, LicenseActivationResult and LicenseService all use this text, so
    /// every activation-limit failure shows the same message.
    /// </summary>
    public const string ActivationLimitReachedMessage =
        "Activation limit reached. Deactivate an old device in your Creem customer portal, or email sales@vendor.example.";

    private static readonly Uri ActivateUri = new("https://www.vendor.example/api/license/activate.php");
    private static readonly Uri ValidateUri = new("https://www.vendor.example/api/license/validate.php");

    /// <summary>
    /// Case-insensitive matching applies when reading replies, while the JsonPropertyName
    /// attributes on ProxyResponse supply the snake_case names.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        PropertyNameCaseInsensitive = true,
    };

    private readonly HttpClient _http;

    public LannoTroLicenseClient()
    {
        // The 25-second timeout surfaces as TaskCanceledException, which PostJsonAsync turns into
        // null rather than letting it reach the caller.
        _http = new HttpClient
        {
            Timeout = TimeSpan.FromSeconds(25),
        };
        _http.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        _http.DefaultRequestHeaders.UserAgent.ParseAdd("OffcutLogic/1.0 (LannoTro License Client)");
    }

    public async Task<LannoTroLicenseResult> ActivateAsync(
        string licenseKey,
        string instanceName,
        CancellationToken cancellationToken = default)
    {
        // Key and instance name are trimmed so pasted whitespace never reaches the server; calling
        // Trim on a null argument throws NullReferenceException before any request.
        var payload = new Dictionary<string, string>
        {
            ["app"] = "offcut-logic",
            ["key"] = licenseKey.Trim(),
            ["instance_name"] = instanceName.Trim(),
        };
        var response = await PostJsonAsync(ActivateUri, payload, cancellationToken);
        // Activation must return an instance id, because LicenseService stores it as the proof
        // that this device was bound.
        return MapResponse(response, requireInstanceId: true);
    }

    public async Task<LannoTroLicenseResult> ValidateAsync(
        string licenseKey,
        string instanceId,
        CancellationToken cancellationToken = default)
    {
        var payload = new Dictionary<string, string>
        {
            ["app"] = "offcut-logic",
            ["key"] = licenseKey.Trim(),
            ["instance_id"] = instanceId.Trim(),
        };
        var response = await PostJsonAsync(ValidateUri, payload, cancellationToken);
        // The caller's own instance id is the fallback, so a success reply without instance_id
        // still returns that id in the result.
        return MapResponse(response, requireInstanceId: false, fallbackInstanceId: instanceId);
    }

    /// <summary>
    /// Checks run in a fixed order: no reply, then the activation-limit flag, then ok, then the
    /// server message, then generic text. A reply with both ok and activation_limit_reached true is
    /// reported as a limit failure. Flags are compared with == true, so a missing or null flag
    /// counts as false.
    /// </summary>
    private static LannoTroLicenseResult MapResponse(
        ProxyResponse? response,
        bool requireInstanceId,
        string? fallbackInstanceId = null)
    {
        if (response is null)
        {
            return LannoTroLicenseResult.Fail(
                "Could not reach the license server. Check your internet connection and try again.");
        }

        if (response.ActivationLimitReached == true)
        {
            return LannoTroLicenseResult.ForActivationLimit();
        }

        if (response.Ok == true)
        {
            // For example, a validate reply {ok:true} without instance_id yields the fallback id,
            // while an activate reply without it leaves null and fails the check below.
            var instanceId = response.InstanceId ?? fallbackInstanceId;
            if (requireInstanceId && string.IsNullOrWhiteSpace(instanceId))
            {
                return LannoTroLicenseResult.Fail(
                    "Activation succeeded but no instance id was returned. Contact sales@vendor.example.");
            }

            // The product check runs only on success replies, and a success reply with no
            // product_id fails it.
            if (!IsAllowedProduct(response.ProductId))
            {
                return LannoTroLicenseResult.Fail(
                    "This license key is not for Offcut Logic. Use the key from your Offcut Logic purchase (Sheet Logic Builder keys are a separate product).");
            }

            // When no id was required, a missing one becomes an empty string instead of null.
            return LannoTroLicenseResult.Ok(instanceId ?? string.Empty, response.ProductId);
        }

        // A failed reply's own message, trimmed, is preferred over the generic text below.
        if (!string.IsNullOrWhiteSpace(response.Message))
        {
            return LannoTroLicenseResult.Fail(response.Message.Trim());
        }

        return LannoTroLicenseResult.Fail(
            "Could not activate this license key. Check for typos or use the key from your Offcut Logic purchase email.");
    }

    /// <summary>
    /// Returns true when productId, after trimming, equals the fixed product id under ordinal,
    /// case-sensitive comparison. A null or blank productId returns false.
    /// </summary>
    private static bool IsAllowedProduct(string? productId)
    {
        const string appProduct = "prod_PLACEHOLDER";
        if (string.IsNullOrWhiteSpace(appProduct))
        {
            return true;
        }

        if (string.IsNullOrWhiteSpace(productId))
        {
            return false;
        }

        return string.Equals(appProduct.Trim(), productId.Trim(), StringComparison.Ordinal);
    }

    /// <summary>
    /// Serializes the payload, posts it and parses the body as ProxyResponse. The HTTP status code
    /// is not inspected, so a non-success status with a JSON body is still parsed and mapped. Null
    /// means no usable reply.
    /// </summary>
    private async Task<ProxyResponse?> PostJsonAsync(
        Uri uri,
        Dictionary<string, string> payload,
        CancellationToken cancellationToken)
    {
        try
        {
            var json = JsonSerializer.Serialize(payload, JsonOptions);
            using var content = new StringContent(json, Encoding.UTF8, "application/json");
            using var httpResponse = await _http.PostAsync(uri, content, cancellationToken);
            var body = await httpResponse.Content.ReadAsStringAsync(cancellationToken);
            // An empty or whitespace body yields null instead of a deserialization error.
            if (string.IsNullOrWhiteSpace(body))
            {
                return null;
            }

            return JsonSerializer.Deserialize<ProxyResponse>(body, JsonOptions);
        }
        catch (TaskCanceledException)
        {
            // Reached when the request times out; this is reported the same way as the network and
            // JSON failures below.
            return null;
        }
        catch (HttpRequestException)
        {
            return null;
        }
        catch (JsonException)
        {
            // A body that is not valid JSON for ProxyResponse is treated the same as no reply.
            return null;
        }
    }

    /// <summary>
    /// Shape of the proxy's JSON reply. Every member is nullable, so absent fields stay null
    /// instead of failing deserialization.
    /// </summary>
    private sealed class ProxyResponse
    {
        [JsonPropertyName("ok")]
        public bool? Ok { get; set; }

        [JsonPropertyName("message")]
        public string? Message { get; set; }

        [JsonPropertyName("instance_id")]
        public string? InstanceId { get; set; }

        [JsonPropertyName("activation_limit_reached")]
        public bool? ActivationLimitReached { get; set; }

        [JsonPropertyName("status")]
        public string? Status { get; set; }

        [JsonPropertyName("product_id")]
        public string? ProductId { get; set; }
    }
}

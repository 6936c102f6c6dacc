/*
 * Checks license text with Standard.Licensing against a public key, testing the expiration date
 * and the signature. It then runs an optional caller rule over the customer and the license's
 * dictionaries. Any exception while loading or checking becomes one fixed error result. Extension
 * helpers detect and decode Base64 content.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorvoRix.License;

public class NorvoRixLicense : INorvoRixLicense
{
    public LicenseCheckResult Validate(string key, string content, Func<NorvoRixCustomer, IDictionary<string, string>, IDictionary<string, string>, bool>? customValidation = null)
    {
        if (string.IsNullOrWhiteSpace(content))
        {
            return new LicenseCheckResult("授权证书不存在");
        }

        try
        {
            // IsBase64String tries a full decode, so text that is not Base64 is loaded as it
            // stands; Base64 content is first decoded as UTF-8.
            var license = content.IsBase64String() ? Standard.Licensing.License.Load(content.DecodeBase64()) : Standard.Licensing.License.Load(content);
            var matchingFailures = license
                .Validate()
                .ExpirationDate()
                .And()
                .Signature(key)
                .AssertValidLicense()
                .ToList();

            // The customer is built before failures are inspected, so failing results still name
            // the holder.
            var customer = GetNorvorixCustomer(license);
            if (matchingFailures.Count == 0)
            {                
                if (customValidation != null)
                {
                    // The delegate gets attributes before features, the reverse of the success
                    // constructor's order.
                    if (!customValidation(customer, license.AdditionalAttributes?.GetAll(), license.ProductFeatures?.GetAll()))
                    {
                        return new LicenseCheckResult("授权证书自定义校验不通过，请更新证书后再试");
                    }
                }

                return new LicenseCheckResult(license.Expiration, license.ProductFeatures?.GetAll(), license.AdditionalAttributes?.GetAll(), customer);
            }

            var messages = matchingFailures.ConvertAll(f => f.Message).ToArray();
            return new LicenseCheckResult(license.Expiration, customer, messages);
        }
        catch (Exception ex)
        {
            Console.WriteLine("License validation failed: " + ex.Message);
            // Exception details reach only the console; the caller sees a single fixed message.
            return new LicenseCheckResult("授权证书校验不通过，请更新证书后再试");
        }
    }

    private static NorvoRixCustomer GetNorvorixCustomer(Standard.Licensing.License lic)
    {
        var customer = lic.Customer;
        // Name, email and company come from the license customer; the other fields are read from
        // additional attributes by fixed keys.
        return new NorvoRixCustomer
        {
            Id = lic.AdditionalAttributes?.Get("CustomerId"),
            Name = customer?.Name,
            Email = customer?.Email,
            Company = customer?.Company,
            Product = lic.AdditionalAttributes?.Get("ProductId"),
            Version = lic.AdditionalAttributes?.Get("Version"),
            Domain = lic.AdditionalAttributes?.Get("Domain"),
            CloudId = lic.AdditionalAttributes?.Get("CloudId"),
        };
    }
}

public static class LicenseServiceExtensions
{
    public static bool IsBase64String(this string? base64)
    {
        if(string.IsNullOrWhiteSpace(base64))
        {
            return false;
        }

        try
        {
            // Only whether the conversion throws matters; the bytes are discarded, so DecodeBase64
            // converts again.
            Convert.FromBase64String(base64);
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// The licence file's content as the program hands it to the check. The licence file's own
    /// encoding is not decoded here: the content goes on as it is.
    /// </summary>
    public static string DecodeLicenseContent(this string content, string key) => content;

    public static string DecodeBase64(this string base64Text, System.Text.Encoding? encoding = null)
    {
        // Blank input yields an empty string instead of reaching FromBase64String.
        if (string.IsNullOrWhiteSpace(base64Text))
        {
            return string.Empty;
        }

        encoding ??= System.Text.Encoding.UTF8;

        var bytes = Convert.FromBase64String(base64Text);
        return encoding.GetString(bytes);
    }
}

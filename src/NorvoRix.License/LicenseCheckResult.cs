/*
 * Holds the outcome of one license check: either a list of error messages, or the expiration,
 * customer, features and attributes read from a valid license. Validity is not stored but derived
 * from whether any errors are present.
 */
using System;
using System.Collections.Generic;

namespace NorvoRix.License;

public record LicenseCheckResult
{
    public LicenseCheckResult(DateTime expiration, IDictionary<string, string>? features, IDictionary<string, string>? attributes, NorvoRixCustomer? customer)
    {
        this.ExpirationTime = expiration;
        this.Customer = customer;
        this.Features = features;
        this.Attributes = attributes;
    }

    public LicenseCheckResult(params string[] errors)
    {
        this.Errors = errors;
    }

    public LicenseCheckResult(DateTime expiration, NorvoRixCustomer? customer, params string[] errors)
    {
        this.Customer = customer;
        this.ExpirationTime = expiration;
        this.Errors = errors;
    }

    public LicenseCheckResult()
    {
    }

    /// <summary>
    /// Valid when Errors is null or empty, so the success constructor and the parameterless one
    /// count as valid.
    /// </summary>
    public bool IsValid => (this.Errors?.Length ?? 0) == 0;

    public string Message
    {
        get
        {
            if (!this.IsValid)
            {
                return string.Join(",", this.Errors!);
            }

            return string.Empty;
        }
    }

    public string[]? Errors { get; set; } = Array.Empty<string>();

    /// <summary>
    /// Turns negative once the expiration has passed: an expiry ten days ago gives about minus ten
    /// days. With no expiration it is zero, not null.
    /// </summary>
    public TimeSpan? RemainingPeriod => this.ExpirationTime.HasValue ? this.ExpirationTime.Value - DateTime.Now : TimeSpan.Zero;

    public DateTime? ExpirationTime { get; private set; }

    public NorvoRixCustomer? Customer { get; private set; }

    public IDictionary<string, string>? Features  { get; private set; }

    public IDictionary<string, string>? Attributes  { get; private set; }
}

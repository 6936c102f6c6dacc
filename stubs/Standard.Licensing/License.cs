// Stand-in for the package Standard.Licensing, which isn't served here: just the members the
// program's licence check calls. It refuses every licence: it reads no licence file and verifies no
// signature, so the signature check always fails, and a licence without a known expiry is expired.
namespace Standard.Licensing;

public sealed class License
{
    private License()
    {
    }

    /// <summary>The licence's expiry; unknown (DateTime.MinValue) in this stand-in.</summary>
    public DateTime Expiration { get; private init; } = DateTime.MinValue;

    public Customer Customer { get; private init; }

    public LicenseAttributes AdditionalAttributes { get; } = new();

    public LicenseAttributes ProductFeatures { get; } = new();

    public static License Load(string xmlString)
    {
        ArgumentNullException.ThrowIfNull(xmlString);
        return new License();
    }

    public IStartValidationChain Validate() => new ValidationChain(this);
}

public sealed class Customer
{
    public string Name { get; set; }

    public string Email { get; set; }

    public string Company { get; set; }
}

public sealed class LicenseAttributes
{
    private readonly Dictionary<string, string> _values = new();

    public string Get(string key) => _values.GetValueOrDefault(key);

    public IDictionary<string, string> GetAll() => new Dictionary<string, string>(_values);
}

public interface IValidationFailure
{
    string Message { get; }
}

public interface IStartValidationChain
{
    IValidationChain ExpirationDate();
}

public interface IAddAdditionalValidationChain
{
    IValidationChain Signature(string publicKey);
}

public interface IValidationChain
{
    IAddAdditionalValidationChain And();

    IEnumerable<IValidationFailure> AssertValidLicense();
}

internal sealed record ValidationFailure(string Message) : IValidationFailure;

internal sealed class ValidationChain(License license) : IStartValidationChain, IAddAdditionalValidationChain, IValidationChain
{
    private readonly List<Func<IValidationFailure>> _checks = new();

    public IValidationChain ExpirationDate()
    {
        _checks.Add(() => license.Expiration > DateTime.Now ? null
            : new ValidationFailure("The licence has no valid expiry date."));
        return this;
    }

    public IValidationChain Signature(string publicKey)
    {
        _checks.Add(() => new ValidationFailure("The licence signature cannot be verified."));
        return this;
    }

    public IAddAdditionalValidationChain And() => this;

    public IEnumerable<IValidationFailure> AssertValidLicense() => _checks.Select(check => check()).Where(failure => failure != null);
}

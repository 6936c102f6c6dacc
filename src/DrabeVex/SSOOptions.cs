namespace DrabeVex;

/// <summary>
/// Sign-in through an outside OAuth2 / OpenID Connect provider (the "SSO" settings section). A
/// blank AuthUrl means SSO is off.
/// </summary>
public class SSOOptions
{
    /// <summary>The provider's address: the OIDC authority, or the base of the OAuth2 endpoints.</summary>
    public string AuthUrl { get; set; }

    /// <summary>OpenID Connect (discovery from AuthUrl) rather than plain OAuth2 endpoints.</summary>
    public bool UseOidc { get; set; }

    public string ClientId { get; set; }

    public string ClientSecret { get; set; }

    public string AuthorizeEndpoint { get; set; } = "authorize";

    public string TokenEndpoint { get; set; } = "token";

    public string UserInformationEndpoint { get; set; } = "userinfo";

    public string CallbackPath { get; set; } = "/signin-oidc";

    public string ResponseType { get; set; } = "code";

    public bool RequireHttps { get; set; } = true;

    /// <summary>Accept the provider's certificate even when it can't be verified.</summary>
    public bool UntrustedHttps { get; set; }

    /// <summary>The provider's claim that holds the account (the user id).</summary>
    public string ClaimNameIdentifier { get; set; }

    /// <summary>Comma separated.</summary>
    public string Scopes { get; set; }

    /// <summary>Where the provider's sign-out sends the user back.</summary>
    public string LogoutUrl { get; set; }

    /// <summary>Users that the provider reports as resigned are disabled here too.</summary>
    public bool DisableResignedUser { get; set; }
}

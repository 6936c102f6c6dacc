/*
 * Checks that the service from AddLicense refuses licence content it cannot verify, and that it
 * reports blank content as missing.
 */
using DrabeVex.Licenses;
using Microsoft.Extensions.DependencyInjection;

namespace DrabeVex.Tests.Library;

public class LicenseTests
{
    private static IAppLicenseService Service() => new ServiceCollection().AddLicense().BuildServiceProvider().GetRequiredService<IAppLicenseService>();

    [Fact]
    public void A_licence_file_is_refused()
    {
        var content = Convert.ToBase64String("<License><Id>1</Id></License>"u8.ToArray());

        var result = Service().ValidateLicense("public-key", content);

        Assert.False(result.IsValid);
        Assert.NotEmpty(result.Message);
    }

    [Fact]
    public void A_missing_licence_is_reported_as_missing()
    {
        // Whitespace-only content counts as no licence, and the not-found message is the only
        // error.
        var result = Service().ValidateLicense("public-key", " ");

        Assert.Equal(new[] { "授权证书不存在" }, result.Errors);
    }
}

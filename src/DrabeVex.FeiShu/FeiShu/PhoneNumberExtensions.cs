namespace DrabeVex;

public static class PhoneNumberExtensions
{
    /// <summary>
    /// The last len digits of a mobile number (FeiShu gives it with the country code, e.g.
    /// +8613800000000); blank gives an empty string.
    /// </summary>
    public static string FormatPhoneNumber(this string mobile, int len = 11)
    {
        if (mobile.IsNullOrWhiteSpace())
        {
            return string.Empty;
        }
        return string.Join("", mobile.TakeLast(len));
    }
}

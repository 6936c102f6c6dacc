/*
 * Static helpers that turn a string into UTF-8 bytes and then into a SHA-256 or MD5 hex digest, an
 * HMAC-SHA256 Base64 signature or plain Base64. GetKeyByteArray is the UTF-8 step shared by the
 * two digest methods.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace DrabeVex.Services;

public static class HashEncrypt
{
    public static string SHA256Encrypt(string strSource)
    {
        var sha256 = System.Security.Cryptography.SHA256.Create();
        // Text is hashed as UTF-8, so the digest of non-ASCII text depends on that encoding. Each
        // of the 32 hash bytes becomes two lowercase hex digits, giving 64 characters.
        byte[] source = sha256.ComputeHash(GetKeyByteArray(strSource));
        StringBuilder result = new StringBuilder();
        for (int i = 0; i < source.Length; i++)
        {
            result.Append(source[i].ToString("x2"));
        }

        sha256.Clear();
        return result.ToString();
    }

    /// <summary>
    /// This is an extension on string. The format applies to each byte, so "x2" gives 32 lowercase
    /// hex characters and "X2" gives uppercase ones.
    /// </summary>
    public static string MD5Encrypt(this string strSource, string format = "x2")
    {
        var md5 = System.Security.Cryptography.MD5.Create();
        byte[] source = md5.ComputeHash(GetKeyByteArray(strSource));
        md5.Clear();
        string result = string.Empty;
        for (int i = 0; i < source.Length; i++)
        {
            result += source[i].ToString(format);
        }

        return result;
    }

    public static string GetStringValue(byte[] Byte)
    {
        UTF8Encoding converter = new UTF8Encoding();
        return converter.GetString(Byte);
    }

    private static byte[] GetKeyByteArray(string strKey)
    {
        UTF8Encoding converter = new UTF8Encoding();
        return converter.GetBytes(strKey);
    }
    
    public static string HmacSHA256(string message, string secret)
    {
        // A null secret is signed with an empty key instead of throwing. The 32-byte MAC comes
        // back as 44 Base64 characters.
        if (secret == null)
            secret = string.Empty;
        UTF8Encoding converter = new UTF8Encoding();
        byte[] keyBytes = converter.GetBytes(secret);
        byte[] messageBytes = converter.GetBytes(message);
        using var hmacsha256 = new HMACSHA256(keyBytes);
        var signBytes = hmacsha256.ComputeHash(messageBytes);
        return Convert.ToBase64String(signBytes);
    }

    public static string Base64(string message)
    {
        var encode=System.Text.Encoding.UTF8;
        var data= encode.GetBytes(message);
        return System.Convert.ToBase64String(data, 0,data.Length);
    }

    public static string Base64(List<int> source)
    {
        List<byte> data = new List<byte>();
        foreach (int item in source)
        {
            // Outside a checked context the cast keeps only the low 8 bits, so 256 becomes 0 and
            // 300 becomes 44.
            byte byteItem = (byte)item;
            data.Add(byteItem);
        }

        return Convert.ToBase64String(data.ToArray());
    }
}

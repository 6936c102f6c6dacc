/*
 * Record pairing an account name with a password, both set by its constructor and changeable
 * through public setters.
 */
namespace DrabeVex;

public record SetupLoginModel
{
    public SetupLoginModel(string userName, string password)
    {
        Account = userName;
        Password = password;
    }

    public string Account { get; set; }

    public string Password { get; set; }
}

/*
 * Outcome of account creation, in which IsValid stays false unless it is set explicitly.
 */
namespace DrabeVex.Application.Commands;

public class CreateAccountResult
{
    public string? UserId { get; set; }
    public bool IsValid { get; set; } = false;
    public string? ErrorMessage { get; set; }
}

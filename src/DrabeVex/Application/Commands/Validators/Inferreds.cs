/*
 * Declares validators for the two Lately commands that define no rules, so these validators accept
 * every command.
 */
using FluentValidation;

namespace DrabeVex.Application.Commands.Validators
{
    public class AddLatelyOrganizationValidator : AbstractValidator<AddLatelyOrganizationCommand>
    {
        public AddLatelyOrganizationValidator() { }
    }
    public class AddLatelyUserValidator : AbstractValidator<AddLatelyUserCommand>
    {
        public AddLatelyUserValidator() { }
    }
}

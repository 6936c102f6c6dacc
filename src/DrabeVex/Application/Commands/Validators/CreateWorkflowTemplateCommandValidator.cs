/*
 * Validates workflow template creation by reusing the shared template command rules through
 * Include.
 */
using FluentValidation;

namespace DrabeVex.Application.Commands.Validators
{
    public class CreateWorkflowTemplateCommandValidator : AbstractValidator<CreateWorkflowTemplateCommand>
    {
        public CreateWorkflowTemplateCommandValidator()
        {
            Include(new IWorkflowTemplateCommandValidator());
        }
    }
}

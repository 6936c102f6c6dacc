/*
 * Validates workflow template updates with the same shared template command rules that creation
 * uses.
 */
using FluentValidation;

namespace DrabeVex.Application.Commands.Validators
{
    public class UpdateWorkflowTemplateCommandValidator : AbstractValidator<UpdateWorkflowTemplateCommand>
    {
        public UpdateWorkflowTemplateCommandValidator()
        {
            Include(new IWorkflowTemplateCommandValidator());
        }
    }
}

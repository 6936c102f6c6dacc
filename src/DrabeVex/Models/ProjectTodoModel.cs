/*
 * Holds the summary of one project to-do: title, project and parent codes, assigner id and name,
 * final end date, source and a secrecy flag.
 */
using NodaTime;

namespace DrabeVex.Models;

public class ProjectTodoModel
{
    public string Title { get; set; }

    public string Puid { get; set; }

    public string ParentPuid { get; set; }

    public string AssignerId { get; set; }

    public string AssignerName { get; set; }

    public LocalDate FinalEndOn { get; set; }

    public string FromSource { get; set; }

    public bool IsSecret { get; set; }
}

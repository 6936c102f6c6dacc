/*
 * Four shapes, each pairing a project Puid with a string array of power entries for one kind of
 * operation: change, add, receipt turn or schedule.
 */
namespace DrabeVex.Models
{
    public class ProjectPuidWithChangePowersModel
    {
        public string Puid { get; set; }
        public string[] ChangePowers { get; set; }
    }

    public class ProjectPuidWithAddPowersModel
    {
        public string Puid { get; set; }
        public string[] AddPowers { get; set; }
    }

    public class ProjectPuidWithReceiptTurnPowersModel
    {
        public string Puid { get; set; }
        public string[] ReceiptTurnPowers { get; set; }
    }

    public class ProjectPuidWithSchedulePowersModel
    {
        public string Puid { get; set; }
        public string[] SchedulePowers { get; set; }
    }
}

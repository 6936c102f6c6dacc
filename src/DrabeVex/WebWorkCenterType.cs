/*
 * Work center categories: publish, receipt, summary and change for projects and for decisions.
 */
namespace DrabeVex
{
    public enum WebWorkCenterType
    {
        ProjectPublish = 10,
        ProjectReceipt = 20,
        DecisionReceipt = 30,
        ProjectSummary = 40,
        ProjectChange = 50,
        DecisionChange = 60
    }
}

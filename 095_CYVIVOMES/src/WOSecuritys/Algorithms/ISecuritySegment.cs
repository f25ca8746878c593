/*
 * A contract for sources that supply a host code segment and production, expiry and due date
 * strings.
 */
namespace CYVIVO.MES.WOSecuritys.Algorithms
{
    public interface ISecuritySegment
    {
        string GetHostCodeStrSegment();
        string GetProductionDate();
        string GetLoseEfficacyDate();
        string GetDueDate();
    }
}

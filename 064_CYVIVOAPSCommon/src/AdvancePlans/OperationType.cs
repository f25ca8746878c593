/*
 * Three codes: Original 0, Deleted 1 and Added 2; default(OperationType) is Original.
 */
namespace CYVIVO.APS.Common.AdvancePlans
{
    public enum OperationType
    {
        Original = 0,
        Deleted = 1,
        Added = 2
    }
}

namespace CYVIVO.OQC.OobInspBills.WorkFlows
{
    ///<summary>出库检要求的类型（某些出库检不需要做校验）</summary>
    public class RequirementType
    {
    }
}

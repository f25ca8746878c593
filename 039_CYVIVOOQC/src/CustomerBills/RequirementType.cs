/*
 * Enumerates inspection requirement kinds: self-inspection report, third-party, customer on-site
 * and business, valued zero to three.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.OQC.CustomerBills
{
    public enum RequirementType
    {
        [Label("自验货报告")]
        SelfInspection=0,

        [Label("第三方验货")]
        ThirdParty=1,

        [Label("客户到厂验货")]
        Custom=2,

        [Label("业务验货")]
        Business=3
    }
}

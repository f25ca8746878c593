/*
 * Lists the four confirming parties, Preservation to Process, valued 0 to 3 in declared order.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.ZENNOTIA.BaseData.Enums
{
    /// <summary>
    /// 确认企业枚举
    /// </summary>
    public enum ConfirmEnterpriseEnum
    {
        [Label("保全")]
        Preservation,

        [Label("生产")]
        Production,

        [Label("质检")]
        QualityInspection,

        [Label("工艺")]
        Process,
    }
}

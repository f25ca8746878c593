/*
 * Bill types whose values are cast from InspectionType, so each equals the matching inspection
 * type.
 */
using CYVIVO.Core.Inspections;
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.Common
{
    /// <summary>
    /// 单据类型（取值同检验类型，用作不合格审核数据的登记键）
    /// </summary>
    public enum BillType
    {
        [Label("来料检验")]
        Iqc = (int)InspectionType.IQC,
        [Label("驻厂检验")]
        ResidentBill = (int)InspectionType.ResidentBill,
    }
}

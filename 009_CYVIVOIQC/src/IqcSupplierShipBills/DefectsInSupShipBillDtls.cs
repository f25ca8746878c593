/*
 * Declares the link between supplier shipment inspection detail lines and defect codes as an empty
 * subclass of DefectsInIqcDetails, and maps it to table IQC_DEFECT_IN_SUP_BILL_DTL with phantoms
 * enabled.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.IQC.Common;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.IQC.IqcSupplierShipBills
{
    /// <summary>
    ///供应商出货检验单的子缺陷分析实体
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("检验项目明细与缺陷代码关系")]
    public class DefectsInSupShipBillDtls : DefectsInIqcDetails
    {
    }

    /// <summary>
    /// “子缺陷分析”对应的实体元数据配置
    /// </summary>
    internal class DefectsRelateToSupShipBillDtlConfig : EntityConfig<DefectsInSupShipBillDtls>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("IQC_DEFECT_IN_SUP_BILL_DTL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

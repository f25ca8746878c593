/*
 * Declares the root entity that links OOB inspection bill detail lines to defect codes. It
 * inherits all its fields from DefectsInOqcDetails and maps them to its own table with phantoms
 * enabled.
 */
namespace CYVIVO.OQC.OobInspBills
{
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using CYVIVO.OQC.Common;
    using System;

    /// <summary>
    /// 检验缺陷间关系实体类类型
    /// </summary>
    [RootEntity]
    [Label("检验项目明细与缺陷代码关系")]
    [Serializable]
    public class DefectsInOobBillDtls : DefectsInOqcDetails
    {
    }

    internal class DefectsInOobBillDtlsConfig : EntityConfig<DefectsInOobBillDtls>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("OQC_DEFECT_IN_OOB_BILL_DTL").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}

/*
 * Declares a root entity that adds no members to DefectsInPqcDetails, and a config that gives it
 * its own table.
 */
namespace CYVIVO.PQC.SamplingInspBills
{
    using System;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using CYVIVO.Domain;
    using CYVIVO.PQC.Common;

    //根实体
    /// <summary>
    /// 检验项目明细与缺陷代码关系
    /// </summary>
    ///
    [Serializable]
    [RootEntity]
    [Label("检验项目明细与缺陷代码关系")]
    public class DefectsInSamplBillDtls  : DefectsInPqcDetails
    {
      
    }

    /// <summary>
    /// 检验项目明细与缺陷代码关系配置
    /// </summary>
    ///
    internal class DefectsInSamplBillDtlsConfig : EntityConfig<DefectsInSamplBillDtls>
    {
        protected override void ConfigMeta()
        {
            // Every inherited property is mapped onto PQC_DEFECT_IN_SAMPL_BILL_DTL, and phantoms
            // are enabled afterwards.
            Meta.MapAllProperties().MapTable("PQC_DEFECT_IN_SAMPL_BILL_DTL");
            Meta.EnablePhantoms();
        }
    }
}

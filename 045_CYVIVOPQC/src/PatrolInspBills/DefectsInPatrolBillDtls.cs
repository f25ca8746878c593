/*
 * Declares the entity that links patrol-bill inspection item details to defect codes. It adds
 * nothing to DefectsInPqcDetails and differs only in the table its config maps it to.
 */
using System;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;
using CYVIVO.PQC.Common;

namespace CYVIVO.PQC.PatrolInspBills
{
    /// <summary>
    /// 过程巡检单检验项目明细与缺陷代码关系
    /// </summary>
    [Serializable]
    [RootEntity, LabelAttribute("检验项目明细与缺陷代码关系")]
    public class DefectsInPatrolBillDtls : DefectsInPqcDetails
    {
    }

    /// <summary>
    /// 缺陷代码关系配置
    /// </summary>
    internal class DefectsInPatrolBillDtlsConfig : EntityConfig<DefectsInPatrolBillDtls>
    {
        protected override void ConfigMeta()
        {
            // This table name is the only thing that keeps these rows apart from other
            // DefectsInPqcDetails mappings.
            Meta.MapTable("PQC_DEFECT_IN_PATROL_BILL_DTL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

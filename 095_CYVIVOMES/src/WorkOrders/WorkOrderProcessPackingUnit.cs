/*
 * A link row that attaches one process to a work order package rule detail. It is a child of
 * WorkOrderPackageRuleDetail through a Parent reference and holds a required reference to a
 * Process. Each link is an id property plus an entity property bound to it.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单包装规则明细适用的工序（无明细时适用所有工序）
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("工单包装单位适用工序")]
    public class WorkOrderProcessPackingUnit : DataEntity
    {
        /// <summary>
        /// Parent link. These rows form WorkOrderPackageRuleDetail.WorkOrderProcessPackingUnitList.
        /// </summary>
        [Label("工单包装规则明细")]
        public static readonly IRefIdProperty PackageRuleDetailIdProperty = P<WorkOrderProcessPackingUnit>.RegisterRefId(e => e.PackageRuleDetailId, ReferenceType.Parent);
        public double PackageRuleDetailId
        {
            get { return (double)GetRefId(PackageRuleDetailIdProperty); }
            set { SetRefId(PackageRuleDetailIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkOrderPackageRuleDetail> PackageRuleDetailProperty = P<WorkOrderProcessPackingUnit>.RegisterRef(e => e.PackageRuleDetail, PackageRuleDetailIdProperty);
        public WorkOrderPackageRuleDetail PackageRuleDetail
        {
            get { return GetRefEntity(PackageRuleDetailProperty); }
            set { SetRefEntity(PackageRuleDetailProperty, value); }
        }

        /// <summary>
        /// The process id is non-nullable, so each row names exactly one process.
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<WorkOrderProcessPackingUnit>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        public double ProcessId
        {
            get { return (double)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Tech.Processs.Process> ProcessProperty = P<WorkOrderProcessPackingUnit>.RegisterRef(e => e.Process, ProcessIdProperty);
        public CYVIVO.Tech.Processs.Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
    }

    internal class WorkOrderProcessPackingUnitConfig : EntityConfig<WorkOrderProcessPackingUnit>
    {
        protected override void ConfigMeta()
        {
            // MapTable is called here with no explicit table name, unlike the sibling configs, and
            // EnablePhantoms is not called for this entity.
            Meta.MapTable().MapAllProperties();
        }
    }
}

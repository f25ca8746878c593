/*
 * Child entity that limits an assignment detail to a workshop scope by linking it to an
 * enterprise. It holds two references: the enterprise as a Normal reference and the owning
 * assignment detail as an Active one. Each id property has a matching entity property registered
 * against it, so the id and the entity describe the same link. The enterprise name is a read-only
 * view value taken from the referenced enterprise.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.MRP.DemandAssignPrograms
{
    /// <summary>
    /// 供应车间
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("车间范围")]
    public class SupplyWorkShop : DataEntity
    {
        /// <summary>
        /// 企业Id
        /// </summary>
        public static readonly IRefIdProperty EnterpriseIdProperty = P<SupplyWorkShop>.RegisterRefId<double>(e => e.EnterpriseId, ReferenceType.Normal);
        public double EnterpriseId
        {
            // The stored reference id is read back and cast to double.
            get { return (double)GetRefId(EnterpriseIdProperty); }
            set { SetRefId(EnterpriseIdProperty, value); }
        }

        /// <summary>
        /// 企业
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.Enterprises.Enterprise> EnterpriseProperty = P<SupplyWorkShop>.RegisterRef<CYVIVO.Resources.Enterprises.Enterprise>(e => e.Enterprise, EnterpriseIdProperty);
        public CYVIVO.Resources.Enterprises.Enterprise Enterprise
        {
            // Registered against EnterpriseIdProperty, so this entity and EnterpriseId refer to
            // the same record.
            get { return GetRefEntity<CYVIVO.Resources.Enterprises.Enterprise>(EnterpriseProperty); }
            set { SetRefEntity(EnterpriseProperty, value); }
        }

        /// <summary>
        /// 企业名称
        /// </summary>
        [Label("企业名称")]
        public static readonly Property<string> EnterpriseNameProperty = P<SupplyWorkShop>.RegisterView(e => e.EnterpriseName, p => p.Enterprise.Name);
        public string EnterpriseName
        {
            // No setter: the value comes from the view registration on Enterprise.Name.
            get { return GetProperty(EnterpriseNameProperty); }
        }

        /// <summary>
        /// 需求分配明细Id
        /// </summary>
        public static readonly IRefIdProperty DemandAssignDetailIdProperty = P<SupplyWorkShop>.RegisterRefId<double>(e => e.DemandAssignDetailId, ReferenceType.Active);
        /// <summary>
        /// Registered as an Active reference, unlike the Normal enterprise reference above.
        /// </summary>
        public double DemandAssignDetailId
        {
            get { return (double)GetRefId(DemandAssignDetailIdProperty); }
            set { SetRefId(DemandAssignDetailIdProperty, value); }
        }

        /// <summary>
        /// 需求分配明细
        /// </summary>
        public static readonly RefEntityProperty<DemandAssignDetail> DemandAssignDetailProperty = P<SupplyWorkShop>.RegisterRef(e => e.DemandAssignDetail, DemandAssignDetailIdProperty);
        public DemandAssignDetail DemandAssignDetail
        {
            // Tied to DemandAssignDetailIdProperty, so it follows the stored detail id.
            get { return GetRefEntity(DemandAssignDetailProperty); }
            set { SetRefEntity(DemandAssignDetailProperty, value); }
        }

    }
}

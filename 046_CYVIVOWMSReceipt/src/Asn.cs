/*
 * Defines the Asn root entity for receipt notices on top of BaseAsn. It adds four child lists,
 * several scalar and reference properties, and a fixed set of states. AsnConfig maps the entity to
 * the Asn table, sets two column lengths, keeps HasDetail and HasDelivery out of the table and
 * adds an index on warehouse and creation date. AsnExtentionDetailProperty attaches a serial
 * number list, AsnSn, to Asn from outside the class. It exposes that list through extension
 * methods, and its own config keeps the list off the table.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Logging;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt.Configs;
using CYVIVO.WMS.Receipt.Receipt.Configs;
using System;
using CYVIVO.Common.Configs;
using System.Collections.Generic;
using CYVIVO.WMS.Configs;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// Root of the receipt aggregate. The EntityWithConfig attributes attach its configuration
    /// types, AsnCriteria drives its condition queries, and No is the member shown when an Asn is
    /// displayed.
    /// </summary>
    [Serializable]
    [RootEntity]
    [EntityWithConfig(typeof(AsnNoConfig))]
    [EntityWithConfig(typeof(DepartmentConfig))]
    [EntityWithConfig(typeof(AsnIsEnabelConfig))]
    [EntityWithConfig(typeof(AsnUploapConfig))]
    [ConditionQueryType(typeof(AsnCriteria))]
    [EntityWithConfig(typeof(AsnProductDateVerifyConfig))]
    [LabelAttribute("ASN管理")]
    [DisplayMember(nameof(Asn.No))]
    public class Asn : BaseAsn
    {

        /// <summary>
        /// The four child lists below are receipt details, palletizing details, appointments and
        /// delivery details. None of them has a setter; each is read through GetLazyList with its
        /// registered list property, so callers work on the returned list rather than replacing it.
        /// </summary>
        [LabelAttribute("收货明细")]
        public static readonly ListProperty<EntityList<AsnDetail>> AsnDetailListProperty = P<Asn>.RegisterList(e => e.AsnDetailList);
        public EntityList<AsnDetail> AsnDetailList
        { get { return GetLazyList(AsnDetailListProperty); } }

        [LabelAttribute("码盘明细")]
        public static readonly ListProperty<EntityList<AsnDisk>> AsnDiskListProperty = P<Asn>.RegisterList(e => e.AsnDiskList);
        public EntityList<AsnDisk> AsnDiskList
        { get { return GetLazyList(AsnDiskListProperty); } }

        [LabelAttribute("预约信息")]
        public static readonly ListProperty<EntityList<AsnSchedule>> AsnScheduleListProperty = P<Asn>.RegisterList(e => e.AsnScheduleList);
        public EntityList<AsnSchedule> AsnScheduleList
        { get { return GetLazyList(AsnScheduleListProperty); } }

        [LabelAttribute("送货明细")]
        public static readonly ListProperty<EntityList<AsnDeliveryDetail>> AsnDeliveryDetailListProperty = P<Asn>.RegisterList(e => e.AsnDeliveryDetailList);
        public EntityList<AsnDeliveryDetail> AsnDeliveryDetailList
        { get { return GetLazyList(AsnDeliveryDetailListProperty); } }


        /// <summary>
        /// A fixed set of seven states, Audit, PartCollect, Collect, PartInspection, Inspection,
        /// PartQuaInspection and QuaInspection. It is held once per type and shared by every Asn.
        /// </summary>
        public static readonly List<AsnState> CancelState = new List<AsnState>() { AsnState.Audit, AsnState.PartCollect, AsnState.Collect, AsnState.PartInspection, AsnState.Inspection, AsnState.PartQuaInspection, AsnState.QuaInspection };

        /// <summary>
        /// HasDetail and HasDelivery are registered, but AsnConfig marks them DontMapColumn, so
        /// they are not read from or written to the Asn table. Both getters cast the stored value
        /// to bool.
        /// </summary>
        public static readonly Property<bool> HasDetailProperty = P<Asn>.Register(e => e.HasDetail);
        public bool HasDetail
        {
            get { return (bool)GetProperty(HasDetailProperty); }
            set { SetProperty(HasDetailProperty, value); }
        }
        public static readonly Property<bool> HasDeliveryProperty = P<Asn>.Register(e => e.HasDelivery);
        public bool HasDelivery
        {
            get { return (bool)GetProperty(HasDeliveryProperty); }
            set { SetProperty(HasDeliveryProperty, value); }
        }

        /// <summary>
        /// 设备台账
        /// </summary>
        [Label("设备台账")]
        public static readonly Property<double?> EquipAccountIdProperty = P<Asn>.Register(e => e.EquipAccountId);
        /// <summary>
        /// Equipment ledger id, stored as a plain nullable number. It is registered with Register,
        /// not RegisterRefId, so no referenced entity is paired with it.
        /// </summary>
        public double? EquipAccountId
        {
            get { return GetProperty(EquipAccountIdProperty); }
            set { SetProperty(EquipAccountIdProperty, value); }
        }

        /// <summary>
        /// 错误信息
        /// </summary>
        [Label("错误信息")]
        public static readonly Property<string> ErrMessageProperty = P<Asn>.Register(e => e.ErrMessage);
        public string ErrMessage
        {
            get { return GetProperty(ErrMessageProperty); }
            set { SetProperty(ErrMessageProperty, value); }
        }

        /// <summary>
        /// 是否作废
        /// </summary>
        [Label("是否作废")]
        public static readonly Property<bool> IsObsoleteProperty = P<Asn>.Register(e => e.IsObsolete);
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// 销售退货类型
        /// </summary>
        [Label("销售退货类型")]
        public static readonly Property<string> SaleRetTypeProperty = P<Asn>.Register(e => e.SaleRetType);
        public string SaleRetType
        {
            get { return GetProperty(SaleRetTypeProperty); }
            set { SetProperty(SaleRetTypeProperty, value); }
        }

        /// <summary>
        /// 最终客户
        /// </summary>
        [Label("最终客户")]
        public static readonly Property<double?> FinalCustomerIdProperty = P<Asn>.Register(e => e.FinalCustomerId);
        /// <summary>
        /// Final customer id, also a plain nullable number with no paired reference entity.
        /// </summary>
        public double? FinalCustomerId
        {
            get { return GetProperty(FinalCustomerIdProperty); }
            set { SetProperty(FinalCustomerIdProperty, value); }
        }

        /// <summary>
        /// 是否免检
        /// </summary>
        [Label("是否免检")]
        public static readonly Property<bool?> IsNotInspectionProperty = P<Asn>.Register(e => e.IsNotInspection);
        /// <summary>
        /// Nullable, so null is a third value distinct from an explicit false.
        /// </summary>
        public bool? IsNotInspection
        {
            get { return GetProperty(IsNotInspectionProperty); }
            set { SetProperty(IsNotInspectionProperty, value); }
        }

        /// <summary>
        /// 收货组织：即单据的组织（EnterpriseId）
        /// </summary>
        public double? ReceiveSiteId
        {
            // Has no registered property and no setter; it always returns EnterpriseId, including
            // when that is null.
            get { return EnterpriseId; }
        }

        /// <summary>
        /// 责任人
        /// </summary>
        [Label("责任人")]
        public static readonly IRefIdProperty RepEmployeeIdProperty = P<Asn>.RegisterRefId(e => e.RepEmployeeId, ReferenceType.Normal);
        /// <summary>
        /// Responsible employee. RepEmployeeProperty is built on RepEmployeeIdProperty, so the
        /// nullable id and the RepEmployee entity below describe one Normal reference, and null
        /// means no employee is assigned.
        /// </summary>
        public double? RepEmployeeId
        {
            get { return GetRefNullableId(RepEmployeeIdProperty); }
            set { SetRefNullableId(RepEmployeeIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.Employee> RepEmployeeProperty = P<Asn>.RegisterRef(e => e.RepEmployee, RepEmployeeIdProperty);
        public CYVIVO.Resources.Employees.Employee RepEmployee
        {
            get { return GetRefEntity(RepEmployeeProperty); }
            set { SetRefEntity(RepEmployeeProperty, value); }
        }

        /// <summary>
        /// 责任部门
        /// </summary>
        [Label("责任部门")]
        public static readonly IRefIdProperty RepWipResourceIdProperty = P<Asn>.RegisterRefId(e => e.RepWipResourceId, ReferenceType.Normal);
        /// <summary>
        /// Responsible department follows the same id-plus-entity pairing, pointing at a
        /// WipResource.
        /// </summary>
        public double? RepWipResourceId
        {
            get { return GetRefNullableId(RepWipResourceIdProperty); }
            set { SetRefNullableId(RepWipResourceIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Resources.WipResources.WipResource> RepWipResourceProperty = P<Asn>.RegisterRef(e => e.RepWipResource, RepWipResourceIdProperty);
        public CYVIVO.Resources.WipResources.WipResource RepWipResource
        {
            get { return GetRefEntity(RepWipResourceProperty); }
            set { SetRefEntity(RepWipResourceProperty, value); }
        }
    }
    internal class AsnConfig : EntityConfig<Asn>
    {
        /// <summary>
        /// Maps every registered property to the Asn table first, then applies overrides.
        /// ShipperName gets length 480 and Remark gets 4000, the two flags are excluded, and
        /// WarehouseId and CreateDate form one index group in that order.
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("Asn").MapAllProperties();
            Meta.Property(BaseAsn.ShipperNameProperty).ColumnMeta.HasLength(480);
            Meta.Property(BaseAsn.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(Asn.HasDetailProperty).DontMapColumn();
            Meta.Property(Asn.HasDeliveryProperty).DontMapColumn();
            Meta.IndexGroupOnProperties(BaseAsn.WarehouseIdProperty,DataEntity.CreateDateProperty);
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// Registers AsnSn as an extension list on Asn, declared here rather than in Asn. The list is
    /// therefore reached through the GetAsnSn and SetAsnSn extension methods below.
    /// </summary>
    [CompiledPropertyDeclarer]
    public static class AsnExtentionDetailProperty
    {
        public static readonly ListProperty<EntityList<AsnSn>> AsnSnProperty = P<Asn>.RegisterExtensionList<EntityList<AsnSn>>(nameof(AsnSn), typeof(AsnExtentionDetailProperty));
        public static EntityList<AsnSn> GetAsnSn(this Asn me)
        {
            return me.GetProperty(AsnSnProperty);
        }

        /// <summary>
        /// Stores the list with LoadProperty, while the OtherAsn helper uses SetProperty.
        /// </summary>
        public static void SetAsnSn(this Asn me, EntityList<AsnSn> value)
        {
            me.LoadProperty(AsnSnProperty, value);
        }

        internal class AsnExtentionDetailPropertyConfig : EntityConfig<Asn>
        {
            protected override void ConfigMeta()
            {
                // Keeps the extension list off the Asn table.
                Meta.Property(AsnExtentionDetailProperty.AsnSnProperty).DontMapColumn();
            }
        }
    }
}

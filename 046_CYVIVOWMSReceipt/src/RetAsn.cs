/*
 * Defines the production return order as a root entity on the shared ASN base, with lazily read
 * child lists for receipt details, pallet data, schedules and delivery details, plus a transaction
 * date and two flags. The config class maps it onto the Asn table with all registered properties,
 * sets the column lengths of two inherited text fields and keeps both flags out of the table.
 * Queries go through RetAsnCriteria and audit labels come from RetAsnAuditConfig.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;


namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 生产退料单
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(RetAsnCriteria))]
    [EntityWithConfig(typeof(CYVIVO.WMS.Receipt.Configs.RetAsnAuditConfig))]
    [DisplayMember("No")]
    [ObjectModel.Label("生产退料")]
    public class RetAsn : BaseAsn
    {
        /// <summary>
        /// 收料明细
        /// </summary>
        [ObjectModel.Label("收货明细")]
        public static readonly ListProperty<EntityList<RetAsnDetail>> AsnDetailListProperty = P<RetAsn>.RegisterList(e => e.AsnDetailList);
        /// <summary>
        /// 收料明细
        /// </summary>
        public EntityList<RetAsnDetail> AsnDetailList
        {
            get
            {
                // Read through GetLazyList with the registered list property; the other three
                // child lists below follow the same pattern.
                return this.GetLazyList(AsnDetailListProperty);
            }
        }

        /// <summary>
        /// 事务日期
        /// </summary>
        [ObjectModel.Label("事务日期")]
        public static readonly Property<DateTime?> TransDateProperty = P<RetAsn>.Register(e => e.TransDate);
        /// <summary>
        /// Nullable, so an order can exist without a transaction date; MapAllProperties gives it a
        /// column.
        /// </summary>
        public DateTime? TransDate { get { return GetProperty(TransDateProperty); } set { SetProperty(TransDateProperty, value); } }

        /// <summary>
        /// 码盘数据
        /// </summary>
        [ObjectModel.Label("码盘明细")]
        public static readonly ListProperty<EntityList<RetAsnDisk>> AsnDiskListProperty = P<RetAsn>.RegisterList(e => e.AsnDiskList);
        /// <summary>
        /// 码盘数据
        /// </summary>
        public EntityList<RetAsnDisk> AsnDiskList
        {
            get
            {
                return this.GetLazyList(AsnDiskListProperty);
            }
        }

        /// <summary>
        /// 发料计划
        /// </summary>
        public static readonly ListProperty<EntityList<RetAsnSchedule>> AsnScheduleListProperty = P<RetAsn>.RegisterList(e => e.AsnScheduleList);
        /// <summary>
        /// 发料计划
        /// </summary>
        public EntityList<RetAsnSchedule> AsnScheduleList
        {
            get
            {
                return this.GetLazyList(AsnScheduleListProperty);
            }
        }

        /// <summary>
        /// 送货明细
        /// </summary>
        public static readonly ListProperty<EntityList<RetAsnDeliveryDetail>> AsnDeliveryDetailListProperty = P<RetAsn>.RegisterList(e => e.AsnDeliveryDetailList);
        /// <summary>
        /// 送货明细
        /// </summary>
        public EntityList<RetAsnDeliveryDetail> AsnDeliveryDetailList
        {
            get { return this.GetLazyList(AsnDeliveryDetailListProperty); }
        }

        /// <summary>
        /// 存在明细
        /// </summary>
        public static readonly Property<bool> HasDetailProperty = P<RetAsn>.Register(e => e.HasDetail);
        /// <summary>
        /// 存在明细
        /// </summary>
        public bool HasDetail
        {
            // Not stored: the config excludes this flag from the table, so it holds only whatever
            // value code sets on this instance, as does HasDelivery below.
            get { return this.GetProperty(HasDetailProperty); }
            set { this.SetProperty(HasDetailProperty, value); }
        }

        /// <summary>
        /// 存在送货单
        /// </summary>
        public static readonly Property<bool> HasDeliveryProperty = P<RetAsn>.Register(e => e.HasDelivery);
        /// <summary>
        /// 存在送货单
        /// </summary>
        public bool HasDelivery
        {
            get { return this.GetProperty(HasDeliveryProperty); }
            set { this.SetProperty(HasDeliveryProperty, value); }
        }
    }

    /// <summary>
    /// 生产退料单的实体元数据
    /// </summary>
    internal class RetAsnConfig : EntityConfig<RetAsn>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property, including TransDate; the two
            // DontMapColumn calls come after it so they override that mapping for the flags.
            this.Meta
                .MapTable("Asn")
                .MapAllProperties();

            // These lengths replace what the base mapping would give the inherited shipper name
            // and remark, so text longer than 480 or 4000 will not fit the columns.
            this.Meta.Property(BaseAsn.ShipperNameProperty).ColumnMeta.HasLength(480);
            this.Meta.Property(BaseAsn.RemarkProperty).ColumnMeta.HasLength(4000);
            this.Meta.Property(RetAsn.HasDetailProperty).DontMapColumn();
            this.Meta.Property(RetAsn.HasDeliveryProperty).DontMapColumn();

            this.Meta.EnablePhantoms();
        }
    }
}

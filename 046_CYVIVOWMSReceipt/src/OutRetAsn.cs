/*
 * Defines the outsourced material return ASN root entity with its detail, disk, schedule and
 * delivery-detail child lists, each fetched through GetLazyList. Two boolean flags live only in
 * memory, because the config excludes them from the Asn table mapping. A separate declarer class
 * attaches a serial-number list to the same entity as an extension property and likewise keeps it
 * out of the columns. It offers static get and set helpers in place of instance properties.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// Condition queries for this entity use OutRetAsnCriteria, whose constructor fixes the order
    /// type to OutRet.
    /// </summary>
    [Label("外协退料"), Serializable, RootEntity, ConditionQueryType(typeof (OutRetAsnCriteria))]
    [DisplayMember("No")]
    public class OutRetAsn : BaseAsn
    {
        [Label("收货明细")]
        public static readonly ListProperty<EntityList<OutRetAsnDetail>> AsnDetailListProperty = P<OutRetAsn>.RegisterList(e => e.AsnDetailList);
        public EntityList<OutRetAsnDetail> AsnDetailList
        {
            get { return GetLazyList(AsnDetailListProperty); }
        }
        [Label("码盘明细")]
        public static readonly ListProperty<EntityList<OutRetAsnDisk>> AsnDiskListProperty = P<OutRetAsn>.RegisterList(e => e.AsnDiskList);
        public EntityList<OutRetAsnDisk> AsnDiskList
        {
            get { return GetLazyList(AsnDiskListProperty); }
        }

        public static readonly ListProperty<EntityList<OutRetAsnSchedule>> AsnScheduleListProperty = P<OutRetAsn>.RegisterList(e => e.AsnScheduleList);
        public EntityList<OutRetAsnSchedule> AsnScheduleList
        {
            get { return GetLazyList(AsnScheduleListProperty); }
        }

        public static readonly ListProperty<EntityList<OutRetAsnDeliveryDetail>> AsnDeliveryDetailListProperty = P<OutRetAsn>.RegisterList(e => e.AsnDeliveryDetailList);
        public EntityList<OutRetAsnDeliveryDetail> AsnDeliveryDetailList
        {
            get { return GetLazyList(AsnDeliveryDetailListProperty); }
        }

        public static readonly Property<bool> HasDetailProperty = P<OutRetAsn>.Register(e => e.HasDetail);
        /// <summary>
        /// Not persisted, so it holds only a value set in memory and is not restored when the
        /// entity is read back.
        /// </summary>
        public bool HasDetail
        {
            get { return GetProperty(HasDetailProperty); }
            set { SetProperty(HasDetailProperty, value); }
        }

        public static readonly Property<bool> HasDeliveryProperty = P<OutRetAsn>.Register(e => e.HasDelivery);
        public bool HasDelivery
        {
            get { return GetProperty(HasDeliveryProperty); }
            set { SetProperty(HasDeliveryProperty, value); }
        }
    }

    internal class OutRetAsnConfig : EntityConfig<OutRetAsn>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("Asn").MapAllProperties();
            Meta.Property(OutRetAsn.ShipperNameProperty).ColumnMeta.HasLength(480);
            Meta.Property(OutRetAsn.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(OutRetAsn.HasDetailProperty).DontMapColumn();//明细执行情况 业务实体没有 不需要映射数据库
            Meta.Property(OutRetAsn.HasDeliveryProperty).DontMapColumn();//送货执行情况 业务实体没有 不需要映射数据库

            Meta.EnablePhantoms();//适用临时表转换为作业数据
        }
    }

    /// <summary>
    /// 外协退料扩展序列号属性类
    /// </summary>
    [CompiledPropertyDeclarer]
    public class OutRetAsnExtentionDetailProperty
    {
        internal class AsnExtentionDetailPropertyConfig : EntityConfig<OutRetAsn>
        {
            protected override void ConfigMeta()
            {
                // Keeps the serial-number list out of the table columns, as the entity config does
                // for the two flags.
                Meta.Property(AsnSnProperty).DontMapColumn();
            }
        }

        /// <summary>
        /// Registered as an extension list on OutRetAsn rather than a declared property, so callers
        /// reach it through GetAsnSn and SetAsnSn with the entity passed in.
        /// </summary>
        public static readonly ListProperty<EntityList<AsnSn>> AsnSnProperty = P<OutRetAsn>.RegisterExtensionList<EntityList<AsnSn>>("AsnSn", typeof(AsnExtentionDetailProperty));
        public static EntityList<AsnSn> GetAsnSn(OutRetAsn me)
        {
            return (EntityList<AsnSn>)me.GetProperty(AsnSnProperty);
        }

        public static void SetAsnSn(OutRetAsn me, EntityList<AsnSn> value)
        {
            me.SetProperty(AsnSnProperty, value);
        }
    }
}

/*
 * Defines the allocation-receipt ASN as a root entity built on BaseAsn. It exposes four child
 * lists (detail, disk, schedule and delivery detail) as getter-only properties, plus two boolean
 * flags. AllocateAsnConfig maps the entity to the shared Asn table, sets lengths on two inherited
 * columns and keeps both flags out of the table. A separate declarer attaches an AsnSn extension
 * list to the same entity, which its nested config also leaves unmapped. AllocateAsnCriteria is
 * named as the entity's query type.
 */
using System;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Rbac;
using CYVIVO.Inventory;
using CYVIVO.DataSync;
using CYVIVO.MES;

namespace CYVIVO.WMS.Receipt
{
    #region AllocateAsn

    /// <summary>
    /// 调拨入库ASN
    /// </summary>
    [Serializable, RootEntity]
    [ConditionQueryType(typeof(AllocateAsnCriteria))]
    [DisplayMember("No")]
    [Label("调拨入库")]
    public class AllocateAsn : BaseAsn
    {
        /// <summary>
        /// 收货明细
        /// </summary>
        [Label("收货明细")]
        public static readonly ListProperty<EntityList<AllocateAsnDetail>> AsnDetailListProperty = P<AllocateAsn>.RegisterList<EntityList<AllocateAsnDetail>>(e => e.AsnDetailList);

        /// <summary>
        /// 码盘明细
        /// </summary>
        [Label("码盘明细")]
        public static readonly ListProperty<EntityList<AllocateAsnDisk>> AsnDiskListProperty = P<AllocateAsn>.RegisterList<EntityList<AllocateAsnDisk>>(e => e.AsnDiskList);

        /// <summary>
        /// 排产明细
        /// </summary>
        public static readonly ListProperty<EntityList<AllocateAsnSchedule>> AsnScheduleListProperty = P<AllocateAsn>.RegisterList<EntityList<AllocateAsnSchedule>>(e => e.AsnScheduleList);

        /// <summary>
        /// 送货明细
        /// </summary>
        public static readonly ListProperty<EntityList<AllocateAsnDeliveryDetail>> AsnDeliveryDetailListProperty = P<AllocateAsn>.RegisterList<EntityList<AllocateAsnDeliveryDetail>>(e => e.AsnDeliveryDetailList);

        /// <summary>
        /// 是否存在收货明细
        /// </summary>
        public static readonly Property<bool> HasDetailProperty = P<AllocateAsn>.Register<bool>(e => e.HasDetail);

        /// <summary>
        /// 是否存在送货明细
        /// </summary>
        public static readonly Property<bool> HasDeliveryProperty = P<AllocateAsn>.Register<bool>(e => e.HasDelivery);

        /// <summary>
        /// 收货明细
        /// </summary>
        public EntityList<AllocateAsnDetail> AsnDetailList
        {
            // Reads the list through AsnDetailListProperty. There is no setter, so callers change
            // the list's contents and never swap the list instance.
            get { return GetLazyList<EntityList<AllocateAsnDetail>>(AsnDetailListProperty); }
        }

        /// <summary>
        /// 码盘明细
        /// </summary>
        public EntityList<AllocateAsnDisk> AsnDiskList
        {
            // Same pattern as AsnDetailList, backed by AsnDiskListProperty.
            get { return GetLazyList<EntityList<AllocateAsnDisk>>(AsnDiskListProperty); }
        }

        /// <summary>
        /// 排产明细
        /// </summary>
        public EntityList<AllocateAsnSchedule> AsnScheduleList
        {
            // Backed by AsnScheduleListProperty; unlike the detail and disk lists, its
            // registration carries no Label attribute.
            get { return GetLazyList<EntityList<AllocateAsnSchedule>>(AsnScheduleListProperty); }
        }

        /// <summary>
        /// 送货明细
        /// </summary>
        public EntityList<AllocateAsnDeliveryDetail> AsnDeliveryDetailList
        {
            // Backed by AsnDeliveryDetailListProperty; AllocateAsnDeliveryDetail rows point back
            // to this entity through their AsnId.
            get { return GetLazyList<EntityList<AllocateAsnDeliveryDetail>>(AsnDeliveryDetailListProperty); }
        }

        /// <summary>
        /// 是否存在收货明细
        /// </summary>
        public bool HasDetail
        {
            // The config marks this property DontMapColumn, so the value comes only from what code
            // sets on the instance and is not read from the Asn table.
            get { return GetProperty(HasDetailProperty); }
            // Setting it changes the in-memory flag only; nothing here checks it against the
            // actual contents of AsnDetailList.
            set { SetProperty(HasDetailProperty, value); }
        }

        /// <summary>
        /// 是否存在送货明细
        /// </summary>
        public bool HasDelivery
        {
            // Also excluded from the table by the config, so it holds only what code assigns.
            get { return GetProperty(HasDeliveryProperty); }
            // Nothing here ties this flag to AsnDeliveryDetailList, so whoever sets it is
            // responsible for keeping them consistent.
            set { SetProperty(HasDeliveryProperty, value); }
        }
    }

    /// <summary>
    /// 配置
    /// </summary>
    internal class AllocateAsnConfig : EntityConfig<AllocateAsn>
    {
        /// <summary>
        /// 配置实体元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            // 映射到表Asn
            Meta.MapTable("Asn").MapAllProperties();

            // These lengths are applied after MapAllProperties, so they adjust columns that have
            // already been mapped. They are inherited BaseAsn properties, and here ShipperName is
            // limited to 480 characters.
            Meta.Property(BaseAsn.ShipperNameProperty).HasLength(480);
            // Remark is given the longest column in this mapping, at 4000 characters.
            Meta.Property(BaseAsn.RemarkProperty).HasLength(4000);
            
            // 手动设置该列不映射到数据库
            Meta.Property(AllocateAsn.HasDetailProperty).DontMapColumn();
            // Both flags must stay unmapped, because the Asn table is shared with other ASN types
            // and has no columns for them.
            Meta.Property(AllocateAsn.HasDeliveryProperty).DontMapColumn();

            //是否选择字段
            Meta.EnablePhantoms();
        }
    }
    #endregion


    /// <summary>
    /// ASNEXT属性
    /// </summary>
    [CompiledPropertyDeclarer]
    public class AllocateAsnExtentionDetailProperty
    {
        /// <summary>
        /// ASN序列号明细
        /// </summary>
        public static readonly ListProperty<EntityList<AsnSn>> AsnSnProperty = P<AllocateAsn>.RegisterExtensionList<EntityList<AsnSn>>("AsnSn", typeof(AsnExtentionDetailProperty));
        
        /// <summary>
        /// ASN序列号明细
        /// </summary>
        public static EntityList<AsnSn> GetAsnSn(AllocateAsn me) { return (EntityList<AsnSn>)me.GetProperty(AsnSnProperty); }
     
        /// <summary>
        /// ASN序列号明细
        /// </summary>
        public static void SetAsnSn(AllocateAsn me, EntityList<AsnSn> value) { me.SetProperty(AsnSnProperty, value); }
      
        /// <summary>
        /// 配置
        /// </summary>
        internal class AsnExtentionDetailPropertyConfig : EntityConfig<AllocateAsn>
        {
            /// <summary>
            /// 配置实体元数据
            /// </summary>
            protected override void ConfigMeta()
            {
                // The extension list is registered on AllocateAsn, so it needs this same entity's
                // config to keep it from being treated as a column of the Asn table.
                Meta.Property(AllocateAsnExtentionDetailProperty.AsnSnProperty).DontMapColumn();
            }
        }
    }
}

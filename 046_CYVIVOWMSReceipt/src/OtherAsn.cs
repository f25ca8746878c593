/*
 * Defines the other-receipt document entity and its storage configuration. OtherAsn extends
 * BaseAsn and adds four child lists (receipt details, pallet details, schedules, delivery
 * details), each registered as a list property and read through GetLazyList. It also adds two bool
 * flags, HasDetail and HasDelivery. These are registered managed properties, but the configuration
 * keeps them out of the table mapping. OtherAsnConfig maps the entity onto the Asn table and sets
 * two base column lengths.
 */
using System;
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.ObjectModel.Validation;
using CYVIVO.Domain;
using CYVIVO.Log;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Receipt.OtherReceipt;
using CYVIVO.Core;
using CYVIVO.Inventory;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt;
using CYVIVO.Items;
using static CYVIVO.MetaModel.ColumnMeta;
using CYVIVO.Common;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 其他入库单
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(OtherAsnCriteria))]
    [DisplayMember("No")]
    [Label("其他入库")]
    public class OtherAsn : BaseAsn
    {
        #region 构造函数

        public OtherAsn() { }

        #endregion

        #region 子对象容器属性

        /// <summary>
        /// 到货明细
        /// </summary>
        [Label("收货明细")]
        public static readonly ListProperty<EntityList<OtherAsnDetail>> AsnDetailListProperty = P<OtherAsn>.RegisterList(e => e.AsnDetailList);
        public EntityList<OtherAsnDetail> AsnDetailList
        {
            // Each child list getter passes its own static ListProperty to GetLazyList, so a new
            // child list needs both a RegisterList field and a getter like this one.
            get { return GetLazyList(AsnDetailListProperty); }
        }

        /// <summary>
        /// 码盘明细
        /// </summary>
        [Label("码盘明细")]
        public static readonly ListProperty<EntityList<OtherAsnDisk>> AsnDiskListProperty = P<OtherAsn>.RegisterList(e => e.AsnDiskList);
        public EntityList<OtherAsnDisk> AsnDiskList
        {
            get { return GetLazyList(AsnDiskListProperty); }
        }

        public static readonly ListProperty<EntityList<OtherAsnSchedule>> AsnScheduleListProperty = P<OtherAsn>.RegisterList(e => e.AsnScheduleList);
        public EntityList<OtherAsnSchedule> AsnScheduleList
        {
            get { return GetLazyList(AsnScheduleListProperty); }
        }
        public static readonly ListProperty<EntityList<OtherAsnDeliveryDetail>> AsnDeliveryDetailListProperty = P<OtherAsn>.RegisterList(e => e.AsnDeliveryDetailList);
        public EntityList<OtherAsnDeliveryDetail> AsnDeliveryDetailList
        {
            get { return GetLazyList(AsnDeliveryDetailListProperty); }
        }

        #endregion

        #region 派生属性
        /// <summary>
        ///有无明细
        /// </summary>
        [Label("有无明细")]
        public static readonly Property<bool> HasDetailProperty =
             P<OtherAsn>.Register(e => e.HasDetail);
        /// <summary>
        /// This value is not stored in a column, so it holds only what code assigns to this
        /// instance.
        /// </summary>
        public bool HasDetail
        {
            get { return GetProperty(HasDetailProperty); }
            set { SetProperty(HasDetailProperty, value); }
        }
        /// <summary>
        /// 有无送货单
        /// </summary>
        [Label("有无送货单")]
        public static readonly Property<bool> HasDeliveryProperty =
             P<OtherAsn>.Register(e => e.HasDelivery);
        public bool HasDelivery
        {
            get { return GetProperty(HasDeliveryProperty); }
            set { SetProperty(HasDeliveryProperty, value); }
        }
        #endregion
    }

    /// <summary>
    /// 其他入库单配置
    /// </summary>
    internal class OtherAsnConfig : EntityConfig<OtherAsn>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties also maps the two flag properties, and the DontMapColumn calls
            // below remove them again, so those calls must come after this one.
            Meta.MapTable("Asn").MapAllProperties();
            // Overrides the column lengths of two base-class properties: shipper name gets 480 and
            // remark gets 4000.
            this.Meta.Property(BaseAsn.ShipperNameProperty).ColumnMeta.HasLength(480);
            this.Meta.Property(BaseAsn.RemarkProperty).ColumnMeta.HasLength(4000);
            #region 映射成列
            // Without these two calls, the mapping would treat HasDetail and HasDelivery as
            // columns of the Asn table.
            this.Meta.Property(OtherAsn.HasDetailProperty).ColumnMeta.DontMapColumn();
            this.Meta.Property(OtherAsn.HasDeliveryProperty).ColumnMeta.DontMapColumn();
            #endregion

            this.Meta.EnablePhantoms();
        }
    }
}

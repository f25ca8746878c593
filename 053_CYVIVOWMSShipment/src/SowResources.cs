/*
 * Defines a sow-wall grid slot that belongs to a parent record. Each slot pairs a grid number and
 * a priority sequence with an optional shipping order, a sow station and a state. Values live in
 * the base entity's property store through the static descriptors, which are read and written by
 * GetProperty/SetProperty and the ref-id helpers. Two view properties expose the linked order's
 * number and the station's wave plan code. The config class maps the properties to the SOW_RES
 * table.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 播种资源类
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("播种资源")]
    public class SowResources : DataEntity, IStateEntity
    {
        /// <summary>
        /// 播种格号
        /// </summary>
        [Required]
        [Label("播种格号")]
        public static readonly Property<Int32> GridNumProperty = P<SowResources>.Register(e => e.GridNum);

        /// <summary>
        /// 获取设置播种格号
        /// </summary>
        public Int32 GridNum
        {
            // Both accessors go through GridNumProperty, so the value sits in the entity's
            // property store rather than in a backing field.
            get { return GetProperty(GridNumProperty); }
            set { SetProperty(GridNumProperty, value); }
        }

        /// <summary>
        /// 优先使用顺序
        /// </summary>
        [Required]
        [Label("优先使用顺序")]
        public static readonly Property<Decimal> SeqNumProperty = P<SowResources>.Register(e => e.SeqNum);

        /// <summary>
        /// 获取设置优先使用顺序
        /// </summary>
        public Decimal SeqNum
        {
            // The sequence is stored as Decimal, so priority values need not be whole numbers.
            get { return GetProperty(SeqNumProperty); }
            set { SetProperty(SeqNumProperty, value); }
        }

        /// <summary>
        /// 发运单
        /// </summary>
        public static readonly IRefIdProperty ShippingOrderIdProperty = P<SowResources>.RegisterRefId<Double>(e => e.ShippingOrderId, ReferenceType.Association);

        /// <summary>
        /// 获取设置
        /// </summary>
        public Double? ShippingOrderId
        {
            // The id is read as a nullable Double, so a slot can exist with no order attached.
            // Setting it changes the same link that ShippingOrder reads.
            get { return (Double?)GetRefId(ShippingOrderIdProperty); }
            set { SetRefId(ShippingOrderIdProperty, value); }
        }
        /// <summary>
        /// 发运单
        /// </summary>
        public static readonly RefEntityProperty<ShippingOrder> ShippingOrderProperty = P<SowResources>.RegisterRef(e => e.ShippingOrder, ShippingOrderIdProperty);
        /// <summary>
        /// 获取设置
        /// </summary>
        public ShippingOrder ShippingOrder
        {
            // The order resolves through ShippingOrderIdProperty, so assigning an entity here and
            // assigning ShippingOrderId update one reference.
            get { return GetRefEntity(ShippingOrderProperty); }
            set { SetRefEntity(ShippingOrderProperty, value); }
        }

        /// <summary>
        /// 显示：发运单单号
        /// </summary>
        [Label("发运单号")]
        public static readonly Property<String> ShippingOrderNoProperty = P<SowResources>.RegisterView(e => e.ShippingOrderNo, p => p.ShippingOrder.No);

        /// <summary>
        /// 获取发运单单号
        /// </summary>
        public String ShippingOrderNo { get { return GetProperty(ShippingOrderNoProperty); } }
        /// <summary>
        /// 播种墙编号
        /// </summary>
        public static readonly IRefIdProperty SowStationIdProperty = P<SowResources>.RegisterRefId<Double>(e => e.SowStationId, ReferenceType.Normal);
        /// <summary>
        /// 播种墙
        /// </summary>
        public static readonly RefEntityProperty<SowStation> SowStationProperty = P<SowResources>.RegisterRef(e => e.SowStation, SowStationIdProperty);

        /// <summary>
        /// 播种墙编号
        /// </summary>
        public Double SowStationId
        {
            // Unlike ShippingOrderId, the station id is cast to a non-nullable Double and
            // registered as a Normal reference rather than an Association.
            get { return (Double)GetRefId(SowStationIdProperty); }
            set { SetRefId(SowStationIdProperty, value); }
        }

        /// <summary>
        /// 播种墙
        /// </summary>
        public SowStation SowStation
        {
            get { return GetRefEntity(SowStationProperty); }
            set { SetRefEntity(SowStationProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<SowResources>.Register(e => e.State);

        /// <summary>
        /// 状态
        /// </summary>
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }
        /// <summary>
        /// 显示波次代号
        /// </summary>
        [Label("波次号")]//电商波次号
        public static readonly Property<String> SowStationWaveCodeProperty = P<SowResources>.RegisterView(e => e.SowStationWaveCode, p => p.SowStation.WavePlanCode);
        /// <summary>
        /// 显示波次代号
        /// </summary>
        public String SowStationWaveCode { get { return GetProperty(SowStationWaveCodeProperty); } }


        #region 打印字段
        // 标签打印的字段（R_ 前缀），取值与打印转换一致
        public string R_ShippingOrderNo => this.ShippingOrder?.No;
        /// <summary>
        /// Gives the display label of State rather than its enum name. R_ShippingOrderNo, by
        /// contrast, is null when no order is linked because of the null-conditional access.
        /// </summary>
        public string R_StateLabel => this.State.ToLabel();
        #endregion
    }
    /// <summary>
    /// 播种墙资源配置
    /// </summary>
    internal class SowResourcesConfig : EntityConfig<SowResources>
    {
        /// <summary>
        /// 配置元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            // Binds the entity to the SOW_RES table and maps its registered properties in one
            // chained call.
            Meta.MapTable("SOW_RES").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

/*
 * Defines the serial-number child row of an inventory allocation and its table mapping. Each row
 * has a parent reference to the allocation and a normal reference to one allocation detail line.
 * Read-only view properties pull the line number, state, order type, executor name and finish time
 * through those two references. InventoryAllocateSNConfig maps the entity to INV_ALLOCATE_SN,
 * leaves ProduceLot without a column, and indexes the serial number together with the parent id.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.WMS.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// 库存调拨序列号
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember("Id")]
    [Label("库存调拨序列号")]
    public class InventoryAllocateSn : BaseSn
    {
        /// <summary>
        /// 库存调拨
        /// </summary>
        [Label("库存调拨")]
        public static readonly IRefIdProperty InventoryAllocateIdProperty
            = P<InventoryAllocateSn>.RegisterRefId(e => e.InventoryAllocateId, ReferenceType.Parent);
        /// <summary>
        /// The parent reference id is held as a double, and ReferenceType.Parent marks the
        /// allocation as this child row's owner.
        /// </summary>
        public double InventoryAllocateId { get { return GetRefId(InventoryAllocateIdProperty); } set { SetRefId(InventoryAllocateIdProperty, value); } }
        /// <summary>
        /// 库存调拨
        /// </summary>
        public static readonly RefEntityProperty<InventoryAllocate> InventoryAllocateProperty
            = P<InventoryAllocateSn>.RegisterRef(e => e.InventoryAllocate, InventoryAllocateIdProperty);
        /// <summary>
        /// Resolved through InventoryAllocateIdProperty, so the id and the entity describe one and
        /// the same reference.
        /// </summary>
        public InventoryAllocate InventoryAllocate { get { return GetRefEntity(InventoryAllocateProperty); } set { SetRefEntity(InventoryAllocateProperty, value); } }

        /// <summary>
        /// 库存调拨明细
        /// </summary>
        [Label("库存调拨明细")]
        public static readonly IRefIdProperty InventoryAllocateDetailIdProperty
            = P<InventoryAllocateSn>.RegisterRefId(e => e.InventoryAllocateDetailId, ReferenceType.Normal);
        /// <summary>
        /// A normal, non-owning reference to the detail line this serial belongs to; most of the
        /// view properties below read through it.
        /// </summary>
        public double InventoryAllocateDetailId { get { return GetRefId(InventoryAllocateDetailIdProperty); } set { SetRefId(InventoryAllocateDetailIdProperty, value); } }
        /// <summary>
        /// 库存调拨明细
        /// </summary>
        public static readonly RefEntityProperty<InventoryAllocateDetail> InventoryAllocateDetailProperty
            = P<InventoryAllocateSn>.RegisterRef(e => e.InventoryAllocateDetail, InventoryAllocateDetailIdProperty);
        public InventoryAllocateDetail InventoryAllocateDetail { get { return GetRefEntity(InventoryAllocateDetailProperty); } set { SetRefEntity(InventoryAllocateDetailProperty, value); } }

        /// <summary>
        /// 库存调拨明细行号
        /// </summary>
        [Label("明细行号")]
        public static readonly Property<string> InventoryAllocateDetailLineNoProperty = P<InventoryAllocateSn>.RegisterView(e => e.InventoryAllocateDetailLineNo, p => p.InventoryAllocateDetail.LineNo);
        /// <summary>
        /// Read-only, with no setter: the value comes from the registered view path
        /// InventoryAllocateDetail.LineNo, not from a column of this entity.
        /// </summary>
        public string InventoryAllocateDetailLineNo { get { return GetProperty(InventoryAllocateDetailLineNoProperty); } }
        /// <summary>
        /// 库存调拨明细状态
        /// </summary>
        [Label("明细行状态")]
        public static readonly Property<AllocateState> AllocateStateProperty = P<InventoryAllocateSn>.RegisterView(e => e.AllocateState, p => p.InventoryAllocateDetail.AllocateState);
        public AllocateState AllocateState { get { return GetProperty(AllocateStateProperty); } }
        /// <summary>
        /// 库存调拨单据类型
        /// </summary>
        [Label("操作类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<InventoryAllocateSn>.RegisterView(e => e.OrderType, p => p.InventoryAllocate.OrderType);
        /// <summary>
        /// Unlike the other views, this one reads through the parent allocation rather than through
        /// the detail line.
        /// </summary>
        public OrderType OrderType { get { return GetProperty(OrderTypeProperty); } }
        /// <summary>
        /// 库存调拨明细执行人
        /// </summary>
        [Label("执行人")]
        public static readonly Property<string> FinishByNameProperty = P<InventoryAllocateSn>.RegisterView(e => e.FinishByName, p => p.InventoryAllocateDetail.FinishBy.Name);
        /// <summary>
        /// A two-hop view path: from the detail line to its FinishBy reference, then to that
        /// reference's Name.
        /// </summary>
        public string FinishByName { get { return GetProperty(FinishByNameProperty); } }
        /// <summary>
        /// 库存调拨明细执行时间
        /// </summary>
        [Label("执行时间")]
        public static readonly Property<DateTime?> FinishDateProperty = P<InventoryAllocateSn>.RegisterView(e => e.FinishDate, p => p.InventoryAllocateDetail.FinishDate);
        public DateTime? FinishDate { get { return GetProperty(FinishDateProperty); } }

        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProduceLotProperty = P<InventoryAllocateSn>.Register(e => e.ProduceLot);
        /// <summary>
        /// Registered as an ordinary writable property, but the config below gives it no column in
        /// INV_ALLOCATE_SN.
        /// </summary>
        public string ProduceLot { get { return GetProperty(ProduceLotProperty); } set { SetProperty(ProduceLotProperty, value); } }
    }

    /// <summary>
    /// Metadata configuration for InventoryAllocateSn: table mapping, a column exclusion, an index,
    /// and phantom support.
    /// </summary>
    class InventoryAllocateSNConfig : MetaModel.EntityConfig<InventoryAllocateSn>
    {
        /// <summary>
        /// The ProduceLot exclusion adjusts what MapAllProperties mapped, so it comes after it;
        /// phantom entities are enabled last.
        /// </summary>
        protected override void ConfigMeta()
        {
            //映射配置
            Meta.MapTable("INV_ALLOCATE_SN").MapAllProperties();
            Meta.Property(InventoryAllocateSn.ProduceLotProperty).DontMapColumn();//生产批次为视图不映射表
            // A composite index on serial number plus parent allocation id, the same pair the
            // duplicate-serial rules use as their key.
            Meta.IndexGroupOnProperties(BaseSn.SNProperty, InventoryAllocateSn.InventoryAllocateIdProperty);//索引

            //开启幻影实体
            Meta.EnablePhantoms();
        }
    }
}

/*
 * A child line of a batch work feed. It records the item, an optional lot/LPN onhand record, WMS
 * and production lot codes, and several quantities: ordered, BOM requirement, unsubmitted, already
 * created and cancelled. It also holds reservation and work-order feeding document numbers, each
 * with its line number. The parent is linked through BatchWorkFeedIdProperty, which is registered
 * as ReferenceType.Parent. Validation lives in attributes: LineNo is required with at most 80
 * characters, ExpectQty is required and at least 0, and LotAtt04 has at most 80 characters. Item
 * code, name and unit name are read-only view values taken through the Item reference.
 */
using CYVIVO.Domain;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using System;

namespace CYVIVO.MES.BatchWorkFeeds
{
    [Serializable]
    [ChildEntity]
    [Label("批量工单发料明细")]
    public class BatchWorkFeedDetail : DataEntity
    {
        /// <summary>
        /// 行号
        /// </summary>
        [Required]
        [Label("行号")]
        [MaxLength(80)]
        public static readonly Property<string> LineNoProperty = P<BatchWorkFeedDetail>.Register(e => e.LineNo);
        public string LineNo
        {
            get => GetProperty(LineNoProperty);
            set => SetProperty(LineNoProperty, value);
        }

        /// <summary>
        /// 批量工单发料
        /// </summary>
        [Label("批量工单发料")]
        public static readonly IRefIdProperty BatchWorkFeedIdProperty = P<BatchWorkFeedDetail>.RegisterRefId(e => e.BatchWorkFeedId, ReferenceType.Parent);
        public double BatchWorkFeedId
        {
            // Non-nullable double, unlike OnhandId, so a detail line is modelled as always
            // belonging to a parent.
            get => (double)GetRefId(BatchWorkFeedIdProperty);
            set => SetRefId(BatchWorkFeedIdProperty, value);
        }
        /// <summary>
        /// Registered against BatchWorkFeedIdProperty, so the parent entity and its id are one
        /// reference.
        /// </summary>
        public static readonly RefEntityProperty<BatchWorkFeed> BatchWorkFeedProperty = P<BatchWorkFeedDetail>.RegisterRef(e => e.BatchWorkFeed, BatchWorkFeedIdProperty);
        public BatchWorkFeed BatchWorkFeed
        {
            get => GetRefEntity(BatchWorkFeedProperty);
            set => SetRefEntity(BatchWorkFeedProperty, value);
        }

        /// <summary>
        /// 行状态
        /// </summary>
        [Label("行状态")]
        public static readonly Property<OrderState> OrderStateProperty = P<BatchWorkFeedDetail>.Register(e => e.OrderState);
        public OrderState OrderState
        {
            get => GetProperty(OrderStateProperty);
            set => SetProperty(OrderStateProperty, value);
        }

        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<BatchWorkFeedDetail>.RegisterRefId(e => e.ItemId);
        public double ItemId
        {
            get => (double)GetRefId(ItemIdProperty);
            set => SetRefId(ItemIdProperty, value);
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<BatchWorkFeedDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get => GetRefEntity(ItemProperty);
            set => SetRefEntity(ItemProperty, value);
        }

        [Label("库存")]
        public static readonly IRefIdProperty OnhandIdProperty = P<BatchWorkFeedDetail>.RegisterRefId(e => e.OnhandId);
        /// <summary>
        /// Nullable, so a line can exist before, or without, being tied to a specific onhand
        /// record.
        /// </summary>
        public double? OnhandId
        {
            get => (double?)GetRefNullableId(OnhandIdProperty);
            set => SetRefNullableId(OnhandIdProperty, value);
        }

        /// <summary>
        /// The onhand entity is a LotLpnOnhand, paired with OnhandIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<LotLpnOnhand> OnhandProperty = P<BatchWorkFeedDetail>.RegisterRef(e => e.Onhand, OnhandIdProperty);
        public LotLpnOnhand Onhand
        {
            get => GetRefEntity(OnhandProperty);
            set => SetRefEntity(OnhandProperty, value);
        }

        [Label("WMS批次")]
        public static readonly Property<string> LotCodeProperty = P<BatchWorkFeedDetail>.Register(e => e.LotCode);
        public string LotCode
        {
            get => GetProperty(LotCodeProperty);
            set => SetProperty(LotCodeProperty, value);
        }

        [Label("生产批次")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt04Property = P<BatchWorkFeedDetail>.Register(e => e.LotAtt04);
        public string LotAtt04
        {
            get => GetProperty(LotAtt04Property);
            set => SetProperty(LotAtt04Property, value);
        }

        [Label("订货数")]
        [MinValue(0)]
        [Required]
        public static readonly Property<decimal> ExpectQtyProperty = P<BatchWorkFeedDetail>.Register(e => e.ExpectQty);
        public decimal ExpectQty
        {
            get => GetProperty(ExpectQtyProperty);
            set => SetProperty(ExpectQtyProperty, value);
        }

        [Label("BOM需求量")]
        public static readonly Property<decimal> WoBomQtyProperty = P<BatchWorkFeedDetail>.Register(e => e.WoBomQty);
        public decimal WoBomQty
        {
            get => GetProperty(WoBomQtyProperty);
            set => SetProperty(WoBomQtyProperty, value);
        }

        [Label("未提交数")]
        public static readonly Property<decimal> UnSubmitQtyProperty = P<BatchWorkFeedDetail>.Register(e => e.UnSubmitQty);
        public decimal UnSubmitQty
        {
            get => GetProperty(UnSubmitQtyProperty);
            set => SetProperty(UnSubmitQtyProperty, value);
        }

        [Label("已建单量")]
        public static readonly Property<decimal> CreatedQtyProperty = P<BatchWorkFeedDetail>.Register(e => e.CreatedQty);
        public decimal CreatedQty
        {
            get => GetProperty(CreatedQtyProperty);
            set => SetProperty(CreatedQtyProperty, value);
        }

        [Label("取消数")]
        public static readonly Property<decimal> CancelQtyProperty = P<BatchWorkFeedDetail>.Register(e => e.CancelQty);
        public decimal CancelQty
        {
            get => GetProperty(CancelQtyProperty);
            set => SetProperty(CancelQtyProperty, value);
        }

        /// <summary>
        /// 预留单号
        /// </summary>
        [Label("预留单号")]
        public static readonly Property<string> ReservationNoProperty = P<BatchWorkFeedDetail>.Register(e => e.ReservationNo);
        public string ReservationNo
        {
            get => GetProperty(ReservationNoProperty);
            set => SetProperty(ReservationNoProperty, value);
        }

        /// <summary>
        /// 预留单行号
        /// </summary>
        [Label("预留单行号")]
        public static readonly Property<string> ReservationLineNoProperty = P<BatchWorkFeedDetail>.Register(e => e.ReservationLineNo);
        public string ReservationLineNo
        {
            get => GetProperty(ReservationLineNoProperty);
            set => SetProperty(ReservationLineNoProperty, value);
        }

        /// <summary>
        /// 工单投料单号
        /// </summary>
        [Label("工单投料单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<BatchWorkFeedDetail>.Register(e => e.ShippingOrderNo);
        public string ShippingOrderNo
        {
            get => GetProperty(ShippingOrderNoProperty);
            set => SetProperty(ShippingOrderNoProperty, value);
        }

        /// <summary>
        /// 工单投料单行号
        /// </summary>
        [Label("工单投料单行号")]
        public static readonly Property<string> ShippingOrderLineNoProperty = P<BatchWorkFeedDetail>.Register(e => e.ShippingOrderLineNo);
        public string ShippingOrderLineNo
        {
            get => GetProperty(ShippingOrderLineNoProperty);
            set => SetProperty(ShippingOrderLineNoProperty, value);
        }

        #region View属性-Item

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<BatchWorkFeedDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<BatchWorkFeedDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        [Label("主单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<BatchWorkFeedDetail>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        public string ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }
        }
        #endregion
    }
}

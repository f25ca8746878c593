/*
 * View model for one line of a storage move, holding what a screen shows and edits: the line
 * state, source LPN and location, item code and name, quantity, target location, a closing flag
 * and the warehouse id. Each value is a registered managed property read and written through
 * GetProperty/SetProperty. Only the target location is a reference, split into a nullable id
 * property and an entity property built on it.
 */
using Newtonsoft.Json;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Move;
using System;

namespace CYVIVO.WCS.Move
{
    [RootEntity]
    [Label("立库移动明细模型")]
    [Serializable]
    public class InventoryMoveDetailModel : ViewModel
    {
        [Label("行状态")]
        public static readonly Property<InvState> InvStateProperty = P<InventoryMoveDetailModel>.Register(e => e.InvState);
        public InvState InvState
        {
            get
            {
                return GetProperty(InvStateProperty);
            }
            set
            {
                SetProperty(InvStateProperty, value);
            }
        }
        /// <summary>
        /// The source LPN and location are held as plain text rather than as references, so nothing
        /// in this model checks that they exist.
        /// </summary>
        [Label("来源LPN")]
        public static readonly Property<string> SourceLpnProperty = P<InventoryMoveDetailModel>.Register(e => e.SourceLpn);
        public string SourceLpn
        {
            get
            {
                return GetProperty(SourceLpnProperty);
            }
            set
            {
                SetProperty(SourceLpnProperty, value);
            }
        }
        [Label("来源库位")]
        public static readonly Property<string> SourceLocationProperty = P<InventoryMoveDetailModel>.Register(e => e.SourceLocation);
        public string SourceLocation
        {
            get
            {
                return GetProperty(SourceLocationProperty);
            }
            set
            {
                SetProperty(SourceLocationProperty, value);
            }
        }
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<InventoryMoveDetailModel>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get
            {
                return GetProperty(ItemCodeProperty);
            }
            set
            {
                SetProperty(ItemCodeProperty, value);
            }
        }
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<InventoryMoveDetailModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get
            {
                return GetProperty(ItemNameProperty);
            }
            set
            {
                SetProperty(ItemNameProperty, value);
            }
        }
        /// <summary>
        /// The quantity is a decimal, so fractional amounts are kept exactly, unlike the double
        /// ids.
        /// </summary>
        [Label("移动数量")]
        public static readonly Property<decimal> QtyProperty = P<InventoryMoveDetailModel>.Register(e => e.Qty);
        public decimal Qty
        {
            get
            {
                return GetProperty(QtyProperty);
            }
            set
            {
                SetProperty(QtyProperty, value);
            }
        }
        [Label("目标库位")]
        public static readonly Domain.IRefIdProperty TargetLocationIdProperty = P<InventoryMoveDetailModel>.RegisterRefId<double>(e => e.TargetLocationId, ReferenceType.Normal);
        public double? TargetLocationId
        {
            get
            {
                return (double?)GetRefNullableId(TargetLocationIdProperty);
            }
            set
            {
                SetRefNullableId(TargetLocationIdProperty, value);
            }
        }
        /// <summary>
        /// Entity form of the target, registered on TargetLocationIdProperty, so the id and the
        /// StorageLocation describe one link.
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> TargetLocationProperty = P<InventoryMoveDetailModel>.RegisterRef(e => e.TargetLocation, TargetLocationIdProperty);
        public StorageLocation TargetLocation
        {
            get
            {
                return GetRefEntity(TargetLocationProperty);
            }
            set
            {
                SetRefEntity(TargetLocationProperty, value);
            }
        }
        [Label("正在关闭")]
        public static readonly Property<bool> IsClosingProperty = P<InventoryMoveDetailModel>.Register(e => e.IsClosing);
        public bool IsClosing
        {
            get
            {
                return GetProperty(IsClosingProperty);
            }
            set
            {
                SetProperty(IsClosingProperty, value);
            }
        }
        [Label("仓库Id")]
        public static readonly Property<double> WarehouseIdProperty = P<InventoryMoveDetailModel>.Register(e => e.WarehouseId);
        public double WarehouseId
        {
            get
            {
                return GetProperty(WarehouseIdProperty);
            }
            set
            {
                SetProperty(WarehouseIdProperty, value);
            }
        }
    }
}

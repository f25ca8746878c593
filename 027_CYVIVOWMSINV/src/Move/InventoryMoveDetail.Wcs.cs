/*
 * Adds three properties to the move detail for automated-storage moves. Two are view values read
 * through paths, the unit from the item and the source warehouse from the source location. The
 * third is a stored, nullable LPN type.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.INV.Move
{
    /// <summary>
    /// 自动化仓库（WCS）选LPN生成移动明细时写入的字段
    /// </summary>
    public partial class InventoryMoveDetail
    {
        /// <summary>
        /// 单位：物料的单位（赋值只改内存中的值，与物料单位一致）
        /// </summary>
        [Label("单位")]
        public static readonly Property<double> UnitIdProperty = P<InventoryMoveDetail>.RegisterView(e => e.UnitId, p => p.Item.UnitId);
        /// <summary>
        /// The getter follows the view path Item.UnitId; the setter goes through LoadProperty,
        /// unlike the SetProperty used by SourceLpnType.
        /// </summary>
        public double UnitId
        {
            get { return GetProperty(UnitIdProperty); }
            set { LoadProperty(UnitIdProperty, value); }
        }

        /// <summary>
        /// 来源仓库：来源库位所在仓库（赋值只改内存中的值）
        /// </summary>
        [Label("来源仓库")]
        public static readonly Property<double> SourceWarehouseIdProperty = P<InventoryMoveDetail>.RegisterView(e => e.SourceWarehouseId, p => p.SourceLocation.WarehouseId);
        /// <summary>
        /// Read through SourceLocation.WarehouseId, so it follows whichever source location the
        /// detail points to.
        /// </summary>
        public double SourceWarehouseId
        {
            get { return GetProperty(SourceWarehouseIdProperty); }
            set { LoadProperty(SourceWarehouseIdProperty, value); }
        }

        /// <summary>
        /// 来源LPN类型（WCS选LPN移动时为垛）
        /// </summary>
        [Label("来源LPN类型")]
        public static readonly Property<LibraryType?> SourceLpnTypeProperty = P<InventoryMoveDetail>.Register(e => e.SourceLpnType);
        /// <summary>
        /// Nullable and stored through SetProperty, so it stays empty until a caller assigns it.
        /// </summary>
        public LibraryType? SourceLpnType
        {
            get { return GetProperty(SourceLpnTypeProperty); }
            set { SetProperty(SourceLpnTypeProperty, value); }
        }
    }
}

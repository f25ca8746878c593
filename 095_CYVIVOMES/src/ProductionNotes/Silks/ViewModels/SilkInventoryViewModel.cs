/*
 * Holds one inventory row as values: item code, name and group, a quality state, a color
 * masterbatch number, a batch number, a quantity, an OnhandState from the inventory namespace, a
 * numeric onhand id, and a flag about appointing a batch. Each property reads and writes through
 * the inherited GetProperty and SetProperty. The key is a static Property<T> that
 * P<SilkInventoryViewModel>.Register builds from a lambda naming that same property, so no backing
 * fields exist. No property is computed from another, so callers may assign them in any order.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionNotes.Silks.ViewModels
{
    /// <summary>
    /// 草丝生产通知单-草丝库存
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("草丝生产通知单-草丝库存")]
    public class SilkInventoryViewModel : ViewModel
    {
        #region 构造

        /// <summary>
        /// Does no initialization, so each property begins as the store's unset value until
        /// assigned.
        /// </summary>
        public SilkInventoryViewModel()
        {
        }
        #endregion

        #region 属性定义

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SilkInventoryViewModel>.Register(e => e.ItemCode);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // The value is stored under ItemCodeProperty; the Register lambda keeps that key
            // paired with this property.
            get => GetProperty(ItemCodeProperty);
            set => SetProperty(ItemCodeProperty, value);
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<SilkInventoryViewModel>.Register(e => e.ItemName);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            // ItemName is kept separately from ItemCode, and this type does not check that the two
            // agree.
            get => GetProperty(ItemNameProperty);
            set => SetProperty(ItemNameProperty, value);
        }

        /// <summary>
        /// 物料组
        /// </summary>
        [Label("物料组")]
        public static readonly Property<string> ItemGroupProperty = P<SilkInventoryViewModel>.Register(e => e.ItemGroup);

        /// <summary>
        /// 物料组
        /// </summary>
        public string ItemGroup
        {
            // A plain string here, not a code-and-name pair as in LawnInfoViewModel.
            get => GetProperty(ItemGroupProperty);
            set => SetProperty(ItemGroupProperty, value);
        }

        /// <summary>
        /// 质量状态
        /// </summary>
        [Label("质量状态")]
        public static readonly Property<string> QualityStateProperty = P<SilkInventoryViewModel>.Register(e => e.QualityState);

        /// <summary>
        /// 质量状态
        /// </summary>
        public string QualityState
        {
            // QualityState is a string while OnhandState below is an enum, so quality values are
            // not limited to a fixed set in this type.
            get => GetProperty(QualityStateProperty);
            set => SetProperty(QualityStateProperty, value);
        }

        /// <summary>
        /// 色母号
        /// </summary>
        [Label("色母号")]
        public static readonly Property<string> ColorMasterBatchProperty = P<SilkInventoryViewModel>.Register(e => e.ColorMasterBatch);
        
        /// <summary>
        /// 色母号
        /// </summary>
        public string ColorMasterBatch
        {
            // Free text, stored exactly as assigned.
            get => GetProperty(ColorMasterBatchProperty);
            set => SetProperty(ColorMasterBatchProperty, value);
        }

        /// <summary>
        /// 批次号
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> ProductBatchProperty = P<SilkInventoryViewModel>.Register(e => e.ProductBatch);
        /// <summary>
        /// 批次号
        /// </summary>
        public string ProductBatch
        {
            // ProductBatch is a string, so batch numbers keep any letters or leading zeros. No
            // link to IsAllowAppointBatch is enforced here.
            get => GetProperty(ProductBatchProperty);
            set => SetProperty(ProductBatchProperty, value);
        }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<SilkInventoryViewModel>.Register(e => e.Qty);

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty
        {
            // A decimal with no unit property in this type, and this setter applies no range check
            // of its own.
            get => GetProperty(QtyProperty);
            set => SetProperty(QtyProperty, value);
        }

        /// <summary>
        /// 库存状态
        /// </summary>
        [Label("库存状态")]
        public static readonly Property<OnhandState> OnhandStateProperty = P<SilkInventoryViewModel>.Register(e => e.OnhandState);

        /// <summary>
        /// 库存状态
        /// </summary>
        public OnhandState OnhandState
        {
            // Typed with OnhandState from CYVIVO.Inventory.Onhands, which is why that namespace is
            // imported.
            get => GetProperty(OnhandStateProperty);
            set => SetProperty(OnhandStateProperty, value);
        }

        /// <summary>
        /// 库存ID
        /// </summary>
        [Label("库存ID")]
        public static readonly Property<double> OnhandIdProperty = P<SilkInventoryViewModel>.Register(e => e.OnhandId);

        /// <summary>
        /// 库存ID
        /// </summary>
        public double OnhandId
        {
            // Stored as a double, which represents whole numbers exactly only up to 2^53. Larger
            // integer ids would round.
            get => GetProperty(OnhandIdProperty);
            set => SetProperty(OnhandIdProperty, value);
        }



        /// <summary>
        /// 允许指定批次
        /// </summary>
        [Label("允许指定批次")]
        public static readonly Property<bool> IsAllowAppointBatchProperty = P<SilkInventoryViewModel>.Register(e => e.IsAllowAppointBatch);

        /// <summary>
        /// 允许指定批次
        /// </summary>
        public bool IsAllowAppointBatch
        {
            // The explicit this. qualifier resolves to the same inherited SetProperty that the
            // other setters call, so the flag is stored the same way.
            get => GetProperty(IsAllowAppointBatchProperty);
            set => this.SetProperty(IsAllowAppointBatchProperty, value);
        }

        #endregion
    }
}

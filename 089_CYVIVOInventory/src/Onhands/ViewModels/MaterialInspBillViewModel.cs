/*
 * Defines a root view model for a masterbatch inspection on lot-and-LPN stock, holding a stock
 * record Id and a quantity as registered managed properties.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;

namespace CYVIVO.Inventory.Onhands.ViewModels
{
    [Serializable]
    [RootEntity]
    [Label("批次和LPN库存的色母检验")]
    public class MaterialInspBillViewModel : ViewModel
    {
        /// <summary>
        /// 库存Id
        /// </summary>
        [Label("库存Id")]
        public static readonly Property<double> OnhandIdProperty = P<MaterialInspBillViewModel>.Register(e => e.OnhandId);
        /// <summary>
        /// A plain double rather than a registered reference, so nothing here checks that it points
        /// to an existing stock record.
        /// </summary>
        public double OnhandId
        {
            get { return GetProperty(OnhandIdProperty); }
            set { this.SetProperty(OnhandIdProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<MaterialInspBillViewModel>.Register(e => e.Qty);
        /// <summary>
        /// Decimal with no bounds enforced here.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }
    }
}

/*
 * Describes one detail row of the roll-number confirmation as a serializable child view model. The
 * row holds an item code, a barcode, a line number, specification and model text, a quantity, and
 * a reference back to its parent CbComfirmVolumeNo. As in the parent, each value is kept under a
 * static definition registered with P<CbComfirmVolumeNoDetail> and read or written through that
 * definition. The parent exposes rows of this type through both DetailList and
 * CbComfirmVolumeNoDetailList.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;

namespace CYVIVO.OQC.CustomerBills
{
    /// <summary>
    /// 客户验货确认卷号明细
    /// </summary>
    [Serializable, ChildEntity]
    [Label("客户验货确认卷号明细")]
    public class CbComfirmVolumeNoDetail : ViewModel
    {
        #region Properties

        /// <summary>
        /// <see cref="ItemCode"/> 属性定义。
        /// </summary>
        [Label("物料编码")]
        public static readonly CYVIVO.Domain.Property<string> ItemCodeProperty = P<CbComfirmVolumeNoDetail>.Register(e => e.ItemCode);
        /// <summary>
        /// 获取或设置 物料编码。
        /// </summary>
        public string ItemCode
        {
            // ItemCode is a plain string with no Item reference, so a row never loads an Item from
            // it.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// <see cref="Sn"/> 属性定义。
        /// </summary>
        [Label("条码")]
        public static readonly CYVIVO.Domain.Property<string> SnProperty = P<CbComfirmVolumeNoDetail>.Register(e => e.Sn);
        /// <summary>
        /// 获取或设置 条码。
        /// </summary>
        public string Sn
        {
            get { return GetProperty(SnProperty); }
            set { SetProperty(SnProperty, value); }
        }

        /// <summary>
        /// <see cref="LineNo"/> 属性定义。
        /// </summary>
        [Label("行号")]
        public static readonly CYVIVO.Domain.Property<int> LineNoProperty = P<CbComfirmVolumeNoDetail>.Register(e => e.LineNo);
        /// <summary>
        /// 获取或设置 行号。
        /// </summary>
        public int LineNo
        {
            // The line number is an int stored per row. Nothing here assigns or renumbers it when
            // rows are added to a parent list.
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// <see cref="CbComfirmVolumeNoId"/> 属性定义。
        /// </summary>
        [Label("放耗")]
        public static readonly CYVIVO.Domain.IRefIdProperty CbComfirmVolumeNoIdProperty = P<CbComfirmVolumeNoDetail>.RegisterRefId<string>(e => e.CbComfirmVolumeNoId, ReferenceType.Parent);

        /// <summary>
        /// <see cref="CbComfirmVolumeNo"/> 属性定义。
        /// </summary>
        public static readonly RefEntityProperty<CbComfirmVolumeNo> CbComfirmVolumeNoProperty = P<CbComfirmVolumeNoDetail>.RegisterRef<CYVIVO.OQC.CustomerBills.CbComfirmVolumeNo>(e => e.CbComfirmVolumeNo, CbComfirmVolumeNoIdProperty);

        /// <summary>
        /// 获取或设置 放耗。
        /// </summary>
        public string CbComfirmVolumeNoId
        {
            // The parent id is registered as a string with ReferenceType.Parent, which marks this
            // link as the row's owner. The non-nullable GetRefId result is cast to string to match
            // that registration.
            get { return (string)GetRefId(CbComfirmVolumeNoIdProperty); }
            set { SetRefId(CbComfirmVolumeNoIdProperty, value); }
        }

        /// <summary>
        /// 获取或设置 放耗。
        /// </summary>
        public CYVIVO.OQC.CustomerBills.CbComfirmVolumeNo CbComfirmVolumeNo
        {
            // CbComfirmVolumeNoProperty is registered over CbComfirmVolumeNoIdProperty, so the
            // parent entity and its id are one reference seen two ways.
            get { return GetRefEntity(CbComfirmVolumeNoProperty); }
            set { SetRefEntity(CbComfirmVolumeNoProperty, value); }
        }

        /// <summary>
        /// <see cref="ItemSpecificationModel"/> 属性定义。
        /// </summary>
        [Label("规格型号")]
        public static readonly CYVIVO.Domain.Property<string> ItemSpecificationModelProperty = P<CbComfirmVolumeNoDetail>.Register(e => e.ItemSpecificationModel);
        /// <summary>
        /// 获取或设置 规格型号。
        /// </summary>
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
            set { SetProperty(ItemSpecificationModelProperty, value); }
        }

        /// <summary>
        /// <see cref="Qty"/> 属性定义。
        /// </summary>
        [Label("数量")]
        public static readonly CYVIVO.Domain.Property<decimal> QtyProperty = P<CbComfirmVolumeNoDetail>.Register(e => e.Qty);
        /// <summary>
        /// 获取或设置 数量。
        /// </summary>
        public decimal Qty
        {
            // Qty is a decimal kept per row. The parent's MaxQty is a separate value and is not
            // derived from these quantities here.
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        #endregion

    }
}

/*
 * Holds one shipping order detail line for a drop-down selection, with DisplayMember naming LineNo
 * as the text shown for each entry. Unlike SelectAsnDetailViewModel, every field here, including
 * ItemId, is registered with plain Register. There are no reference or view properties, so nothing
 * in this class derives item code, name, specification or unit from ItemId. The fields cover the
 * detail's identity, its item description, an appointed lot, project and task, three quantities
 * and the item extension property settings.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Shipment.ViewModels
{
    /// <summary>
    /// 下拉选择发运单明细ViewModel
    /// </summary>
    [Serializable]
    [Label("下拉选择发运单明细ViewModel")]
    [RootEntity]
    [DisplayMember(nameof(LineNo))]
    public class SelectSoDetailViewModel : ViewModel
    {
        public SelectSoDetailViewModel()
        {
        }

        /// <summary>
        ///发运单明细ID
        /// </summary>
        [Label("发运单明细ID")]
        public static readonly Property<double> SoDetailIdProperty = P<SelectSoDetailViewModel>.Register(e => e.SoDetailId);
        /// <summary>
        /// The detail id is held as a plain double and not through RegisterRefId, and no entity
        /// property is paired with it.
        /// </summary>
        public double SoDetailId
        {
            get { return GetProperty(SoDetailIdProperty); }
            set { SetProperty(SoDetailIdProperty, value); }
        }

        /// <summary>
        ///行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<SelectSoDetailViewModel>.Register(e => e.LineNo);
        /// <summary>
        /// This is the text shown in the drop-down, as named by DisplayMember; nameof keeps that
        /// attribute in step if this property is renamed.
        /// </summary>
        public string LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        ///物料ID
        /// </summary>
        [Label("物料ID")]
        public static readonly Property<double> ItemIdProperty = P<SelectSoDetailViewModel>.Register(e => e.ItemId);
        /// <summary>
        /// ItemId is a plain double, not an IRefIdProperty, so ItemCode, ItemName and the other
        /// item fields are not resolved from it and are set separately.
        /// </summary>
        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        /// <summary>
        ///物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SelectSoDetailViewModel>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        ///物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<SelectSoDetailViewModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        ///规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<SelectSoDetailViewModel>.Register(e => e.ItemSpecificationModel);
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
            set { SetProperty(ItemSpecificationModelProperty, value); }
        }

        /// <summary>
        ///单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<SelectSoDetailViewModel>.Register(e => e.ItemUnitName);
        public string ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }
            set { SetProperty(ItemUnitNameProperty, value); }
        }

        /// <summary>
        ///指定批次号
        /// </summary>
        [Label("指定批次号")]
        public static readonly Property<string> AppointLotCodeProperty = P<SelectSoDetailViewModel>.Register(e => e.AppointLotCode);
        /// <summary>
        /// The three Appoint fields carry a lot, project and task number fixed on the detail line;
        /// here they are free strings with no link to any entity.
        /// </summary>
        public string AppointLotCode
        {
            get { return GetProperty(AppointLotCodeProperty); }
            set { SetProperty(AppointLotCodeProperty, value); }
        }

        /// <summary>
        ///指定项目号
        /// </summary>
        [Label("指定项目号")]
        public static readonly Property<string> AppointProjectNoProperty = P<SelectSoDetailViewModel>.Register(e => e.AppointProjectNo);
        public string AppointProjectNo
        {
            get { return GetProperty(AppointProjectNoProperty); }
            set { SetProperty(AppointProjectNoProperty, value); }
        }

        /// <summary>
        ///指定任务号
        /// </summary>
        [Label("指定任务号")]
        public static readonly Property<string> AppointTaskNoProperty = P<SelectSoDetailViewModel>.Register(e => e.AppointTaskNo);
        public string AppointTaskNo
        {
            get { return GetProperty(AppointTaskNoProperty); }
            set { SetProperty(AppointTaskNoProperty, value); }
        }

        /// <summary>
        ///订货数
        /// </summary>
        [Label("订货数")]
        public static readonly Property<decimal> ExpectQtyProperty = P<SelectSoDetailViewModel>.Register(e => e.ExpectQty);
        /// <summary>
        /// Ordered quantity; together with Qty and RemainAssignQty it gives three separate figures,
        /// and this class computes none of them from the others.
        /// </summary>
        public decimal ExpectQty
        {
            get { return GetProperty(ExpectQtyProperty); }
            set { SetProperty(ExpectQtyProperty, value); }
        }

        /// <summary>
        ///需处理数
        /// </summary>
        [Label("需处理数")]
        public static readonly Property<decimal> QtyProperty = P<SelectSoDetailViewModel>.Register(e => e.Qty);
        /// <summary>
        /// The quantity still to handle, kept apart from the ordered ExpectQty.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        ///剩余分配数
        /// </summary>
        [Label("剩余分配数")]
        public static readonly Property<decimal?> RemainAssignQtyProperty = P<SelectSoDetailViewModel>.Register(e => e.RemainAssignQty);
        /// <summary>
        /// This is the only nullable quantity here: null lets a row carry no remaining allocation
        /// figure at all, which is distinct from a remaining allocation of 0.
        /// </summary>
        public decimal? RemainAssignQty
        {
            get { return GetProperty(RemainAssignQtyProperty); }
            set { SetProperty(RemainAssignQtyProperty, value); }
        }

        /// <summary>
        ///忽略物料扩展属性
        /// </summary>
        [Label("忽略物料扩展属性")]
        public static readonly Property<bool> IsIgnoreItemExtPropProperty = P<SelectSoDetailViewModel>.Register(e => e.IsIgnoreItemExtProp);
        /// <summary>
        /// This flag pairs with ItemExtProp and ItemExtPropName below; the class stores all three
        /// independently and does not clear the extension values when the flag is true.
        /// </summary>
        public bool IsIgnoreItemExtProp
        {
            get { return GetProperty(IsIgnoreItemExtPropProperty); }
            set { SetProperty(IsIgnoreItemExtPropProperty, value); }
        }

        /// <summary>
        ///物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<SelectSoDetailViewModel>.Register(e => e.ItemExtProp);
        /// <summary>
        /// The extension property value, with ItemExtPropName as its display text; both are plain
        /// strings.
        /// </summary>
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        ///物料扩展属性名称
        /// </summary>
        [Label("物料扩展属性名称")]
        public static readonly Property<string> ItemExtPropNameProperty = P<SelectSoDetailViewModel>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }
    }
}

/*
 * Holds, as a serializable root view model, the data for confirming roll numbers during a customer
 * inspection. It carries header text such as the production notice number, roll number, machines,
 * item codes, barcodes, warehouse and location, a line number, and a largest-quantity summary with
 * an item reference. It also carries a JSON string and three detail collections. Each value is
 * stored under a static definition registered with P<CbComfirmVolumeNo>, and each accessor passes
 * that definition to the base-class get or set call, so there are no backing fields. The class has
 * no logic and needs no call order: callers fill the properties directly.
 */
using System;
using Newtonsoft.Json;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
namespace CYVIVO.OQC.CustomerBills
{
    /// <summary>
    /// 客户验货确认卷号
    /// </summary>
    [Serializable, RootEntity]
    [Label("客户验货确认卷号")]
    public class CbComfirmVolumeNo : ViewModel
    {
        #region Properties

        /// <summary>
        /// <see cref="ProductionNoteNo"/> 属性定义。
        /// </summary>
        [Label("生产通知单号")]
        public static readonly CYVIVO.Domain.Property<string> ProductionNoteNoProperty = P<CbComfirmVolumeNo>.Register(e => e.ProductionNoteNo);
        /// <summary>
        /// 获取或设置 生产通知单号。
        /// </summary>
        public string ProductionNoteNo
        {
            // Values go through ProductionNoteNoProperty rather than a field. A new property needs
            // the same pair: a static definition registered through P<CbComfirmVolumeNo>.Register
            // and accessors that pass that definition.
            get { return GetProperty(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }

        /// <summary>
        /// <see cref="VolumeNoSortie"/> 属性定义。
        /// </summary>
        [Label("卷号")]
        public static readonly CYVIVO.Domain.Property<string> VolumeNoSortieProperty = P<CbComfirmVolumeNo>.Register(e => e.VolumeNoSortie);
        /// <summary>
        /// 获取或设置 卷号。
        /// </summary>
        public string VolumeNoSortie
        {
            // The roll number is one string at header level, apart from the barcode rows in the
            // detail lists. Nothing in this class keeps it in step with those rows.
            get { return GetProperty(VolumeNoSortieProperty); }
            set { SetProperty(VolumeNoSortieProperty, value); }
        }

        /// <summary>
        /// <see cref="TuftingMachine"/> 属性定义。
        /// </summary>
        [Label("簇绒机台")]
        public static readonly CYVIVO.Domain.Property<string> TuftingMachineProperty = P<CbComfirmVolumeNo>.Register(e => e.TuftingMachine);
        /// <summary>
        /// 获取或设置 簇绒机台。
        /// </summary>
        public string TuftingMachine
        {
            // TuftingMachine and MachineNo are two independent strings under separate definitions,
            // so setting one leaves the other as it was.
            get { return GetProperty(TuftingMachineProperty); }
            set { SetProperty(TuftingMachineProperty, value); }
        }

        /// <summary>
        /// <see cref="MachineNo"/> 属性定义。
        /// </summary>
        [Label("机台号")]
        public static readonly CYVIVO.Domain.Property<string> MachineNoProperty = P<CbComfirmVolumeNo>.Register(e => e.MachineNo);
        /// <summary>
        /// 获取或设置 机台号。
        /// </summary>
        public string MachineNo
        {
            // No format or length check is made in this accessor. Any string the caller passes is
            // handed straight to SetProperty.
            get { return GetProperty(MachineNoProperty); }
            set { SetProperty(MachineNoProperty, value); }
        }

        /// <summary>
        /// <see cref="ItemCodes"/> 属性定义。
        /// </summary>
        [Label("物料编码")]
        public static readonly CYVIVO.Domain.Property<string> ItemCodesProperty = P<CbComfirmVolumeNo>.Register(e => e.ItemCodes);
        /// <summary>
        /// 获取或设置 物料编码。
        /// </summary>
        public string ItemCodes
        {
            // ItemCodes and Sns are single header strings, while each detail row holds its own
            // ItemCode and Sn. This class does no splitting or joining between the header strings
            // and the rows.
            get { return GetProperty(ItemCodesProperty); }
            set { SetProperty(ItemCodesProperty, value); }
        }

        /// <summary>
        /// <see cref="Sns"/> 属性定义。
        /// </summary>
        [Label("条码")]
        public static readonly CYVIVO.Domain.Property<string> SnsProperty = P<CbComfirmVolumeNo>.Register(e => e.Sns);
        /// <summary>
        /// 获取或设置 条码。
        /// </summary>
        public string Sns
        {
            get { return GetProperty(SnsProperty); }
            set { SetProperty(SnsProperty, value); }
        }

        /// <summary>
        /// <see cref="LineNo"/> 属性定义。
        /// </summary>
        [Label("行号")]
        public static readonly CYVIVO.Domain.Property<int> LineNoProperty = P<CbComfirmVolumeNo>.Register(e => e.LineNo);
        /// <summary>
        /// 获取或设置 行号。
        /// </summary>
        public int LineNo
        {
            // The detail types carry their own LineNo. Nothing here ties this header line number
            // to theirs.
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// <see cref="WhCode"/> 属性定义。
        /// </summary>
        [Label("仓库编码")]
        public static readonly CYVIVO.Domain.Property<string> WhCodeProperty = P<CbComfirmVolumeNo>.Register(e => e.WhCode);
        /// <summary>
        /// 获取或设置 仓库编码。
        /// </summary>
        public string WhCode
        {
            // WhCode and StorageLocationCode are kept as plain codes, not entity references, so
            // setting them triggers no lookup here.
            get { return GetProperty(WhCodeProperty); }
            set { SetProperty(WhCodeProperty, value); }
        }

        /// <summary>
        /// <see cref="StorageLocationCode"/> 属性定义。
        /// </summary>
        [Label("库位编码")]
        public static readonly CYVIVO.Domain.Property<string> StorageLocationCodeProperty = P<CbComfirmVolumeNo>.Register(e => e.StorageLocationCode);
        /// <summary>
        /// 获取或设置 库位编码。
        /// </summary>
        public string StorageLocationCode
        {
            get { return GetProperty(StorageLocationCodeProperty); }
            set { SetProperty(StorageLocationCodeProperty, value); }
        }

        /// <summary>
        /// <see cref="DetailListJson"/> 属性定义。
        /// </summary>
        [Label("明细Json")]
        public static readonly CYVIVO.Domain.Property<string> DetailListJsonProperty = P<CbComfirmVolumeNo>.Register(e => e.DetailListJson);
        /// <summary>
        /// 获取或设置 明细Json。
        /// </summary>
        public string DetailListJson
        {
            // Detail data can be held both as this JSON string and in the typed lists. This class
            // converts neither way, so the string and the lists change only when each is set on
            // its own.
            get { return GetProperty(DetailListJsonProperty); }
            set { SetProperty(DetailListJsonProperty, value); }
        }

        /// <summary>
        /// <see cref="DetailList2"/> 属性定义。
        /// </summary>
        [Label("条码明细2")]
        public static readonly CYVIVO.Domain.Property<EntityList<CbComfirmVolumeNoDetail2>> DetailList2Property = P<CbComfirmVolumeNo>.Register(e => e.DetailList2);
        /// <summary>
        /// 获取或设置 条码明细2。
        /// </summary>
        public EntityList<CbComfirmVolumeNoDetail2> DetailList2
        {
            // DetailList2 holds CbComfirmVolumeNoDetail2 rows, which have no parent reference and
            // no quantity. It is registered with Register like a scalar value, so the setter swaps
            // in a whole list.
            get { return GetProperty(DetailList2Property); }
            set { SetProperty(DetailList2Property, value); }
        }

        /// <summary>
        /// <see cref="DetailList"/> 属性定义。
        /// </summary>
        [Label("条码明细")]
        public static readonly CYVIVO.Domain.Property<EntityList<CbComfirmVolumeNoDetail>> DetailListProperty = P<CbComfirmVolumeNo>.Register(e => e.DetailList);
        /// <summary>
        /// 获取或设置 条码明细。
        /// </summary>
        public EntityList<CbComfirmVolumeNoDetail> DetailList
        {
            // DetailList and CbComfirmVolumeNoDetailList have the same element type but are stored
            // under different definitions. This one is settable and registered with Register. The
            // other is registered with RegisterList and has only a getter.
            get { return GetProperty(DetailListProperty); }
            set { SetProperty(DetailListProperty, value); }
        }

        /// <summary>
        /// <see cref="MaxQty"/> 属性定义。
        /// </summary>
        [Label("最大数量")]
        public static readonly CYVIVO.Domain.Property<decimal> MaxQtyProperty = P<CbComfirmVolumeNo>.Register(e => e.MaxQty);
        /// <summary>
        /// 获取或设置 最大数量。
        /// </summary>
        public decimal MaxQty
        {
            // MaxQty, MaxLabel, MaxItem, MaxItemCode and MaxItemName together describe a
            // largest-quantity entry. Nothing here computes them from the detail rows' Qty values,
            // so callers must set each field.
            get { return GetProperty(MaxQtyProperty); }
            set { SetProperty(MaxQtyProperty, value); }
        }

        /// <summary>
        /// <see cref="MaxLabel"/> 属性定义。
        /// </summary>
        [Label("最大数量标签")]
        public static readonly CYVIVO.Domain.Property<string> MaxLabelProperty = P<CbComfirmVolumeNo>.Register(e => e.MaxLabel);
        /// <summary>
        /// 获取或设置 最大数量标签。
        /// </summary>
        public string MaxLabel
        {
            get { return GetProperty(MaxLabelProperty); }
            set { SetProperty(MaxLabelProperty, value); }
        }


        /// <summary>
        /// <see cref="MaxItemId"/> 属性定义。
        /// </summary>
        [Label("最大数量产品")]
        public static readonly IRefIdProperty MaxItemIdProperty = P<CbComfirmVolumeNo>.RegisterRefId<double>(e => e.MaxItemId, ReferenceType.Normal);

        /// <summary>
        /// <see cref="MaxItem"/> 属性定义。
        /// </summary>
        public static readonly RefEntityProperty<Item> MaxItemProperty = P<CbComfirmVolumeNo>.RegisterRef<CYVIVO.Items.Item>(e => e.MaxItem, MaxItemIdProperty);

        /// <summary>
        /// 获取或设置 最大数量产品。
        /// </summary>
        public double? MaxItemId
        {
            // The id is registered as double with ReferenceType.Normal but exposed through the
            // nullable accessors as double?, so null is an accepted value for this reference. The
            // cast matches the registered id type.
            get { return (double?)GetRefNullableId(MaxItemIdProperty); }
            set { SetRefNullableId(MaxItemIdProperty, value); }
        }

        /// <summary>
        /// 获取或设置 最大数量产品。
        /// </summary>
        public CYVIVO.Items.Item MaxItem
        {
            // MaxItemProperty is registered over MaxItemIdProperty, so the entity and the id
            // describe one reference. MaxItemCode and MaxItemName are separate strings and are not
            // filled from MaxItem in this class.
            get { return GetRefEntity(MaxItemProperty); }
            set { SetRefEntity(MaxItemProperty, value); }
        }

        /// <summary>
        /// <see cref="MaxItemCode"/> 属性定义。
        /// </summary>
        [Label("最大数量产品编码")]
        public static readonly CYVIVO.Domain.Property<string> MaxItemCodeProperty = P<CbComfirmVolumeNo>.Register(e => e.MaxItemCode);
        /// <summary>
        /// 获取或设置 最大数量产品编码。
        /// </summary>
        public string MaxItemCode
        {
            // Because MaxItemCode is stored on its own, it can differ from the code of the
            // referenced MaxItem unless the caller sets both together.
            get { return GetProperty(MaxItemCodeProperty); }
            set { SetProperty(MaxItemCodeProperty, value); }
        }

        /// <summary>
        /// <see cref="MaxItemName"/> 属性定义。
        /// </summary>
        [Label("最大数量产品名称")]
        public static readonly CYVIVO.Domain.Property<string> MaxItemNameProperty = P<CbComfirmVolumeNo>.Register(e => e.MaxItemName);
        /// <summary>
        /// 获取或设置 最大数量产品名称。
        /// </summary>
        public string MaxItemName
        {
            get { return GetProperty(MaxItemNameProperty); }
            set { SetProperty(MaxItemNameProperty, value); }
        }

        /// <summary>
        /// <see cref="CbComfirmVolumeNoDetailList"/> 属性定义。
        /// </summary>
        [Label("确认卷号明细")]
        public static readonly ListProperty<EntityList<CbComfirmVolumeNoDetail>> CbComfirmVolumeNoDetailListProperty = P<CbComfirmVolumeNo>.RegisterList(e => e.CbComfirmVolumeNoDetailList);
        /// <summary>
        /// 获取 确认卷号明细。
        /// </summary>
        public EntityList<CbComfirmVolumeNoDetail> CbComfirmVolumeNoDetailList
        {
            // This is the only property without a setter. The list instance cannot be replaced
            // through it, so callers work with the list that GetLazyList returns.
            get { return GetLazyList(CbComfirmVolumeNoDetailListProperty); }
        }



        #endregion

    }
}

/*
 * Holds the per-line state of the receiving selection screen as registered managed properties: the
 * warehouse, receiving location and LPN the goods go to, and whether the item is batch-managed and
 * under which scheme. For each batch attribute it holds both the entered value and how that value
 * is to be entered. Every property reads and writes through GetProperty or SetProperty against its
 * own static registration, so each static field and its instance property must stay paired. The
 * receiving location is kept twice: once as an id and once as a reference entity registered on
 * that id.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 收货明细选择界面的公共部分：在通知行的物料、包装信息之上，加上收货仓库、库位、LPN，
    /// 物料的批次方案（各批次属性的输入方式）以及录入的批次属性值。
    /// </summary>
    [Serializable]
    public class AsnDetailViewModelBase : AsnViewModelBase
    {
        /// <summary>
        /// Nullable, so a warehouse that has not been chosen stays null instead of holding an id.
        /// </summary>
        [Label("仓库")]
        public static readonly Property<double?> WarehouseIdProperty = P<AsnDetailViewModelBase>.Register(e => e.WarehouseId);
        /// <summary>
        /// 仓库
        /// </summary>
        public double? WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// A free string; nothing in this class checks its format or whether it is empty.
        /// </summary>
        [Label("LPN")]
        public static readonly Property<string> LpnProperty = P<AsnDetailViewModelBase>.Register(e => e.Lpn);
        /// <summary>
        /// LPN
        /// </summary>
        public string Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { SetProperty(LpnProperty, value); }
        }

        /// <summary>
        /// A plain bool with no null state, so "unknown" and "not batch-managed" cannot be told
        /// apart here.
        /// </summary>
        [Label("是否批次管理")]
        public static readonly Property<bool> IsBatchProperty = P<AsnDetailViewModelBase>.Register(e => e.IsBatch);
        /// <summary>
        /// 是否批次管理
        /// </summary>
        public bool IsBatch
        {
            get { return GetProperty(IsBatchProperty); }
            set { SetProperty(IsBatchProperty, value); }
        }

        /// <summary>
        /// Kept apart from IsBatch. IsBatch says the item is batch-managed, and this flag says the
        /// attributes were filled in. Nothing in this class links the two, so whoever sets one must
        /// keep the other consistent.
        /// </summary>
        [Label("批次属性已设置")]
        public static readonly Property<bool> LotAttrIsOkProperty = P<AsnDetailViewModelBase>.Register(e => e.LotAttrIsOk);
        /// <summary>
        /// 批次属性已设置
        /// </summary>
        public bool LotAttrIsOk
        {
            get { return GetProperty(LotAttrIsOkProperty); }
            set { SetProperty(LotAttrIsOkProperty, value); }
        }

        /// <summary>
        /// Not nullable, unlike WarehouseId, so the absence of a scheme cannot be stored as null.
        /// </summary>
        [Label("批次方案")]
        public static readonly Property<double> BatchProgramIdProperty = P<AsnDetailViewModelBase>.Register(e => e.BatchProgramId);
        /// <summary>
        /// 批次方案
        /// </summary>
        public double BatchProgramId
        {
            get { return GetProperty(BatchProgramIdProperty); }
            set { SetProperty(BatchProgramIdProperty, value); }
        }

        /// <summary>
        /// Only a number. Its meaning depends on ShelfLifeUnit, so the two must be read and set
        /// together.
        /// </summary>
        [Label("保质期")]
        public static readonly Property<decimal?> ShelfLifeProperty = P<AsnDetailViewModelBase>.Register(e => e.ShelfLife);
        /// <summary>
        /// 保质期
        /// </summary>
        public decimal? ShelfLife
        {
            get { return GetProperty(ShelfLifeProperty); }
            set { SetProperty(ShelfLifeProperty, value); }
        }

        /// <summary>
        /// A non-nullable enum, so the property always holds a unit even when ShelfLife is null.
        /// </summary>
        [Label("保质期单位")]
        public static readonly Property<WMS.Enums.ShelfLifeUnitEnum> ShelfLifeUnitProperty = P<AsnDetailViewModelBase>.Register(e => e.ShelfLifeUnit);
        /// <summary>
        /// 保质期单位
        /// </summary>
        public WMS.Enums.ShelfLifeUnitEnum ShelfLifeUnit
        {
            get { return GetProperty(ShelfLifeUnitProperty); }
            set { SetProperty(ShelfLifeUnitProperty, value); }
        }

        /// <summary>
        /// A nullable date; null means no production date has been entered. Its input mode is
        /// IsProductDate.
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<DateTime?> ProductDateProperty = P<AsnDetailViewModelBase>.Register(e => e.ProductDate);
        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? ProductDate
        {
            get { return GetProperty(ProductDateProperty); }
            set { SetProperty(ProductDateProperty, value); }
        }

        /// <summary>
        /// Stored separately from ProductDate and ShelfLife. Nothing in this class works out one of
        /// these from the others, so they can disagree unless the caller keeps them in step.
        /// </summary>
        [Label("失效日期")]
        public static readonly Property<DateTime?> InvDateProperty = P<AsnDetailViewModelBase>.Register(e => e.InvDate);
        /// <summary>
        /// 失效日期
        /// </summary>
        public DateTime? InvDate
        {
            get { return GetProperty(InvDateProperty); }
            set { SetProperty(InvDateProperty, value); }
        }

        /// <summary>
        /// A nullable date like the others; its input mode is IsCollectDate.
        /// </summary>
        [Label("采集日期")]
        public static readonly Property<DateTime?> CollectDateProperty = P<AsnDetailViewModelBase>.Register(e => e.CollectDate);
        /// <summary>
        /// 采集日期
        /// </summary>
        public DateTime? CollectDate
        {
            get { return GetProperty(CollectDateProperty); }
            set { SetProperty(CollectDateProperty, value); }
        }

        /// <summary>
        /// Free text for the production batch; its input mode is IsProductBatch.
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<AsnDetailViewModelBase>.Register(e => e.ProductBatch);
        /// <summary>
        /// 生产批次
        /// </summary>
        public string ProductBatch
        {
            get { return GetProperty(ProductBatchProperty); }
            set { SetProperty(ProductBatchProperty, value); }
        }

        /// <summary>
        /// LotAtt05 is the only decimal lot attribute. LotAtt06 to LotAtt11 are strings and
        /// LotAtt12 is a date, so a value cannot move between them without conversion.
        /// </summary>
        [Label("批次属性05")]
        public static readonly Property<decimal?> LotAtt05Property = P<AsnDetailViewModelBase>.Register(e => e.LotAtt05);
        /// <summary>
        /// 批次属性05
        /// </summary>
        public decimal? LotAtt05
        {
            get { return GetProperty(LotAtt05Property); }
            set { SetProperty(LotAtt05Property, value); }
        }

        /// <summary>
        /// A string attribute; its input mode is IsBatchArr06.
        /// </summary>
        [Label("批次属性06")]
        public static readonly Property<string> LotAtt06Property = P<AsnDetailViewModelBase>.Register(e => e.LotAtt06);
        /// <summary>
        /// 批次属性06
        /// </summary>
        public string LotAtt06
        {
            get { return GetProperty(LotAtt06Property); }
            set { SetProperty(LotAtt06Property, value); }
        }

        /// <summary>
        /// A string attribute; its input mode is IsBatchArr07.
        /// </summary>
        [Label("批次属性07")]
        public static readonly Property<string> LotAtt07Property = P<AsnDetailViewModelBase>.Register(e => e.LotAtt07);
        /// <summary>
        /// 批次属性07
        /// </summary>
        public string LotAtt07
        {
            get { return GetProperty(LotAtt07Property); }
            set { SetProperty(LotAtt07Property, value); }
        }

        /// <summary>
        /// A string attribute; its input mode is IsBatchArr08.
        /// </summary>
        [Label("批次属性08")]
        public static readonly Property<string> LotAtt08Property = P<AsnDetailViewModelBase>.Register(e => e.LotAtt08);
        /// <summary>
        /// 批次属性08
        /// </summary>
        public string LotAtt08
        {
            get { return GetProperty(LotAtt08Property); }
            set { SetProperty(LotAtt08Property, value); }
        }

        /// <summary>
        /// A string attribute; its input mode is IsBatchArr09.
        /// </summary>
        [Label("批次属性09")]
        public static readonly Property<string> LotAtt09Property = P<AsnDetailViewModelBase>.Register(e => e.LotAtt09);
        /// <summary>
        /// 批次属性09
        /// </summary>
        public string LotAtt09
        {
            get { return GetProperty(LotAtt09Property); }
            set { SetProperty(LotAtt09Property, value); }
        }

        /// <summary>
        /// A string attribute; its input mode is IsBatchArr10.
        /// </summary>
        [Label("批次属性10")]
        public static readonly Property<string> LotAtt10Property = P<AsnDetailViewModelBase>.Register(e => e.LotAtt10);
        /// <summary>
        /// 批次属性10
        /// </summary>
        public string LotAtt10
        {
            get { return GetProperty(LotAtt10Property); }
            set { SetProperty(LotAtt10Property, value); }
        }

        /// <summary>
        /// A string attribute; its input mode is IsBatchArr11.
        /// </summary>
        [Label("批次属性11")]
        public static readonly Property<string> LotAtt11Property = P<AsnDetailViewModelBase>.Register(e => e.LotAtt11);
        /// <summary>
        /// 批次属性11
        /// </summary>
        public string LotAtt11
        {
            get { return GetProperty(LotAtt11Property); }
            set { SetProperty(LotAtt11Property, value); }
        }

        /// <summary>
        /// The last lot attribute is a nullable date, unlike the string attributes before it. Its
        /// input mode is IsBatchArr12.
        /// </summary>
        [Label("批次属性12")]
        public static readonly Property<DateTime?> LotAtt12Property = P<AsnDetailViewModelBase>.Register(e => e.LotAtt12);
        /// <summary>
        /// 批次属性12
        /// </summary>
        public DateTime? LotAtt12
        {
            get { return GetProperty(LotAtt12Property); }
            set { SetProperty(LotAtt12Property, value); }
        }

        /// <summary>
        /// Despite the "Is" prefix this is not a flag. It is a nullable InputType that gives the
        /// input mode for ProductDate, and null means no mode is set.
        /// </summary>
        [Label("生产日期输入方式")]
        public static readonly Property<InputType?> IsProductDateProperty = P<AsnDetailViewModelBase>.Register(e => e.IsProductDate);
        /// <summary>
        /// 生产日期输入方式
        /// </summary>
        public InputType? IsProductDate
        {
            get { return GetProperty(IsProductDateProperty); }
            set { SetProperty(IsProductDateProperty, value); }
        }

        /// <summary>
        /// The input mode for InvDate. The names differ, so the pairing rests on this comment and
        /// the label, not on a shared suffix.
        /// </summary>
        [Label("失效日期输入方式")]
        public static readonly Property<InputType?> IsInvalidDateProperty = P<AsnDetailViewModelBase>.Register(e => e.IsInvalidDate);
        /// <summary>
        /// 失效日期输入方式
        /// </summary>
        public InputType? IsInvalidDate
        {
            get { return GetProperty(IsInvalidDateProperty); }
            set { SetProperty(IsInvalidDateProperty, value); }
        }

        /// <summary>
        /// The input mode for CollectDate. It is nullable like the other input modes.
        /// </summary>
        [Label("采集日期输入方式")]
        public static readonly Property<InputType?> IsCollectDateProperty = P<AsnDetailViewModelBase>.Register(e => e.IsCollectDate);
        /// <summary>
        /// 采集日期输入方式
        /// </summary>
        public InputType? IsCollectDate
        {
            get { return GetProperty(IsCollectDateProperty); }
            set { SetProperty(IsCollectDateProperty, value); }
        }

        /// <summary>
        /// The input mode for ProductBatch.
        /// </summary>
        [Label("生产批次输入方式")]
        public static readonly Property<InputType?> IsProductBatchProperty = P<AsnDetailViewModelBase>.Register(e => e.IsProductBatch);
        /// <summary>
        /// 生产批次输入方式
        /// </summary>
        public InputType? IsProductBatch
        {
            get { return GetProperty(IsProductBatchProperty); }
            set { SetProperty(IsProductBatchProperty, value); }
        }

        /// <summary>
        /// From here on, each IsBatchArrNN holds the input mode of the LotAttNN with the same
        /// number. For example, IsBatchArr05 governs LotAtt05, whatever that value's type.
        /// </summary>
        [Label("批次属性05输入方式")]
        public static readonly Property<InputType?> IsBatchArr05Property = P<AsnDetailViewModelBase>.Register(e => e.IsBatchArr05);
        /// <summary>
        /// 批次属性05输入方式
        /// </summary>
        public InputType? IsBatchArr05
        {
            get { return GetProperty(IsBatchArr05Property); }
            set { SetProperty(IsBatchArr05Property, value); }
        }

        /// <summary>
        /// The input mode for LotAtt06.
        /// </summary>
        [Label("批次属性06输入方式")]
        public static readonly Property<InputType?> IsBatchArr06Property = P<AsnDetailViewModelBase>.Register(e => e.IsBatchArr06);
        /// <summary>
        /// 批次属性06输入方式
        /// </summary>
        public InputType? IsBatchArr06
        {
            get { return GetProperty(IsBatchArr06Property); }
            set { SetProperty(IsBatchArr06Property, value); }
        }

        /// <summary>
        /// The input mode for LotAtt07.
        /// </summary>
        [Label("批次属性07输入方式")]
        public static readonly Property<InputType?> IsBatchArr07Property = P<AsnDetailViewModelBase>.Register(e => e.IsBatchArr07);
        /// <summary>
        /// 批次属性07输入方式
        /// </summary>
        public InputType? IsBatchArr07
        {
            get { return GetProperty(IsBatchArr07Property); }
            set { SetProperty(IsBatchArr07Property, value); }
        }

        /// <summary>
        /// The input mode for LotAtt08.
        /// </summary>
        [Label("批次属性08输入方式")]
        public static readonly Property<InputType?> IsBatchArr08Property = P<AsnDetailViewModelBase>.Register(e => e.IsBatchArr08);
        /// <summary>
        /// 批次属性08输入方式
        /// </summary>
        public InputType? IsBatchArr08
        {
            get { return GetProperty(IsBatchArr08Property); }
            set { SetProperty(IsBatchArr08Property, value); }
        }

        /// <summary>
        /// The input mode for LotAtt09.
        /// </summary>
        [Label("批次属性09输入方式")]
        public static readonly Property<InputType?> IsBatchArr09Property = P<AsnDetailViewModelBase>.Register(e => e.IsBatchArr09);
        /// <summary>
        /// 批次属性09输入方式
        /// </summary>
        public InputType? IsBatchArr09
        {
            get { return GetProperty(IsBatchArr09Property); }
            set { SetProperty(IsBatchArr09Property, value); }
        }

        /// <summary>
        /// The input mode for LotAtt10.
        /// </summary>
        [Label("批次属性10输入方式")]
        public static readonly Property<InputType?> IsBatchArr10Property = P<AsnDetailViewModelBase>.Register(e => e.IsBatchArr10);
        /// <summary>
        /// 批次属性10输入方式
        /// </summary>
        public InputType? IsBatchArr10
        {
            get { return GetProperty(IsBatchArr10Property); }
            set { SetProperty(IsBatchArr10Property, value); }
        }

        /// <summary>
        /// The input mode for LotAtt11.
        /// </summary>
        [Label("批次属性11输入方式")]
        public static readonly Property<InputType?> IsBatchArr11Property = P<AsnDetailViewModelBase>.Register(e => e.IsBatchArr11);
        /// <summary>
        /// 批次属性11输入方式
        /// </summary>
        public InputType? IsBatchArr11
        {
            get { return GetProperty(IsBatchArr11Property); }
            set { SetProperty(IsBatchArr11Property, value); }
        }

        /// <summary>
        /// The input mode for LotAtt12, the date attribute; this is the last of the IsBatchArr
        /// fields.
        /// </summary>
        [Label("批次属性12输入方式")]
        public static readonly Property<InputType?> IsBatchArr12Property = P<AsnDetailViewModelBase>.Register(e => e.IsBatchArr12);
        /// <summary>
        /// 批次属性12输入方式
        /// </summary>
        public InputType? IsBatchArr12
        {
            get { return GetProperty(IsBatchArr12Property); }
            set { SetProperty(IsBatchArr12Property, value); }
        }

        /// <summary>
        /// Registered with RegisterRefId rather than Register, so it is read through GetRefId and
        /// written through SetRefId instead of the plain property calls.
        /// </summary>
        [Label("收货库位")]
        public static readonly IRefIdProperty ReceiveStorageLocationIdProperty = P<AsnDetailViewModelBase>.RegisterRefId(e => e.ReceiveStorageLocationId, ReferenceType.Normal);
        /// <summary>
        /// 收货库位Id
        /// </summary>
        public double ReceiveStorageLocationId
        {
            // The stored reference id comes back as a value that is cast to double, so this
            // property exposes a non-nullable id.
            get { return (double)GetRefId(ReceiveStorageLocationIdProperty); }
            set { SetRefId(ReceiveStorageLocationIdProperty, value); }
        }
        /// <summary>
        /// Registered on ReceiveStorageLocationIdProperty, which ties this entity to the id above.
        /// Any change to one registration must be matched in the other.
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> ReceiveStorageLocationProperty = P<AsnDetailViewModelBase>.RegisterRef(e => e.ReceiveStorageLocation, ReceiveStorageLocationIdProperty);
        /// <summary>
        /// 收货库位
        /// </summary>
        public StorageLocation ReceiveStorageLocation
        {
            // Goes through the reference-entity calls GetRefEntity and SetRefEntity, which use the
            // pairing with the id property set up in the registration.
            get { return GetRefEntity(ReceiveStorageLocationProperty); }
            set { SetRefEntity(ReceiveStorageLocationProperty, value); }
        }
    }
}

/*
 * Defines the stored record for one serial number belonging to an ASN, plus its table mapping.
 * AsnSn keeps no backing fields: each public property reads and writes through
 * GetProperty/SetProperty against a static registered descriptor, which also carries its label,
 * required flag and length limit. References to the item, the ASN, the ASN line and the putaway
 * location are each stored as an id property paired with an entity property. A second group of
 * read-only view properties pulls display values across those references. AsnSnConfig maps the
 * class to the ASN_SN table and indexes it by ASN and ASN line.
 */
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Task;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Warehouses;
using System;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// ASN序列号
    /// </summary>
    [CYVIVO.ObjectModel.DisplayMemberAttribute("SN")]
    [CYVIVO.ObjectModel.LabelAttribute("序列号")]
    [global::System.SerializableAttribute()]
    [CYVIVO.RootEntityAttribute()]
    public class AsnSn : CYVIVO.Domain.DataEntity
    {
        /// <summary>
        /// Writes the zero value of the SourceType enum into SourceType, so every new record has
        /// its source set from construction.
        /// </summary>
        public AsnSn()
        {
            SourceType = default(CYVIVO.Inventory.Task.SourceType);
        }

        #region Properties

        /// <summary>
        /// 行号
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("行号")]
        [CYVIVO.Domain.RequiredAttribute()]
        public static readonly CYVIVO.Domain.Property<string> LineNoProperty = P<AsnSn>.Register<string>(e => e.LineNo);

        /// <summary>
        /// Required line number of this serial row, held as a string; it is separate from the ASN
        /// line's own LineNo, which is exposed through AsnDetailLineNo.
        /// </summary>
        public string LineNo
        {
            get { return this.GetProperty<string>(LineNoProperty); }
            set { this.SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// 上级箱条码
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("上级条码")]
        [CYVIVO.Domain.MaxLengthAttribute(80)]
        public static readonly CYVIVO.Domain.Property<string> PackageNoProperty = P<AsnSn>.Register<string>(e => e.PackageNo);

        /// <summary>
        /// Barcode of the parent package, up to 80 characters; it is not required and may be null.
        /// </summary>
        public string PackageNo
        {
            get { return this.GetProperty<string>(PackageNoProperty); }
            set { this.SetProperty(PackageNoProperty, value); }
        }

        /// <summary>
        /// LPN
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("LPN")]
        [CYVIVO.Domain.MaxLengthAttribute(80)]
        public static readonly CYVIVO.Domain.Property<string> LpnProperty = P<AsnSn>.Register<string>(e => e.Lpn);

        public string Lpn
        {
            get { return this.GetProperty<string>(LpnProperty); }
            set { this.SetProperty(LpnProperty, value); }
        }

        /// <summary>
        /// 条码
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("SN")]
        [CYVIVO.Domain.MaxLengthAttribute(80)]
        [CYVIVO.Domain.RequiredAttribute()]
        public static readonly CYVIVO.Domain.Property<string> SNProperty = P<AsnSn>.Register<string>(e => e.SN);

        /// <summary>
        /// The serial barcode itself, required and up to 80 characters; the class's DisplayMember
        /// attribute names this property, so it is the value shown for the record.
        /// </summary>
        public string SN
        {
            get { return this.GetProperty<string>(SNProperty); }
            set { this.SetProperty(SNProperty, value); }
        }

        /// <summary>
        /// 数量(主)
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("数量(主)")]
        [CYVIVO.Domain.RequiredAttribute()]
        public static readonly CYVIVO.Domain.Property<decimal> QtyProperty = P<AsnSn>.Register<decimal>(e => e.Qty);

        /// <summary>
        /// Quantity in the item's main unit (see ItemUnitName); required, and as a non-nullable
        /// decimal it reads 0 on a new record until set.
        /// </summary>
        public decimal Qty
        {
            get { return this.GetProperty<decimal>(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public static readonly CYVIVO.Domain.IRefIdProperty ItemIdProperty = P<AsnSn>.RegisterRefId<double>(e => e.ItemId);
        /// <summary>
        /// Entity side of the item reference, registered against ItemIdProperty, so Item and ItemId
        /// both expose the same stored key, one as the loaded Item and one as the raw id.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<AsnSn>.RegisterRef<Item>(e => e.Item, ItemIdProperty);

        /// <summary>
        /// GetRefId returns the key untyped and it is cast to double, the key type every reference
        /// in this class is registered with.
        /// </summary>
        public double ItemId
        {
            get
            {
                return ((double)(this.GetRefId(ItemIdProperty)));
            }
            set
            {
                this.SetRefId(ItemIdProperty, value);
            }
        }

        public Item Item
        {
            get { return this.GetRefEntity<Item>(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 来源
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("来源")]
        public static readonly CYVIVO.Domain.Property<CYVIVO.Inventory.Task.SourceType> SourceTypeProperty = P<AsnSn>.Register<CYVIVO.Inventory.Task.SourceType>(e => e.SourceType);

        public CYVIVO.Inventory.Task.SourceType SourceType
        {
            get { return this.GetProperty<CYVIVO.Inventory.Task.SourceType>(SourceTypeProperty); }
            set { this.SetProperty(SourceTypeProperty, value); }
        }

        /// <summary>
        /// ASN
        /// </summary>
        public static readonly CYVIVO.Domain.IRefIdProperty AsnIdProperty = P<AsnSn>.RegisterRefId<double>(e => e.AsnId, ReferenceType.Parent);
        /// <summary>
        /// The id property above is registered with ReferenceType.Parent, making the ASN the parent
        /// of this row; AsnProperty shares that key, so Asn and AsnId point at the same ASN.
        /// </summary>
        public static readonly RefEntityProperty<Asn> AsnProperty = P<AsnSn>.RegisterRef<Asn>(e => e.Asn, AsnIdProperty);

        public double AsnId
        {
            get
            {
                return ((double)(this.GetRefId(AsnIdProperty)));
            }
            set
            {
                this.SetRefId(AsnIdProperty, value);
            }
        }

        public Asn Asn
        {
            get { return this.GetRefEntity<Asn>(AsnProperty); }
            set { this.SetRefEntity(AsnProperty, value); }
        }

        /// <summary>
        /// AsnDetail
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("行号")]
        public static readonly CYVIVO.Domain.IRefIdProperty AsnDetailIdProperty = P<AsnSn>.RegisterRefId<double>(e => e.AsnDetailId);
        /// <summary>
        /// Reference to the specific ASN line this serial belongs to; together with AsnId it forms
        /// the index group declared in AsnSnConfig.
        /// </summary>
        public static readonly RefEntityProperty<AsnDetail> AsnDetailProperty = P<AsnSn>.RegisterRef<AsnDetail>(e => e.AsnDetail, AsnDetailIdProperty);

        public double AsnDetailId
        {
            get
            {
                return ((double)(this.GetRefId(AsnDetailIdProperty)));
            }
            set
            {
                this.SetRefId(AsnDetailIdProperty, value);
            }
        }

        public AsnDetail AsnDetail
        {
            get { return this.GetRefEntity<AsnDetail>(AsnDetailProperty); }
            set { this.SetRefEntity(AsnDetailProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("物料扩展属性")]
        public static readonly CYVIVO.Domain.Property<string> ItemExtPropNameProperty = P<AsnSn>.Register<string>(e => e.ItemExtPropName);

        /// <summary>
        /// Item extended-property text for this serial; ItemEnableExtendProperty below shows
        /// whether the item uses extended properties at all.
        /// </summary>
        public string ItemExtPropName
        {
            get { return this.GetProperty<string>(ItemExtPropNameProperty); }
            set { this.SetProperty(ItemExtPropNameProperty, value); }
        }


        /// <summary>
        /// 检验结果
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("检验结果")]
        public static readonly Property<AsnSnInspectionResult?> InspectionResultProperty = P<AsnSn>.Register<AsnSnInspectionResult?>(e => e.InspectionResult);
        /// <summary>
        /// Nullable, so null marks a serial with no inspection result recorded, distinct from every
        /// AsnSnInspectionResult value.
        /// </summary>
        public AsnSnInspectionResult? InspectionResult
        {
            get { return this.GetProperty<AsnSnInspectionResult?>(InspectionResultProperty); }
            set { this.SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>
        /// 单位(采)
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("单位(采)")]
        [CYVIVO.Domain.MaxLengthAttribute(80)]
        public static readonly CYVIVO.Domain.Property<string> PurchaseUnitProperty = P<AsnSn>.Register<string>(e => e.PurchaseUnit);

        /// <summary>
        /// Purchase-unit side of the quantity: PurchaseUnit and the nullable PurchaseQty sit beside
        /// Qty, which is in the main unit, and a null PurchaseQty means no purchase quantity was
        /// given.
        /// </summary>
        public string PurchaseUnit
        {
            get { return this.GetProperty<string>(PurchaseUnitProperty); }
            set { this.SetProperty(PurchaseUnitProperty, value); }
        }

        /// <summary>
        /// 数量(采)
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("数量(采)")]
        [CYVIVO.Domain.MaxLengthAttribute(80)]
        public static readonly CYVIVO.Domain.Property<decimal?> PurchaseQtyProperty = P<AsnSn>.Register<decimal?>(e => e.PurchaseQty);

        public decimal? PurchaseQty
        {
            get { return this.GetProperty<decimal?>(PurchaseQtyProperty); }
            set { this.SetProperty(PurchaseQtyProperty, value); }
        }

        /// <summary>
        /// 上架确认
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("上架确认")]
        public static readonly CYVIVO.Domain.Property<System.Boolean> GroudingConfirmProperty = P<AsnSn>.Register<System.Boolean>(e => e.GroudingConfirm);

        /// <summary>
        /// Putaway confirmation flag; non-nullable, so false until set. It is stored apart from
        /// IsGroundingSn further down, and nothing in this class keeps the two in step.
        /// </summary>
        public bool GroudingConfirm
        {
            get { return this.GetProperty<bool>(GroudingConfirmProperty); }
            set { this.SetProperty(GroudingConfirmProperty, value); }
        }

        /// <summary>
        /// 上架任务号
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("上架任务号")]
        public static readonly CYVIVO.Domain.Property<string> TaskNoProperty = P<AsnSn>.Register<string>(e => e.TaskNo);

        /// <summary>
        /// Number of the putaway task for this serial, kept as plain text rather than as a
        /// reference.
        /// </summary>
        public string TaskNo
        {
            get { return this.GetProperty<string>(TaskNoProperty); }
            set { this.SetProperty(TaskNoProperty, value); }
        }

        /// <summary>
        /// 实际上架库位
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("上架库位")]
        public static readonly CYVIVO.Domain.IRefIdProperty GroudingStorageLocationIdProperty = P<AsnSn>.RegisterRefId<double>(e => e.GroudingStorageLocationId);
        public static readonly RefEntityProperty<StorageLocation> GroudingStorageLocationProperty = P<AsnSn>.RegisterRef<StorageLocation>(e => e.GroudingStorageLocation, GroudingStorageLocationIdProperty);

        /// <summary>
        /// Unlike the other references, this id is nullable: GetRefNullableId/SetRefNullableId let
        /// it be null, its state until a putaway location is assigned.
        /// </summary>
        public double? GroudingStorageLocationId
        {
            get
            {
                return ((double?)(this.GetRefNullableId(GroudingStorageLocationIdProperty)));
            }
            set
            {
                this.SetRefNullableId(GroudingStorageLocationIdProperty, value);
            }
        }

        public StorageLocation GroudingStorageLocation
        {
            get { return this.GetRefEntity<StorageLocation>(GroudingStorageLocationProperty); }
            set { this.SetRefEntity(GroudingStorageLocationProperty, value); }
        }

        /// <summary>
        /// 序列号备注
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("序列号备注")]
        public static readonly CYVIVO.Domain.Property<string> FSerialNoteProperty = P<AsnSn>.Register<string>(e => e.FSerialNote);

        public string FSerialNote
        {
            get { return this.GetProperty<string>(FSerialNoteProperty); }
            set { this.SetProperty(FSerialNoteProperty, value); }
        }

        /// <summary>
        /// From here on the properties are read-only views: each is registered with RegisterView
        /// and a path lambda, so its value is taken across a reference (here Item.Code) and the C#
        /// property has no setter.
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("物料编码")]
        public static readonly CYVIVO.Domain.Property<string> ItemCodeProperty = P<AsnSn>.RegisterView<string>(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// Flag read from the Item showing whether it uses extended properties; read together with
        /// ItemExtPropName.
        /// </summary>
        public static readonly CYVIVO.Domain.Property<bool> ItemEnableExtendPropertyProperty = P<AsnSn>.RegisterView<bool>(e => e.ItemEnableExtendProperty, p => p.Item.EnableExtendProperty);
        public bool ItemEnableExtendProperty
        {
            get { return this.GetProperty(ItemEnableExtendPropertyProperty); }
        }


        /// <summary>
        /// Name of the Item's main unit, the unit Qty is counted in; the path crosses two
        /// references, Item and then Unit.
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("单位(主)")]
        public static readonly CYVIVO.Domain.Property<string> ItemUnitNameProperty = P<AsnSn>.RegisterView<string>(e => e.ItemUnitName, p => p.Item.Unit.Name);
        public string ItemUnitName
        {
            get { return this.GetProperty(ItemUnitNameProperty); }
        }

        [CYVIVO.ObjectModel.LabelAttribute("ASN单号")]
        public static readonly CYVIVO.Domain.Property<string> AsnNoProperty = P<AsnSn>.RegisterView<string>(e => e.AsnNo, p => p.Asn.No);
        public string AsnNo
        {
            get { return this.GetProperty(AsnNoProperty); }
        }

        /// <summary>
        /// Line number of the referenced ASN line; only this view passes typeof(AsnDetail) as an
        /// extra argument to RegisterView.
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("ASN明细行号")]
        public static readonly CYVIVO.Domain.Property<string> AsnDetailLineNoProperty = P<AsnSn>.RegisterView<string>(e => e.AsnDetailLineNo, p => p.AsnDetail.LineNo, typeof(AsnDetail));
        public string AsnDetailLineNo
        {
            get { return this.GetProperty(AsnDetailLineNoProperty); }
        }

        [CYVIVO.ObjectModel.LabelAttribute("物料名称")]
        public static readonly CYVIVO.Domain.Property<string> ItemNameProperty = P<AsnSn>.RegisterView<string>(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
        }

        [CYVIVO.ObjectModel.LabelAttribute("物料型号")]
        public static readonly CYVIVO.Domain.Property<string> ItemSpecificationModelProperty = P<AsnSn>.RegisterView<string>(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        public string ItemSpecificationModel
        {
            get { return this.GetProperty(ItemSpecificationModelProperty); }
        }

        [CYVIVO.ObjectModel.LabelAttribute("物料负责人")]
        public static readonly CYVIVO.Domain.Property<string> ItemManagerNameProperty = P<AsnSn>.RegisterView<string>(e => e.ItemManagerName, p => p.Item.ItemManager.Name);
        public string ItemManagerName
        {
            get { return this.GetProperty(ItemManagerNameProperty); }
        }

        /// <summary>
        /// Lot comes from the ASN line's Lot, not from the Item, so serials of the same item on
        /// different lines can show different lots.
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("物料批次号")]
        public static readonly CYVIVO.Domain.Property<string> LotCodeProperty = P<AsnSn>.RegisterView<string>(e => e.LotCode, p => p.AsnDetail.Lot);
        public string LotCode
        {
            get { return this.GetProperty(LotCodeProperty); }
        }

        /// <summary>
        /// State is read from the ASN line (AsnDetail.AsnState), not from the ASN header, so it
        /// follows the line this serial belongs to.
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("ASN状态")]
        public static readonly CYVIVO.Domain.Property<AsnState> AsnStateProperty = P<AsnSn>.RegisterView<AsnState>(e => e.AsnState, p => p.AsnDetail.AsnState);
        public AsnState AsnState
        {
            get { return this.GetProperty(AsnStateProperty); }
        }

        /// <summary>
        /// Order type, by contrast, is read from the ASN header.
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("单据大类")]
        public static readonly CYVIVO.Domain.Property<OrderType> AsnOrderTypeProperty = P<AsnSn>.RegisterView<OrderType>(e => e.AsnOrderType, e => e.Asn.OrderType);
        public OrderType AsnOrderType
        {
            get { return this.GetProperty(AsnOrderTypeProperty); }
        }

        /// <summary>
        /// Receiver and receipt time both come from the ASN line, so every serial on one line shows
        /// the same values.
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("收货人")]
        public static readonly CYVIVO.Domain.Property<string> CollectByNameProperty = P<AsnSn>.RegisterView<string>(e => e.CollectByName, p => p.AsnDetail.CollectBy.Name);
        public string CollectByName
        {
            get { return this.GetProperty(CollectByNameProperty); }
        }

        [CYVIVO.ObjectModel.LabelAttribute("收货时间")]
        public static readonly CYVIVO.Domain.Property<DateTime?> CollectDateProperty = P<AsnSn>.RegisterView<DateTime?>(e => e.CollectDate, p => p.AsnDetail.CollectDate);
        public DateTime? CollectDate
        {
            get { return this.GetProperty(CollectDateProperty); }
        }

        /// <summary>
        /// Code of the actual putaway location, read through the optional GroudingStorageLocation
        /// reference, so there is no location to read while GroudingStorageLocationId is null.
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("属性名")]
        public static readonly CYVIVO.Domain.Property<string> GroudingStorageLocationCodeProperty = P<AsnSn>.RegisterView<string>(e => e.GroudingStorageLocationCode, p => p.GroudingStorageLocation.Code);
        public string GroudingStorageLocationCode
        {
            get { return this.GetProperty(GroudingStorageLocationCodeProperty); }
        }
        #endregion

        [CYVIVO.ObjectModel.LabelAttribute("是否已上架")]
        public static readonly CYVIVO.Domain.Property<bool> IsGroundingSnProperty = P<AsnSn>.Register<bool>(e => e.IsGroundingSn);
        /// <summary>
        /// Stored flag, outside the Properties region, marking whether this serial has been put
        /// away; non-nullable, so false on a new record.
        /// </summary>
        public bool IsGroundingSn
        {
            get { return this.GetProperty(IsGroundingSnProperty); }
            set { this.SetProperty(IsGroundingSnProperty, value); }
        }

        [CYVIVO.ObjectModel.LabelAttribute("是否出库确认")]
        public static readonly CYVIVO.Domain.Property<bool?> IsOutboundComfirmProperty = P<AsnSn>.Register<bool?>(e => e.IsOutboundComfirm);
        /// <summary>
        /// Nullable bool with three states: null when outbound confirmation was never set,
        /// otherwise true or false.
        /// </summary>
        public bool? IsOutboundComfirm
        {
            get { return this.GetProperty(IsOutboundComfirmProperty); }
            set { this.SetProperty(IsOutboundComfirmProperty, value); }
        }

        [CYVIVO.ObjectModel.LabelAttribute("处理方案")]
        public static readonly CYVIVO.Domain.Property<CYVIVO.EventMessages.ZENNOTIAProcessMode?> SolutionTypeProperty = P<AsnSn>.Register<CYVIVO.EventMessages.ZENNOTIAProcessMode?>(e => e.SolutionType);
        /// <summary>
        /// Nullable ZENNOTIAProcessMode value; null means no handling mode has been chosen for this
        /// serial.
        /// </summary>
        public CYVIVO.EventMessages.ZENNOTIAProcessMode? SolutionType
        {
            get { return this.GetProperty(SolutionTypeProperty); }
            set { this.SetProperty(SolutionTypeProperty, value); }
        }
    }


    /// <summary>
    /// Mapping metadata for AsnSn, supplied to the framework through the ConfigMeta override of
    /// EntityConfig.
    /// </summary>
    internal class AsnSnConfig : EntityConfig<AsnSn>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps the registered properties onto ASN_SN in one call, so adding a
            // stored property needs no extra mapping line here.
            Meta.MapTable("ASN_SN").MapAllProperties();
            // A grouped index on AsnId and AsnDetailId, matching lookups of serials by ASN and by
            // ASN line.
            Meta.IndexGroupOnProperties(AsnSn.AsnIdProperty, AsnSn.AsnDetailIdProperty);
            Meta.EnablePhantoms();
            Meta.DisableDataSync();
        }
    }
}

/*
 * Describes one fitting line inside a fitting scrap document: the fitting-list entry it came from,
 * its serial number, material, purchase supplier and latest repair supplier, usage dates, grinding
 * count and remark. FittingScrapId is registered as the parent reference, so each detail belongs
 * to one FittingScrap, matching the ChildEntity mark. Supplier and item codes and names are view
 * properties defined by paths through the referenced Supplier and Item entities rather than
 * separate inputs. FittingScrapDetailConfig maps the entity to the EMS_FITTING_SCRAP_DTL table.
 * ScrapDetailInfo carries an instance of this class together with an error message.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Items;
using CYVIVO.EMS.Fittings.Manages;
using CYVIVO.MetaModel;

namespace CYVIVO.EMS.Fittings.Scraps
{
    /// <summary>
    /// Entity: 配件报废明细。
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("配件明细")]
    public class FittingScrapDetail : DataEntity
    {
        /// <summary>
        /// Property: 配件清单ID
        /// </summary>
        [Label("配件清单")]
        public static readonly IRefIdProperty FittingManageIdProperty = P<FittingScrapDetail>.RegisterRefId(e => e.FittingManageId);
        /// <summary>
        /// 配件清单ID
        /// </summary>
        public double FittingManageId
        {
            // FittingManageId is a non-nullable double, so unlike RepairSupplierId it has no empty
            // state; FittingManageProperty is registered against the same id property, so both
            // sides express one reference.
            get { return GetRefId(FittingManageIdProperty); }
            set { SetRefId(FittingManageIdProperty, value); }
        }
        /// <summary>
        /// 配件清单
        /// </summary>
        public static readonly RefEntityProperty<FittingManage> FittingManageProperty = P<FittingScrapDetail>.RegisterRef(e => e.FittingManage, FittingManageIdProperty);
        /// <summary>
        /// 配件清单
        /// </summary>
        public FittingManage FittingManage
        {
            get { return GetRefEntity(FittingManageProperty); }
            set { SetRefEntity(FittingManageProperty, value); }
        }
        /// <summary>
        /// Property: 购买供应商编码
        /// </summary>
        [Label("购买供应商编码")]
        public static readonly IRefIdProperty BuySupplierIdProperty = P<FittingScrapDetail>.RegisterRefId(e => e.BuySupplierId);
        /// <summary>
        /// 购买供应商编码ID
        /// </summary>
        public double BuySupplierId
        {
            // Registered without a generic type argument and read with GetRefId into a plain
            // double, unlike the nullable RepairSupplierId below.
            get { return GetRefId(BuySupplierIdProperty); }
            set { SetRefId(BuySupplierIdProperty, value); }
        }
        /// <summary>
        /// 购买供应商编码
        /// </summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<FittingScrapDetail>.RegisterRef(e => e.BuySupplier, BuySupplierIdProperty);
        /// <summary>
        /// 购买供应商编码
        /// </summary>
        public Supplier BuySupplier
        {
            // The static field is named SupplierProperty while the CLR property is BuySupplier;
            // BuySupplierCodeProperty and BuySupplierNameProperty follow this reference.
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }
        /// <summary>
        /// Property: 最近返修供应商编码
        /// </summary>
        [Label("最近返修供应商编码")]
        public static readonly IRefIdProperty RepairSupplierIdProperty = P<FittingScrapDetail>.RegisterRefId<double>(e => e.RepairSupplierId);
        /// <summary>
        /// 最近返修供应商编码ID
        /// </summary>
        public double? RepairSupplierId
        {
            // GetRefNullableId is used instead of GetRefId because the id is double?, so the
            // repair supplier may be left empty.
            get { return GetRefNullableId(RepairSupplierIdProperty); }
            set { SetRefId(RepairSupplierIdProperty, value); }
        }
        /// <summary>
        /// 最近返修供应商编码
        /// </summary>
        public static readonly RefEntityProperty<Supplier> RepairSupplierProperty = P<FittingScrapDetail>.RegisterRef(e => e.RepairSupplier, RepairSupplierIdProperty);
        /// <summary>
        /// 最近返修供应商编码
        /// </summary>
        public Supplier RepairSupplier
        {
            // RepairSupplierCode and RepairSupplierName are view properties that read Code and
            // Name through this optional reference.
            get { return GetRefEntity(RepairSupplierProperty); }
            set { SetRefEntity(RepairSupplierProperty, value); }
        }
        /// <summary>
        /// Property: 配件序列号
        /// </summary>
        [Required]
        [Label("配件序列号")]
        public static readonly Property<string> FittingSerialNoProperty = P<FittingScrapDetail>.Register(e => e.FittingSerialNo);
        /// <summary>
        /// 配件序列号
        /// </summary>
        public string FittingSerialNo
        {
            // FittingSerialNoProperty carries the Required attribute, so the framework's
            // validation expects a value here.
            get { return GetProperty(FittingSerialNoProperty); }
            set { SetProperty(FittingSerialNoProperty, value); }
        }
        /// <summary>
        /// Property: 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<FittingScrapDetail>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// 物料编码ID
        /// </summary>
        public double ItemId
        {
            // ItemCode, MaterielDesc and MaterielName are all defined by paths through the Item
            // behind this id.
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<FittingScrapDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料编码
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// Property: 开始使用时间
        /// </summary>
        [Label("开始使用时间")]
        public static readonly Property<DateTime?> BeginUseDateProperty = P<FittingScrapDetail>.Register(e => e.BeginUseDate);
        /// <summary>
        /// 开始使用时间
        /// </summary>
        public DateTime? BeginUseDate
        {
            // Nullable, so a detail can be stored without a recorded start-of-use time.
            get { return GetProperty(BeginUseDateProperty); }
            set { SetProperty(BeginUseDateProperty, value); }
        }

        /// <summary>
        /// Property: 最后拆卸时间
        /// </summary>
        [Label("最后拆卸时间")]
        public static readonly Property<DateTime?> LastDisassemblyDateProperty = P<FittingScrapDetail>.Register(e => e.LastDisassemblyDate);
        /// <summary>
        /// 最后拆卸时间
        /// </summary>
        public DateTime? LastDisassemblyDate
        {
            // Also nullable, so the last disassembly time may be absent.
            get { return GetProperty(LastDisassemblyDateProperty); }
            set { SetProperty(LastDisassemblyDateProperty, value); }
        }
        /// <summary>
        /// 修磨次数
        /// </summary>
        [Required]
        [Label("修磨次数")]
        public static readonly Property<int> GrindingCountProperty = P<FittingScrapDetail>.Register(e => e.GrindingCount);
        /// <summary>
        /// 修磨次数
        /// </summary>
        public int GrindingCount
        {
            // Marked Required and typed as a non-nullable int, so it cannot hold an empty value.
            get { return GetProperty(GrindingCountProperty); }
            set { SetProperty(GrindingCountProperty, value); }
        }
        /// <summary>
        /// Property: 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<FittingScrapDetail>.Register(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
        /// <summary>
        /// Property: 配件报废主表ID
        /// </summary>
        [Label("配件报废")]
        public static readonly IRefIdProperty FittingScrapIdProperty = P<FittingScrapDetail>.RegisterRefId(e => e.FittingScrapId, ReferenceType.Parent);
        /// <summary>
        /// 配件报废主表ID
        /// </summary>
        public double FittingScrapId
        {
            // Registered with ReferenceType.Parent, this id links the detail to its owning
            // FittingScrap document.
            get { return GetRefId(FittingScrapIdProperty); }
            set { SetRefId(FittingScrapIdProperty, value); }
        }
        /// <summary>
        /// 配件报废
        /// </summary>
        public static readonly RefEntityProperty<FittingScrap> FittingScrapProperty = P<FittingScrapDetail>.RegisterRef(e => e.FittingScrap, FittingScrapIdProperty);
        /// <summary>
        /// 配件报废
        /// </summary>
        public FittingScrap FittingScrap
        {
            // Resolves the owning document through FittingScrapIdProperty, the same id that
            // FittingScrapId reads.
            get { return GetRefEntity(FittingScrapProperty); }
            set { SetRefEntity(FittingScrapProperty, value); }
        }
        /// <summary>
        /// Property: 购买供应商编码
        /// </summary>
        [Label("购买供应商编码")]
        public static readonly Property<string> BuySupplierCodeProperty = P<FittingScrapDetail>.RegisterView(e => e.BuySupplierCode, p => p.BuySupplier.Code);
        /// <summary>
        /// 购买供应商编码
        /// </summary>
        public string BuySupplierCode
        {
            // RegisterView binds this property to the path BuySupplier.Code, so its value is
            // defined by the referenced supplier.
            get { return GetProperty(BuySupplierCodeProperty); }
            set { SetProperty(BuySupplierCodeProperty, value); }
        }

        /// <summary>
        /// Property: 购买供应商名称
        /// </summary>
        [Label("购买供应商名称")]
        public static readonly Property<string> BuySupplierNameProperty = P<FittingScrapDetail>.RegisterView(e => e.BuySupplierName, p => p.BuySupplier.Name);
        /// <summary>
        /// 购买供应商名称
        /// </summary>
        public string BuySupplierName
        {
            // Same view pattern, following BuySupplier.Name.
            get { return GetProperty(BuySupplierNameProperty); }
            set { SetProperty(BuySupplierNameProperty, value); }
        }

        /// <summary>
        /// Property: 最近返修供应商编码
        /// </summary>
        [Label("最近返修供应商编码")]
        public static readonly Property<string> RepairSupplierCodeProperty = P<FittingScrapDetail>.RegisterView(e => e.RepairSupplierCode, p => p.RepairSupplier.Code);
        /// <summary>
        /// 最近返修供应商编码
        /// </summary>
        public string RepairSupplierCode
        {
            // Follows RepairSupplier.Code, going through the optional repair supplier reference.
            get { return GetProperty(RepairSupplierCodeProperty); }
            set { SetProperty(RepairSupplierCodeProperty, value); }
        }

        /// <summary>
        /// Property: 最近返修供应商名称
        /// </summary>
        [Label("最近返修供应商名称")]
        public static readonly Property<string> RepairSupplierNameProperty = P<FittingScrapDetail>.RegisterView(e => e.RepairSupplierName, p => p.RepairSupplier.Name);
        /// <summary>
        /// 最近返修供应商名称
        /// </summary>
        public string RepairSupplierName
        {
            // Follows RepairSupplier.Name through the same optional reference.
            get { return GetProperty(RepairSupplierNameProperty); }
            set { SetProperty(RepairSupplierNameProperty, value); }
        }

        /// <summary>
        /// Property: 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<FittingScrapDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // Follows Item.Code through the reference held by ItemIdProperty.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// Property: 物料描述
        /// </summary>
        [Label("物料描述")]
        public static readonly Property<string> MaterielDescProperty = P<FittingScrapDetail>.RegisterView(e => e.MaterielDesc, p => p.Item.Description);
        /// <summary>
        /// 物料描述
        /// </summary>
        public string MaterielDesc
        {
            // Named MaterielDesc but defined by the path Item.Description.
            get { return GetProperty(MaterielDescProperty); }
            set { SetProperty(MaterielDescProperty, value); }
        }

        /// <summary>
        /// Property: 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> MaterielNameProperty = P<FittingScrapDetail>.RegisterView(e => e.MaterielName, p => p.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string MaterielName
        {
            // Defined by the path Item.Name.
            get { return GetProperty(MaterielNameProperty); }
            set { SetProperty(MaterielNameProperty, value); }
        }

    }

    /// <summary>
    /// Supplies the persistence metadata for FittingScrapDetail by overriding ConfigMeta of
    /// EntityConfig&lt;FittingScrapDetail&gt;.
    /// </summary>
    internal class FittingScrapDetailConfig : EntityConfig<FittingScrapDetail>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties is called instead of mapping columns one by one, so the table
            // mapping follows the properties registered on the class.
            Meta.MapTable("EMS_FITTING_SCRAP_DTL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

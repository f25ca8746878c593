/*
 * Defines a root inspection entity for incoming goods, tied to one Asn and one AsnDetail line and
 * built on BaseIqcInspection. Each member pairs a static registration field with an instance
 * accessor that reads and writes through GetProperty/SetProperty or GetRefId/GetRefEntity. The
 * static field is the key each value is kept under, so the field and its accessor must stay
 * matched. Only a few values are stored here: inspection date, inspector, package rule and unit,
 * sample damage figures, source ids, and the input-type flags. Everything else is a read-only view
 * resolved through the AsnDetail, Asn, Item or ItemPackageRuleDetail references. The constructor
 * sets the flags and the inspection result, so a new record starts with those defaults.
 */
using System;
using System.Linq.Expressions;
using Newtonsoft.Json;

using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Task;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Receipt.Configs;
using SourceType = CYVIVO.Common.SourceType;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 质检单
    /// </summary>
    [Serializable]
    [RootEntity]
    [EntityWithConfig(typeof(AsnIqcNoConfig))]
    [EntityWithConfig(typeof(AsnIqcQmsConfig))]
    [DisplayMember(nameof(No))]
    [ConditionQueryType(typeof(AsnIqcInspectionCriteria))]
    [Label("IQC检验")]
    public class AsnIqcInspection : BaseIqcInspection
    {
        /// <summary>
        /// Public constant text. Anything that builds or matches strings from this constant changes
        /// along with it, so edit it only together with its readers.
        /// </summary>
        public const string StrAsnDetail = "AsnDetail_";

        /// <summary>
        /// Sets defaults for a new inspection. Eleven of the input-type flags start as
        /// InputType.Lock and the result starts as Qualified. IsCollectDate is the only flag
        /// declared here that is not assigned, so it keeps its unset nullable value.
        /// </summary>
        public AsnIqcInspection()
        {
            IsProductDate = InputType.Lock;
            IsInvalidDate = InputType.Lock;
            IsProductBatch = InputType.Lock;
            IsBatchArr05 = InputType.Lock;
            IsBatchArr06 = InputType.Lock;
            IsBatchArr07 = InputType.Lock;
            IsBatchArr08 = InputType.Lock;
            IsBatchArr09 = InputType.Lock;
            IsBatchArr10 = InputType.Lock;
            IsBatchArr11 = InputType.Lock;
            IsBatchArr12 = InputType.Lock;
            // The enum is written with its full namespace because, inside this class, the bare
            // name InspectionResult is the inherited property being assigned.
            InspectionResult= CYVIVO.Common.InspectionResult.Qualified;
        }

        #region ASN行引用        
        /// <summary>
        /// Foreign-key half of the AsnDetail link. AsnDetailProperty below is registered with this
        /// id property, so the id and the entity describe the same reference.
        /// </summary>
        [Label("ASN行号")]
        public static readonly IRefIdProperty AsnDetailIdProperty =
            P<AsnIqcInspection>.RegisterRefId(e => e.AsnDetailId, ReferenceType.Normal);
        /// <summary>
        /// The key is kept as a nullable double but shown here as a plain double. The setter widens
        /// the value back to double? before passing it to SetRefId.
        /// </summary>
        public double AsnDetailId
        {
            get { return (double)GetRefId(AsnDetailIdProperty); }
            set { SetRefId(AsnDetailIdProperty, (double?)value); }
        }
        /// <summary>
        /// Entity half of the AsnDetail link. All the AsnDetail… view properties below, and LineNo,
        /// resolve their paths through this reference.
        /// </summary>
        public static readonly RefEntityProperty<AsnDetail> AsnDetailProperty =
            P<AsnIqcInspection>.RegisterRef(e => e.AsnDetail, AsnDetailIdProperty);

        /// <summary>
        /// Reads and writes the referenced line through the registered reference property rather
        /// than through a field.
        /// </summary>
        public AsnDetail AsnDetail
        {
            get { return GetRefEntity<AsnDetail>(AsnDetailProperty); }
            set { SetRefEntity(AsnDetailProperty, value); }
        }

        /// <summary>
        /// View property: the second lambda gives the path AsnDetail.LineNo that the value is read
        /// from. Only a getter is declared, so callers cannot set it on this entity.
        /// </summary>
        [Label("ASN明细行号")]
        public static readonly Property<string> AsnDetailLineNoProperty =
           P<AsnIqcInspection>.RegisterView(e => e.AsnDetailLineNo, p => p.AsnDetail.LineNo);

        public string AsnDetailLineNo
        {
            get
            {
                return GetProperty(AsnDetailLineNoProperty);
            }
        }

        /// <summary>
        /// Mirrors the line's IsFrozen flag as a non-nullable bool, read through the AsnDetail
        /// reference.
        /// </summary>
        [Label("是否冻结")]
        public static readonly Property<bool> AsnDetailIsFrozenProperty =
            P<AsnIqcInspection>.RegisterView(e => e.AsnDetailIsFrozen, p => p.AsnDetail.IsFrozen);

        public bool AsnDetailIsFrozen
        {
            get
            {
                return GetProperty(AsnDetailIsFrozenProperty);
            }
        }


        /// <summary>
        /// The path goes two references deep, Asn then Warehouse, so it depends on both links being
        /// set. The text limit here is 480, wider than the 80 used elsewhere.
        /// </summary>
        [Label("仓库名称")]
        [MaxLength(480)]
        public static readonly Property<string> AsnWarehouseNameProperty =
            P<AsnIqcInspection>.RegisterView(e => e.AsnWarehouseName, p => p.Asn.Warehouse.Name);

        public string AsnWarehouseName
        {
            get
            {
                return GetProperty(AsnWarehouseNameProperty);
            }
        }


        /// <summary>
        /// Reads the order number carried on the referenced AsnDetail line.
        /// </summary>
        [Label("相关单号")]
        [MaxLength(80)]
        public static readonly Property<string> AsnDetailOrderNoProperty =
            P<AsnIqcInspection>.RegisterView(e => e.AsnDetailOrderNo, p => p.AsnDetail.OrderNo);

        public string AsnDetailOrderNo
        {
            get
            {
                return GetProperty(AsnDetailOrderNoProperty);
            }
        }       
        #endregion


        /// <summary>
        /// Stored on this entity, not derived. It is nullable, so it stays null until a time is
        /// recorded.
        /// </summary>
        [Label("检验时间")]
        public static readonly Property<DateTime?> InspectionDateProperty =
            P<AsnIqcInspection>.Register(e => e.InspectionDate);
        public DateTime? InspectionDate
        {
            get { return GetProperty(InspectionDateProperty); }
            set { SetProperty(InspectionDateProperty, value); }
        }


        #region 检验人

        /// <summary>
        /// Key for the inspector reference. Unlike the Asn, AsnDetail and package keys, this id is
        /// exposed as double?, so an inspection can have no inspector.
        /// </summary>
        [Label("检验人")]
        public static readonly IRefIdProperty InspectionByIdProperty =
         P<AsnIqcInspection>.RegisterRefId(e => e.InspectionById, ReferenceType.Normal);
        /// <summary>
        /// Uses the nullable GetRefNullableId/SetRefNullableId pair, so null passes through
        /// unchanged in both directions.
        /// </summary>
        public double? InspectionById
        {
            get { return GetRefNullableId(InspectionByIdProperty); }
            set { SetRefNullableId(InspectionByIdProperty, value); }
        }
        /// <summary>
        /// Entity half of the inspector link, registered against InspectionByIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<Employee> InspectionByProperty =
            P<AsnIqcInspection>.RegisterRef(e => e.InspectionBy, InspectionByIdProperty);

        public Employee InspectionBy
        {
            get { return GetRefEntity(InspectionByProperty); }
            set { SetRefEntity(InspectionByProperty, value); }
        }
        #endregion

        /// <summary>
        /// Incoming lot number, read from the line's Lot; limited to 80 characters.
        /// </summary>
        [Label("来料批次号")]
        [MaxLength(80)]
        public static readonly Property<string> AsnDetailLotProperty =
             P<AsnIqcInspection>.RegisterView(e => e.AsnDetailLot, p => p.AsnDetail.Lot);

        public string AsnDetailLot
        {
            get { return GetProperty(AsnDetailLotProperty); }
        }


        /// <summary>
        /// Receiving date of the line, read through AsnDetail.CollectDate; null when the line
        /// carries none.
        /// </summary>
        [Label("收货日期")]
        public static readonly Property<DateTime?> AsnDetailCollectDateProperty =
            P<AsnIqcInspection>.RegisterView(e => e.AsnDetailCollectDate, p => p.AsnDetail.CollectDate);
        public DateTime? AsnDetailCollectDate
        {
            get
            {
                return GetProperty(AsnDetailCollectDateProperty);
            }
        }
        #region ASN行的数据

        /// <summary>
        /// Expected quantity of the ASN line, exposed as a non-nullable decimal.
        /// </summary>
        [Label("预期数量")]
        public static readonly Property<decimal> AsnDetailExpectQtyProperty =
            P<AsnIqcInspection>.RegisterView(e => e.AsnDetailExpectQty, p => p.AsnDetail.ExpectQty);

        public decimal AsnDetailExpectQty
        {
            get { return GetProperty(AsnDetailExpectQtyProperty); }
        }

        /// <summary>
        /// Labelled as the quantity submitted for inspection, but its value is read from the line's
        /// ActualQty.
        /// </summary>
        [Label("报检数量")]
        public static readonly Property<decimal> AsnDetailActualQtyProperty =
            P<AsnIqcInspection>.RegisterView(e => e.AsnDetailActualQty, p => p.AsnDetail.ActualQty);

        public decimal AsnDetailActualQty
        {
            get { return GetProperty(AsnDetailActualQtyProperty); }
        }


        /// <summary>
        /// LotAtt01 to LotAtt12 each mirror the lot attribute of the same name on the AsnDetail
        /// line. This one is labelled as the production date.
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<DateTime?> LotAtt01Property =
            P<AsnIqcInspection>.RegisterView(e => e.LotAtt01, p => p.AsnDetail.LotAtt01);

        public DateTime? LotAtt01
        {
            get
            {
                return GetProperty(LotAtt01Property);
            }
        }


        /// <summary>
        /// Labelled as the expiry date and read from the line's LotAtt02.
        /// </summary>
        [Label("失效日期")]
        public static readonly Property<DateTime?> LotAtt02Property =
            P<AsnIqcInspection>.RegisterView(e => e.LotAtt02, p => p.AsnDetail.LotAtt02);

        public DateTime? LotAtt02
        {
            get
            {
                return GetProperty(LotAtt02Property);
            }
        }


        /// <summary>
        /// Production batch text, read from LotAtt04 on the line.
        /// </summary>
        [Label("生产批次")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt04Property =
            P<AsnIqcInspection>.RegisterView(e => e.LotAtt04, p => p.AsnDetail.LotAtt04);

        public string LotAtt04
        {
            get
            {
                return GetProperty(LotAtt04Property);
            }
        }



        /// <summary>
        /// Labelled as a re-inspection count and typed decimal?, so the line may carry no value.
        /// </summary>
        [Label("复检次数")]
        [MaxLength(80)]
        public static readonly Property<decimal?> LotAtt05Property =
            P<AsnIqcInspection>.RegisterView(e => e.LotAtt05, p => p.AsnDetail.LotAtt05);
        public decimal? LotAtt05
        {
            get
            {
                return GetProperty(LotAtt05Property);
            }
        }   
        
        /// <summary>
        /// Generic batch attribute 06, passed through from the line as text.
        /// </summary>
        [Label("批次属性06")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt06Property =
            P<AsnIqcInspection>.RegisterView(e => e.LotAtt06, p => p.AsnDetail.LotAtt06);
        
        public string LotAtt06
        {
            get
            {
                return GetProperty(LotAtt06Property);
            }
        }

        
        /// <summary>
        /// Labelled D/C and read from the line's LotAtt07 as text.
        /// </summary>
        [Label("D/C")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt07Property =
            P<AsnIqcInspection>.RegisterView(e => e.LotAtt07, p => p.AsnDetail.LotAtt07);

        public string LotAtt07
        {
            get
            {
                return GetProperty(LotAtt07Property);
            }
        }
        
        /// <summary>
        /// Batch attributes 08 to 11 follow the same text pass-through pattern as 06.
        /// </summary>
        [Label("批次属性08")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt08Property =
            P<AsnIqcInspection>.RegisterView(e => e.LotAtt08, p => p.AsnDetail.LotAtt08);
        
        public string LotAtt08
        {
            get
            {
                return GetProperty(LotAtt08Property);
            }
        }
        
        [Label("批次属性09")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt09Property =
            P<AsnIqcInspection>.RegisterView(e => e.LotAtt09, p => p.AsnDetail.LotAtt09);
        
        public string LotAtt09
        {
            get
            {
                return GetProperty(LotAtt09Property);
            }
        }
        
        [Label("批次属性10")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt10Property =
            P<AsnIqcInspection>.RegisterView(e => e.LotAtt10, p => p.AsnDetail.LotAtt10);

        public string LotAtt10
        {
            get
            {
                return GetProperty(LotAtt10Property);
            }
        }

        [Label("批次属性11")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt11Property =
            P<AsnIqcInspection>.RegisterView(e => e.LotAtt11, p => p.AsnDetail.LotAtt11);
        
        public string LotAtt11
        {
            get
            {
                return GetProperty(LotAtt11Property);
            }
        }
        
        /// <summary>
        /// Batch attribute 12 is a nullable date, unlike the text attributes 06 to 11.
        /// </summary>
        [Label("批次属性12")]
        [MaxLength(80)]
        public static readonly Property<DateTime?> LotAtt12Property =
            P<AsnIqcInspection>.RegisterView(e => e.LotAtt12, p => p.AsnDetail.LotAtt12);
        
        public DateTime? LotAtt12
        {
            get
            {
                return GetProperty(LotAtt12Property);
            }
        }
    

        #endregion


        #region 物料包装规则

        /// <summary>
        /// Key for the item package rule. As with AsnId, the stored nullable id is shown as a plain
        /// double.
        /// </summary>
        [Label("物料包装规则")]
        public static readonly IRefIdProperty ItemPackageRuleIdProperty =
            P<AsnIqcInspection>.RegisterRefId(e => e.ItemPackageRuleId, ReferenceType.Normal);
        public double ItemPackageRuleId
        {
            get { return (double)GetRefId(ItemPackageRuleIdProperty); }
            set { SetRefId(ItemPackageRuleIdProperty, (double?)value); }
        }
        /// <summary>
        /// Entity half of the package rule link; ItemPackageRuleCode reads its Code through this
        /// reference.
        /// </summary>
        public static readonly RefEntityProperty<ItemPackageRule> ItemPackageRuleProperty =
            P<AsnIqcInspection>.RegisterRef(e => e.ItemPackageRule, ItemPackageRuleIdProperty);

        public ItemPackageRule ItemPackageRule
        {
            get { return GetRefEntity(ItemPackageRuleProperty); }
            set { SetRefEntity(ItemPackageRuleProperty, value); }
        }
        #endregion
        #region 包装单位

        /// <summary>
        /// Key for the chosen package unit line of a package rule. It is separate from
        /// ItemPackageRuleId, so the two keys are set independently.
        /// </summary>
        [Label("包装单位")]
        public static readonly IRefIdProperty ItemPackageRuleDetailIdProperty =
            P<AsnIqcInspection>.RegisterRefId(e => e.ItemPackageRuleDetailId, ReferenceType.Normal);
        public double ItemPackageRuleDetailId
        {
            get { return (double)GetRefId(ItemPackageRuleDetailIdProperty); }
            set { SetRefId(ItemPackageRuleDetailIdProperty, (double?)value); }
        }
        /// <summary>
        /// Entity half of the package unit link; the name and quantity views below depend on it.
        /// </summary>
        public static readonly RefEntityProperty<ItemPackageRuleDetail> ItemPackageRuleDetailProperty =
            P<AsnIqcInspection>.RegisterRef(e => e.ItemPackageRuleDetail, ItemPackageRuleDetailIdProperty);

        public ItemPackageRuleDetail ItemPackageRuleDetail
        {
            get { return GetRefEntity(ItemPackageRuleDetailProperty); }
            set { SetRefEntity(ItemPackageRuleDetailProperty, value); }
        }

        /// <summary>
        /// Follows two references, ItemPackageRuleDetail then PackageUnit, to reach the unit's
        /// Name.
        /// </summary>
        [Label("包装单位名称")]
        public static readonly Property<string> ItemPackageRuleDetailNameProperty =
            P<AsnIqcInspection>.RegisterView(e => e.ItemPackageRuleDetailName, p => p.ItemPackageRuleDetail.PackageUnit.Name);

        public string ItemPackageRuleDetailName
        {
            get { return GetProperty(ItemPackageRuleDetailNameProperty); }
        }

        /// <summary>
        /// Quantity held on the chosen package unit line. It has no Label attribute, unlike its
        /// neighbours.
        /// </summary>
        public static readonly Property<decimal> ItemPackageRuleDetailQtyProperty =
            P<AsnIqcInspection>.RegisterView(e => e.ItemPackageRuleDetailQty, p => p.ItemPackageRuleDetail.Qty);

        public decimal ItemPackageRuleDetailQty
        {
            get { return GetProperty(ItemPackageRuleDetailQtyProperty); }
        }

        /// <summary>
        /// Code of the package rule, read through ItemPackageRule; limited to 80 characters.
        /// </summary>
        [Label("包装")]
        [MaxLength(80)]
        public static readonly Property<string> ItemPackageRuleCodeProperty =
            P<AsnIqcInspection>.RegisterView(e => e.ItemPackageRuleCode, p => p.ItemPackageRule.Code);

        public string ItemPackageRuleCode
        {
            get { return GetProperty(ItemPackageRuleCodeProperty); }
        }
        #endregion

        /// <summary>
        /// Reads the short description through the Item reference. Item is not declared in this
        /// class, so it comes from the base class.
        /// </summary>
        [Label("简称")]
        [MaxLength(80)]
        public static readonly Property<string> ItemShortDescriptionProperty =
        P<AsnIqcInspection>.RegisterView(e => e.ItemShortDescription, p => p.Item.ShortDescription);

        public string ItemShortDescription
        {
            get { return GetProperty(ItemShortDescriptionProperty); }
        }

        #region ASN引用

        /// <summary>
        /// Key for the header document. It is set independently of AsnDetailId, so both links must
        /// be filled for the views to resolve.
        /// </summary>
        [Label("ASN单号")]
        public static readonly IRefIdProperty AsnIdProperty =
            P<AsnIqcInspection>.RegisterRefId(e => e.AsnId, ReferenceType.Normal);
        public double AsnId
        {
            get { return (double)GetRefId(AsnIdProperty); }
            set { SetRefId(AsnIdProperty, (double?)value); }
        }
        /// <summary>
        /// Entity half of the Asn link; AsnWarehouseName, AsnSupplierId and AsnNo all read through
        /// it.
        /// </summary>
        public static readonly RefEntityProperty<Asn> AsnProperty =
            P<AsnIqcInspection>.RegisterRef(e => e.Asn, AsnIdProperty);

        public Asn Asn
        {
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }

        /// <summary>
        /// Supplier id of the Asn, exposed here as a string.
        /// </summary>
        public static readonly Property<string> AsnSupplierIdProperty =
           P<AsnIqcInspection>.RegisterView(e => e.AsnSupplierId, p => p.Asn.SupplierId);

        public string AsnSupplierId
        {
            get
            {
                return GetProperty(AsnSupplierIdProperty);
            }
        }
        #endregion


        /// <summary>
        /// Child list labelled as the unqualified reel ids recorded against this inspection.
        /// </summary>
        [Label("不合格RID")]
        public static readonly ListProperty<EntityList<AsnIqcInspectionReelId>> ReelIdListProperty =
            P<AsnIqcInspection>.RegisterList(e=>e.ReelIdList);
        /// <summary>
        /// Obtained through GetLazyList. There is no setter, so callers change the contents of the
        /// returned list rather than replace it.
        /// </summary>
        public EntityList<AsnIqcInspectionReelId> ReelIdList
        {
            get
            {
                return GetLazyList(ReelIdListProperty);
            }
        }


        /// <summary>
        /// Input-type flag for the production date field. Being nullable, null is a separate state
        /// from every InputType value. The constructor sets it to Lock.
        /// </summary>
        public static readonly Property<InputType?> IsProductDateProperty =
            P<AsnIqcInspection>.Register(e => e.IsProductDate);
        /// <summary>
        /// IsProductDate
        /// </summary>
        public InputType? IsProductDate
        {
            get
            {
                return GetProperty(IsProductDateProperty);
            }
            set
            {
                SetProperty(IsProductDateProperty, value);
            }
        }

        /// <summary>
        /// Input-type flag for the expiry date field, set to Lock by the constructor.
        /// </summary>
        public static readonly Property<InputType?> IsInvalidDateProperty =
            P<AsnIqcInspection>.Register(e => e.IsInvalidDate);
        /// <summary>
        /// IsInvalidDate
        /// </summary>
        public InputType? IsInvalidDate
        {
            get
            {
                return GetProperty(IsInvalidDateProperty);
            }
            set
            {
                SetProperty(IsInvalidDateProperty, value);
            }
        }


        /// <summary>
        /// Input-type flag for the receiving date field. The constructor does not assign it, so a
        /// new inspection leaves it unset while the other flags are locked.
        /// </summary>
        public static readonly Property<InputType?> IsCollectDateProperty =
            P<AsnIqcInspection>.Register(e => e.IsCollectDate);
        /// <summary>
        /// IsCollectDate
        /// </summary>
        public InputType? IsCollectDate
        {
            get
            {
                return GetProperty(IsCollectDateProperty);
            }
            set
            {
                SetProperty(IsCollectDateProperty, value);
            }
        }


        /// <summary>
        /// Input-type flag for the production batch field, set to Lock by the constructor.
        /// </summary>
        public static readonly Property<InputType?> IsProductBatchProperty =
            P<AsnIqcInspection>.Register(e => e.IsProductBatch);
        /// <summary>
        /// IsProductBatch
        /// </summary>
        public InputType? IsProductBatch
        {
            get
            {
                return GetProperty(IsProductBatchProperty);
            }
            set
            {
                SetProperty(IsProductBatchProperty, value);
            }
        }



        /// <summary>
        /// IsBatchArr05 to IsBatchArr12 follow the same pattern: nullable InputType values that the
        /// constructor sets to Lock.
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr05Property =
            P<AsnIqcInspection>.Register(e => e.IsBatchArr05);
        /// <summary>
        /// IsBatchArr05
        /// </summary>
        public InputType? IsBatchArr05
        {
            get
            {
                return GetProperty(IsBatchArr05Property);
            }
            set
            {
                SetProperty(IsBatchArr05Property, value);
            }
        }


        public static readonly Property<InputType?> IsBatchArr06Property =
            P<AsnIqcInspection>.Register(e => e.IsBatchArr06);
        /// <summary>
        /// IsBatchArr06
        /// </summary>
        public InputType? IsBatchArr06
        {
            get
            {
                return GetProperty(IsBatchArr06Property);
            }
            set
            {
                SetProperty(IsBatchArr06Property, value);
            }
        }


        public static readonly Property<InputType?> IsBatchArr07Property =
            P<AsnIqcInspection>.Register(e => e.IsBatchArr07);
        /// <summary>
        /// IsBatchArr07
        /// </summary>
        public InputType? IsBatchArr07
        {
            get
            {
                return GetProperty(IsBatchArr07Property);
            }
            set
            {
                SetProperty(IsBatchArr07Property, value);
            }
        }



        public static readonly Property<InputType?> IsBatchArr08Property =
            P<AsnIqcInspection>.Register(e => e.IsBatchArr08);
        /// <summary>
        /// IsBatchArr08
        /// </summary>
        public InputType? IsBatchArr08
        {
            get
            {
                return GetProperty(IsBatchArr08Property);
            }
            set
            {
                SetProperty(IsBatchArr08Property, value);
            }
        }


        public static readonly Property<InputType?> IsBatchArr09Property =
            P<AsnIqcInspection>.Register(e => e.IsBatchArr09);
        /// <summary>
        /// IsBatchArr09
        /// </summary>
        public InputType? IsBatchArr09
        {
            get
            {
                return GetProperty(IsBatchArr09Property);
            }
            set
            {
                SetProperty(IsBatchArr09Property, value);
            }
        }


        public static readonly Property<InputType?> IsBatchArr10Property =
            P<AsnIqcInspection>.Register(e => e.IsBatchArr10);
        /// <summary>
        /// IsBatchArr10
        /// </summary>
        public InputType? IsBatchArr10
        {
            get
            {
                return GetProperty(IsBatchArr10Property);
            }
            set
            {
                SetProperty(IsBatchArr10Property, value);
            }
        }


        public static readonly Property<InputType?> IsBatchArr11Property =
            P<AsnIqcInspection>.Register(e => e.IsBatchArr11);
        /// <summary>
        /// IsBatchArr11
        /// </summary>
        public InputType? IsBatchArr11
        {
            get
            {
                return GetProperty(IsBatchArr11Property);
            }
            set
            {
                SetProperty(IsBatchArr11Property, value);
            }
        }


        public static readonly Property<InputType?> IsBatchArr12Property =
            P<AsnIqcInspection>.Register(e => e.IsBatchArr12);
        /// <summary>
        /// IsBatchArr12
        /// </summary>
        public InputType? IsBatchArr12
        {
            get
            {
                return GetProperty(IsBatchArr12Property);
            }
            set
            {
                SetProperty(IsBatchArr12Property, value);
            }
        }

        /// <summary>
        /// Stored as free text, not a number, and not computed from ItemPackageRuleDetailQty.
        /// Whoever writes it must keep the two consistent.
        /// </summary>
        [Label("包装单位数量")]
        public static readonly Property<string> ItemPackageQtyProperty =
            P<AsnIqcInspection>.Register(e => e.ItemPackageQty);
        public string ItemPackageQty
        {
            get
            {
                return GetProperty(ItemPackageQtyProperty);
            }
            set
            {
                SetProperty(ItemPackageQtyProperty, value);
            }
        }

        /// <summary>
        /// Stored text for the item extension property; nothing here derives or checks it.
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty =
           P<AsnIqcInspection>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get
            {
                return GetProperty(ItemExtPropNameProperty);
            }
            set
            {
                SetProperty(ItemExtPropNameProperty, value);
            }
        }

        /// <summary>
        /// Source document number, read from the Asn's No.
        /// </summary>
        [Label("来源单号")]
        public static readonly Property<string> AsnNoProperty =
            P<AsnIqcInspection>.RegisterView(e => e.AsnNo, e => e.Asn.No);
        public string AsnNo
        {
            get
            {
                return GetProperty(AsnNoProperty);
            }
        }

        /// <summary>
        /// Reads the same AsnDetail.LineNo path as AsnDetailLineNo, exposed again under a different
        /// label.
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty =
            P<AsnIqcInspection>.RegisterView(e => e.LineNo, e => e.AsnDetail.LineNo);
        public string LineNo
        {
            get
            {
                return GetProperty(LineNoProperty);
            }
        }

        /// <summary>
        /// Reads the Name of the object that the Item's FEvtatroBasejy reference points to. It is
        /// null-dependent on both Item and that reference being set.
        /// </summary>
        [Label("检验负责人")]
        public static readonly Property<string> FEvtatroBasejyProperty =
            P<AsnIqcInspection>.RegisterView(e => e.FEvtatroBasejy, e => e.Item.FEvtatroBasejy.Name);
        public string FEvtatroBasejy
        {
            get
            {
                return GetProperty(FEvtatroBasejyProperty);
            }
        }

        /// <summary>
        /// Stored text naming who bears the damaged samples; no format is checked here.
        /// </summary>
        [Label("样本破坏承担方")]
        public static readonly Property<string> FSampleDamageBearerProperty =
            P<AsnIqcInspection>.Register(e => e.FSampleDamageBearer);
        public string FSampleDamageBearer
        {
            get
            {
                return GetProperty(FSampleDamageBearerProperty);
            }
            set
            {
                SetProperty(FSampleDamageBearerProperty, value);
            }
        }

        /// <summary>
        /// Count of damaged samples. It is nullable, so zero and "not recorded" stay distinct.
        /// </summary>
        [Label("样本破坏数")]
        public static readonly Property<decimal?> FSampleDamageQtyProperty =
            P<AsnIqcInspection>.Register(e => e.FSampleDamageQty);
        public decimal? FSampleDamageQty
        {
            get
            {
                return GetProperty(FSampleDamageQtyProperty);
            }
            set
            {
                SetProperty(FSampleDamageQtyProperty, value);
            }
        }

        /// <summary>
        /// Source document internal id, stored as text on this entity.
        /// </summary>
        [Label("源单内码")]
        public static readonly Property<string> FSrcInterIdProperty =
           P<AsnIqcInspection>.Register(e => e.FSrcInterId);
        public string FSrcInterId
        {
            get
            {
                return GetProperty(FSrcInterIdProperty);
            }
            set
            {
                SetProperty(FSrcInterIdProperty, value);
            }
        }

        /// <summary>
        /// Internal id of the source document's entry row, stored as text alongside FSrcInterId.
        /// </summary>
        [Label("源单分录内码")]
        public static readonly Property<string> FSrcEntryIdProperty =
           P<AsnIqcInspection>.Register(e => e.FSrcEntryId);
        public string FSrcEntryId
        {
            get
            {
                return GetProperty(FSrcEntryIdProperty);
            }
            set
            {
                SetProperty(FSrcEntryIdProperty, value);
            }
        }

        /// <summary>
        /// Origin of the record. The type refers to CYVIVO.Common.SourceType through the using
        /// alias at the top, which matters because the property has the same name as the type.
        /// </summary>
        [Label("来源")]
        public static readonly Property<SourceType?> SourceTypeProperty =
           P<AsnIqcInspection>.Register(e => e.SourceType);
        public SourceType? SourceType
        {
            get
            {
                return GetProperty(SourceTypeProperty);
            }
            set
            {
                SetProperty(SourceTypeProperty, value);
            }
        }
    }

}

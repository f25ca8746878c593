/*
 * Holds the line-level fields of an ASN detail in a receipt module. Each field is a managed
 * property registered once as a static key through P<BaseAsnDetail>, and its accessors read and
 * write through base-class helpers instead of backing fields. Stored fields cover quantities in
 * the primary unit and in the purchase unit, lot attributes, inspection, freeze and close state,
 * and ERP, order and shipping references. Each reference comes as a numeric id plus an entity
 * property, and the entity is registered against that id key. Getter-only fields near the end are
 * registered with RegisterView and a path through one of those references, so their values follow
 * the referenced record and not anything written to this line. The class holds no logic of its
 * own: limits such as MinValue(0), MaxLength and Required are declared as attributes, and the
 * accessors do not check them.
 */
using System;
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using CYVIVO.Inventory.Commom;
using CYVIVO.Common;
using CYVIVO.EventMessages;
using CYVIVO.WMS.Inspections;
using CYVIVO.Packages;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Resources.Employees;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// ASN明细基类
    /// </summary>
    [Serializable]
    [DisplayMember("LineNo")]
    [Label("ASN明细基类")]
    [RootEntity]
    public class BaseAsnDetail : BaseBillDetail
    {
        #region ExpectQty
        /// <summary>
        /// 预期数量(主)
        /// </summary>
        [Label("预期数量(主)")]
        [MinValue(0)]
        public static readonly Property<decimal> ExpectQtyProperty = P<BaseAsnDetail>.Register(e => e.ExpectQty);

        /// <summary>
        /// 预期数量(主)
        /// </summary>		
        public decimal ExpectQty
        {
            // Non-nullable, unlike ActualQty, so the expected primary-unit quantity is always a
            // number. MinValue(0) declares negatives invalid, but this getter and setter pass any
            // value straight through to the property store.
            get { return GetProperty(ExpectQtyProperty); }
            set { SetProperty(ExpectQtyProperty, value); }
        }
        #endregion

        #region ActualQty
        /// <summary>
        /// 实到数量(主)
        /// </summary>
        [Label("实到数量(主)")]
        [MinValue(0)]
        public static readonly Property<decimal?> ActualQtyProperty = P<BaseAsnDetail>.Register(e => e.ActualQty);

        /// <summary>
        /// 实到数量(主)
        /// </summary>		
        public decimal? ActualQty
        {
            // Nullable so that "not yet counted" (null) stays distinct from a counted zero. Under
            // C# lifted comparison, ActualQty > ExpectQty and ActualQty <= ExpectQty are both
            // false when ActualQty is null, so test HasValue before comparing.
            get { return GetProperty(ActualQtyProperty); }
            set { SetProperty(ActualQtyProperty, value); }
        }
        #endregion

        #region CollectDate
        /// <summary>
        /// 收货日期
        /// </summary>
        [Label("收货日期")]
        public static readonly Property<DateTime?> CollectDateProperty = P<BaseAsnDetail>.Register(e => e.CollectDate);

        /// <summary>
        /// 收货日期
        /// </summary>		
        public DateTime? CollectDate
        {
            // Nullable receiving date, kept apart from CollectById. Nothing here sets the date
            // when a receiver is assigned, or the reverse.
            get { return GetProperty(CollectDateProperty); }
            set { SetProperty(CollectDateProperty, value); }
        }
        #endregion

        #region CollectById
        /// <summary>
        /// 收货人
        /// </summary>
        [Label("收货人")]
        public static readonly IRefIdProperty CollectByIdProperty = P<BaseAsnDetail>.RegisterRefId(e => e.CollectById, ReferenceType.Normal);
        /// <summary>
        /// Entity half of the receiver reference. It is registered against CollectByIdProperty, so
        /// the Employee and its id are described by one reference key rather than two unrelated
        /// values.
        /// </summary>
        public static readonly RefEntityProperty<Employee> CollectByProperty = P<BaseAsnDetail>.RegisterRef(e => e.CollectBy, CollectByIdProperty);

        /// <summary>
        /// 收货人标识
        /// </summary>		
        public double? CollectById
        {
            // The base helper's result is cast to double? because this reference is registered as
            // nullable, and ids in this model are doubles. A line with no receiver reads null
            // here, not 0.
            get { return (double?)GetRefNullableId(CollectByIdProperty); }
            set { SetRefNullableId(CollectByIdProperty, value); }
        }

        /// <summary>
        /// 收货人
        /// </summary>		
        public Employee CollectBy
        {
            // Reads the Employee through the key shared with CollectById. Code that needs only the
            // identifier can use CollectById and skip the entity.
            get { return GetRefEntity(CollectByProperty); }
            set { SetRefEntity(CollectByProperty, value); }
        }
        #endregion

        #region GroundingQty
        /// <summary>
        /// 已上架数(主)
        /// </summary>
        [Label("已上架数(主)")]
        public static readonly Property<decimal> GroundingQtyProperty = P<BaseAsnDetail>.Register(e => e.GroundingQty);

        /// <summary>
        /// 已上架数(主)
        /// </summary>		
        public decimal GroundingQty
        {
            // Primary-unit quantity already put away. It is non-nullable and has no MinValue
            // attribute, unlike ExpectQty and ActualQty.
            get { return GetProperty(GroundingQtyProperty); }
            set { SetProperty(GroundingQtyProperty, value); }
        }
        #endregion

        #region UnGroundingQty
        /// <summary>
        /// 未上架数(主)
        /// </summary>
        [Label("未上架数(主)")]
        public static readonly Property<decimal> UnGroundingQtyProperty = P<BaseAsnDetail>.Register(e => e.UnGroundingQty);

        /// <summary>
        /// 未上架数(主)
        /// </summary>		
        public decimal UnGroundingQty
        {
            // Stored independently of GroundingQty and ActualQty. The accessors do not keep any
            // sum of the three in step, so code that moves quantity from one to the other has to
            // write both fields itself.
            get { return GetProperty(UnGroundingQtyProperty); }
            set { SetProperty(UnGroundingQtyProperty, value); }
        }
        #endregion

        #region Volume
        /// <summary>
        /// 体积(CM³)
        /// </summary>
        [Label("体积(CM³)")]
        [MinValue(0)]
        public static readonly Property<decimal?> VolumeProperty = P<BaseAsnDetail>.Register(e => e.Volume);

        /// <summary>
        /// 体积(CM³)
        /// </summary>		
        public decimal? Volume
        {
            // Volume in cubic centimetres per its label. It is nullable, so an unmeasured line
            // keeps null, and MinValue(0) declares negatives invalid.
            get { return GetProperty(VolumeProperty); }
            set { SetProperty(VolumeProperty, value); }
        }
        #endregion

        #region GrossWeight
        /// <summary>
        /// 毛重(KG)
        /// </summary>
        [Label("毛重(KG)")]
        [MinValue(0)]
        public static readonly Property<decimal?> GrossWeightProperty = P<BaseAsnDetail>.Register(e => e.GrossWeight);

        /// <summary>
        /// 毛重(KG)
        /// </summary>		
        public decimal? GrossWeight
        {
            // Gross weight in kilograms. Note the unit differs from Weight, which is labelled in
            // grams.
            get { return GetProperty(GrossWeightProperty); }
            set { SetProperty(GrossWeightProperty, value); }
        }
        #endregion

        #region Weight
        /// <summary>
        /// 净重(G)
        /// </summary>
        [Label("净重(G)")]
        [MinValue(0)]
        public static readonly Property<decimal?> WeightProperty = P<BaseAsnDetail>.Register(e => e.Weight);

        /// <summary>
        /// 净重(G)
        /// </summary>		
        public decimal? Weight
        {
            // Net weight in grams, while GrossWeight is in kilograms. Convert before comparing: a
            // gross weight of 1.5 kg equals 1500 on this field's scale.
            get { return GetProperty(WeightProperty); }
            set { SetProperty(WeightProperty, value); }
        }
        #endregion

        #region Amount
        /// <summary>
        /// 金额(CNY)
        /// </summary>
        [Label("金额(CNY)")]
        [MinValue(0)]
        public static readonly Property<decimal?> AmountProperty = P<BaseAsnDetail>.Register(e => e.Amount);

        /// <summary>
        /// 金额(CNY)
        /// </summary>		
        public decimal? Amount
        {
            // Nullable money amount labelled in CNY. It is stored as given, and nothing here
            // derives it from a quantity or a price.
            get { return GetProperty(AmountProperty); }
            set { SetProperty(AmountProperty, value); }
        }
        #endregion

        #region IsFrozen
        /// <summary>
        /// 是否冻结
        /// </summary>
        [Label("是否冻结")]
        public static readonly Property<bool> IsFrozenProperty = P<BaseAsnDetail>.Register(e => e.IsFrozen);

        /// <summary>
        /// 是否冻结
        /// </summary>		
        public bool IsFrozen
        {
            // Freeze flag. FrozenReason is a separate field, and this setter does not clear it
            // when the flag goes back to false.
            get { return GetProperty(IsFrozenProperty); }
            set { SetProperty(IsFrozenProperty, value); }
        }
        #endregion

        #region FrozenReason
        /// <summary>
        /// 冻结原因
        /// </summary>
        [MaxLength(2000)]
        [Label("冻结原因")]
        public static readonly Property<string> FrozenReasonProperty = P<BaseAsnDetail>.Register(e => e.FrozenReason);

        /// <summary>
        /// 冻结原因
        /// </summary>		
        public string FrozenReason
        {
            // Free text up to 2000 characters, the same cap as Remark and SnRemark.
            get { return GetProperty(FrozenReasonProperty); }
            set { SetProperty(FrozenReasonProperty, value); }
        }
        #endregion

        #region IsEncodingDisk
        /// <summary>
        /// 是否码盘
        /// </summary>
        [Label("是否码盘")]
        public static readonly Property<bool> IsEncodingDiskProperty = P<BaseAsnDetail>.Register(e => e.IsEncodingDisk);

        /// <summary>
        /// 是否码盘
        /// </summary>		
        public bool IsEncodingDisk
        {
            // Plain stored flag carrying the palletizing label. The class attaches no behaviour to
            // its value.
            get { return GetProperty(IsEncodingDiskProperty); }
            set { SetProperty(IsEncodingDiskProperty, value); }
        }
        #endregion

        #region OrderNo
        /// <summary>
        /// 相关订单号
        /// </summary>
        [Label("相关订单号")]
        [MaxLength(80)]
        public static readonly Property<string> OrderNoProperty = P<BaseAsnDetail>.Register(e => e.OrderNo);

        /// <summary>
        /// 相关订单号
        /// </summary>		
        public string OrderNo
        {
            // Related order number as plain text capped at 80 characters. It is not a reference,
            // so it is not tied to PurchaseOrderId or to PoNo.
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }
        }
        #endregion

        #region OrderLineNo
        /// <summary>
        /// 相关订单行号
        /// </summary>
        [Label("相关订单行号")]
        [MaxLength(80)]
        public static readonly Property<string> OrderLineNoProperty = P<BaseAsnDetail>.Register(e => e.OrderLineNo);

        /// <summary>
        /// 相关订单行号
        /// </summary>		
        public string OrderLineNo
        {
            // Held as a string, so line numbers compare as text: "10" sorts before "9" unless the
            // caller parses them.
            get { return GetProperty(OrderLineNoProperty); }
            set { SetProperty(OrderLineNoProperty, value); }
        }
        #endregion

        #region ChildWo
        /// <summary>
        /// 子工单号
        /// </summary>
        [Label("子工单号")]
        public static readonly Property<string> ChildWoProperty = P<BaseAsnDetail>.Register(e => e.ChildWo);

        /// <summary>
        /// 子工单号
        /// </summary>		
        public string ChildWo
        {
            // Work-order text with no MaxLength attribute, unlike OrderNo and OrderLineNo.
            get { return GetProperty(ChildWoProperty); }
            set { SetProperty(ChildWoProperty, value); }
        }
        #endregion

        #region Lpn
        /// <summary>
        /// 收货LPN
        /// </summary>
        [Label("收货LPN")]
        [MaxLength(80)]
        public static readonly Property<string> LpnProperty = P<BaseAsnDetail>.Register(e => e.Lpn);

        /// <summary>
        /// 收货LPN
        /// </summary>		
        public string Lpn
        {
            // Receiving LPN text capped at 80 characters. No uniqueness across lines is enforced
            // here.
            get { return GetProperty(LpnProperty); }
            set { SetProperty(LpnProperty, value); }
        }
        #endregion

        #region Lot
        /// <summary>
        /// 物料批次号
        /// </summary>
        [Label("物料批次号")]
        [MaxLength(80)]
        [Required]
        public static readonly Property<string> LotProperty = P<BaseAsnDetail>.Register(e => e.Lot);

        /// <summary>
        /// 物料批次号
        /// </summary>		
        public string Lot
        {
            // The only string field in this class marked Required, capped at 80 characters. It is
            // a text lot number, separate from the SourceLot entity reference.
            get { return GetProperty(LotProperty); }
            set { SetProperty(LotProperty, value); }
        }
        #endregion

        #region IsReturnSourceLot
        /// <summary>
        /// 原批次退
        /// </summary>
        [Label("原批次退")]
        public static readonly Property<bool?> IsReturnSourceLotProperty = P<BaseAsnDetail>.Register(e => e.IsReturnSourceLot);

        /// <summary>
        /// 原批次退
        /// </summary>		
        public bool? IsReturnSourceLot
        {
            // Nullable bool, so there are three states. Write IsReturnSourceLot == true when null
            // should count as no, because if (IsReturnSourceLot) does not compile on a bool?.
            get { return GetProperty(IsReturnSourceLotProperty); }
            set { SetProperty(IsReturnSourceLotProperty, value); }
        }
        #endregion

        #region SourceLotId
        /// <summary>
        /// 批次号
        /// </summary>
        [Label("批次号")]
        public static readonly IRefIdProperty SourceLotIdProperty = P<BaseAsnDetail>.RegisterRefId(e => e.SourceLotId, ReferenceType.Normal);
        /// <summary>
        /// Inside this class, Lot also names the string property. In type positions such as this
        /// type argument, however, C# name lookup considers only types, so this resolves to the Lot
        /// entity.
        /// </summary>
        public static readonly RefEntityProperty<Lot> SourceLotProperty = P<BaseAsnDetail>.RegisterRef(e => e.SourceLot, SourceLotIdProperty);

        /// <summary>
        /// 批次号标识
        /// </summary>		
        public double? SourceLotId
        {
            // Nullable id of the source lot. It is independent of the Lot string and of
            // IsReturnSourceLot, and no accessor keeps them consistent.
            get { return (double?)GetRefNullableId(SourceLotIdProperty); }
            set { SetRefNullableId(SourceLotIdProperty, value); }
        }

        /// <summary>
        /// 批次号
        /// </summary>		
        public Lot SourceLot
        {
            // Entity half of the source-lot pair; the SourceLotCode view near the end reads its
            // Code.
            get { return GetRefEntity(SourceLotProperty); }
            set { SetRefEntity(SourceLotProperty, value); }
        }
        #endregion

        #region LotAtt01
        /// <summary>
        /// 生产日期
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<DateTime?> LotAtt01Property = P<BaseAsnDetail>.Register(e => e.LotAtt01);

        /// <summary>
        /// 生产日期
        /// </summary>		
        public DateTime? LotAtt01
        {
            // Nullable production date stored as given.
            get { return GetProperty(LotAtt01Property); }
            set { SetProperty(LotAtt01Property, value); }
        }
        #endregion

        #region LotAtt02
        /// <summary>
        /// 失效日期
        /// </summary>
        [Label("失效日期")]
        public static readonly Property<DateTime?> LotAtt02Property = P<BaseAsnDetail>.Register(e => e.LotAtt02);

        /// <summary>
        /// 失效日期
        /// </summary>		
        public DateTime? LotAtt02
        {
            // Nullable expiry date. Nothing here checks that it falls after LotAtt01.
            get { return GetProperty(LotAtt02Property); }
            set { SetProperty(LotAtt02Property, value); }
        }
        #endregion

        #region LotAtt04
        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt04Property = P<BaseAsnDetail>.Register(e => e.LotAtt04);

        /// <summary>
        /// 生产批次
        /// </summary>		
        public string LotAtt04
        {
            // Production batch text capped at 80 characters. It is distinct from the required Lot
            // field.
            get { return GetProperty(LotAtt04Property); }
            set { SetProperty(LotAtt04Property, value); }
        }
        #endregion

        #region LotAtt05
        /// <summary>
        /// 批次属性05
        /// </summary>
        [Label("批次属性05")]
        public static readonly Property<decimal?> LotAtt05Property = P<BaseAsnDetail>.Register(e => e.LotAtt05);

        /// <summary>
        /// 批次属性05
        /// </summary>		
        public decimal? LotAtt05
        {
            // The only decimal lot attribute, nullable and without range limits.
            get { return GetProperty(LotAtt05Property); }
            set { SetProperty(LotAtt05Property, value); }
        }
        #endregion

        #region LotAtt06
        /// <summary>
        /// 注册证号
        /// </summary>
        [Label("注册证号")]
        public static readonly Property<string> LotAtt06Property = P<BaseAsnDetail>.Register(e => e.LotAtt06);

        /// <summary>
        /// 注册证号
        /// </summary>		
        public string LotAtt06
        {
            // Registration certificate text with no MaxLength attribute, unlike most other LotAtt
            // strings.
            get { return GetProperty(LotAtt06Property); }
            set { SetProperty(LotAtt06Property, value); }
        }
        #endregion

        #region LotAtt07
        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt07Property = P<BaseAsnDetail>.Register(e => e.LotAtt07);

        /// <summary>
        /// 备注
        /// </summary>		
        public string LotAtt07
        {
            // Carries a remark label but is a separate store from Remark, capped at 80 characters
            // instead of 2000.
            get { return GetProperty(LotAtt07Property); }
            set { SetProperty(LotAtt07Property, value); }
        }
        #endregion

        #region LotAtt08
        /// <summary>
        /// 批次属性08
        /// </summary>
        [Label("批次属性08")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt08Property = P<BaseAsnDetail>.Register(e => e.LotAtt08);

        /// <summary>
        /// 批次属性08
        /// </summary>		
        public string LotAtt08
        {
            // Generic string lot attribute capped at 80 characters and stored as given.
            get { return GetProperty(LotAtt08Property); }
            set { SetProperty(LotAtt08Property, value); }
        }
        #endregion

        #region LotAtt09
        /// <summary>
        /// 批次属性09
        /// </summary>
        [Label("批次属性09")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt09Property = P<BaseAsnDetail>.Register(e => e.LotAtt09);

        /// <summary>
        /// 批次属性09
        /// </summary>		
        public string LotAtt09
        {
            // Generic string lot attribute capped at 80 characters.
            get { return GetProperty(LotAtt09Property); }
            set { SetProperty(LotAtt09Property, value); }
        }
        #endregion

        #region LotAtt10
        /// <summary>
        /// 批次属性10
        /// </summary>
        [Label("批次属性10")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt10Property = P<BaseAsnDetail>.Register(e => e.LotAtt10);

        /// <summary>
        /// 批次属性10
        /// </summary>		
        public string LotAtt10
        {
            // Generic string lot attribute capped at 80 characters.
            get { return GetProperty(LotAtt10Property); }
            set { SetProperty(LotAtt10Property, value); }
        }
        #endregion

        #region LotAtt11
        /// <summary>
        /// 使用期限
        /// </summary>
        [Label("使用期限")]
        public static readonly Property<string> LotAtt11Property = P<BaseAsnDetail>.Register(e => e.LotAtt11);

        /// <summary>
        /// 使用期限
        /// </summary>		
        public string LotAtt11
        {
            // Usage period held as free text rather than a date or number, so no date arithmetic
            // applies to it without parsing first.
            get { return GetProperty(LotAtt11Property); }
            set { SetProperty(LotAtt11Property, value); }
        }
        #endregion

        #region LotAtt12
        /// <summary>
        /// 批次属性12
        /// </summary>
        [Label("批次属性12")]
        public static readonly Property<DateTime?> LotAtt12Property = P<BaseAsnDetail>.Register(e => e.LotAtt12);

        /// <summary>
        /// 批次属性12
        /// </summary>		
        public DateTime? LotAtt12
        {
            // Nullable date lot attribute with no ordering rule against LotAtt01 or LotAtt02.
            get { return GetProperty(LotAtt12Property); }
            set { SetProperty(LotAtt12Property, value); }
        }
        #endregion

        #region QualifiedQty
        /// <summary>
        /// 合格数量(主)
        /// </summary>
        [Label("合格数量(主)")]
        public static readonly Property<decimal?> QualifiedQtyProperty = P<BaseAsnDetail>.Register(e => e.QualifiedQty);

        /// <summary>
        /// 合格数量(主)
        /// </summary>		
        public decimal? QualifiedQty
        {
            // Qualified primary-unit quantity. It is nullable, so null means no result has been
            // recorded, and it has no MinValue attribute, unlike ActualQty.
            get { return GetProperty(QualifiedQtyProperty); }
            set { SetProperty(QualifiedQtyProperty, value); }
        }
        #endregion

        #region UnQualifiedQty
        /// <summary>
        /// 不合格数(主)
        /// </summary>
        [Label("不合格数(主)")]
        public static readonly Property<decimal?> UnQualifiedQtyProperty = P<BaseAsnDetail>.Register(e => e.UnQualifiedQty);

        /// <summary>
        /// 不合格数(主)
        /// </summary>		
        public decimal? UnQualifiedQty
        {
            // Unqualified primary-unit quantity, stored separately. Nothing here keeps
            // QualifiedQty plus UnQualifiedQty equal to ActualQty.
            get { return GetProperty(UnQualifiedQtyProperty); }
            set { SetProperty(UnQualifiedQtyProperty, value); }
        }
        #endregion

        #region SampleDestructQty
        /// <summary>
        /// 样本破坏数
        /// </summary>
        [Label("样本破坏数")]
        public static readonly Property<decimal?> SampleDestructQtyProperty = P<BaseAsnDetail>.Register(e => e.SampleDestructQty);

        /// <summary>
        /// 样本破坏数
        /// </summary>		
        public decimal? SampleDestructQty
        {
            // Samples destroyed in testing, held apart from the qualified and unqualified counts
            // and not subtracted from either.
            get { return GetProperty(SampleDestructQtyProperty); }
            set { SetProperty(SampleDestructQtyProperty, value); }
        }
        #endregion

        #region Remark
        /// <summary>
        /// 备注
        /// </summary>
        [MaxLength(2000)]
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<BaseAsnDetail>.Register(e => e.Remark);

        /// <summary>
        /// 备注
        /// </summary>		
        public string Remark
        {
            // Line remark up to 2000 characters.
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
        #endregion

        #region AsnState
        /// <summary>
        /// 行状态
        /// </summary>
        [Label("行状态")]
        public static readonly Property<AsnState> AsnStateProperty = P<BaseAsnDetail>.Register(e => e.AsnState);

        /// <summary>
        /// 行状态
        /// </summary>		
        public AsnState AsnState
        {
            // Non-nullable enum, so a line always carries some AsnState value, whereas
            // InspectionResult can be empty.
            get { return GetProperty(AsnStateProperty); }
            set { SetProperty(AsnStateProperty, value); }
        }
        #endregion

        #region InspectionResult
        /// <summary>
        /// 检验结果
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<BaseAsnDetail>.Register(e => e.InspectionResult);

        /// <summary>
        /// 检验结果
        /// </summary>		
        public InspectionResult? InspectionResult
        {
            // Nullable enum: null means no inspection result has been set on this line.
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }
        #endregion

        #region ReceiveStorageLocationId
        /// <summary>
        /// 收货库位
        /// </summary>
        [Label("收货库位")]
        public static readonly IRefIdProperty ReceiveStorageLocationIdProperty = P<BaseAsnDetail>.RegisterRefId(e => e.ReceiveStorageLocationId, ReferenceType.Normal);
        /// <summary>
        /// Entity half of the receiving location. StorageLocation is also the type of
        /// PlanStorageLocation and GroudingStorageLocation, which are separate references with
        /// separate keys.
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> ReceiveStorageLocationProperty = P<BaseAsnDetail>.RegisterRef(e => e.ReceiveStorageLocation, ReceiveStorageLocationIdProperty);

        /// <summary>
        /// 收货库位外键
        /// </summary>		
        public double ReceiveStorageLocationId
        {
            // Read with GetRefId and cast to double, unlike the nullable location ids. Every line
            // therefore exposes a numeric receiving location id, and the
            // ReceiveStorageLocationCode, ReceiveStorageLocationName and ReceiveAreaId views read
            // through it.
            get { return (double)GetRefId(ReceiveStorageLocationIdProperty); }
            set { SetRefId(ReceiveStorageLocationIdProperty, value); }
        }

        /// <summary>
        /// 收货库位
        /// </summary>		
        public StorageLocation ReceiveStorageLocation
        {
            // Entity side of the receiving location, tied to ReceiveStorageLocationId through one
            // key.
            get { return GetRefEntity(ReceiveStorageLocationProperty); }
            set { SetRefEntity(ReceiveStorageLocationProperty, value); }
        }
        #endregion

        #region ItemPackageRuleId
        /// <summary>
        /// 包装规则
        /// </summary>
        [Label("包装规则")]
        public static readonly IRefIdProperty ItemPackageRuleIdProperty = P<BaseAsnDetail>.RegisterRefId(e => e.ItemPackageRuleId, ReferenceType.Normal);
        /// <summary>
        /// Entity half of the package rule, registered against ItemPackageRuleIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<ItemPackageRule> ItemPackageRuleProperty = P<BaseAsnDetail>.RegisterRef(e => e.ItemPackageRule, ItemPackageRuleIdProperty);

        /// <summary>
        /// 包装规则外键
        /// </summary>		
        public double ItemPackageRuleId
        {
            // Non-nullable id cast to double, like ItemId. Nothing here checks that the rule
            // belongs to the line's Item.
            get { return (double)GetRefId(ItemPackageRuleIdProperty); }
            set { SetRefId(ItemPackageRuleIdProperty, value); }
        }

        /// <summary>
        /// 包装规则
        /// </summary>		
        public ItemPackageRule ItemPackageRule
        {
            // Entity side of the package rule.
            get { return GetRefEntity(ItemPackageRuleProperty); }
            set { SetRefEntity(ItemPackageRuleProperty, value); }
        }
        #endregion

        #region PurchaseOrderId
        /// <summary>
        /// 采购订单
        /// </summary>
        [Label("采购订单")]
        public static readonly IRefIdProperty PurchaseOrderIdProperty = P<BaseAsnDetail>.RegisterRefId(e => e.PurchaseOrderId, ReferenceType.Normal);
        /// <summary>
        /// Entity half of the purchase order reference. The PoNo view reads its No.
        /// </summary>
        public static readonly RefEntityProperty<PurchaseOrder> PurchaseOrderProperty = P<BaseAsnDetail>.RegisterRef(e => e.PurchaseOrder, PurchaseOrderIdProperty);

        /// <summary>
        /// 采购订单标识
        /// </summary>		
        public double? PurchaseOrderId
        {
            // Nullable, so a line without a purchase order holds null. The PoNo view depends on
            // this reference.
            get { return (double?)GetRefNullableId(PurchaseOrderIdProperty); }
            set { SetRefNullableId(PurchaseOrderIdProperty, value); }
        }

        /// <summary>
        /// 采购订单
        /// </summary>		
        public PurchaseOrder PurchaseOrder
        {
            // Entity side of the purchase order.
            get { return GetRefEntity(PurchaseOrderProperty); }
            set { SetRefEntity(PurchaseOrderProperty, value); }
        }
        #endregion

        #region PurchaseOrderDetailId
        /// <summary>
        /// 采购订单行号
        /// </summary>
        [Label("采购订单行号")]
        public static readonly IRefIdProperty PurchaseOrderDetailIdProperty = P<BaseAsnDetail>.RegisterRefId(e => e.PurchaseOrderDetailId, ReferenceType.Normal);
        /// <summary>
        /// Entity half of the purchase order line. The PurchaseOrderDetailLineNo, PoDtlQuantity,
        /// PoDtlNotRecQty and UnCreateReturnQty views all read through it.
        /// </summary>
        public static readonly RefEntityProperty<PurchaseOrderDetail> PurchaseOrderDetailProperty = P<BaseAsnDetail>.RegisterRef(e => e.PurchaseOrderDetail, PurchaseOrderDetailIdProperty);

        /// <summary>
        /// 采购订单行号标识
        /// </summary>		
        public double? PurchaseOrderDetailId
        {
            // Set independently of PurchaseOrderId. No accessor here checks that this detail
            // belongs to that order.
            get { return (double?)GetRefNullableId(PurchaseOrderDetailIdProperty); }
            set { SetRefNullableId(PurchaseOrderDetailIdProperty, value); }
        }

        /// <summary>
        /// 采购订单行号
        /// </summary>		
        public PurchaseOrderDetail PurchaseOrderDetail
        {
            // Entity side of the purchase order line.
            get { return GetRefEntity(PurchaseOrderDetailProperty); }
            set { SetRefEntity(PurchaseOrderDetailProperty, value); }
        }
        #endregion

        #region ItemId
        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<BaseAsnDetail>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// Entity half of the item. Most views near the end, from ItemCode to ItemManagerName,
        /// start their path at this reference.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<BaseAsnDetail>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 物料外键
        /// </summary>		
        public double ItemId
        {
            // Non-nullable id cast to double. Changing it changes what every Item-based view on
            // this line reads.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>		
        public Item Item
        {
            // Entity side of the item reference.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        #endregion

        #region QuaInspectionProcess
        /// <summary>
        /// 质检处理
        /// </summary>
        [Label("质检处理")]
        public static readonly Property<ProcessMode?> QuaInspectionProcessProperty = P<BaseAsnDetail>.Register(e => e.QuaInspectionProcess);

        /// <summary>
        /// 质检处理
        /// </summary>		
        public ProcessMode? QuaInspectionProcess
        {
            // Nullable inspection-handling mode, separate from QuaInspectionState and
            // InspectionResult.
            get { return GetProperty(QuaInspectionProcessProperty); }
            set { SetProperty(QuaInspectionProcessProperty, value); }
        }
        #endregion

        #region PlanStorageLocationId
        /// <summary>
        /// 计划库位
        /// </summary>
        [Label("计划库位")]
        public static readonly IRefIdProperty PlanStorageLocationIdProperty = P<BaseAsnDetail>.RegisterRefId(e => e.PlanStorageLocationId, ReferenceType.Normal);
        /// <summary>
        /// Entity half of the planned location, with its own key separate from the receiving and
        /// put-away locations.
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> PlanStorageLocationProperty = P<BaseAsnDetail>.RegisterRef(e => e.PlanStorageLocation, PlanStorageLocationIdProperty);

        /// <summary>
        /// 计划库位标识
        /// </summary>		
        public double? PlanStorageLocationId
        {
            // Nullable, unlike ReceiveStorageLocationId, so a line may have no planned location.
            get { return (double?)GetRefNullableId(PlanStorageLocationIdProperty); }
            set { SetRefNullableId(PlanStorageLocationIdProperty, value); }
        }

        /// <summary>
        /// 计划库位
        /// </summary>		
        public StorageLocation PlanStorageLocation
        {
            // Entity side of the planned location. The PlanStorageLocationCode view reads its
            // Code.
            get { return GetRefEntity(PlanStorageLocationProperty); }
            set { SetRefEntity(PlanStorageLocationProperty, value); }
        }
        #endregion

        #region GroudingStorageLocationId
        /// <summary>
        /// 上架库位
        /// </summary>
        [Label("上架库位")]
        public static readonly IRefIdProperty GroudingStorageLocationIdProperty = P<BaseAsnDetail>.RegisterRefId(e => e.GroudingStorageLocationId, ReferenceType.Normal);
        /// <summary>
        /// Entity half of the put-away location, with its own key.
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> GroudingStorageLocationProperty = P<BaseAsnDetail>.RegisterRef(e => e.GroudingStorageLocation, GroudingStorageLocationIdProperty);

        /// <summary>
        /// 上架库位标识
        /// </summary>		
        public double? GroudingStorageLocationId
        {
            // Nullable put-away location id. It is not tied to GroundingQty, so one can be set
            // without the other.
            get { return (double?)GetRefNullableId(GroudingStorageLocationIdProperty); }
            set { SetRefNullableId(GroudingStorageLocationIdProperty, value); }
        }

        /// <summary>
        /// 上架库位
        /// </summary>		
        public StorageLocation GroudingStorageLocation
        {
            // Entity side of the put-away location. The GroudingStorageLocationCode view reads its
            // Code.
            get { return GetRefEntity(GroudingStorageLocationProperty); }
            set { SetRefEntity(GroudingStorageLocationProperty, value); }
        }
        #endregion

        #region ItemPackageRuleDetailId
        /// <summary>
        /// 包装单位
        /// </summary>
        [Label("包装单位")]
        public static readonly IRefIdProperty ItemPackageRuleDetailIdProperty = P<BaseAsnDetail>.RegisterRefId(e => e.ItemPackageRuleDetailId, ReferenceType.Normal);
        /// <summary>
        /// Entity half of the package unit detail. Three views read its PackageUnit and Qty.
        /// </summary>
        public static readonly RefEntityProperty<ItemPackageRuleDetail> ItemPackageRuleDetailProperty = P<BaseAsnDetail>.RegisterRef(e => e.ItemPackageRuleDetail, ItemPackageRuleDetailIdProperty);

        /// <summary>
        /// 包装单位外键
        /// </summary>		
        public double ItemPackageRuleDetailId
        {
            // Non-nullable id cast to double. Nothing here checks it against ItemPackageRuleId.
            get { return (double)GetRefId(ItemPackageRuleDetailIdProperty); }
            set { SetRefId(ItemPackageRuleDetailIdProperty, value); }
        }

        /// <summary>
        /// 包装单位
        /// </summary>		
        public ItemPackageRuleDetail ItemPackageRuleDetail
        {
            // Entity side of the package unit detail.
            get { return GetRefEntity(ItemPackageRuleDetailProperty); }
            set { SetRefEntity(ItemPackageRuleDetailProperty, value); }
        }
        #endregion

        #region QuaInspectionState
        /// <summary>
        /// 质检状态
        /// </summary>
        [Label("质检状态")]
        public static readonly Property<QuaInspectionState> QuaInspectionStateProperty = P<BaseAsnDetail>.Register(e => e.QuaInspectionState);

        /// <summary>
        /// 质检状态
        /// </summary>		
        public QuaInspectionState QuaInspectionState
        {
            // Non-nullable inspection state, so it always has a value, while InspectionResult may
            // be null.
            get { return GetProperty(QuaInspectionStateProperty); }
            set { SetProperty(QuaInspectionStateProperty, value); }
        }
        #endregion

        #region ItemExtPropName
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        [MaxLength(500)]
        public static readonly Property<string> ItemExtPropNameProperty = P<BaseAsnDetail>.Register(e => e.ItemExtPropName);

        /// <summary>
        /// 物料扩展属性
        /// </summary>		
        public string ItemExtPropName
        {
            // Extended-property text capped at 500 characters.
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }
        #endregion

        #region ItemExtProp
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        [MaxLength(120)]
        public static readonly Property<string> ItemExtPropProperty = P<BaseAsnDetail>.Register(e => e.ItemExtProp);

        /// <summary>
        /// 物料扩展属性
        /// </summary>		
        public string ItemExtProp
        {
            // Shares its label with ItemExtPropName but is a separate field capped at 120
            // characters.
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }
        #endregion

        #region IsNeedIqc
        /// <summary>
        /// 是否需要检验
        /// </summary>
        [Label("是否需要检验")]
        public static readonly Property<bool> IsNeedIqcProperty = P<BaseAsnDetail>.Register(e => e.IsNeedIqc);

        /// <summary>
        /// 是否需要检验
        /// </summary>		
        public bool IsNeedIqc
        {
            // Stored inspection-needed flag. This class does not derive it from the item.
            get { return GetProperty(IsNeedIqcProperty); }
            set { SetProperty(IsNeedIqcProperty, value); }
        }
        #endregion

        #region ItemPackQty
        /// <summary>
        /// 包装产品数
        /// </summary>
        [Label("包装产品数")]
        [Required]
        public static readonly Property<decimal> ItemPackQtyProperty = P<BaseAsnDetail>.Register(e => e.ItemPackQty);

        /// <summary>
        /// 包装产品数
        /// </summary>		
        public decimal ItemPackQty
        {
            // Required, and together with Lot one of only two Required fields here. The accessor
            // itself accepts any decimal, including zero.
            get { return GetProperty(ItemPackQtyProperty); }
            set { SetProperty(ItemPackQtyProperty, value); }
        }
        #endregion

        #region CloseById
        /// <summary>
        /// 关闭人
        /// </summary>
        [Label("关闭人")]
        public static readonly IRefIdProperty CloseByIdProperty = P<BaseAsnDetail>.RegisterRefId(e => e.CloseById, ReferenceType.Normal);
        /// <summary>
        /// Entity half of the closing employee, its own key apart from CollectBy.
        /// </summary>
        public static readonly RefEntityProperty<Employee> CloseByProperty = P<BaseAsnDetail>.RegisterRef(e => e.CloseBy, CloseByIdProperty);

        /// <summary>
        /// 关闭人标识
        /// </summary>		
        public double? CloseById
        {
            // Nullable closer id. Null while the line has no recorded closer.
            get { return (double?)GetRefNullableId(CloseByIdProperty); }
            set { SetRefNullableId(CloseByIdProperty, value); }
        }

        /// <summary>
        /// 关闭人
        /// </summary>		
        public Employee CloseBy
        {
            // Entity side of the closing employee.
            get { return GetRefEntity(CloseByProperty); }
            set { SetRefEntity(CloseByProperty, value); }
        }
        #endregion

        #region CloseTime
        /// <summary>
        /// 关闭时间
        /// </summary>
        [Label("关闭时间")]
        public static readonly Property<DateTime?> CloseTimeProperty = P<BaseAsnDetail>.Register(e => e.CloseTime);

        /// <summary>
        /// 关闭时间
        /// </summary>		
        public DateTime? CloseTime
        {
            // Close time stored apart from CloseById; the setters do not fill one from the other.
            get { return GetProperty(CloseTimeProperty); }
            set { SetProperty(CloseTimeProperty, value); }
        }
        #endregion

        #region PurchaseExpectQty
        /// <summary>
        /// 预期数量(采)
        /// </summary>
        [Label("预期数量(采)")]
        [MinValue(0)]
        public static readonly Property<decimal> PurchaseExpectQtyProperty = P<BaseAsnDetail>.Register(e => e.PurchaseExpectQty);

        /// <summary>
        /// 预期数量(采)
        /// </summary>		
        public decimal PurchaseExpectQty
        {
            // Purchase-unit counterpart of ExpectQty, stored independently. Nothing here converts
            // between the two or applies ConvertFigre to them.
            get { return GetProperty(PurchaseExpectQtyProperty); }
            set { SetProperty(PurchaseExpectQtyProperty, value); }
        }
        #endregion

        #region PurchaseActualQty
        /// <summary>
        /// 实到数量(采)
        /// </summary>
        [Label("实到数量(采)")]
        [MinValue(0)]
        public static readonly Property<decimal?> PurchaseActualQtyProperty = P<BaseAsnDetail>.Register(e => e.PurchaseActualQty);

        /// <summary>
        /// 实到数量(采)
        /// </summary>		
        public decimal? PurchaseActualQty
        {
            // Nullable purchase-unit arrival quantity, separate from ActualQty, with the same
            // null-versus-zero distinction.
            get { return GetProperty(PurchaseActualQtyProperty); }
            set { SetProperty(PurchaseActualQtyProperty, value); }
        }
        #endregion

        #region PurchaseQualifiedQty
        /// <summary>
        /// 合格数量(采)
        /// </summary>
        [Label("合格数量(采)")]
        public static readonly Property<decimal?> PurchaseQualifiedQtyProperty = P<BaseAsnDetail>.Register(e => e.PurchaseQualifiedQty);

        /// <summary>
        /// 合格数量(采)
        /// </summary>		
        public decimal? PurchaseQualifiedQty
        {
            // Nullable purchase-unit qualified quantity, separate from QualifiedQty.
            get { return GetProperty(PurchaseQualifiedQtyProperty); }
            set { SetProperty(PurchaseQualifiedQtyProperty, value); }
        }
        #endregion

        #region UnPurchaseQualifiedQty
        /// <summary>
        /// 不合格数(采)
        /// </summary>
        [Label("不合格数(采)")]
        public static readonly Property<decimal?> UnPurchaseQualifiedQtyProperty = P<BaseAsnDetail>.Register(e => e.UnPurchaseQualifiedQty);

        /// <summary>
        /// 不合格数(采)
        /// </summary>		
        public decimal? UnPurchaseQualifiedQty
        {
            // Nullable purchase-unit unqualified quantity, separate from UnQualifiedQty.
            get { return GetProperty(UnPurchaseQualifiedQtyProperty); }
            set { SetProperty(UnPurchaseQualifiedQtyProperty, value); }
        }
        #endregion

        #region PurchaseUnit
        /// <summary>
        /// 单位(采)
        /// </summary>
        [Label("单位(采)")]
        [MaxLength(80)]
        public static readonly Property<string> PurchaseUnitProperty = P<BaseAsnDetail>.Register(e => e.PurchaseUnit);

        /// <summary>
        /// 单位(采)
        /// </summary>		
        public string PurchaseUnit
        {
            // Purchase unit as free text capped at 80 characters, not a reference like the primary
            // unit behind ItemUnitId.
            get { return GetProperty(PurchaseUnitProperty); }
            set { SetProperty(PurchaseUnitProperty, value); }
        }
        #endregion

        #region ConvertFigre
        /// <summary>
        /// 采购转主转换率
        /// </summary>
        [Label("采购转主转换率")]
        public static readonly Property<decimal> ConvertFigreProperty = P<BaseAsnDetail>.Register(e => e.ConvertFigre);

        /// <summary>
        /// 采购转主转换率
        /// </summary>		
        public decimal ConvertFigre
        {
            // Non-nullable rate that this class only stores and never multiplies or divides by. If
            // it is used as a divisor, a zero value makes decimal division throw
            // DivideByZeroException.
            get { return GetProperty(ConvertFigreProperty); }
            set { SetProperty(ConvertFigreProperty, value); }
        }
        #endregion

        #region Numerator
        /// <summary>
        /// 分子
        /// </summary>
        [Label("分子")]
        public static readonly Property<decimal?> NumeratorProperty = P<BaseAsnDetail>.Register(e => e.Numerator);

        /// <summary>
        /// 分子
        /// </summary>		
        public decimal? Numerator
        {
            // Nullable; it is not combined with Denominator or ConvertFigre anywhere in this
            // class.
            get { return GetProperty(NumeratorProperty); }
            set { SetProperty(NumeratorProperty, value); }
        }
        #endregion

        #region Denominator
        /// <summary>
        /// 分母
        /// </summary>
        [Label("分母")]
        public static readonly Property<decimal?> DenominatorProperty = P<BaseAsnDetail>.Register(e => e.Denominator);

        /// <summary>
        /// 分母
        /// </summary>		
        public decimal? Denominator
        {
            // Nullable, so lifted arithmetic yields null instead of throwing. Numerator 3 divided
            // by a null Denominator gives null, while a Denominator of 0 makes decimal division
            // throw.
            get { return GetProperty(DenominatorProperty); }
            set { SetProperty(DenominatorProperty, value); }
        }
        #endregion

        #region ToErpWarehouseId
        /// <summary>
        /// ERP子库
        /// </summary>
        [Label("ERP子库")]
        public static readonly IRefIdProperty ToErpWarehouseIdProperty = P<BaseAsnDetail>.RegisterRefId(e => e.ToErpWarehouseId, ReferenceType.Normal);
        /// <summary>
        /// Entity half of the destination ERP subinventory. The ToErpWarehouseCode view reads its
        /// Code.
        /// </summary>
        public static readonly RefEntityProperty<ErpWarehouse> ToErpWarehouseProperty = P<BaseAsnDetail>.RegisterRef(e => e.ToErpWarehouse, ToErpWarehouseIdProperty);

        /// <summary>
        /// ERP子库标识
        /// </summary>		
        public double? ToErpWarehouseId
        {
            // Nullable destination ERP subinventory id.
            get { return (double?)GetRefNullableId(ToErpWarehouseIdProperty); }
            set { SetRefNullableId(ToErpWarehouseIdProperty, value); }
        }

        /// <summary>
        /// ERP子库
        /// </summary>		
        public ErpWarehouse ToErpWarehouse
        {
            // Entity side of the destination ERP subinventory.
            get { return GetRefEntity(ToErpWarehouseProperty); }
            set { SetRefEntity(ToErpWarehouseProperty, value); }
        }
        #endregion

        #region SourceErpWarehouseId
        /// <summary>
        /// 调出ERP子库
        /// </summary>
        [Label("调出ERP子库")]
        public static readonly IRefIdProperty SourceErpWarehouseIdProperty = P<BaseAsnDetail>.RegisterRefId(e => e.SourceErpWarehouseId, ReferenceType.Normal);
        /// <summary>
        /// Entity half of the transfer-out ERP subinventory. It shares the ErpWarehouse type with
        /// ToErpWarehouse but has its own key.
        /// </summary>
        public static readonly RefEntityProperty<ErpWarehouse> SourceErpWarehouseProperty = P<BaseAsnDetail>.RegisterRef(e => e.SourceErpWarehouse, SourceErpWarehouseIdProperty);

        /// <summary>
        /// 调出ERP子库标识
        /// </summary>		
        public double? SourceErpWarehouseId
        {
            // Nullable source ERP subinventory id, independent of ToErpWarehouseId. Nothing here
            // stops both from naming the same warehouse.
            get { return (double?)GetRefNullableId(SourceErpWarehouseIdProperty); }
            set { SetRefNullableId(SourceErpWarehouseIdProperty, value); }
        }

        /// <summary>
        /// 调出ERP子库
        /// </summary>		
        public ErpWarehouse SourceErpWarehouse
        {
            // Entity side of the source ERP subinventory.
            get { return GetRefEntity(SourceErpWarehouseProperty); }
            set { SetRefEntity(SourceErpWarehouseProperty, value); }
        }
        #endregion

        #region FKH
        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly Property<string> FKHProperty = P<BaseAsnDetail>.Register(e => e.FKH);

        /// <summary>
        /// 客户
        /// </summary>		
        public string FKH
        {
            // Free-text field with the customer label, stored as text and not as a reference.
            get { return GetProperty(FKHProperty); }
            set { SetProperty(FKHProperty, value); }
        }
        #endregion

        #region FMoEntryId
        /// <summary>
        /// 生产订单分录内码
        /// </summary>
        [Label("生产订单分录内码")]
        public static readonly Property<string> FMoEntryIdProperty = P<BaseAsnDetail>.Register(e => e.FMoEntryId);

        /// <summary>
        /// 生产订单分录内码
        /// </summary>		
        public string FMoEntryId
        {
            // Production-order entry id kept as a string, with no reference or parsing in this
            // class.
            get { return GetProperty(FMoEntryIdProperty); }
            set { SetProperty(FMoEntryIdProperty, value); }
        }
        #endregion

        #region FBomId
        /// <summary>
        /// BOM版本Id
        /// </summary>
        [Label("BOM版本Id")]
        public static readonly Property<string> FBomIdProperty = P<BaseAsnDetail>.Register(e => e.FBomId);

        /// <summary>
        /// BOM版本Id
        /// </summary>		
        public string FBomId
        {
            // BOM version id kept as a string, with no reference or parsing.
            get { return GetProperty(FBomIdProperty); }
            set { SetProperty(FBomIdProperty, value); }
        }
        #endregion

        #region SnRemark
        /// <summary>
        /// 序列号备注
        /// </summary>
        [Label("序列号备注")]
        [MaxLength(2000)]
        public static readonly Property<string> SnRemarkProperty = P<BaseAsnDetail>.Register(e => e.SnRemark);

        /// <summary>
        /// 序列号备注
        /// </summary>		
        public string SnRemark
        {
            // Serial number remark text up to 2000 characters.
            get { return GetProperty(SnRemarkProperty); }
            set { SetProperty(SnRemarkProperty, value); }
        }
        #endregion

        #region SoNo
        /// <summary>
        /// 发运单号
        /// </summary>
        [Label("发运单号")]
        public static readonly Property<string> SoNoProperty = P<BaseAsnDetail>.Register(e => e.SoNo);

        /// <summary>
        /// 发运单号
        /// </summary>		
        public string SoNo
        {
            // Shipping order number as plain text without a length cap.
            get { return GetProperty(SoNoProperty); }
            set { SetProperty(SoNoProperty, value); }
        }
        #endregion

        #region SoDtlLineNo
        /// <summary>
        /// 发运单明细行号
        /// </summary>
        [Label("发运单明细行号")]
        public static readonly Property<string> SoDtlLineNoProperty = P<BaseAsnDetail>.Register(e => e.SoDtlLineNo);

        /// <summary>
        /// 发运单明细行号
        /// </summary>		
        public string SoDtlLineNo
        {
            // Shipping line number as a string, so it sorts as text like OrderLineNo.
            get { return GetProperty(SoDtlLineNoProperty); }
            set { SetProperty(SoDtlLineNoProperty, value); }
        }
        #endregion

        #region AllowMoreQty
        /// <summary>
        /// 可超收数量
        /// </summary>
        [Label("可超收数量")]
        public static readonly Property<decimal?> AllowMoreQtyProperty = P<BaseAsnDetail>.Register(e => e.AllowMoreQty);

        /// <summary>
        /// 可超收数量
        /// </summary>		
        public decimal? AllowMoreQty
        {
            // Nullable over-receipt allowance that is not checked against ActualQty here. Under
            // lifted addition, ExpectQty 100 plus a null AllowMoreQty gives null, not 100.
            get { return GetProperty(AllowMoreQtyProperty); }
            set { SetProperty(AllowMoreQtyProperty, value); }
        }
        #endregion

        #region ReceiveStorageLocationCode
        /// <summary>
        /// Registered with RegisterView on the path ReceiveStorageLocation.Code. It has no setter,
        /// so changing ReceiveStorageLocationId is the way to change what it shows.
        /// </summary>
        [Label("收货库位编码")]
        public static readonly Property<string> ReceiveStorageLocationCodeProperty =
            P<BaseAsnDetail>.RegisterView(e => e.ReceiveStorageLocationCode, p => p.ReceiveStorageLocation.Code);


        public string ReceiveStorageLocationCode
        {
            // Read through GetProperty with the view key, the same way as the stored fields.
            get { return GetProperty(ReceiveStorageLocationCodeProperty); }
        }
        #endregion

        #region ReceiveStorageLocationName
        /// <summary>
        /// View on ReceiveStorageLocation.Name, read-only like the code view above.
        /// </summary>
        [Label("收货库位编码")]
        public static readonly Property<string> ReceiveStorageLocationNameProperty =
            P<BaseAsnDetail>.RegisterView(e => e.ReceiveStorageLocationName, p => p.ReceiveStorageLocation.Name);


        public string ReceiveStorageLocationName
        {
            get { return GetProperty(ReceiveStorageLocationNameProperty); }
        }
        #endregion

        #region ReceiveAreaId
        /// <summary>
        /// Typed double and read from ReceiveStorageLocation.AreaId. The area follows the location
        /// and cannot be set on the line.
        /// </summary>
        [Label("收货库区")]
        public static readonly Property<double> ReceiveAreaIdProperty =
            P<BaseAsnDetail>.RegisterView(e => e.ReceiveAreaId, p => p.ReceiveStorageLocation.AreaId);


        public double ReceiveAreaId
        {
            get { return GetProperty(ReceiveAreaIdProperty); }
        }
        #endregion

        #region PurchaseOrderDetailLineNo
        /// <summary>
        /// View on PurchaseOrderDetail.LineNo. It is unrelated to the stored OrderLineNo text, and
        /// the two can differ.
        /// </summary>
        [Label("采购订单行号")]
        public static readonly Property<string> PurchaseOrderDetailLineNoProperty =
            P<BaseAsnDetail>.RegisterView(e => e.PurchaseOrderDetailLineNo, p => p.PurchaseOrderDetail.LineNo);


        public string PurchaseOrderDetailLineNo
        {
            get { return GetProperty(PurchaseOrderDetailLineNoProperty); }
        }
        #endregion

        #region PoNo
        /// <summary>
        /// View on PurchaseOrder.No. It is distinct from the stored OrderNo text.
        /// </summary>
        [Label("采购订单号")]
        public static readonly Property<string> PoNoProperty =
            P<BaseAsnDetail>.RegisterView(e => e.PoNo, p => p.PurchaseOrder.No);


        public string PoNo
        {
            get { return GetProperty(PoNoProperty); }
        }
        #endregion

        #region PoDtlQuantity
        [Label(" ")]
        public static readonly Property<decimal> PoDtlQuantityProperty =
            P<BaseAsnDetail>.RegisterView(e => e.PoDtlQuantity, p => p.PurchaseOrderDetail.Quantity);


        /// <summary>
        /// Typed as a non-nullable decimal, although its path starts at the nullable
        /// PurchaseOrderDetail reference.
        /// </summary>
        public decimal PoDtlQuantity
        {
            get { return GetProperty(PoDtlQuantityProperty); }
        }
        #endregion

        #region PoDtlNotRecQty
        /// <summary>
        /// View on PurchaseOrderDetail.NotReceiveQty. It reflects the order line and not this
        /// line's ActualQty.
        /// </summary>
        [Label("采购未收数量")]
        public static readonly Property<decimal> PoDtlNotRecQtyProperty =
            P<BaseAsnDetail>.RegisterView(e => e.PoDtlNotRecQty, p => p.PurchaseOrderDetail.NotReceiveQty);


        public decimal PoDtlNotRecQty
        {
            get { return GetProperty(PoDtlNotRecQtyProperty); }
        }
        #endregion

        #region ItemCode
        /// <summary>
        /// View on Item.Code. It changes when ItemId changes.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty =
            P<BaseAsnDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);


        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }
        #endregion

        #region ItemName
        /// <summary>
        /// View on Item.Name.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty =
            P<BaseAsnDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);


        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }
        #endregion

        #region ItemDesc
        /// <summary>
        /// View on Item.Description.
        /// </summary>
        [Label("物料描述")]
        public static readonly Property<string> ItemDescProperty =
            P<BaseAsnDetail>.RegisterView(e => e.ItemDesc, p => p.Item.Description);


        public string ItemDesc
        {
            get { return GetProperty(ItemDescProperty); }
        }
        #endregion

        #region ItemShortDescription
        /// <summary>
        /// View on Item.ShortDescription.
        /// </summary>
        [Label("物料简称")]
        public static readonly Property<string> ItemShortDescriptionProperty =
            P<BaseAsnDetail>.RegisterView(e => e.ItemShortDescription, p => p.Item.ShortDescription);


        public string ItemShortDescription
        {
            get { return GetProperty(ItemShortDescriptionProperty); }
        }
        #endregion

        #region ItemSpecificationModel
        /// <summary>
        /// View on Item.SpecificationModel.
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty =
            P<BaseAsnDetail>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);


        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }
        #endregion

        #region ItemUnitName
        /// <summary>
        /// Two-step path Item.Unit.Name, the primary unit that the (主) quantities are labelled
        /// with.
        /// </summary>
        [Label("单位(主)")]
        public static readonly Property<string> ItemUnitNameProperty =
            P<BaseAsnDetail>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);


        public string ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }
        }
        #endregion

        #region ItemUnitId
        /// <summary>
        /// View on Item.UnitId, typed double like the other ids.
        /// </summary>
        [Label("单位Id(主)")]
        public static readonly Property<double> ItemUnitIdProperty =
            P<BaseAsnDetail>.RegisterView(e => e.ItemUnitId, p => p.Item.UnitId);

        public double ItemUnitId
        {
            get { return GetProperty(ItemUnitIdProperty); }
        }
        #endregion

        #region ItemEnableExtendProperty
        /// <summary>
        /// View on the item's EnableExtendProperty flag. It is read-only here, unlike the stored
        /// ItemExtProp fields.
        /// </summary>
        [Label("物料是否扩展")]
        public static readonly Property<bool> ItemEnableExtendPropertyProperty =
            P<BaseAsnDetail>.RegisterView(e => e.ItemEnableExtendProperty, p => p.Item.EnableExtendProperty);


        public bool ItemEnableExtendProperty
        {
            get { return GetProperty(ItemEnableExtendPropertyProperty); }
        }
        #endregion

        #region ItemType
        /// <summary>
        /// View on Item.Type, typed as the ItemType enum.
        /// </summary>
        [Label("物料类型")]
        public static readonly Property<ItemType> ItemTypeProperty =
            P<BaseAsnDetail>.RegisterView(e => e.ItemType, p => p.Item.Type);


        public ItemType ItemType
        {
            get { return GetProperty(ItemTypeProperty); }
        }
        #endregion

        #region ItemPackageRuleDetailPackageUnitCode
        /// <summary>
        /// Path ItemPackageRuleDetail.PackageUnit.Code, two steps from this line.
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemPackageRuleDetailPackageUnitCodeProperty =
            P<BaseAsnDetail>.RegisterView(e => e.ItemPackageRuleDetailPackageUnitCode, p => p.ItemPackageRuleDetail.PackageUnit.Code);


        public string ItemPackageRuleDetailPackageUnitCode
        {
            get { return GetProperty(ItemPackageRuleDetailPackageUnitCodeProperty); }
        }
        #endregion

        #region ItemPackageRuleDetailPackageUnitName
        /// <summary>
        /// Path ItemPackageRuleDetail.PackageUnit.Name.
        /// </summary>
        [Label("包装单位")]
        public static readonly Property<string> ItemPackageRuleDetailPackageUnitNameProperty =
            P<BaseAsnDetail>.RegisterView(e => e.ItemPackageRuleDetailPackageUnitName, p => p.ItemPackageRuleDetail.PackageUnit.Name);


        public string ItemPackageRuleDetailPackageUnitName
        {
            get { return GetProperty(ItemPackageRuleDetailPackageUnitNameProperty); }
        }
        #endregion

        #region ItemPackageRuleDetailQty
        /// <summary>
        /// Follows the referenced rule detail's Qty. The stored ItemPackQty keeps whatever was
        /// written to the line, so the two can differ.
        /// </summary>
        [Label("产品数")]
        public static readonly Property<decimal> ItemPackageRuleDetailQtyProperty =
            P<BaseAsnDetail>.RegisterView(e => e.ItemPackageRuleDetailQty, p => p.ItemPackageRuleDetail.Qty);


        public decimal ItemPackageRuleDetailQty
        {
            get { return GetProperty(ItemPackageRuleDetailQtyProperty); }
        }
        #endregion

        #region UnCreateReturnQty
        /// <summary>
        /// View on PurchaseOrderDetail.UnCreateReturnQty, read from the order line.
        /// </summary>
        [Label("未建单可退货数量")]
        public static readonly Property<decimal> UnCreateReturnQtyProperty =
            P<BaseAsnDetail>.RegisterView(e => e.UnCreateReturnQty, p => p.PurchaseOrderDetail.UnCreateReturnQty);


        public decimal UnCreateReturnQty
        {
            get { return GetProperty(UnCreateReturnQtyProperty); }
        }
        #endregion

        #region ItemManagerName
        /// <summary>
        /// Three-step path Item.ItemManager.Name, the longest path among these views.
        /// </summary>
        [Label("物料负责人")]
        public static readonly Property<string> ItemManagerNameProperty =
            P<BaseAsnDetail>.RegisterView(e => e.ItemManagerName, p => p.Item.ItemManager.Name);


        public string ItemManagerName
        {
            get { return GetProperty(ItemManagerNameProperty); }
        }
        #endregion

        #region SourceLotCode
        /// <summary>
        /// View on SourceLot.Code. It is unrelated to the stored Lot text.
        /// </summary>
        [Label("原批次信息号")]
        public static readonly Property<string> SourceLotCodeProperty =
            P<BaseAsnDetail>.RegisterView(e => e.SourceLotCode, p => p.SourceLot.Code);


        public string SourceLotCode
        {
            get { return GetProperty(SourceLotCodeProperty); }
        }
        #endregion

        #region PlanStorageLocationCode
        /// <summary>
        /// View on PlanStorageLocation.Code.
        /// </summary>
        [Label("计划库位编码")]
        public static readonly Property<string> PlanStorageLocationCodeProperty =
            P<BaseAsnDetail>.RegisterView(e => e.PlanStorageLocationCode, p => p.PlanStorageLocation.Code);


        public string PlanStorageLocationCode
        {
            get { return GetProperty(PlanStorageLocationCodeProperty); }
        }
        #endregion

        #region GroudingStorageLocationCode
        /// <summary>
        /// View on GroudingStorageLocation.Code.
        /// </summary>
        [Label("上架库位编码")]
        public static readonly Property<string> GroudingStorageLocationCodeProperty =
            P<BaseAsnDetail>.RegisterView(e => e.GroudingStorageLocationCode, p => p.GroudingStorageLocation.Code);


        public string GroudingStorageLocationCode
        {
            get { return GetProperty(GroudingStorageLocationCodeProperty); }
        }
        #endregion

        #region ToErpWarehouseCode
        /// <summary>
        /// View on ToErpWarehouse.Code.
        /// </summary>
        [Label("调入ERP子库")]
        public static readonly Property<string> ToErpWarehouseCodeProperty =
            P<BaseAsnDetail>.RegisterView(e => e.ToErpWarehouseCode, p => p.ToErpWarehouse.Code);


        public string ToErpWarehouseCode
        {
            get { return GetProperty(ToErpWarehouseCodeProperty); }
        }
        #endregion

        #region SourceErpWarehouseCode
        /// <summary>
        /// View on SourceErpWarehouse.Code.
        /// </summary>
        [Label("调出ERP子库")]
        public static readonly Property<string> SourceErpWarehouseCodeProperty =
            P<BaseAsnDetail>.RegisterView(e => e.SourceErpWarehouseCode, p => p.SourceErpWarehouse.Code);


        public string SourceErpWarehouseCode
        {
            get { return GetProperty(SourceErpWarehouseCodeProperty); }
        }
        #endregion

        #region IsGift
        /// <summary>
        /// 是否赠品
        /// </summary>
        [Label("是否赠品")]
        public static readonly Property<bool> IsGiftProperty = P<BaseAsnDetail>.Register(e => e.IsGift);

        /// <summary>
        /// 是否赠品
        /// </summary>		
        public bool IsGift
        {
            // Non-nullable gift flag stored as given, with no effect on Amount inside this class.
            get { return GetProperty(IsGiftProperty); }
            set { SetProperty(IsGiftProperty, value); }
        }
        #endregion


    }
}

/*
 * Defines the IQC recheck root record, derived from BaseIqcInspection, which points back to an
 * inventory inspection and optionally to a lot. Its stored fields are the two references, a detail
 * line number, the item extended-property text and its name, and twelve InputType? flags. Twelve
 * LotAtt views, plus LotCode, SourceNo and WarehouseName, read their values through the Lot and
 * InventoryInspection references instead of storing copies. The constructor seeds the inspection
 * result and all twelve flags, so a record created in code starts in a known state. Queries use
 * IqcRecheckCriteria, the record displays by its No member, and it is linked to the
 * CommonConfigs.NoConfig configuration type.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Inventory.Commom;
using CYVIVO.Packages;
using CYVIVO.Inventory;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Inspections;
using CYVIVO.WorkFlow.Base;
using CYVIVO.Items;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.WMS.INV.Inspection
{
    /// <summary>
    /// IQC复检主要信息
    /// </summary>
    [Serializable]
    [RootEntity]
    [EntityWithConfig(typeof(CommonConfigs.NoConfig))]//企业增加了可配置编号生成规则
    [ConditionQueryType(typeof(IqcRecheckCriteria))]
    [DisplayMember("No")]
    [Label("IQC复检")]
    public class IqcRecheck : BaseIqcInspection
    {
        /// <summary>
        /// Sets defaults on each new instance: InspectionResult becomes HG and every one of the
        /// twelve flags becomes InputType.Valid. Any other starting state has to be assigned after
        /// construction.
        /// </summary>
        public IqcRecheck()
        {
            // The result starts as HG rather than null, so a recheck built here carries a result
            // value before anyone edits it.
            InspectionResult = CYVIVO.Common.InspectionResult.HG;
            //默认日期校验都有效
            IsProductDate = InputType.Valid;
            // Each assignment touches only its own property, so the order has no effect. The
            // constructor sets the same twelve flags that are declared below; a flag added later
            // gets no default unless it is added here too.
            IsInvalidDate = InputType.Valid;
            IsProductBatch = InputType.Valid;
            IsCollectDate = InputType.Valid;
            IsBatchArr05 = InputType.Valid;
            IsBatchArr06 = InputType.Valid;
            IsBatchArr07 = InputType.Valid;
            IsBatchArr08 = InputType.Valid;
            IsBatchArr09 = InputType.Valid;
            IsBatchArr10 = InputType.Valid;
            IsBatchArr11 = InputType.Valid;
            IsBatchArr12 = InputType.Valid;
        }
        #region 引用属性
        /// <summary>
        /// 引用库存报检
        /// </summary>
        [Label("库存报检")]
        public static readonly IRefIdProperty InventoryInspectionIdProperty = P<IqcRecheck>.RegisterRefId<double>(e => e.InventoryInspectionId, ReferenceType.Association);

        /// <summary>
        /// 获取或库存报检
        /// </summary>
        public double InventoryInspectionId
        {
            // A non-nullable double, so every recheck carries an inventory inspection id. Here it
            // is only an Association, whereas InventoryInspectionSn holds its header id as a
            // Parent link.
            get { return (double)GetRefId(InventoryInspectionIdProperty); }
            set { SetRefId(InventoryInspectionIdProperty, value); }
        }

        #region 关联库存报检

        /// <summary>
        /// SourceNo and WarehouseName both read through this reference, so they follow whichever
        /// inspection InventoryInspectionId names.
        /// </summary>
        public static readonly RefEntityProperty<InventoryInspection> InventoryInspectionProperty = P<IqcRecheck>.RegisterRef(e => e.InventoryInspection, InventoryInspectionIdProperty);

        /// <summary>
        /// 获取或库存报检
        /// </summary>
        public InventoryInspection InventoryInspection
        {
            get { return GetRefEntity(InventoryInspectionProperty); }
            set { SetRefEntity(InventoryInspectionProperty, value); }
        }

        #endregion

        /// <summary>
        /// 引用明细行号
        /// </summary>
        [Label("明细行号")]
        public static readonly Property<string> LineNoProperty = P<IqcRecheck>.Register(e => e.LineNo);

        /// <summary>
        /// 获取或明细行号
        /// </summary>
        public string LineNo
        {
            // LineNo is a free string, not a numeric index or a reference to a detail row.
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// 引用物料批次号
        /// </summary>
        [Label("物料批次号")]
        public static readonly IRefIdProperty LotIdProperty = P<IqcRecheck>.RegisterRefId(e => e.LotId, ReferenceType.Association);

        /// <summary>
        /// 获取或物料批次号
        /// </summary>
        public double? LotId
        {
            // GetRefNullableId and the double? type make the lot optional; when LotId is null
            // there is no Lot for the views below to read from.
            get { return (double?)GetRefNullableId(LotIdProperty); }
            set { SetRefNullableId(LotIdProperty, value); }
        }

        #region 关联物料批次号

        /// <summary>
        /// LotCode and all twelve LotAtt views read through this reference, so all thirteen follow
        /// whichever lot LotId names.
        /// </summary>
        public static readonly RefEntityProperty<Lot> LotProperty = P<IqcRecheck>.RegisterRef(e => e.Lot, LotIdProperty);

        /// <summary>
        /// 获取或物料批次号
        /// </summary>
        public Lot Lot
        {
            get { return GetRefEntity(LotProperty); }
            set { SetRefEntity(LotProperty, value); }
        }

        #endregion

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("属性名")]
        [MaxLength(120)]
        public static readonly Property<string> ItemExtPropProperty = P<IqcRecheck>.Register(e => e.ItemExtProp);

        /// <summary>
        /// 获取或物料扩展属性
        /// </summary>
        public string ItemExtProp
        {
            // ItemExtProp is capped at 120 characters by its MaxLength attribute, while
            // ItemExtPropName further down allows 500.
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }


        #endregion

        #region 非编辑属性

        /// <summary>
        /// 物料批次号
        /// </summary>
        [Label("物料批次号")]
        public static readonly Property<string> LotCodeProperty = P<IqcRecheck>.RegisterView(e => e.LotCode, e => e.Lot.Code);

        /// <summary>
        /// 获取物料批次号
        /// </summary>
        public string LotCode
        {
            // A read-only view over Lot.Code. Unlike the stored LotCode string on
            // InventoryInspectionSn, it cannot be set on this class.
            get { return GetProperty(LotCodeProperty); }
        }

        /// <summary>
        /// 物料批次生产日期
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<DateTime?> LotAtt01Property = P<IqcRecheck>.RegisterView<DateTime?>(e => e.LotAtt01, e => e.Lot.LotAtt01);

        /// <summary>
        /// 获取物料批次生产日期
        /// </summary>
        public DateTime? LotAtt01
        {
            // LotAtt01 to LotAtt03 are DateTime? views over the lot fields with the same names.
            get { return GetProperty(LotAtt01Property); }
        }

        /// <summary>
        /// 物料批次失效日期
        /// </summary>
        [Label("失效日期")]
        public static readonly Property<DateTime?> LotAtt02Property = P<IqcRecheck>.RegisterView<DateTime?>(e => e.LotAtt02, e => e.Lot.LotAtt02);

        /// <summary>
        /// 获取物料批次失效日期
        /// </summary>
        public DateTime? LotAtt02
        {
            get { return GetProperty(LotAtt02Property); }
        }

        /// <summary>
        /// 物料批次收货日期
        /// </summary>
        [Label("收货日期")]
        public static readonly Property<DateTime?> LotAtt03Property = P<IqcRecheck>.RegisterView<DateTime?>(e => e.LotAtt03, e => e.Lot.LotAtt03);

        /// <summary>
        /// 获取物料批次收货日期
        /// </summary>
        public DateTime? LotAtt03
        {
            get { return GetProperty(LotAtt03Property); }
        }

        /// <summary>
        /// 物料批次生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> LotAtt04Property = P<IqcRecheck>.RegisterView<string>(e => e.LotAtt04, e => e.Lot.LotAtt04);

        /// <summary>
        /// 获取物料批次生产批次
        /// </summary>
        public string LotAtt04
        {
            // LotAtt04 and LotAtt06 to LotAtt11 are strings, but LotAtt05 is decimal? and LotAtt12
            // is DateTime?, so code that handles these views as a group cannot assume one type.
            get { return GetProperty(LotAtt04Property); }
        }

        /// <summary>
        /// 物料批次复检次数
        /// </summary>
        [Label("复检次数")]
        public static readonly Property<decimal?> LotAtt05Property = P<IqcRecheck>.RegisterView<decimal?>(e => e.LotAtt05, e => e.Lot.LotAtt05);

        /// <summary>
        /// 获取物料批次复检次数
        /// </summary>
        public decimal? LotAtt05
        {
            // Typed decimal? rather than string; its label calls it a recheck count.
            get { return GetProperty(LotAtt05Property); }
        }

        /// <summary>
        /// 物料批次属性06
        /// </summary>
        [Label("批次属性06")]
        public static readonly Property<string> LotAtt06Property = P<IqcRecheck>.RegisterView<string>(e => e.LotAtt06, e => e.Lot.LotAtt06);

        /// <summary>
        /// 获取物料批次属性06
        /// </summary>
        public string LotAtt06
        {
            get { return GetProperty(LotAtt06Property); }
        }

        /// <summary>
        /// 物料批次属性07
        /// </summary>
        [Label("批次属性07")]
        public static readonly Property<string> LotAtt07Property = P<IqcRecheck>.RegisterView<string>(e => e.LotAtt07, e => e.Lot.LotAtt07);

        /// <summary>
        /// 获取物料批次属性07
        /// </summary>
        public string LotAtt07
        {
            get { return GetProperty(LotAtt07Property); }
        }

        /// <summary>
        /// 物料批次属性08
        /// </summary>
        [Label("批次属性08")]
        public static readonly Property<string> LotAtt08Property = P<IqcRecheck>.RegisterView<string>(e => e.LotAtt08, e => e.Lot.LotAtt08);

        /// <summary>
        /// 获取物料批次属性08
        /// </summary>
        public string LotAtt08
        {
            get { return GetProperty(LotAtt08Property); }
        }

        /// <summary>
        /// 物料批次属性09
        /// </summary>
        [Label("批次属性09")]
        public static readonly Property<string> LotAtt09Property = P<IqcRecheck>.RegisterView<string>(e => e.LotAtt09, e => e.Lot.LotAtt09);

        /// <summary>
        /// 获取物料批次属性09
        /// </summary>
        public string LotAtt09
        {
            get { return GetProperty(LotAtt09Property); }
        }

        /// <summary>
        /// 物料批次属性10
        /// </summary>
        [Label("批次属性10")]
        public static readonly Property<string> LotAtt10Property = P<IqcRecheck>.RegisterView<string>(e => e.LotAtt10, e => e.Lot.LotAtt10);

        /// <summary>
        /// 获取物料批次属性10
        /// </summary>
        public string LotAtt10
        {
            get { return GetProperty(LotAtt10Property); }
        }

        /// <summary>
        /// 物料批次属性11
        /// </summary>
        [Label("批次属性11")]
        public static readonly Property<string> LotAtt11Property = P<IqcRecheck>.RegisterView<string>(e => e.LotAtt11, e => e.Lot.LotAtt11);

        /// <summary>
        /// 获取物料批次属性11
        /// </summary>
        public string LotAtt11
        {
            get { return GetProperty(LotAtt11Property); }
        }

        /// <summary>
        /// 物料批次属性12
        /// </summary>
        [Label("批次属性12")]
        public static readonly Property<DateTime?> LotAtt12Property = P<IqcRecheck>.RegisterView<DateTime?>(e => e.LotAtt12, e => e.Lot.LotAtt12);

        /// <summary>
        /// 获取物料批次属性12
        /// </summary>
        public DateTime? LotAtt12
        {
            // The last of the twelve lot views, typed DateTime? even though its neighbours 06 to
            // 11 are strings.
            get { return GetProperty(LotAtt12Property); }
        }

        /// <summary>
        /// 来源单号
        /// </summary>
        [Label("来源单号")]
        public static readonly Property<string> SourceNoProperty = P<IqcRecheck>.RegisterView(e => e.SourceNo, e => e.InventoryInspection.No);

        /// <summary>
        /// 获取来源单号
        /// </summary>
        public string SourceNo
        {
            // Reads No from the linked inventory inspection, one reference away.
            get { return GetProperty(SourceNoProperty); }
        }
        /// <summary>
        /// 仓库名称
        /// </summary>
        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<IqcRecheck>.RegisterView(e => e.WarehouseName, e => e.InventoryInspection.Warehouse.Name);

        /// <summary>
        /// 获取仓库名称
        /// </summary>
        public string WarehouseName
        {
            // Goes through two references, InventoryInspection and then its Warehouse, so both
            // links must be set for a name to be present.
            get { return GetProperty(WarehouseNameProperty); }
        }
        #endregion

        #region 特征字段

        /// <summary>
        /// 特征字段(物料批次生产日期)
        /// </summary>
        public static readonly Property<InputType?> IsProductDateProperty = P<IqcRecheck>.Register(e => e.IsProductDate);

        /// <summary>
        /// 特征字段(物料批次生产日期)
        /// </summary>
        public InputType? IsProductDate
        {
            // Going by their summaries, IsProductDate, IsInvalidDate, IsCollectDate and
            // IsProductBatch match LotAtt01 to LotAtt04, and each IsBatchArrNN matches LotAttNN;
            // nothing in this class enforces that pairing. Each flag is a nullable InputType, so
            // null remains a possible value even though the constructor sets Valid.
            get { return GetProperty(IsProductDateProperty); }
            set { SetProperty(IsProductDateProperty, value); }
        }

        /// <summary>
        /// 特征字段(物料批次失效日期) 
        /// </summary>
        public static readonly Property<InputType?> IsInvalidDateProperty = P<IqcRecheck>.Register(e => e.IsInvalidDate);

        /// <summary>
        /// 特征字段(物料批次失效日期) 
        /// </summary>
        public InputType? IsInvalidDate
        {
            get { return GetProperty(IsInvalidDateProperty); }
            set { SetProperty(IsInvalidDateProperty, value); }
        }

        /// <summary>
        /// 特征字段(物料批次收货日期)
        /// </summary>
        public static readonly Property<InputType?> IsCollectDateProperty = P<IqcRecheck>.Register(e => e.IsCollectDate);

        /// <summary>
        /// 特征字段(物料批次收货日期)
        /// </summary>
        public InputType? IsCollectDate
        {
            get { return GetProperty(IsCollectDateProperty); }
            set { SetProperty(IsCollectDateProperty, value); }
        }


        /// <summary>
        /// 特征字段(物料批次生产批次)
        /// </summary>
        public static readonly Property<InputType?> IsProductBatchProperty = P<IqcRecheck>.Register(e => e.IsProductBatch);

        /// <summary>
        /// 特征字段(物料批次生产批次)
        /// </summary>
        public InputType? IsProductBatch
        {
            // Declared after IsCollectDate even though its lot field, LotAtt04, follows LotAtt03,
            // so the declaration order here does not track the LotAtt order.
            get { return GetProperty(IsProductBatchProperty); }
            set { SetProperty(IsProductBatchProperty, value); }
        }

        /// <summary>
        /// 特征字段(物料批次属性05)
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr05Property = P<IqcRecheck>.Register(e => e.IsBatchArr05);
        /// <summary>
        /// 是否物料批次属性05有效
        /// </summary>
        public InputType? IsBatchArr05
        {
            // The eight IsBatchArr flags for attributes 05 to 12 share one pattern: a
            // registration, then a getter and setter with no extra logic.
            get { return GetProperty(IsBatchArr05Property); }
            set { SetProperty(IsBatchArr05Property, value); }
        }

        /// <summary>
        /// 特征字段(物料批次属性06)
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr06Property = P<IqcRecheck>.Register(e => e.IsBatchArr06);
        /// <summary>
        /// 是否物料批次属性06有效
        /// </summary>
        public InputType? IsBatchArr06
        {
            get { return GetProperty(IsBatchArr06Property); }
            set { SetProperty(IsBatchArr06Property, value); }
        }

        /// <summary>
        /// 特征字段(物料批次属性07)
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr07Property = P<IqcRecheck>.Register(e => e.IsBatchArr07);
        /// <summary>
        /// 是否物料批次属性07有效
        /// </summary>
        public InputType? IsBatchArr07
        {
            get { return GetProperty(IsBatchArr07Property); }
            set { SetProperty(IsBatchArr07Property, value); }
        }

        /// <summary>
        /// 特征字段(物料批次属性08)
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr08Property = P<IqcRecheck>.Register(e => e.IsBatchArr08);
        /// <summary>
        /// 是否物料批次属性08有效
        /// </summary>
        public InputType? IsBatchArr08
        {
            get { return GetProperty(IsBatchArr08Property); }
            set { SetProperty(IsBatchArr08Property, value); }
        }

        /// <summary>
        /// 特征字段(物料批次属性09)
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr09Property = P<IqcRecheck>.Register(e => e.IsBatchArr09);
        /// <summary>
        /// 是否物料批次属性09有效
        /// </summary>
        public InputType? IsBatchArr09
        {
            get { return GetProperty(IsBatchArr09Property); }
            set { SetProperty(IsBatchArr09Property, value); }
        }

        /// <summary>
        /// 特征字段(物料批次属性10)
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr10Property = P<IqcRecheck>.Register(e => e.IsBatchArr10);
        /// <summary>
        /// 是否物料批次属性10有效
        /// </summary>
        public InputType? IsBatchArr10
        {
            get { return GetProperty(IsBatchArr10Property); }
            set { SetProperty(IsBatchArr10Property, value); }
        }

        /// <summary>
        /// 特征字段(物料批次属性11)
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr11Property = P<IqcRecheck>.Register(e => e.IsBatchArr11);
        /// <summary>
        /// 是否物料批次属性11有效
        /// </summary>
        public InputType? IsBatchArr11
        {
            get { return GetProperty(IsBatchArr11Property); }
            set { SetProperty(IsBatchArr11Property, value); }
        }

        /// <summary>
        /// 特征字段(物料批次属性12)
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr12Property = P<IqcRecheck>.Register(e => e.IsBatchArr12);
        /// <summary>
        /// 是否物料批次属性12有效
        /// </summary>
        public InputType? IsBatchArr12
        {
            // The last flag; with the four named flags it makes twelve, the same number the
            // constructor sets to Valid.
            get { return GetProperty(IsBatchArr12Property); }
            set { SetProperty(IsBatchArr12Property, value); }
        }

        /// <summary>
        /// 物料扩展属性名称
        /// </summary>
        [Label("物料扩展属性")]
        [MaxLength(500)]
        public static readonly Property<string> ItemExtPropNameProperty = P<IqcRecheck>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// 物料扩展属性名称
        /// </summary>
        public string ItemExtPropName
        {
            // Stored text of up to 500 characters, held on the recheck itself, unlike the
            // read-only views above.
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }
        #endregion

        #region 配置属性

        #endregion
    }
}

/*
 * Declares the lawn quality-exception record. Each field is a static property descriptor
 * registered through `P<Lawn>`, with a CLR wrapper that reads and writes through
 * `GetProperty`/`SetProperty`. The record links to a `LawnShopProdNote` through a nullable id.
 * Four read-only view properties pull customer, notice, contract and delivery values across that
 * link. Roll numbers live in a lazily loaded child list of `LawnDetail`. A group of count and
 * "All" text properties is declared here, but the config excludes them from the table, so they
 * carry only values assigned in memory.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Core;
using CYVIVO.CSM;
using CYVIVO.MES;
using CYVIVO.EMS;
using CYVIVO.Inventory;
using CYVIVO.LES;
using CYVIVO.Warehouses;
using CYVIVO.Alert;
using CYVIVO.Senders;
using CYVIVO.Equipments;
using CYVIVO.Rbac;
using CYVIVO.Core.Lib;
using CYVIVO.EMS.Maintains;
using CYVIVO.CSM.Customers;
using CYVIVO.EMS.Checks;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS;
using CYVIVO.DataAuth;
using CYVIVO.EventMessages;
using CYVIVO.Common.Configs;
using System;
using CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.QMS.QualityExceptions.Lawns
{
    /// <summary>
    /// A root entity. Condition queries use `LawnCriteria`, and table mapping comes from
    /// `QualityExceptionsLawnConfig`.
    /// </summary>
    [Serializable]
    [RootEntity]
    [EntityWithConfig(typeof(NoConfig))]
    [ConditionQueryType(typeof(LawnCriteria))]
    [Label("质量异常清单-草坪")]
    public class Lawn:DataEntity
    {
        /// <summary>
        /// 异常单号
        /// </summary>
        [Label("异常单号")]
        public static readonly Property<string> NoProperty = P<Lawn>.Register(e => e.No);        
        /// <summary>
        /// The exception number is a plain string. Nothing in this class generates it or checks it
        /// for uniqueness.
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        /// <summary>
        /// 生产通知单
        /// </summary>
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<Lawn>.RegisterRefId(e => e.ProductionNoteId, ReferenceType.Normal);
        /// <summary>
        /// The foreign key is exposed as `double?`, so null means no production note is linked.
        /// </summary>
        public double? ProductionNoteId
        {
            get { return (double?)GetRefNullableId(ProductionNoteIdProperty); }
            set { SetRefNullableId(ProductionNoteIdProperty, value); }
        }
        /// <summary>
        /// Registered against `ProductionNoteIdProperty`, so setting either the entity or the id
        /// changes the same reference.
        /// </summary>
        public static readonly RefEntityProperty<LawnShopProdNote> ProductionNoteProperty = P<Lawn>.RegisterRef<LawnShopProdNote>(e => e.ProductionNote, ProductionNoteIdProperty);
        public LawnShopProdNote ProductionNote
        {
            get { return GetRefEntity(ProductionNoteProperty); }
            set { SetRefEntity(ProductionNoteProperty, value); }
        }
        /// <summary>
        /// 异常卷数
        /// </summary>
        [Label("异常卷数")]
        public static readonly Property<decimal?> VolumesProperty = P<Lawn>.Register(e => e.Volumes);
        /// <summary>
        /// The abnormal roll count is nullable and is not derived from `LawnDetailList` here. The
        /// count and the list can disagree unless something else keeps them in step.
        /// </summary>
        public decimal? Volumes
        {
            get { return GetProperty(VolumesProperty); }
            set { SetProperty(VolumesProperty, value); }
        }
        /// <summary>
        /// 异常面积
        /// </summary>
        [Label("异常面积")]
        public static readonly Property<decimal?> AreaProperty = P<Lawn>.Register(e => e.Area);
        /// <summary>
        /// The area is nullable and has no unit or range enforced in this class.
        /// </summary>
        public decimal? Area
        {
            get { return GetProperty(AreaProperty); }
            set { SetProperty(AreaProperty, value); }
        }
        /// <summary>
        /// 缺陷描述
        /// </summary>
        [Label("缺陷描述")]
        [MaxLength(2000)]
        public static readonly Property<string> DefectDescriptionProperty = P<Lawn>.Register(e => e.DefectDescription);
        /// <summary>
        /// The entity attribute allows 2000 characters, while the config sizes the column at 4000.
        /// </summary>
        public string DefectDescription
        {
            get { return GetProperty(DefectDescriptionProperty); }
            set { SetProperty(DefectDescriptionProperty, value); }
        }
        /// <summary>
        /// 缺陷代码Id
        /// </summary>
        [Label("缺陷代码Id")]
        [MaxLength(2000)]
        public static readonly Property<string> DefectCodesProperty = P<Lawn>.Register(e => e.DefectCodes);
        /// <summary>
        /// Defect code ids are stored together in one string of up to 2000 characters. This class
        /// does not split or validate them.
        /// </summary>
        public string DefectCodes
        {
            get { return GetProperty(DefectCodesProperty); }
            set { SetProperty(DefectCodesProperty, value); }
        }
        /// <summary>
        /// 缺陷代码
        /// </summary>
        [Label("缺陷代码")]
        public static readonly Property<string> JoinDefectCodesProperty = P<Lawn>.Register(e => e.JoinDefectCodes);
        /// <summary>
        /// Holds a joined text of defect codes. This class only stores it and never builds it from
        /// `DefectCodes`.
        /// </summary>
        public string JoinDefectCodes
        {
            get { return GetProperty(JoinDefectCodesProperty); }
            set { SetProperty(JoinDefectCodesProperty, value); }
        }
        /// <summary>
        /// 缺陷代码描述
        /// </summary>
        [Label("缺陷代码描述")]        
        public static readonly Property<string> JoinDefectCodeDescriptionsProperty = P<Lawn>.Register(e => e.JoinDefectCodeDescriptions);
        /// <summary>
        /// The CLR property repeats the label already set on the descriptor field.
        /// </summary>
        [Label("缺陷代码描述")]
        public string JoinDefectCodeDescriptions
        {
            get { return GetProperty(JoinDefectCodeDescriptionsProperty); }
            set { SetProperty(JoinDefectCodeDescriptionsProperty, value); }
        }
        /// <summary>
        /// 缺陷分类描述
        /// </summary>
        [Label("缺陷分类描述")]
        public static readonly Property<string> JoinCategoryDescProperty = P<Lawn>.Register(e => e.JoinCategoryDesc);
        /// <summary>
        /// Its column is sized at 1000 in the config, the same as the defect code descriptions.
        /// </summary>
        public string JoinCategoryDesc
        {
            get { return GetProperty(JoinCategoryDescProperty); }
            set { SetProperty(JoinCategoryDescProperty, value); }
        }
        /// <summary>
        /// 处理方案
        /// </summary>
        [Label("处理方案")]
        public static readonly Property<ZENNOTIAProcessMode?> SolutionTypeProperty = P<Lawn>.Register(e => e.SolutionType);
        /// <summary>
        /// The processing plan is nullable, so a record can exist before any solution is chosen.
        /// </summary>
        public ZENNOTIAProcessMode? SolutionType
        {
            get { return GetProperty(SolutionTypeProperty); }
            set { SetProperty(SolutionTypeProperty, value); }
        }
        /// <summary>
        /// 具体方案描述
        /// </summary>
        [Label("具体方案描述")]
        public static readonly Property<string> SpecificPlanDesProperty = P<Lawn>.Register(e => e.SpecificPlanDes);
        public string SpecificPlanDes
        {
            get { return GetProperty(SpecificPlanDesProperty); }
            set { SetProperty(SpecificPlanDesProperty, value); }
        }
        /// <summary>
        /// 返工开始日期
        /// </summary>
        [Label("返工开始日期")]
        public static readonly Property<DateTime?> ReworkStartProperty = P<Lawn>.Register(e => e.ReworkStart);
        /// <summary>
        /// The rework start and end dates are independent nullable values. Nothing here requires
        /// the start to be on or before the end.
        /// </summary>
        public DateTime? ReworkStart
        {
            get { return GetProperty(ReworkStartProperty); }
            set { SetProperty(ReworkStartProperty, value); }
        }
        /// <summary>
        /// 返工结束日期
        /// </summary>
        [Label("返工结束日期")]
        public static readonly Property<DateTime?> ReworkEndProperty = P<Lawn>.Register(e => e.ReworkEnd);
        public DateTime? ReworkEnd
        {
            get { return GetProperty(ReworkEndProperty); }
            set { SetProperty(ReworkEndProperty, value); }
        }
        /// <summary>
        /// 延迟原因
        /// </summary>
        [Label("延迟原因")]
        public static readonly Property<string> DelayReasonProperty = P<Lawn>.Register(e => e.DelayReason);        
        public string DelayReason
        {
            get { return GetProperty(DelayReasonProperty); }
            set { SetProperty(DelayReasonProperty, value); }
        }
        /// <summary>
        /// 来源
        /// </summary>
        [Label("来源")]
        public static readonly Property<LawmSource?> LawmSourceProperty = P<Lawn>.Register(e => e.LawmSource);
        /// <summary>
        /// The source enum is nullable, so records can be saved with no source set.
        /// </summary>
        public LawmSource? LawmSource
        {
            get { return GetProperty(LawmSourceProperty); }
            set { SetProperty(LawmSourceProperty, value); }
        }
        /// <summary>
        /// 是否来源背胶巡检
        /// </summary>
        [Label("是否来源背胶巡检")]
        public static readonly Property<bool> IsFromGlueInspProperty = P<Lawn>.Register(e => e.IsFromGlueInsp);
        /// <summary>
        /// A non-nullable flag, so it defaults to false when not assigned.
        /// </summary>
        public bool IsFromGlueInsp
        {
            get { return GetProperty(IsFromGlueInspProperty); }
            set { SetProperty(IsFromGlueInspProperty, value); }
        }
        /// <summary>
        /// 卷号明细
        /// </summary>
        [Label("卷号明细")]
        public static readonly ListProperty<EntityList<LawnDetail>> LawnDetailListProperty = P<Lawn>.RegisterList(e => e.LawnDetailList);
        /// <summary>
        /// There is no setter. The list is created and loaded on first access through
        /// `GetLazyList`, and callers add or remove `LawnDetail` items on the returned list.
        /// </summary>
        public EntityList<LawnDetail> LawnDetailList
        {
            get { return GetLazyList(LawnDetailListProperty); }
        }

        /// <summary>
        /// 推送次数
        /// </summary>
        [Label("推送次数")]
        public static readonly Property<int> PushCountProperty = P<Lawn>.Register(e => e.PushCount);
        /// <summary>
        /// Defaults to 0. This class never increments it, so callers must update it each time a
        /// push happens.
        /// </summary>
        public int PushCount
        {
            get { return GetProperty(PushCountProperty); }
            set { SetProperty(PushCountProperty, value); }
        }
        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<Lawn>.RegisterView(e => e.CustomerName,e => e.ProductionNote.CustShortName);
        /// <summary>
        /// This is a read-only view of `ProductionNote.CustShortName`, so it changes only when the
        /// linked production note changes. It has no setter.
        /// </summary>
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
        }
        /// <summary>
        /// 通知单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> NoticeNoProperty = P<Lawn>.RegisterView(e => e.NoticeNo,e => e.ProductionNote.No);
        /// <summary>
        /// Mirrors the linked production note's `No`, which differs from this record's own `No`.
        /// </summary>
        public string NoticeNo
        {
            get { return GetProperty(NoticeNoProperty); }
        }
        /// <summary>
        /// 合同号
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<Lawn>.RegisterView(e => e.ContractNo,e => e.ProductionNote.ContractNo);
        /// <summary>
        /// Mirrors `ProductionNote.ContractNo` and is read-only like the other view properties.
        /// </summary>
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
        }
        /// <summary>
        /// 交货日期
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<string> DeliveryDateProperty = P<Lawn>.RegisterView(e => e.DeliveryDate,e => e.ProductionNote.DeliveryDate);
        /// <summary>
        /// Mirrors `ProductionNote.DeliveryDate`, which is typed as a string, not as a date.
        /// </summary>
        public string DeliveryDate
        {
            get { return GetProperty(DeliveryDateProperty); }
        }
        /// <summary>
        /// 待处理数
        /// </summary>
        [Label("待处理数")]
        public static readonly Property<int?> ProcessingNumProperty = P<Lawn>.Register(e=>e.ProcessingNum);
        /// <summary>
        /// Not column-mapped, so it is null on every record until code fills it in memory.
        /// </summary>
        public int? ProcessingNum
        {
            get { return GetProperty(ProcessingNumProperty); }
            set { SetProperty(ProcessingNumProperty, value); }
        }
        /// <summary>
        /// 待复判数
        /// </summary>
        [Label("待复判数")]
        public static readonly Property<int?> ReviewingNumProperty = P<Lawn>.Register(e=>e.ReviewingNum);
        public int? ReviewingNum
        {
            get { return GetProperty(ReviewingNumProperty); }
            set { SetProperty(ReviewingNumProperty, value); }
        }
        /// <summary>
        /// 订单总数量
        /// </summary>
        [Label("订单总数量")]
        public static readonly Property<decimal?> OrderNumProperty = P<Lawn>.Register(e=>e.OrderNum);
        /// <summary>
        /// A nullable decimal that is not stored in the table. It is set only in memory, like the
        /// other unmapped summary values.
        /// </summary>
        public decimal? OrderNum
        {
            get { return GetProperty(OrderNumProperty); }
            set { SetProperty(OrderNumProperty, value); }
        }
        /// <summary>
        /// 织距
        /// </summary>
        [Label("织距")]
        public static readonly Property<string> StitchRateAllProperty = P<Lawn>.Register(e=>e.StitchRateAll);
        /// <summary>
        /// This and the following "All" string properties are not column-mapped. They stay null
        /// unless assigned after loading.
        /// </summary>
        public string StitchRateAll
        {
            get { return GetProperty(StitchRateAllProperty); }
            set { SetProperty(StitchRateAllProperty, value); }
        }
        /// <summary>
        /// 行距
        /// </summary>
        [Label("行距")]
        public static readonly Property<string> GaugeAllProperty = P<Lawn>.Register(e=>e.GaugeAll);
        public string GaugeAll
        {
            get { return GetProperty(GaugeAllProperty); }
            set { SetProperty(GaugeAllProperty, value); }
        }
        /// <summary>
        /// 草丝颜色
        /// </summary>
        [Label("草丝颜色")]
        public static readonly Property<string> ColorAllProperty = P<Lawn>.Register(e=>e.ColorAll);
        public string ColorAll
        {
            get { return GetProperty(ColorAllProperty); }
            set { SetProperty(ColorAllProperty, value); }
        }
        /// <summary>
        /// 机台
        /// </summary>
        [Label("机台")]
        public static readonly Property<string> MachineNameAllProperty = P<Lawn>.Register(e=>e.MachineNameAll);
        public string MachineNameAll
        {
            get { return GetProperty(MachineNameAllProperty); }
            set { SetProperty(MachineNameAllProperty, value); }
        }
        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ItemNameAllProperty = P<Lawn>.Register(e=>e.ItemNameAll);
        public string ItemNameAll
        {
            get { return GetProperty(ItemNameAllProperty); }
            set { SetProperty(ItemNameAllProperty, value); }
        }
        /// <summary>
        /// 草丝型号
        /// </summary>
        [Label("草丝型号")]
        public static readonly Property<string> SilkModelAllProperty = P<Lawn>.Register(e=>e.SilkModelAll);
        public string SilkModelAll
        {
            get { return GetProperty(SilkModelAllProperty); }
            set { SetProperty(SilkModelAllProperty, value); }
        }
        
        /// <summary>
        /// 明细卷号
        /// </summary>
        [Label("明细卷号")]
        public static readonly Property<string> DetailVolumeNoProperty = P<Lawn>.Register(e=>e.DetailVolumeNo);
        /// <summary>
        /// Also unmapped. It exists separately from the roll numbers in `LawnDetailList`, which are
        /// loaded as child entities.
        /// </summary>
        public string DetailVolumeNo
        {
            get { return GetProperty(DetailVolumeNoProperty); }
            set { SetProperty(DetailVolumeNoProperty, value); }
        }



    }
}

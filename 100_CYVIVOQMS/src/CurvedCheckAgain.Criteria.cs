/*
 * Carries the filter fields for querying curved-check-again inspection records. Each field is a
 * managed property registered through P<CurvedCheckAgainCriteria>, and product, inspector and
 * creator are weak references that pair a nullable double id with a resolved entity. Quantity,
 * shrinkage rate and the limits are strings, the enums are nullable, CreateDate is a DateRange,
 * and the two times are single DateTime values. Fetch passes the whole object to
 * CurvedCheckAgainController.GetItems, which is resolved from AppRuntime.Service at call time, so
 * every filter value travels with the instance rather than as separate arguments.
 */
using System;
using System.Runtime.CompilerServices;
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Employees;
using CYVIVO.Items;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.ZENNOTIA.BaseData.Enums;

namespace CYVIVO.QMS
{
    namespace CurvedCheckAgains
    {
        /// <summary>
        /// Derives from CYVIVO.Domain.Criteria, and the query itself runs in the Fetch override at
        /// the end of the class.
        /// </summary>
        [QueryEntity]
        [Serializable]
        public class CurvedCheckAgainCriteria : CYVIVO.Domain.Criteria
        {
            #region CheckTime

            /// <summary>
            /// 检验时间
            /// </summary>
            [Label("检验时间")]
            public static readonly Property<DateTime> CheckTimeProperty = P<CurvedCheckAgainCriteria>.Register(e => e.CheckTime);

            /// <summary>
            /// 检验时间
            /// </summary>
            [Label("检验时间")]
            public System.DateTime CheckTime
            {
                // CheckTime is a non-nullable DateTime, so unlike the nullable enum and id filters
                // below, this criterion cannot express "no check time" as null.
                get { return GetProperty(CheckTimeProperty); }
                set { SetProperty(CheckTimeProperty, value); }
            }

            #endregion
            #region CheckNo

            /// <summary>
            /// 检验单号
            /// </summary>
            [Label("检验单号")]
            [Required]
            public static readonly Property<string> CheckNoProperty = P<CurvedCheckAgainCriteria>.Register(e => e.CheckNo);

            /// <summary>
            /// 检验单号
            /// </summary>
            [Label("检验单号")]
            [Required]
            public string CheckNo
            {
                // The check number is stored and returned as given, with no trimming or format
                // check here.
                get { return GetProperty(CheckNoProperty); }
                set { SetProperty(CheckNoProperty, value); }
            }

            #endregion
            #region Item

            /// <summary>
            /// 产品Id
            /// </summary>
            [Label("产品")]
            public static readonly IRefIdProperty ItemIdProperty = P<CurvedCheckAgainCriteria>.RegisterRefId(e => e.ItemId, ReferenceType.Weak);

            /// <summary>
            ///产品（弱引用）
            /// </summary>
            public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<CurvedCheckAgainCriteria>.RegisterRef(e => e.Item, ItemIdProperty);

            /// <summary>
            /// 产品Id
            /// </summary>
            [Label("产品")]
            public double? ItemId
            {
                // A null ItemId means no product is selected, and the double? cast matches the
                // nullable type of ItemId.
                get { return (double?)GetRefNullableId(ItemIdProperty); }
                set { SetRefNullableId(ItemIdProperty, value); }
            }

            /// <summary>
            /// 产品
            /// </summary>
            [Label("产品")]
            public CYVIVO.Items.Item Item
            {
                // Item and ItemId share ItemIdProperty as their reference slot, so assigning one
                // changes what the other reads.
                get { return GetRefEntity(ItemProperty); }
                set { SetRefEntity(ItemProperty, value); }
            }

            #endregion
            #region SilkModel

            /// <summary>
            /// 草丝型号
            /// </summary>
            [Label("草丝型号")]
            [Required]
            public static readonly Property<string> SilkModelProperty = P<CurvedCheckAgainCriteria>.Register(e => e.SilkModel);

            /// <summary>
            /// 草丝型号
            /// </summary>
            [Label("草丝型号")]
            [Required]
            public string SilkModel
            {
                // The silk model is a free-text filter marked [Required] on both declarations.
                get { return GetProperty(SilkModelProperty); }
                set { SetProperty(SilkModelProperty, value); }
            }

            #endregion
            #region Qty

            /// <summary>
            /// 数量
            /// </summary>
            [Label("数量")]
            [Required]
            public static readonly Property<string> QtyProperty = P<CurvedCheckAgainCriteria>.Register(e => e.Qty);

            /// <summary>
            /// 数量
            /// </summary>
            [Label("数量")]
            [Required]
            public string Qty
            {
                // The quantity is held as a string, not a number, and this class does no numeric
                // parsing or range check on it; any such handling belongs to whoever reads the
                // criteria.
                get { return GetProperty(QtyProperty); }
                set { SetProperty(QtyProperty, value); }
            }

            #endregion
            #region LotNo

            /// <summary>
            /// 生产批次
            /// </summary>
            [Label("生产批次")]
            [Required]
            public static readonly Property<string> LotNoProperty = P<CurvedCheckAgainCriteria>.Register(e => e.LotNo);

            /// <summary>
            /// 生产批次
            /// </summary>
            [Label("生产批次")]
            [Required]
            public string LotNo
            {
                // The lot number is free text, and a null or empty value is passed to GetItems
                // unchanged as part of this instance.
                get { return GetProperty(LotNoProperty); }
                set { SetProperty(LotNoProperty, value); }
            }

            #endregion
            #region CustomerName

            /// <summary>
            /// 客户名称
            /// </summary>
            [Label("客户名称")]
            [Required]
            public static readonly Property<string> CustomerNameProperty = P<CurvedCheckAgainCriteria>.Register(e => e.CustomerName);

            /// <summary>
            /// 客户名称
            /// </summary>
            [Label("客户名称")]
            [Required]
            public string CustomerName
            {
                // The customer is matched by name text, with no reference slot, unlike the
                // product, inspector and creator filters.
                get { return GetProperty(CustomerNameProperty); }
                set { SetProperty(CustomerNameProperty, value); }
            }

            #endregion
            #region ShrinkageRate

            /// <summary>
            /// 回缩率
            /// </summary>
            [Label("回缩率")]
            [Required]
            public static readonly Property<string> ShrinkageRateProperty = P<CurvedCheckAgainCriteria>.Register(e => e.ShrinkageRate);

            /// <summary>
            /// 回缩率
            /// </summary>
            [Label("回缩率")]
            [Required]
            public string ShrinkageRate
            {
                // The shrinkage rate is also a string, and this class applies no parsing to it.
                get { return GetProperty(ShrinkageRateProperty); }
                set { SetProperty(ShrinkageRateProperty, value); }
            }

            #endregion
            #region LimitMax

            /// <summary>
            /// 规格上限
            /// </summary>
            [Label("规格上限")]
            public static readonly Property<string> LimitMaxProperty = P<CurvedCheckAgainCriteria>.Register(e => e.LimitMax);

            /// <summary>
            /// 规格上限
            /// </summary>
            [Label("规格上限")]
            public string LimitMax
            {
                // LimitMax has no [Required] marker, while LimitLow below has one; both are
                // strings, so comparing them as numbers needs parsing by the reader.
                get { return GetProperty(LimitMaxProperty); }
                set { SetProperty(LimitMaxProperty, value); }
            }

            #endregion
            #region LimitLow

            /// <summary>
            /// 规格下限
            /// </summary>
            [Label("规格下限")]
            [Required]
            public static readonly Property<string> LimitLowProperty = P<CurvedCheckAgainCriteria>.Register(e => e.LimitLow);

            /// <summary>
            /// 规格下限
            /// </summary>
            [Label("规格下限")]
            [Required]
            public string LimitLow
            {
                get { return GetProperty(LimitLowProperty); }
                set { SetProperty(LimitLowProperty, value); }
            }

            #endregion
            #region Unit

            /// <summary>
            /// 单位
            /// </summary>
            [Label("单位")]
            [Required]
            public static readonly Property<string> UnitProperty = P<CurvedCheckAgainCriteria>.Register(e => e.Unit);

            /// <summary>
            /// 单位
            /// </summary>
            [Label("单位")]
            [Required]
            public string Unit
            {
                // The unit is plain text, held separately from the quantity and limit strings.
                get { return GetProperty(UnitProperty); }
                set { SetProperty(UnitProperty, value); }
            }

            #endregion
            #region JudgeResult

            /// <summary>
            /// 判定
            /// </summary>
            [Label("判定")]
            [Required]
            public static readonly Property<JudgeResultEnum?> JudgeResultProperty = P<CurvedCheckAgainCriteria>.Register(e => e.JudgeResult);

            /// <summary>
            /// 判定
            /// </summary>
            [Label("判定")]
            [Required]
            public JudgeResultEnum? JudgeResult
            {
                // JudgeResult is a nullable enum, so null leaves the judgement unset even though
                // the property is marked [Required].
                get { return GetProperty(JudgeResultProperty); }
                set { SetProperty(JudgeResultProperty, value); }
            }

            #endregion
            #region Inspector

            /// <summary>
            /// 检验员Id
            /// </summary>
            [Label("检验员")]
            public static readonly IRefIdProperty InspectorIdProperty = P<CurvedCheckAgainCriteria>.RegisterRefId(e => e.InspectorId, ReferenceType.Weak);

            /// <summary>
            ///检验员（弱引用）
            /// </summary>
            [Required]
            [Label("检验员")]
            public static readonly RefEntityProperty<CYVIVO.Common.Employees.Employee> InspectorProperty = P<CurvedCheckAgainCriteria>.RegisterRef(e => e.Inspector, InspectorIdProperty);

            /// <summary>
            /// 检验员Id
            /// </summary>
            [Label("检验员")]
            public double? InspectorId
            {
                // InspectorId is nullable like ItemId, and only the entity-side InspectorProperty
                // and Inspector carry [Required]; the id declarations do not.
                get { return (double?)GetRefNullableId(InspectorIdProperty); }
                set { SetRefNullableId(InspectorIdProperty, value); }
            }

            /// <summary>
            /// 检验员
            /// </summary>
            [Required]
            [Label("检验员")]
            public CYVIVO.Common.Employees.Employee Inspector
            {
                // Inspector resolves an Employee through the InspectorIdProperty slot, the same
                // Employee type used for Creator below.
                get { return GetRefEntity(InspectorProperty); }
                set { SetRefEntity(InspectorProperty, value); }
            }

            #endregion
            #region InspectionStatus

            /// <summary>
            /// 检验状态
            /// </summary>
            [Label("检验状态")]
            [Required]
            public static readonly Property<InspectionStatusEnum?> InspectionStatusProperty = P<CurvedCheckAgainCriteria>.Register(e => e.InspectionStatus);

            /// <summary>
            /// 检验状态
            /// </summary>
            [Label("检验状态")]
            [Required]
            public InspectionStatusEnum? InspectionStatus
            {
                // Like JudgeResult, InspectionStatus is a nullable enum marked [Required] on both
                // declarations, so null can still be stored.
                get { return GetProperty(InspectionStatusProperty); }
                set { SetProperty(InspectionStatusProperty, value); }
            }

            #endregion
            #region UsageScenarios

            /// <summary>
            /// 使用方案
            /// </summary>
            [Label("使用方案")]
            public static readonly Property<UsageScenariosEnum?> UsageScenariosProperty = P<CurvedCheckAgainCriteria>.Register(e => e.UsageScenarios);

            /// <summary>
            /// 使用方案
            /// </summary>
            [Label("使用方案")]
            public UsageScenariosEnum? UsageScenarios
            {
                // UsageScenarios is the only enum filter without a [Required] marker.
                get { return GetProperty(UsageScenariosProperty); }
                set { SetProperty(UsageScenariosProperty, value); }
            }

            #endregion
            #region ComfirmTime

            /// <summary>
            /// 确认时间
            /// </summary>
            [Label("确认时间")]
            public static readonly Property<DateTime> ComfirmTimeProperty = P<CurvedCheckAgainCriteria>.Register(e => e.ComfirmTime);

            /// <summary>
            /// 确认时间
            /// </summary>
            [Label("确认时间")]
            public System.DateTime ComfirmTime
            {
                // ComfirmTime, like CheckTime, is a single non-nullable DateTime rather than a
                // DateRange such as CreateDate.
                get { return GetProperty(ComfirmTimeProperty); }
                set { SetProperty(ComfirmTimeProperty, value); }
            }

            #endregion
            #region Comfirmter

            /// <summary>
            /// 确认人
            /// </summary>
            [Label("确认人")]
            public static readonly Property<string> ComfirmterProperty = P<CurvedCheckAgainCriteria>.Register(e => e.Comfirmter);

            /// <summary>
            /// 确认人
            /// </summary>
            [Label("确认人")]
            public string Comfirmter
            {
                // Comfirmter is free text, not an Employee reference, so it is not tied to the
                // employee records used by Inspector and Creator.
                get { return GetProperty(ComfirmterProperty); }
                set { SetProperty(ComfirmterProperty, value); }
            }

            #endregion
            #region Factory

            /// <summary>
            /// 工厂
            /// </summary>
            [Label("工厂")]
            [Required]
            public static readonly Property<string> FactoryProperty = P<CurvedCheckAgainCriteria>.Register(e => e.Factory);

            /// <summary>
            /// 工厂
            /// </summary>
            [Label("工厂")]
            [Required]
            public string Factory
            {
                // The factory is held as text marked [Required], not as a reference.
                get { return GetProperty(FactoryProperty); }
                set { SetProperty(FactoryProperty, value); }
            }

            #endregion
            #region Remark

            /// <summary>
            /// 备注
            /// </summary>
            [Label("备注")]
            public static readonly Property<string> RemarkProperty = P<CurvedCheckAgainCriteria>.Register(e => e.Remark);

            /// <summary>
            /// 备注
            /// </summary>
            [Label("备注")]
            public string Remark
            {
                // The remark is optional free text with no validation marker.
                get { return GetProperty(RemarkProperty); }
                set { SetProperty(RemarkProperty, value); }
            }

            #endregion
            #region CreateDate

            /// <summary>
            /// 创建时间
            /// </summary>
            [Label("创建时间")]
            public static readonly Property<DateRange> CreateDateProperty = P<CurvedCheckAgainCriteria>.Register(e => e.CreateDate);

            /// <summary>
            /// 创建时间
            /// </summary>
            [Label("创建时间")]
            public DateRange CreateDate
            {
                // CreateDate is a DateRange, so one criterion can cover a span of creation times
                // instead of the single instant that CheckTime and ComfirmTime hold.
                get { return GetProperty(CreateDateProperty); }
                set { SetProperty(CreateDateProperty, value); }
            }

            #endregion
            #region Creator

            /// <summary>
            /// 创建人Id
            /// </summary>
            [Label("创建人")]
            public static readonly IRefIdProperty CreatorIdProperty = P<CurvedCheckAgainCriteria>.RegisterRefId(e => e.CreatorId, ReferenceType.Weak);

            /// <summary>
            ///创建人（弱引用）
            /// </summary>
            public static readonly RefEntityProperty<CYVIVO.Common.Employees.Employee> CreatorProperty = P<CurvedCheckAgainCriteria>.RegisterRef(e => e.Creator, CreatorIdProperty);

            /// <summary>
            /// 创建人Id
            /// </summary>
            [Label("创建人")]
            public double? CreatorId
            {
                // CreatorId uses the nullable-id accessors, so null means no creator is selected,
                // and like Item it has no [Required] marker.
                get { return (double?)GetRefNullableId(CreatorIdProperty); }
                set { SetRefNullableId(CreatorIdProperty, value); }
            }

            /// <summary>
            /// 创建人
            /// </summary>
            [Label("创建人")]
            public CYVIVO.Common.Employees.Employee Creator
            {
                // Creator resolves an Employee through CreatorIdProperty, the slot it shares with
                // CreatorId.
                get { return GetRefEntity(CreatorProperty); }
                set { SetRefEntity(CreatorProperty, value); }
            }

            #endregion
            /// <summary>
            /// 查询幕二曲观物料检验单
            /// </summary>
            /// <returns>幕二曲观物料检验单列表</returns>
            protected override CYVIVO.Domain.EntityList Fetch()
            {
                // The controller is looked up from AppRuntime.Service on every call, and GetItems
                // receives this criteria instance itself, so it sees the fields as set before
                // Fetch runs; its EntityList is returned unchanged.
                return AppRuntime.Service.Resolve<CYVIVO.QMS.CurvedCheckAgains.CurvedCheckAgainController>().GetItems(this);
            }
        }
    }
}

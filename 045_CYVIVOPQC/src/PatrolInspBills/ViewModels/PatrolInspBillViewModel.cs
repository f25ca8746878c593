/*
 * Holds the values of one PQC patrol inspection bill as a root entity keyed by a double. Each
 * value has a static Property<T> descriptor registered through
 * P<PatrolInspBillViewModel>.Register, with a lambda naming the matching instance property. That
 * instance property reads and writes only through GetProperty and SetProperty with its descriptor,
 * so there are no backing fields and the descriptor is the single handle to each value. The class
 * has no methods and keeps no rules between its values. Three label texts are each used twice, so
 * property names, not labels, are what tell those values apart.
 */
using Newtonsoft.Json;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common;
using CYVIVO.Core.Inspections;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.MES.TaskManagement;
using CYVIVO.ObjectModel;
using CYVIVO.PQC.PatrolInspBills.Base;
using CYVIVO.QMS.Common;
using CYVIVO.WorkFlow.Base;
using System;

namespace CYVIVO.PQC.PatrolInspBills.ViewModels
{
    /// <summary>
    /// 巡检单
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("PQC巡检单")]
    public class PatrolInspBillViewModel : Entity<double>
    {
        #region Domain Property

        /// <summary>
        /// 检验单号
        /// </summary>
        [Label("检验单号")]
        public static readonly Property<string> NoProperty = P<PatrolInspBillViewModel>.Register(e => e.No);
        /// <summary>
        /// The bill number is a plain string with no Required or format attribute on its
        /// descriptor, so null or empty numbers are not rejected by this class.
        /// </summary>
        public string No { get => GetProperty(NoProperty); set => SetProperty(NoProperty, value); }

        /// <summary>
        /// 生产通知单
        /// </summary>
        [Label("生产通知单")]
        public static readonly Property<double> ProductionNoteIdProperty = P<PatrolInspBillViewModel>.Register(e => e.ProductionNoteId);
        /// <summary>
        /// Unlike NewProcessId, this id is a non-nullable double, so a bill with no production
        /// notice cannot be stored as null and readers cannot test for absence with HasValue.
        /// </summary>
        public double ProductionNoteId { get => GetProperty(ProductionNoteIdProperty); set => SetProperty(ProductionNoteIdProperty, value); }

        /// <summary>
        /// 生产通知单号
        /// </summary>
        [Label("生产通知单号")]
        public static readonly Property<string> ProductionNodeNoProperty = P<PatrolInspBillViewModel>.Register(e => e.ProductionNodeNo);
        /// <summary>
        /// ProductionNodeNo is held apart from ProductionNoteId, and nothing here keeps the number
        /// and the id in step; setting one leaves the other unchanged.
        /// </summary>
        public string ProductionNodeNo { get => GetProperty(ProductionNodeNoProperty); set => SetProperty(ProductionNodeNoProperty, value); }

        /// <summary>
        /// 检验开始时间
        /// </summary>
        [Label("检验开始时间")]
        public static readonly Property<DateTime?> InspectDateBeginProperty = P<PatrolInspBillViewModel>.Register(e => e.InspectDateBegin);
        /// <summary>
        /// Both inspection times are nullable and independent, so a bill can exist with neither
        /// recorded. No check here keeps InspectDateBegin earlier than InspectDateEnd.
        /// </summary>
        public DateTime? InspectDateBegin { get => GetProperty(InspectDateBeginProperty); set => SetProperty(InspectDateBeginProperty, value); }

        /// <summary>
        /// 检验完成时间
        /// </summary>
        [Label("检验完成时间")]
        public static readonly Property<DateTime?> InspectDateEndProperty = P<PatrolInspBillViewModel>.Register(e => e.InspectDateEnd);
        /// <summary>
        /// An end time can be set while the begin time is still null, since the two values are
        /// stored separately.
        /// </summary>
        public DateTime? InspectDateEnd { get => GetProperty(InspectDateEndProperty); set => SetProperty(InspectDateEndProperty, value); }

        /// <summary>
        /// 检验类型
        /// </summary>
        [Label("检验类型")]
        public static readonly Property<CYVIVO.Core.Inspections.InspectionType> InspectionTypeProperty = P<PatrolInspBillViewModel>.Register(e => e.InspectionType);
        /// <summary>
        /// The type is written with its full namespace because the property itself is also named
        /// InspectionType, and the qualified form keeps the type reference unambiguous inside this
        /// class.
        /// </summary>
        public CYVIVO.Core.Inspections.InspectionType InspectionType { get => GetProperty(InspectionTypeProperty); set => SetProperty(InspectionTypeProperty, value); }

        /// <summary>
        /// 检验结果
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<PatrolInspBillViewModel>.Register(e => e.InspectionResult);
        /// <summary>
        /// The result is nullable while InspectionStatus below is not, so a bill can carry a status
        /// with no result set.
        /// </summary>
        public InspectionResult? InspectionResult { get => GetProperty(InspectionResultProperty); set => SetProperty(InspectionResultProperty, value); }

        /// <summary>
        /// 检验状态
        /// </summary>
        [Label("检验状态")]
        public static readonly Property<InspectionStatus> InspectionStatusProperty = P<PatrolInspBillViewModel>.Register(e => e.InspectionStatus);
        /// <summary>
        /// Non-nullable, unlike InspectionResult, so readers need no null check; a bill always
        /// holds some InspectionStatus value.
        /// </summary>
        public InspectionStatus InspectionStatus { get => GetProperty(InspectionStatusProperty); set => SetProperty(InspectionStatusProperty, value); }

        /// <summary>
        /// 检验员
        /// </summary>
        [Label("检验员")]
        public static readonly Property<string> InspectorNameProperty = P<PatrolInspBillViewModel>.Register(e => e.InspectorName);
        /// <summary>
        /// The inspector is kept only as a name string, and this class holds no inspector id to
        /// link it back to a user record.
        /// </summary>
        public string InspectorName { get => GetProperty(InspectorNameProperty); set => SetProperty(InspectorNameProperty, value); }

        /// <summary>
        /// 批次号
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> BatchNoProperty = P<PatrolInspBillViewModel>.Register(e => e.BatchNo);
        /// <summary>
        /// BatchNo is one of several separate batch strings, with SingleSilkBatch, CurveSilkBatch
        /// and PackingLabelSn among the others, and none of them is derived from or checked against
        /// another here.
        /// </summary>
        public string BatchNo { get => GetProperty(BatchNoProperty); set => SetProperty(BatchNoProperty, value); }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        [Required]
        public static readonly Property<decimal?> QtyProperty = P<PatrolInspBillViewModel>.Register(e => e.Qty);
        /// <summary>
        /// The descriptor carries [Required], the only such attribute in this class. The value type
        /// stays decimal?, so an unset quantity can still be held as null; rejecting it is left to
        /// whatever reads the Required attribute.
        /// </summary>
        public decimal? Qty { get => GetProperty(QtyProperty); set => SetProperty(QtyProperty, value); }

        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly Property<string> JoinDisplayWorkOrderProperty = P<PatrolInspBillViewModel>.Register(e => e.JoinDisplayWorkOrder);
        /// <summary>
        /// Shares the label 工单 with WorkOrderNoNew further down. Both are unrelated strings, so the
        /// label alone cannot tell the two apart; use the property names.
        /// </summary>
        public string JoinDisplayWorkOrder { get => GetProperty(JoinDisplayWorkOrderProperty); set => SetProperty(JoinDisplayWorkOrderProperty, value); }

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly Property<string> JoinDisplayProcessNameProperty = P<PatrolInspBillViewModel>.Register(e => e.JoinDisplayProcessName);
        /// <summary>
        /// Labelled 工序, while NewProcessName is labelled 工序名称. They are separate strings, and only
        /// NewProcessName has an id beside it, NewProcessId.
        /// </summary>
        public System.String JoinDisplayProcessName { get => GetProperty(JoinDisplayProcessNameProperty); set => SetProperty(JoinDisplayProcessNameProperty, value); }

        /// <summary>
        /// 工序Id
        /// </summary>
        [Label("工序Id")]
        public static readonly Property<double?> NewProcessIdProperty = P<PatrolInspBillViewModel>.Register(e => e.NewProcessId);
        /// <summary>
        /// A nullable double, so a bill may have no process linked. Its type matches the double key
        /// that Entity&lt;double&gt; gives this class.
        /// </summary>
        public double? NewProcessId { get => GetProperty(NewProcessIdProperty); set => SetProperty(NewProcessIdProperty, value); }

        /// <summary>
        /// 工序名称
        /// </summary>
        [Label("工序名称")]
        public static readonly Property<string> NewProcessNameProperty = P<PatrolInspBillViewModel>.Register(e => e.NewProcessName);
        /// <summary>
        /// Nothing here keeps NewProcessName consistent with NewProcessId, so a change to the id
        /// does not refresh this name.
        /// </summary>
        public System.String NewProcessName { get => GetProperty(NewProcessNameProperty); set => SetProperty(NewProcessNameProperty, value); }

        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<PatrolInspBillViewModel>.Register(e => e.CustomerName);
        /// <summary>
        /// The customer is held by name only, and no customer id property exists here. The
        /// UacCustomer flag is stored separately and is not derived from this name.
        /// </summary>
        public System.String CustomerName { get => GetProperty(CustomerNameProperty); set => SetProperty(CustomerNameProperty, value); }


        /// <summary>
        /// 车间
        /// </summary>
        [Label("车间")]
        public static readonly Property<string> WorkShopNameProperty = P<PatrolInspBillViewModel>.Register(e => e.WorkShopName);
        /// <summary>
        /// Workshop, line and factory are each stored as display names with no matching ids in this
        /// class.
        /// </summary>
        public System.String WorkShopName { get => GetProperty(WorkShopNameProperty); set => SetProperty(WorkShopNameProperty, value); }

        /// <summary>
        /// 产线
        /// </summary>
        [Label("产线")]
        public static readonly Property<string> LineNameProperty = P<PatrolInspBillViewModel>.Register(e => e.LineName);
        /// <summary>
        /// LineName is independent of WorkShopName, so no check here ties a line to the workshop it
        /// is shown with.
        /// </summary>
        public System.String LineName { get => GetProperty(LineNameProperty); set => SetProperty(LineNameProperty, value); }

        /// <summary>
        /// 合同号
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<PatrolInspBillViewModel>.Register(e => e.ContractNo);
        /// <summary>
        /// The contract number is free text without a Required or format attribute.
        /// </summary>
        public System.String ContractNo { get => GetProperty(ContractNoProperty); set => SetProperty(ContractNoProperty, value); }

        /// <summary>
        /// 草丝型号
        /// </summary>
        [Label("草丝型号")]
        public static readonly Property<string> JoinDisplaySilkNameProperty = P<PatrolInspBillViewModel>.Register(e => e.JoinDisplaySilkName);
        /// <summary>
        /// JoinDisplaySilkName is labelled 草丝型号 and SilkName is labelled 草丝名称. They are two
        /// unrelated strings, and setting one does not fill the other.
        /// </summary>
        public System.String JoinDisplaySilkName { get => GetProperty(JoinDisplaySilkNameProperty); set => SetProperty(JoinDisplaySilkNameProperty, value); }
        /// <summary>
        /// 缺陷描述
        /// </summary>
        [Label("缺陷描述")]
        public static readonly Property<string> DefectDescriptionProperty = P<PatrolInspBillViewModel>.Register(e => e.DefectDescription);
        /// <summary>
        /// Free-text defect description, kept apart from JoinDefectDesc, which is labelled as the
        /// description of the defect codes.
        /// </summary>
        public System.String DefectDescription { get => GetProperty(DefectDescriptionProperty); set => SetProperty(DefectDescriptionProperty, value); }

        /// <summary>
        /// 缺陷代码描述
        /// </summary>
        [Label("缺陷代码描述")]
        public static readonly Property<string> JoinDefectDescProperty = P<PatrolInspBillViewModel>.Register(e => e.JoinDefectDesc);
        /// <summary>
        /// Not built from DefectCodes or JoinDefectCodes here; callers fill it themselves.
        /// </summary>
        public System.String JoinDefectDesc { get => GetProperty(JoinDefectDescProperty); set => SetProperty(JoinDefectDescProperty, value); }

        /// <summary>
        /// 缺陷代码
        /// </summary>
        [Label("缺陷代码")]
        public static readonly Property<string> DefectCodesProperty = P<PatrolInspBillViewModel>.Register(e => e.DefectCodes);
        /// <summary>
        /// Shares the label 缺陷代码 with JoinDefectCodes. Either one may hold several codes in one
        /// string, but this class sets no separator or format and does not parse it.
        /// </summary>
        public System.String DefectCodes { get => GetProperty(DefectCodesProperty); set => SetProperty(DefectCodesProperty, value); }

        /// <summary>
        /// 缺陷代码
        /// </summary>
        [Label("缺陷代码")]
        public static readonly Property<string> JoinDefectCodesProperty = P<PatrolInspBillViewModel>.Register(e => e.JoinDefectCodes);
        /// <summary>
        /// The second property labelled 缺陷代码; only the property name separates it from DefectCodes.
        /// </summary>
        public System.String JoinDefectCodes { get => GetProperty(JoinDefectCodesProperty); set => SetProperty(JoinDefectCodesProperty, value); }
        /// <summary>
        /// 缺陷分类描述
        /// </summary>
        [Label("缺陷分类描述")]
        public static readonly Property<string> JoinCategoryDescProperty = P<PatrolInspBillViewModel>.Register(e => e.JoinCategoryDesc);
        /// <summary>
        /// Category description as a single string, with no category id or code property beside it.
        /// </summary>
        public System.String JoinCategoryDesc { get => GetProperty(JoinCategoryDescProperty); set => SetProperty(JoinCategoryDescProperty, value); }

        /// <summary>
        /// 订单状态
        /// </summary>
        [Label("订单状态")]
        public static readonly Property<OrderStateEnum?> OrderStateProperty = P<PatrolInspBillViewModel>.Register(e => e.OrderState);
        /// <summary>
        /// System.Nullable&lt;OrderStateEnum&gt; is the same type as the OrderStateEnum? used on
        /// the descriptor, so getter, setter and descriptor agree; null means no order state is
        /// set.
        /// </summary>
        public System.Nullable<OrderStateEnum> OrderState { get => GetProperty(OrderStateProperty); set => SetProperty(OrderStateProperty, value); }

        /// <summary>
        /// 产品型号
        /// </summary>
        [Label("产品型号")]
        public static readonly Property<string> ModelProperty = P<PatrolInspBillViewModel>.Register(e => e.Model);
        /// <summary>
        /// Product model string, independent of ProductCode and ProductName.
        /// </summary>
        public string Model { get => GetProperty(ModelProperty); set => SetProperty(ModelProperty, value); }

        /// <summary>
        /// 订单批量(㎡)
        /// </summary>
        [Label("订单批量(㎡)")]
        public static readonly Property<decimal?> OrderPlanAreaProperty = P<PatrolInspBillViewModel>.Register(e => e.OrderPlanArea);
        /// <summary>
        /// Planned order area in square metres, nullable. The class does not derive it from
        /// OrderPlanQty or from roll length and width, so each value must be set on its own.
        /// </summary>
        public decimal? OrderPlanArea { get => GetProperty(OrderPlanAreaProperty); set => SetProperty(OrderPlanAreaProperty, value); }

        /// <summary>
        /// 订单卷数
        /// </summary>
        [Label("订单卷数")]
        public static readonly Property<decimal?> OrderPlanQtyProperty = P<PatrolInspBillViewModel>.Register(e => e.OrderPlanQty);
        /// <summary>
        /// Counts rolls but is a decimal, so fractional roll counts are representable and are not
        /// rounded here.
        /// </summary>
        public decimal? OrderPlanQty { get => GetProperty(OrderPlanQtyProperty); set => SetProperty(OrderPlanQtyProperty, value); }

        /// <summary>
        /// 已产批量(㎡)
        /// </summary>
        [Label("已产批量(㎡)")]
        public static readonly Property<decimal?> OrderFinishAreaProperty = P<PatrolInspBillViewModel>.Register(e => e.OrderFinishArea);
        /// <summary>
        /// Finished area has no cap against OrderPlanArea; for example, 6000 ㎡ finished against
        /// 5000 ㎡ planned is held as given.
        /// </summary>
        public decimal? OrderFinishArea { get => GetProperty(OrderFinishAreaProperty); set => SetProperty(OrderFinishAreaProperty, value); }

        /// <summary>
        /// 已产卷数
        /// </summary>
        [Label("已产卷数")]
        public static readonly Property<decimal?> OrderFinishQtyProperty = P<PatrolInspBillViewModel>.Register(e => e.OrderFinishQty);
        /// <summary>
        /// Finished roll count, likewise not compared with OrderPlanQty.
        /// </summary>
        public decimal? OrderFinishQty { get => GetProperty(OrderFinishQtyProperty); set => SetProperty(OrderFinishQtyProperty, value); }

        /// <summary>
        /// 工厂
        /// </summary>
        [Label("工厂")]
        public static readonly Property<string> FactoryNameProperty = P<PatrolInspBillViewModel>.Register(e => e.FactoryName);
        /// <summary>
        /// Factory is held by name only.
        /// </summary>
        public string FactoryName { get => GetProperty(FactoryNameProperty); set => SetProperty(FactoryNameProperty, value); }

        /// <summary>
        /// 美加澳
        /// </summary>
        [Label("美加澳")]
        public static readonly Property<bool?> UacCustomerProperty = P<PatrolInspBillViewModel>.Register(e => e.UacCustomer);
        /// <summary>
        /// A bool? with three states: true, false, and null when no value has been set. Readers
        /// that treat null as false must do so themselves.
        /// </summary>
        public bool? UacCustomer { get => GetProperty(UacCustomerProperty); set => SetProperty(UacCustomerProperty, value); }

        /// <summary>
        /// 创建人
        /// </summary>
        [Label("创建人")]
        public static readonly Property<string> CreateByNameProperty = P<PatrolInspBillViewModel>.Register(e => e.CreateByName);
        /// <summary>
        /// Creator and updater are held as name strings only, with no user ids in this class.
        /// </summary>
        public string CreateByName { get => GetProperty(CreateByNameProperty); set => SetProperty(CreateByNameProperty, value); }


        /// <summary>
        /// 修改人
        /// </summary>
        [Label("修改人")]
        public static readonly Property<string> UpdateByNameProperty = P<PatrolInspBillViewModel>.Register(e => e.UpdateByName);
        /// <summary>
        /// Updater name, set separately from UpdateDate, so the two can fall out of step.
        /// </summary>
        public string UpdateByName { get => GetProperty(UpdateByNameProperty); set => SetProperty(UpdateByNameProperty, value); }

        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateTime> CreateDateProperty = P<PatrolInspBillViewModel>.Register(e => e.CreateDate);
        /// <summary>
        /// Unlike the inspection times, CreateDate is a non-nullable DateTime, so an unknown
        /// creation time cannot be stored as null.
        /// </summary>
        public DateTime CreateDate { get => GetProperty(CreateDateProperty); set => SetProperty(CreateDateProperty, value); }

        /// <summary>
        /// 修改时间
        /// </summary>
        [Label("修改时间")]
        public static readonly Property<DateTime> UpdateDateProperty = P<PatrolInspBillViewModel>.Register(e => e.UpdateDate);
        /// <summary>
        /// Non-nullable as well, and no rule here keeps UpdateDate at or after CreateDate.
        /// </summary>
        public DateTime UpdateDate { get => GetProperty(UpdateDateProperty); set => SetProperty(UpdateDateProperty, value); }

        /// <summary>
        /// 班次
        /// </summary>
        [Label("班次")]
        public static readonly Property<WorkShift> ShiftNameProperty = P<PatrolInspBillViewModel>.Register(e => e.ShiftName);
        /// <summary>
        /// Despite the Name suffix, the type is WorkShift, not a string, unlike WorkGroupName
        /// below; readers get a WorkShift value, not display text.
        /// </summary>
        public WorkShift ShiftName { get => GetProperty(ShiftNameProperty); set => SetProperty(ShiftNameProperty, value); }


        /// <summary>
        /// 班组
        /// </summary>
        [Label("班组")]
        public static readonly Property<string> WorkGroupNameProperty = P<PatrolInspBillViewModel>.Register(e => e.WorkGroupName);
        /// <summary>
        /// Work group as a plain name string, not linked to ShiftName.
        /// </summary>
        public string WorkGroupName { get => GetProperty(WorkGroupNameProperty); set => SetProperty(WorkGroupNameProperty, value); }

        /// <summary>
        /// 卷号段
        /// </summary>
        [Label("卷号段")]
        public static readonly Property<string> VolumeNoProperty = P<PatrolInspBillViewModel>.Register(e => e.VolumeNo);
        /// <summary>
        /// The whole 卷号段 is held in one string; no parsing or splitting into start and end numbers
        /// is done here.
        /// </summary>
        public System.String VolumeNo
        {
            // Reads through VolumeNoProperty, the same descriptor the setter writes, so a value
            // stored via that descriptor is what this returns.
            get => GetProperty(VolumeNoProperty);
            set => SetProperty(VolumeNoProperty, value);
        }

        /// <summary>
        /// 单丝批次
        /// </summary>
        [Label("单丝批次")]
        public static readonly Property<string> SingleSilkBatchProperty = P<PatrolInspBillViewModel>.Register(e => e.SingleSilkBatch);
        /// <summary>
        /// Single-silk batch; the four silk and colour batch strings that follow are independent,
        /// and none is checked against another.
        /// </summary>
        public System.String SingleSilkBatch
        {
            get => GetProperty(SingleSilkBatchProperty);
            set => SetProperty(SingleSilkBatchProperty, value);
        }

        /// <summary>
        /// 单丝色母号
        /// </summary>
        [Label("单丝色母号")]
        public static readonly Property<string> SilkColorBatchProperty = P<PatrolInspBillViewModel>.Register(e => e.SilkColorBatch);
        /// <summary>
        /// Colour master number for the single silk, a separate string from ColorMasterBatch and
        /// ColorMother further down.
        /// </summary>
        public System.String SilkColorBatch
        {
            get => GetProperty(SilkColorBatchProperty);
            set => SetProperty(SilkColorBatchProperty, value);
        }

        /// <summary>
        /// 曲丝批次
        /// </summary>
        [Label("曲丝批次")]
        public static readonly Property<string> CurveSilkBatchProperty = P<PatrolInspBillViewModel>.Register(e => e.CurveSilkBatch);
        /// <summary>
        /// Curve-silk batch, the curve counterpart of SingleSilkBatch.
        /// </summary>
        public System.String CurveSilkBatch
        {
            get => GetProperty(CurveSilkBatchProperty);
            set => SetProperty(CurveSilkBatchProperty, value);
        }

        /// <summary>
        /// 曲丝色母号
        /// </summary>
        [Label("曲丝色母号")]
        public static readonly Property<string> CurveColorBatchProperty = P<PatrolInspBillViewModel>.Register(e => e.CurveColorBatch);
        /// <summary>
        /// Curve colour master number, paired by meaning, though not by any code, with
        /// CurveSilkBatch.
        /// </summary>
        public System.String CurveColorBatch
        {
            get => GetProperty(CurveColorBatchProperty);
            set => SetProperty(CurveColorBatchProperty, value);
        }

        /// <summary>
        /// 处理方案
        /// </summary>
        [Label("处理方案")]
        public static readonly Property<ZENNOTIAProcessMode?> ProcessModeProperty =
          P<PatrolInspBillViewModel>.Register(e => e.ProcessMode);
        /// <summary>
        /// Nullable, so null means no ProcessMode is set. ProcessByName is a separate string and is
        /// not checked against whether a mode is set.
        /// </summary>
        public ZENNOTIAProcessMode? ProcessMode { get => GetProperty(ProcessModeProperty); set => SetProperty(ProcessModeProperty, value); }

        /// <summary>
        /// 处理人
        /// </summary>
        [Label("处理人")]
        public static readonly Property<string> ProcessByNameProperty =
          P<PatrolInspBillViewModel>.Register(e => e.ProcessByName);
        /// <summary>
        /// Handler name only; it may be set while ProcessMode is null.
        /// </summary>
        public string ProcessByName { get => GetProperty(ProcessByNameProperty); set => SetProperty(ProcessByNameProperty, value); }

        /// <summary>
        /// 检验方式
        /// </summary>
        [Label("检验方式")]
        public static readonly Property<string> InspectionModeNameProperty =
          P<PatrolInspBillViewModel>.Register(e => e.InspectionModeName);
        /// <summary>
        /// The inspection mode is a name string, whereas InspectionType above is an enum; the two
        /// are separate values.
        /// </summary>
        public string InspectionModeName { get => GetProperty(InspectionModeNameProperty); set => SetProperty(InspectionModeNameProperty, value); }

        /// <summary>
        /// 卷号/箱号
        /// </summary>
        [Label("卷号/箱号")]
        public static readonly Property<string> VolumeNoSortieProperty =
          P<PatrolInspBillViewModel>.Register(e => e.VolumeNoSortie);
        /// <summary>
        /// One of three roll-number strings, with VolumeNo and SplitVolumeSortie. Labelled 卷号/箱号,
        /// so a roll or a box number may be held here.
        /// </summary>
        public string VolumeNoSortie { get => GetProperty(VolumeNoSortieProperty); set => SetProperty(VolumeNoSortieProperty, value); }
        /// <summary>
        /// 已生成异常通知单
        /// </summary>
        [Label("已生成异常通知单")]
        public static readonly Property<bool> IsDebugNoticeProperty = P<PatrolInspBillViewModel>.Register(e => e.IsDebugNotice);

        /// <summary>
        /// A non-nullable bool. Nothing here keeps it true only while DebugNo holds a number, so
        /// the flag and DebugNo are set separately.
        /// </summary>
        public bool IsDebugNotice { get => GetProperty(IsDebugNoticeProperty); set => SetProperty(IsDebugNoticeProperty, value); }

        /// <summary>
        /// 是否合单
        /// </summary>
        [Label("是否合单")]
        public static readonly Property<bool> IsMergeProperty = P<PatrolInspBillViewModel>.Register(e => e.IsMerge);

        /// <summary>
        /// Non-nullable, so a bill is always either merged or not, with no unset state, unlike the
        /// bool? flags in this class.
        /// </summary>
        public bool IsMerge { get => GetProperty(IsMergeProperty); set => SetProperty(IsMergeProperty, value); }

        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<PatrolInspBillViewModel>.Register(e => e.ProductCode);
        /// <summary>
        /// Product code and product name are stored separately, and neither is derived from the
        /// other.
        /// </summary>
        public string ProductCode { get => GetProperty(ProductCodeProperty); set => SetProperty(ProductCodeProperty, value); }


        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<PatrolInspBillViewModel>.Register(e => e.ProductName);
        /// <summary>
        /// Product name string, independent of ProductCode and Model.
        /// </summary>
        public string ProductName { get => GetProperty(ProductNameProperty); set => SetProperty(ProductNameProperty, value); }


        /// <summary>
        /// 草丝颜色
        /// </summary>
        [Label("草丝颜色")]
        public static readonly Property<string> SilkColorProperty = P<PatrolInspBillViewModel>.Register(e => e.SilkColor);
        /// <summary>
        /// Silk colour as text, separate from the colour master numbers.
        /// </summary>
        public string SilkColor { get => GetProperty(SilkColorProperty); set => SetProperty(SilkColorProperty, value); }

        /// <summary>
        /// 草丝名称
        /// </summary>
        [Label("草丝名称")]
        public static readonly Property<string> SilkNameProperty = P<PatrolInspBillViewModel>.Register(e => e.SilkName);
        /// <summary>
        /// Labelled 草丝名称, as distinct from JoinDisplaySilkName labelled 草丝型号.
        /// </summary>
        public string SilkName { get => GetProperty(SilkNameProperty); set => SetProperty(SilkNameProperty, value); }


        /// <summary>
        /// 色母号
        /// </summary>
        [Label("色母号")]
        public static readonly Property<string> ColorMasterBatchProperty = P<PatrolInspBillViewModel>.Register(e => e.ColorMasterBatch);
        /// <summary>
        /// ColorMasterBatch is labelled 色母号 and ColorMother is labelled 新色母号. They are two separate
        /// strings, and setting one does not change the other.
        /// </summary>
        public string ColorMasterBatch { get => GetProperty(ColorMasterBatchProperty); set => SetProperty(ColorMasterBatchProperty, value); }

        /// <summary>
        /// 新色母号
        /// </summary>
        [Label("新色母号")]
        public static readonly Property<string> ColorMotherProperty = P<PatrolInspBillViewModel>.Register(e => e.ColorMother);

        /// <summary>
        /// The 新色母号 value, held beside ColorMasterBatch rather than replacing it.
        /// </summary>
        public string ColorMother { get => GetProperty(ColorMotherProperty); set => SetProperty(ColorMotherProperty, value); }

        /// <summary>
        /// 库存批次
        /// </summary>
        [Label("库存批次(混批)")]
        public static readonly Property<string> PackingLabelSnProperty = P<PatrolInspBillViewModel>.Register(e => e.PackingLabelSn);
        /// <summary>
        /// The descriptor label reads 库存批次(混批) while the summary reads 库存批次, so the label, not the
        /// summary, is the longer text.
        /// </summary>
        public string PackingLabelSn { get => GetProperty(PackingLabelSnProperty); set => SetProperty(PackingLabelSnProperty, value); }

        /// <summary>
        /// 混批
        /// </summary>
        [Label("混批")]
        public static readonly Property<bool?> NewBatchProperty = P<PatrolInspBillViewModel>.Register(e => e.NewBatch);
        /// <summary>
        /// A bool? labelled 混批 with three states. It is not derived from PackingLabelSn, so the
        /// flag and the batch string can disagree.
        /// </summary>
        public bool? NewBatch { get => GetProperty(NewBatchProperty); set => SetProperty(NewBatchProperty, value); }

        /// <summary>
        /// 异常调试通知单
        /// </summary>
        [Label("异常调试通知单")]
        public static readonly Property<string> DebugNoProperty = P<PatrolInspBillViewModel>.Register(e => e.DebugNo);
        /// <summary>
        /// Debug notice number as a string, set separately from the IsDebugNotice flag.
        /// </summary>
        public string DebugNo { get => GetProperty(DebugNoProperty); set => SetProperty(DebugNoProperty, value); }


        /// <summary>
        /// 分卷卷号
        /// </summary>
        [Label("分卷卷号")]
        public static readonly Property<string> SplitVolumeSortieProperty = P<PatrolInspBillViewModel>.Register(e => e.SplitVolumeSortie);
        /// <summary>
        /// Split-roll number, a third roll-number string alongside VolumeNo and VolumeNoSortie.
        /// </summary>
        public string SplitVolumeSortie { get => GetProperty(SplitVolumeSortieProperty); set => SetProperty(SplitVolumeSortieProperty, value); }

        /// <summary>
        /// 拉丝机台
        /// </summary>
        [Label("拉丝机台")]
        public static readonly Property<string> SilkMachineCodeProperty = P<PatrolInspBillViewModel>.Register(e => e.SilkMachineCode);
        /// <summary>
        /// Drawing machine code, stored as a code string with no machine id.
        /// </summary>
        public string SilkMachineCode { get => GetProperty(SilkMachineCodeProperty); set => SetProperty(SilkMachineCodeProperty, value); }

        /// <summary>
        /// 曲丝机台
        /// </summary>
        [Label("曲丝机台")]
        public static readonly Property<string> CurveMachineCodeProperty = P<PatrolInspBillViewModel>.Register(e => e.CurveMachineCode);
        /// <summary>
        /// Curve machine code, independent of SilkMachineCode.
        /// </summary>
        public string CurveMachineCode { get => GetProperty(CurveMachineCodeProperty); set => SetProperty(CurveMachineCodeProperty, value); }

        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly Property<string> WorkOrderNoNewProperty = P<PatrolInspBillViewModel>.Register(e => e.WorkOrderNoNew);
        /// <summary>
        /// Second property labelled 工单, alongside JoinDisplayWorkOrder; the two strings are not
        /// kept in step.
        /// </summary>
        public string WorkOrderNoNew { get => GetProperty(WorkOrderNoNewProperty); set => SetProperty(WorkOrderNoNewProperty, value); }

        /// <summary>
        /// 处理方案
        /// </summary>
        [Label("处理方案")]
        public static readonly Property<string> ProductionUsagePlanCodeProperty = P<PatrolInspBillViewModel>.Register(e => e.ProductionUsagePlanCode);
        /// <summary>
        /// This shares the "处理方案" label with ProcessMode. That one is a nullable ZENNOTIAProcessMode
        /// enum and this one is a free string code, so the two cannot be swapped without
        /// converting.
        /// </summary>
        public string ProductionUsagePlanCode { get => GetProperty(ProductionUsagePlanCodeProperty); set => SetProperty(ProductionUsagePlanCodeProperty, value); }
    
        /// <summary>
        /// 卷长(m)
        /// </summary>
        [Label("卷长(m)")]
        public static readonly Property<decimal> VolumeLongViewProperty = P<PatrolInspBillViewModel>.Register(e => e.VolumeLongView);
        /// <summary>
        /// Roll length in metres as a non-nullable decimal, unlike the nullable order area and
        /// quantity values. No area is computed here from length and width.
        /// </summary>
        public decimal VolumeLongView { get => GetProperty(VolumeLongViewProperty); set => SetProperty(VolumeLongViewProperty, value); }

        /// <summary>
        /// 幅宽(m)
        /// </summary>
        [Label("幅宽(m)")]
        public static readonly Property<decimal> WidthViewProperty = P<PatrolInspBillViewModel>.Register(e => e.WidthView);
        /// <summary>
        /// Width in metres, also non-nullable, so a missing width cannot be stored as null.
        /// </summary>
        public decimal WidthView { get => GetProperty(WidthViewProperty); set => SetProperty(WidthViewProperty, value); }

        /// <summary>
        /// 来源类型
        /// </summary>
        [Label("来源类型")]
        public static readonly Property<SourceType?> SourceTypeProperty = P<PatrolInspBillViewModel>.Register(e => e.SourceType);
        /// <summary>
        /// Nullable, so null means no source type is set on the bill.
        /// </summary>
        public SourceType? SourceType { get => GetProperty(SourceTypeProperty); set => SetProperty(SourceTypeProperty, value); }


        /// <summary>
        /// 是否放耗
        /// </summary>
        [Label("是否放耗")]
        public static readonly Property<bool?> IsReleaseProperty = P<PatrolInspBillViewModel>.Register(e => e.IsRelease);
        /// <summary>
        /// A bool? with three states; null is distinct from false, and readers must handle it
        /// themselves.
        /// </summary>
        public bool? IsRelease { get => GetProperty(IsReleaseProperty); set => SetProperty(IsReleaseProperty, value); }
        #endregion
    }
}

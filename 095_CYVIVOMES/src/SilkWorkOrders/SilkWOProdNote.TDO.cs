/*
 * Defines a child entity that joins one silk work order to one production notice. It stores only a
 * few values of its own: an ordering number, a double sort index, a free-text pending quantity,
 * actual start and end dates, and the two reference ids. Each of these is a static managed
 * property that is read and written through GetProperty/SetProperty or the ref-id accessors, so
 * the values are kept by the managed-property base rather than in C# fields. Every other property
 * is registered with RegisterView over a path through the WorkOrder or ProductionNote reference
 * and has only a getter. These views show the referenced rows' numbers, states, quantities, dates,
 * machine, process and product details on this row. The class attributes bind
 * SilkWOProdNoteCriteria as the query condition type, Id as the display member, and nine config
 * types to the entity.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Domain;
using CYVIVO.Core.WorkOrders;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using CYVIVO.Common.Configs;
using CYVIVO.MES.SilkWorkOrders.Configs;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.ProductionNotes.Configs;
using System.Linq.Expressions;

namespace CYVIVO.MES.SilkWorkOrders
{
    /// <summary>
    /// 草丝工单与生产通知单关系
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember("Id")]
    [ConditionQueryType(typeof(SilkWOProdNoteCriteria))]
    [EntityWithConfig(typeof(SingleGroupWeightConfig))]
    [EntityWithConfig(typeof(SilkNoteGroupWeightConfig))]
    [EntityWithConfig(typeof(ProductNoteBatchWhConfig))]
    [EntityWithConfig(typeof(ProduceWeighPrinterConfig))]
    [EntityWithConfig(typeof(PatternGrassNoteLabelConfig))]
    [EntityWithConfig(typeof(SilkNoteSprayWaterConfig))]
    [EntityWithConfig(typeof(PMaterialLotRuleConfig))]
    [EntityWithConfig(typeof(ColdWindMachineConfig))]
    [EntityWithConfig(typeof(QsWarnAlertConfig))]
    [Label("草丝工单与生产通知单关系")]
    public class SilkWOProdNote : DataEntity
    {
        #region 属性
        /// <summary>
        /// 序号
        /// </summary>
        [Label("序号")]
        public static readonly Property<int> SeqNoProperty = P<SilkWOProdNote>.Register(e => e.SeqNo);

        /// <summary>
        /// Stored ordering number, typed int. It is kept separately from INDEX_, which is a double,
        /// and nothing in this class ties the two values together.
        /// </summary>
        public int SeqNo
        {
            get { return GetProperty(SeqNoProperty); }
            set { SetProperty(SeqNoProperty, value); }
        }
        /// <summary>
        /// 界面待产量
        /// </summary>
        [Label("界面待产量")]
        public static readonly Property<string> UnproducedQtyProperty = P<SilkWOProdNote>.Register(e => e.UnproducedQty);

        /// <summary>
        /// Held as a string, not a number, so it is separate from the decimal ToBeProduceQtyView
        /// read from the production notice. Any arithmetic on it needs parsing first, and nothing
        /// here stops an empty or non-numeric value.
        /// </summary>
        public string UnproducedQty
        {
            get { return GetProperty(UnproducedQtyProperty); }
            set { SetProperty(UnproducedQtyProperty, value); }
        }
        /// <summary>
        /// 工单，不能为空
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty =
            P<SilkWOProdNote>.RegisterRefId<double>(e => e.WorkOrderId, ReferenceType.Strong);

        /// <summary>
        /// The id is registered as a ReferenceType.Strong reference with a double key.
        /// WorkOrderProperty below is registered against this id property, so the id and the
        /// WorkOrder entity describe the same link.
        /// </summary>
        public double WorkOrderId
        {
            // GetRefId returns an object, which is unboxed directly to double. This differs from
            // ProductionNoteId, whose getter applies a ?? default before casting.
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// Entity side of the work-order link. Every view property whose path starts with
        /// p.WorkOrder reads through this reference: plan and finish quantities, state, number,
        /// schedule number, and the product details.
        /// </summary>
        public static readonly RefEntityProperty<SilkWorkOrder> WorkOrderProperty = P<SilkWOProdNote>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);

        public SilkWorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }
        /// <summary>
        /// 生产通知单，不能为空
        /// </summary>
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty =
            P<SilkWOProdNote>.RegisterRefId<double>(e => e.ProductionNoteId);

        /// <summary>
        /// The id property is registered without a ReferenceType argument, unlike
        /// WorkOrderIdProperty, which passes ReferenceType.Strong.
        /// </summary>
        public double ProductionNoteId
        {
            // Reads and writes through the nullable-id accessors, unlike WorkOrderId, and casts
            // the result to double. Reading this before a production notice is assigned
            // returns 0.
            get { return (double)(GetRefNullableId(ProductionNoteIdProperty) ?? 0d); }
            // The incoming value is a non-nullable double, so this setter always stores a number
            // and cannot set the link back to null.
            set { SetRefNullableId(ProductionNoteIdProperty, value); }
        }

        /// <summary>
        /// Entity side of the production-notice link. Most of the view properties below read
        /// through it, because their paths begin with p.ProductionNote.
        /// </summary>
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<SilkWOProdNote>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);

        public ProductionNote ProductionNote
        {
            get { return GetRefEntity(ProductionNoteProperty); }
            set { SetRefEntity(ProductionNoteProperty, value); }
        } /// <summary>
          /// 排序序号
          /// </summary>
        [Label("排序序号")]
        public static readonly Property<double> INDEX_Property = P<SilkWOProdNote>.Register(e => e.INDEX_);

        /// <summary>
        /// Sort index stored as a double rather than an int, so unlike SeqNo it can hold fractional
        /// positions.
        /// </summary>
        public double INDEX_
        {
            get { return GetProperty(INDEX_Property); }
            set { SetProperty(INDEX_Property, value); }
        }
        /// <summary>
        /// 实际开始日期
        /// </summary>
        [Label("实际开始日期")]
        public static readonly Property<DateTime?> ActualBeginDateProperty = P<SilkWOProdNote>.Register(e => e.ActualBeginDate);

        /// <summary>
        /// Nullable, so a row can exist with no actual start. The actual dates are stored on this
        /// row, while PlanBeginDate and PlanEndDate are views of the production notice.
        /// </summary>
        public DateTime? ActualBeginDate
        {
            get { return GetProperty(ActualBeginDateProperty); }
            set { SetProperty(ActualBeginDateProperty, value); }
        }
        /// <summary>
        /// 实际结束日期
        /// </summary>
        [Label("实际结束日期")]
        public static readonly Property<DateTime?> ActualEndDateProperty = P<SilkWOProdNote>.Register(e => e.ActualEndDate);

        /// <summary>
        /// Stored on this row and nullable like ActualBeginDate, whereas PlanEndDate is read from
        /// the notice and typed as a non-nullable DateTime.
        /// </summary>
        public DateTime? ActualEndDate
        {
            get { return GetProperty(ActualEndDateProperty); }
            set { SetProperty(ActualEndDateProperty, value); }
        }
        /// <summary>
        /// 通知单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> ProductNoteNoProperty = P<SilkWOProdNote>.RegisterView(e => e.ProductNoteNo, p => p.ProductionNote.No);

        /// <summary>
        /// Read-only view whose value comes from the path ProductionNote.No given at registration.
        /// There is no setter, so code cannot assign it here; to change it, change the notice or
        /// the link.
        /// </summary>
        public string ProductNoteNo
        {
            get { return GetProperty(ProductNoteNoProperty); }
        }
        /// <summary>
        /// 机台号
        /// </summary>
        [Label("机台号")]
        public static readonly Property<string> MachineNoProperty = P<SilkWOProdNote>.RegisterView(e => e.MachineNo, p => p.ProductionNote.Machine.Code);

        /// <summary>
        /// Two-hop view through the notice's Machine to that machine's Code. MachineName below
        /// follows the same route to the Name.
        /// </summary>
        public string MachineNo
        {
            get { return GetProperty(MachineNoProperty); }

        }

        /// <summary>
        /// 机台名称
        /// </summary>
        [Label("机台名称")]
        public static readonly Property<string> MachineNameProperty = P<SilkWOProdNote>.RegisterView(e => e.MachineName, p => p.ProductionNote.Machine.Name);

        public string MachineName
        {
            get { return GetProperty(MachineNameProperty); }

        }

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly Property<string> ProcessNameProperty = P<SilkWOProdNote>.RegisterView(e => e.ProcessName, p => p.ProductionNote.Process.Name);

        /// <summary>
        /// The process is taken from the production notice, not from the work order. ProcessCode
        /// and PrimaryNameView follow the same ProductionNote.Process path.
        /// </summary>
        public string ProcessName
        {
            get { return GetProperty(ProcessNameProperty); }

        }

        /// <summary>
        /// 工序编码
        /// </summary>
        [Label("工序编码")]
        public static readonly Property<string> ProcessCodeProperty = P<SilkWOProdNote>.RegisterView(e => e.ProcessCode, p => p.ProductionNote.Process.Code);

        public string ProcessCode
        {
            get { return GetProperty(ProcessCodeProperty); }

        }

        /// <summary>
        /// 生产通知单状态
        /// </summary>
        [Label("生产通知单状态")]
        public static readonly Property<ProdNoteState> ProdNoteStateProperty = P<SilkWOProdNote>.RegisterView(e => e.ProdNoteState, p => p.ProductionNote.State);

        /// <summary>
        /// State of the linked production notice. It is distinct from WorkOrderState, which reads
        /// the work order's own State.
        /// </summary>
        public ProdNoteState ProdNoteState
        {
            get { return GetProperty(ProdNoteStateProperty); }
        }

        /// <summary>
        /// 备料状态
        /// </summary>
        [Label("备料状态")]
        public static readonly Property<PrepareItemState> PreItemStateProperty = P<SilkWOProdNote>.RegisterView(e => e.PreItemState, p => p.ProductionNote.PreItemState);

        /// <summary>
        /// Material-preparation state from the notice. The matching timestamp is exposed as
        /// PreItemDate and the prepared quantity as StockQty, both read from the same notice.
        /// </summary>
        public PrepareItemState PreItemState
        {
            get { return GetProperty(PreItemStateProperty); }
        }

        /// <summary>
        /// 计划数量
        /// </summary>
        [Label("计划数量")]
        public static readonly Property<decimal> QtyProperty = P<SilkWOProdNote>.RegisterView(e => e.Qty, p => p.ProductionNote.Qty);

        /// <summary>
        /// The notice's planned Qty, not the work order's. The work order's plan is exposed
        /// separately as WoPlanQty, so for the same row the two can differ.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
        }

        /// <summary>
        /// 工单计划数量
        /// </summary>
        [Label("工单计划数量")]
        public static readonly Property<decimal> WoPlanQtyProperty = P<SilkWOProdNote>.RegisterView(e => e.WoPlanQty, p => p.WorkOrder.PlanQty);

        public decimal WoPlanQty
        {
            get { return GetProperty(WoPlanQtyProperty); }
        }

        /// <summary>
        /// 完工数量
        /// </summary>
        [Label("完工数量")]
        public static readonly Property<decimal> FinishQtyProperty = P<SilkWOProdNote>.RegisterView(e => e.FinishQty, p => p.WorkOrder.FinishQty);

        /// <summary>
        /// Read from WorkOrder.FinishQty, so this is the work order's completed quantity. PassQty
        /// and NgQty, by contrast, come from the production notice.
        /// </summary>
        public decimal FinishQty
        {
            get { return GetProperty(FinishQtyProperty); }
        }

        /// <summary>
        /// 合格量
        /// </summary>
        [Label("合格量")]
        public static readonly Property<decimal> PassQtyProperty = P<SilkWOProdNote>.RegisterView(e => e.PassQty, p => p.ProductionNote.PassQty);

        /// <summary>
        /// PassQty and NgQty both come from the notice. This class does not compute either one from
        /// FinishQty or Qty.
        /// </summary>
        public decimal PassQty
        {
            get { return GetProperty(PassQtyProperty); }
        }

        /// <summary>
        /// 不合格量
        /// </summary>
        [Label("不合格量")]
        public static readonly Property<decimal> NgQtyProperty = P<SilkWOProdNote>.RegisterView(e => e.NgQty, p => p.ProductionNote.NgQty);

        public decimal NgQty
        {
            get { return GetProperty(NgQtyProperty); }
        }

        /// <summary>
        /// 下发时间
        /// </summary>
        [Label("下发时间")]
        public static readonly Property<DateTime?> ReleaseDateProperty = P<SilkWOProdNote>.RegisterView(e => e.ReleaseDate, p => p.ProductionNote.ReleaseDate);

        /// <summary>
        /// Nullable like the other optional notice dates. PlanBeginDate and PlanEndDate are typed
        /// as non-nullable DateTime.
        /// </summary>
        public DateTime? ReleaseDate
        {
            get { return GetProperty(ReleaseDateProperty); }
        }

        /// <summary>
        /// 备料时间
        /// </summary>
        [Label("备料时间")]
        public static readonly Property<DateTime?> PreItemDateProperty = P<SilkWOProdNote>.RegisterView(e => e.PreItemDate, p => p.ProductionNote.PreItemDate);

        public DateTime? PreItemDate
        {
            get { return GetProperty(PreItemDateProperty); }
        }

        /// <summary>
        /// 计划开始日期
        /// </summary>
        [Label("计划开始日期")]
        public static readonly Property<DateTime> PlanBeginDateProperty = P<SilkWOProdNote>.RegisterView(e => e.PlanBeginDate, p => p.ProductionNote.PlanBeginDate);

        /// <summary>
        /// Declared as non-nullable DateTime, so callers get a DateTime value rather than a
        /// nullable one to test.
        /// </summary>
        public DateTime PlanBeginDate
        {
            get { return GetProperty(PlanBeginDateProperty); }
        }

        /// <summary>
        /// 计划结束日期
        /// </summary>
        [Label("计划结束日期")]
        public static readonly Property<DateTime> PlanEndDateProperty = P<SilkWOProdNote>.RegisterView(e => e.PlanEndDate, p => p.ProductionNote.PlanEndDate);

        public DateTime PlanEndDate
        {
            get { return GetProperty(PlanEndDateProperty); }
        }

        /// <summary>
        /// 喷丝板需求单号
        /// </summary>
        [Label("喷丝板需求单号")]
        public static readonly Property<string> FixtureDemandNoProperty = P<SilkWOProdNote>.RegisterView(e => e.FixtureDemandNo, p => p.ProductionNote.FixtureDemandNo);

        /// <summary>
        /// Plain string view of the notice's FixtureDemandNo.
        /// </summary>
        public string FixtureDemandNo
        {
            get { return GetProperty(FixtureDemandNoProperty); }
        }

        /// <summary>
        /// 已备料数量
        /// </summary>
        [Label("已备料数量")]
        public static readonly Property<decimal> StockQtyProperty = P<SilkWOProdNote>.RegisterView(e => e.StockQty, p => p.ProductionNote.StockQty);

        /// <summary>
        /// Prepared quantity as recorded on the notice. It is a view, so it cannot be adjusted
        /// through this row.
        /// </summary>
        public decimal StockQty
        {
            get { return GetProperty(StockQtyProperty); }
        }

        /// <summary>
        /// 工单状态
        /// </summary>
        [Label("工单状态")]
        public static readonly Property<WorkOrderState> WorkOrderStateProperty = P<SilkWOProdNote>.RegisterView(e => e.WorkOrderState, p => p.WorkOrder.State);

        /// <summary>
        /// State of the linked work order, read through the WorkOrder reference rather than the
        /// notice.
        /// </summary>
        public WorkOrderState WorkOrderState
        {
            get { return GetProperty(WorkOrderStateProperty); }
        }

        /// <summary>
        /// 待产数量
        /// </summary>
        [Label("待产数量")]
        public static readonly Property<decimal?> DeliveredQtyProperty = P<SilkWOProdNote>.RegisterView(e => e.DeliveredQty, p =>p.WorkOrder.DeliveredQty);

        /// <summary>
        /// The only nullable decimal view in this class, read from WorkOrder.DeliveredQty. Check it
        /// for null before doing arithmetic with it.
        /// </summary>
        public decimal? DeliveredQty
        {
            get { return GetProperty(DeliveredQtyProperty); }
        }


        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<SilkWOProdNote>.RegisterView(e => e.WorkOrderNo, p => p.WorkOrder.No);

        /// <summary>
        /// Work-order number shown on the row, read from the referenced work order's No.
        /// </summary>
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
        }

        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<SilkWOProdNote>.RegisterView(e => e.ProductCode, p => p.WorkOrder.Product.Code);

        /// <summary>
        /// Product code, name and specification all come from the work order's Product, not from
        /// the production notice.
        /// </summary>
        public string ProductCode
        {
            get { return GetProperty(ProductCodeProperty); }
        }

        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<SilkWOProdNote>.RegisterView(e => e.ProductName, p => p.WorkOrder.Product.Name);

        public string ProductName
        {
            get { return GetProperty(ProductNameProperty); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<SilkWOProdNote>.RegisterView(e => e.SpecificationModel, p => p.WorkOrder.Product.SpecificationModel);

        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }

        }
        /// <summary>
        /// 排产单号
        /// </summary>
        [Label("排产单号")]
        public static readonly Property<string> ScheduleNoProperty = P<SilkWOProdNote>.RegisterView(e => e.ScheduleNo, p => p.WorkOrder.ScheduleNo);

        /// <summary>
        /// Schedule number comes from the work order, while ContractNo and ProductBatch come from
        /// the notice.
        /// </summary>
        public string ScheduleNo
        {
            get { return GetProperty(ScheduleNoProperty); }

        }

        /// <summary>
        /// 工序名字标识
        /// </summary>
        [Label("工序名字标识")]
        public static readonly Property<ProcessNameEnum> PrimaryNameViewProperty = P<SilkWOProdNote>.RegisterView(e => e.PrimaryNameView, p => p.ProductionNote.Process.PrimaryName);

        /// <summary>
        /// Enum-typed view of the notice process's PrimaryName. Compare it against ProcessNameEnum
        /// values rather than matching the ProcessName string.
        /// </summary>
        public ProcessNameEnum PrimaryNameView
        {
            get { return GetProperty(PrimaryNameViewProperty); }

        }

        /// <summary>
        /// 待产量
        /// </summary>
        [Label("待产量")]
        public static readonly Property<decimal> ToBeProduceQtyViewProperty = P<SilkWOProdNote>.RegisterView(e => e.ToBeProduceQtyView, p => p.ProductionNote.ToBeProduceQty);

        /// <summary>
        /// Decimal pending quantity read from the notice's ToBeProduceQty. It is unrelated in code
        /// to the stored string UnproducedQty.
        /// </summary>
        public decimal ToBeProduceQtyView
        {
            get { return GetProperty(ToBeProduceQtyViewProperty); }

        }

        /// <summary>
        /// 客户简称
        /// </summary>
        [Label("客户简称")]
        public static readonly Property<string> CustShortNameProperty = P<SilkWOProdNote>.RegisterView(e => e.CustShortName, p => p.ProductionNote.CustShortName);

        /// <summary>
        /// Customer short name taken from the production notice rather than from the work order.
        /// </summary>
        public string CustShortName
        {
            get { return GetProperty(CustShortNameProperty); }

        }

        /// <summary>
        /// 合同号
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<SilkWOProdNote>.RegisterView(e => e.ContractNo, p => p.ProductionNote.ContractNo);

        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }

        }
        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<SilkWOProdNote>.RegisterView(e => e.ProductBatch, p => p.ProductionNote.ProductBatch);

        /// <summary>
        /// Production batch string from the notice, shown alongside ContractNo and CustShortName.
        /// </summary>
        public string ProductBatch
        {
            get { return GetProperty(ProductBatchProperty); }

        }

        /// <summary>
        /// 单位名称
        /// </summary>
        [Label("单位名称")]
        public static readonly Property<string> UnitNameViewProperty = P<SilkWOProdNote>.RegisterView(e => e.UnitNameView, p => p.WorkOrder.Product.Unit.Name);

        /// <summary>
        /// Three-hop path from WorkOrder through Product and Unit to Name, the deepest view path in
        /// this class.
        /// </summary>
        public string UnitNameView
        {
            get { return GetProperty(UnitNameViewProperty); }

        }

        /// <summary>
        /// 色母号
        /// </summary>
        [Label("色母号")]
        public static readonly Property<string> ColorMasterBatchViewProperty = P<SilkWOProdNote>.RegisterView(e => e.ColorMasterBatchView, p => p.ProductionNote.ColorMasterBatch);

        /// <summary>
        /// Colour masterbatch string from the notice's ColorMasterBatch.
        /// </summary>
        public string ColorMasterBatchView
        {
            get { return GetProperty(ColorMasterBatchViewProperty); }

        }

        /// <summary>
        /// 需求工厂
        /// </summary>
        [Label("需求工厂")]
        public static readonly Property<string> DemandFactoryViewProperty = P<SilkWOProdNote>.RegisterView(e => e.DemandFactoryView, p => p.ProductionNote.DemandFactory);

        /// <summary>
        /// Demand factory string read from the notice's DemandFactory.
        /// </summary>
        public string DemandFactoryView
        {
            get { return GetProperty(DemandFactoryViewProperty); }

        }

        /// <summary>
        /// 是否喷水
        /// </summary>
        [Label("是否喷水")]
        public static readonly Property<bool> IsSprayWaterProperty = P<SilkWOProdNote>.RegisterView(e => e.IsSprayWater, p => p.ProductionNote.IsSprayWater);

        /// <summary>
        /// Plain bool view of the notice's IsSprayWater flag.
        /// </summary>
        public bool IsSprayWater
        {
            get { return GetProperty(IsSprayWaterProperty); }

        }

        /// <summary>
        /// 是否涂油
        /// </summary>
        [Label("是否涂油")]
        public static readonly Property<OilingType?> IsOilingProperty = P<SilkWOProdNote>.RegisterView(e => e.IsOiling, p => p.ProductionNote.IsOiling);

        /// <summary>
        /// Despite the Is prefix, this is a nullable OilingType enum, not a bool. Null is a
        /// possible value, so test HasValue or compare against a specific OilingType rather than
        /// treating it as true or false.
        /// </summary>
        public OilingType? IsOiling
        {
            get { return GetProperty(IsOilingProperty); }

        }
        #endregion 属性
    }
}

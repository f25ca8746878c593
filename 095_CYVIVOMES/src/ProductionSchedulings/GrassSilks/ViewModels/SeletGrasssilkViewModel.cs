/*
 * One child row under DisspationRuleViewModel. It describes a grass-silk scheduling line with its
 * silk usage, loss quantities, order and contract identifiers, machine, process, item and planned
 * dates. The row joins its parent through a string-typed Parent reference and points to a
 * GrasssilkScheduling record through a double-typed General reference. Each field is a registered
 * property read and written through the base class helpers, with no backing fields, validation or
 * computed values. The parent exposes these rows through its read-only
 * SeletGrasssilkViewModelList.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using System.Linq.Expressions;
using CYVIVO.Services;
using CYVIVO.ObjectModel;
using CYVIVO.MES.ProductionSchedulings.GrassSilks;

namespace CYVIVO.MES.ProductionSchedulings.Grasssilks.ViewModels
{
    /// <summary>
    /// Marked ChildEntity to match the Parent reference below; rows belong to a
    /// DisspationRuleViewModel's list.
    /// </summary>
    [Serializable, ChildEntity]
    [CYVIVO.ObjectModel.Label("草丝排产放耗")]
    public class SeletGrasssilkViewModel : ViewModel
    {


        #region 属性成员
        [CYVIVO.ObjectModel.Label("放耗")]
        public static readonly IRefIdProperty DisspationRuleViewModelIdProperty = P<SeletGrasssilkViewModel>.RegisterRefId<string>(e => e.DisspationRuleViewModelId, CYVIVO.Domain.ReferenceType.Parent);
        public string DisspationRuleViewModelId
        {
            // The parent id is a string, so this cast must agree with RegisterRefId<string>.
            // ReferenceType.Parent is what ties the row to its owning DisspationRuleViewModel.
            get { return (string)GetRefId(DisspationRuleViewModelIdProperty); }
            set { SetRefId(DisspationRuleViewModelIdProperty, value); }
        }
        public static readonly RefEntityProperty<DisspationRuleViewModel> DisspationRuleViewModelProperty = P<SeletGrasssilkViewModel>.RegisterRef<DisspationRuleViewModel>(e => e.DisspationRuleViewModel, DisspationRuleViewModelIdProperty);
        public DisspationRuleViewModel DisspationRuleViewModel
        {
            // Registered against DisspationRuleViewModelIdProperty, so this entity and the id
            // above are two views of the same parent link.
            get { return GetRefEntity(DisspationRuleViewModelProperty); }
            set { SetRefEntity(DisspationRuleViewModelProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("草丝")]
        public static readonly IRefIdProperty GrasssilkSchedulingIdProperty = P<SeletGrasssilkViewModel>.RegisterRefId<double>(e => e.GrasssilkSchedulingId, CYVIVO.Domain.ReferenceType.General);
		public double GrasssilkSchedulingId
        {
            // The scheduling id is a double, matching RegisterRefId<double>. It is a General
            // reference rather than Parent, so it is an ordinary link, not the ownership link.
            get { return (double)GetRefId(GrasssilkSchedulingIdProperty); }
            set { SetRefId(GrasssilkSchedulingIdProperty, value); }
        }
		public static readonly RefEntityProperty<GrasssilkScheduling> GrasssilkSchedulingProperty = P<SeletGrasssilkViewModel>.RegisterRef<GrasssilkScheduling>(e => e.GrasssilkScheduling, GrasssilkSchedulingIdProperty);
		public GrasssilkScheduling GrasssilkScheduling
        {
            // Paired with GrasssilkSchedulingIdProperty in the same way the parent entity is
            // paired with its id.
            get { return GetRefEntity(GrasssilkSchedulingProperty); }
            set { SetRefEntity(GrasssilkSchedulingProperty, value); }
        }
        /// <summary>
        /// 草丝型号
        /// </summary>
        [CYVIVO.ObjectModel.Label("草丝型号")]
        public static readonly Property<string> PrductModelProperty = P<SeletGrasssilkViewModel>.Register<string>(e => e.PrductModel);

        /// <summary>
        /// 草丝型号
        /// </summary>
        public string PrductModel
        {
            // Stored in its own property rather than read from the linked GrasssilkScheduling, so
            // the two can differ if either changes.
            get { return GetProperty(PrductModelProperty); }
            set { SetProperty(PrductModelProperty, value); }
        }



        /// <summary>
        /// 草丝用量
        /// </summary>
        [CYVIVO.ObjectModel.Label("草丝用量")]
        public static readonly Property<decimal> GrassSilkQtyProperty = P<SeletGrasssilkViewModel>.Register<decimal>(e => e.GrassSilkQty);

        /// <summary>
        /// 草丝用量
        /// </summary>
        public decimal GrassSilkQty
        {
            // Grass-silk usage recorded for this row; NewSilkQty further down holds the new usage,
            // and both are kept side by side.
            get { return GetProperty(GrassSilkQtyProperty); }
            set { SetProperty(GrassSilkQtyProperty, value); }
        }


        /// <summary>
        /// 放耗数量
        /// </summary>
        [CYVIVO.ObjectModel.Label("放耗数量")]
        public static readonly Property<decimal> DissipationQtyProperty = P<SeletGrasssilkViewModel>.Register<decimal>(e => e.DissipationQty);

        /// <summary>
        /// 放耗数量
        /// </summary>
        public decimal DissipationQty
        {
            // Applied loss quantity for this row. The parent has a property with the same name and
            // label, and nothing in either class keeps them in step.
            get { return GetProperty(DissipationQtyProperty); }
            set { SetProperty(DissipationQtyProperty, value); }
        }


        /// <summary>
        /// 标准放耗数量
        /// </summary>
        [CYVIVO.ObjectModel.Label("标准放耗数量")]
        public static readonly Property<decimal> DefaultQtyProperty = P<SeletGrasssilkViewModel>.Register<decimal>(e => e.DefaultQty);

        /// <summary>
        /// 标准放耗数量
        /// </summary>
        public decimal DefaultQty
        {
            // Standard loss quantity, mirroring the parent's DefaultQty in name and label.
            get { return GetProperty(DefaultQtyProperty); }
            set { SetProperty(DefaultQtyProperty, value); }
        }

        /// <summary>
        /// 下单数量
        /// </summary>
        [CYVIVO.ObjectModel.Label("下单数量")]
        public static readonly Property<decimal> QtyProperty = P<SeletGrasssilkViewModel>.Register<decimal>(e => e.Qty);

        /// <summary>
        /// 下单数量
        /// </summary>
        public decimal Qty
        {
            // Labeled as the placed order quantity, unlike the parent's Qty, which is labeled as
            // usage.
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }


        /// <summary>
        /// 团数
        /// </summary>
        [CYVIVO.ObjectModel.Label("团数")]
        public static readonly Property<decimal> CliqueQtyProperty = P<SeletGrasssilkViewModel>.Register<decimal>(e => e.CliqueQty);

        /// <summary>
        /// 团数
        /// </summary>
        public decimal CliqueQty
        {
            // The count labeled 团数 is a decimal rather than an integer, so fractional values are
            // accepted.
            get { return GetProperty(CliqueQtyProperty); }
            set { SetProperty(CliqueQtyProperty, value); }
        }


        /// <summary>
        /// 排产单号
        /// </summary>
        [CYVIVO.ObjectModel.Label("排产单号")]
        public static readonly Property<string> NoProperty = P<SeletGrasssilkViewModel>.Register<string>(e => e.No);

        /// <summary>
        /// 排产单号
        /// </summary>
        public string No
        {
            // Scheduling number, held as text with no format check.
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }


        /// <summary>
        /// 生产订单号
        /// </summary>
        [CYVIVO.ObjectModel.Label("生产订单号")]
        public static readonly Property<string> OrderNoProperty = P<SeletGrasssilkViewModel>.Register<string>(e => e.OrderNo);

        /// <summary>
        /// 生产订单号
        /// </summary>
        public string OrderNo
        {
            // Production order number; OrderQty below is the quantity on that order, kept apart
            // from Qty.
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }
        }


        /// <summary>
        /// 生产订单数量
        /// </summary>
        [CYVIVO.ObjectModel.Label("生产订单数量")]
        public static readonly Property<decimal> OrderQtyProperty = P<SeletGrasssilkViewModel>.Register<decimal>(e => e.OrderQty);

        /// <summary>
        /// 生产订单数量
        /// </summary>
        public decimal OrderQty
        {
            // Original production order quantity; ReductionQty holds the quantity after a change,
            // and this class never subtracts one from the other.
            get { return GetProperty(OrderQtyProperty); }
            set { SetProperty(OrderQtyProperty, value); }
        }

        /// <summary>
        /// 变更后数量
        /// </summary>
        [CYVIVO.ObjectModel.Label("变更后数量")]
        public static readonly Property<decimal> ReductionQtyProperty = P<SeletGrasssilkViewModel>.Register<decimal>(e => e.ReductionQty);

        /// <summary>
        /// 变更后数量
        /// </summary>
        public decimal ReductionQty
        {
            // Going by its label, this is the quantity after the change, not a reduction amount.
            // IsUpdateQty below is the flag labeled as order quantity changed.
            get { return GetProperty(ReductionQtyProperty); }
            set { SetProperty(ReductionQtyProperty, value); }
        }


        /// <summary>
        /// 新草丝用量
        /// </summary>
        [CYVIVO.ObjectModel.Label("新草丝用量")]
        public static readonly Property<decimal> NewSilkQtyProperty = P<SeletGrasssilkViewModel>.Register<decimal>(e => e.NewSilkQty);

        /// <summary>
        /// 新草丝用量
        /// </summary>
        public decimal NewSilkQty
        {
            // Usage of new grass silk, kept apart from GrassSilkQty; no code here computes it.
            get { return GetProperty(NewSilkQtyProperty); }
            set { SetProperty(NewSilkQtyProperty, value); }
        }

        /// <summary>
        /// 订单数量变更
        /// </summary>
        [CYVIVO.ObjectModel.Label("订单数量变更")]
        public static readonly Property<bool> IsUpdateQtyProperty = P<SeletGrasssilkViewModel>.Register<bool>(e => e.IsUpdateQty);

        /// <summary>
        /// 订单数量变更
        /// </summary>
        public bool IsUpdateQty
        {
            // Flag labeled as order quantity changed; as a non-nullable bool it has no way to mark
            // an unknown state.
            get { return GetProperty(IsUpdateQtyProperty); }
            set { SetProperty(IsUpdateQtyProperty, value); }
        }

        /// <summary>
        /// 机台
        /// </summary>
        [CYVIVO.ObjectModel.Label("机台")]
        public static readonly Property<string> MachineProperty = P<SeletGrasssilkViewModel>.Register<string>(e => e.Machine);

        /// <summary>
        /// 机台
        /// </summary>
        public string Machine
        {
            // Machine and process are plain strings, not references, so nothing here checks them
            // against other records.
            get { return GetProperty(MachineProperty); }
            set { SetProperty(MachineProperty, value); }
        }

        /// <summary>
        /// 工序名称
        /// </summary>
        [CYVIVO.ObjectModel.Label("工序")]
        public static readonly Property<string> ProcessNameProperty = P<SeletGrasssilkViewModel>.Register<string>(e => e.ProcessName);

        /// <summary>
        /// 工序名称
        /// </summary>
        public string ProcessName
        {
            get { return GetProperty(ProcessNameProperty); }
            set { SetProperty(ProcessNameProperty, value); }
        }


        /// <summary>
        /// 物料编码
        /// </summary>
        [CYVIVO.ObjectModel.Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SeletGrasssilkViewModel>.Register<string>(e => e.ItemCode);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // Item code and item name are stored independently; this class neither links them to
            // each other nor to an item record.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }


        /// <summary>
        /// 物料名称
        /// </summary>
        [CYVIVO.ObjectModel.Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<SeletGrasssilkViewModel>.Register<string>(e => e.ItemName);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }


        /// <summary>
        /// 计划开始日期
        /// </summary>
        [CYVIVO.ObjectModel.Label("计划开始日期")]
        public static readonly Property<DateTime?> StartPlanDateProperty = P<SeletGrasssilkViewModel>.Register<DateTime?>(e => e.StartPlanDate);

        /// <summary>
        /// 计划开始日期
        /// </summary>
        public DateTime? StartPlanDate
        {
            // Start and end dates are nullable, so either may be unset, and no check here keeps
            // the start before the end.
            get { return GetProperty(StartPlanDateProperty); }
            set { SetProperty(StartPlanDateProperty, value); }
        }

        /// <summary>
        /// 计划结束日期
        /// </summary>
        [CYVIVO.ObjectModel.Label("计划结束日期")]
        public static readonly Property<DateTime?> EndPlanDateProperty = P<SeletGrasssilkViewModel>.Register<DateTime?>(e => e.EndPlanDate);

        /// <summary>
        /// 计划结束日期
        /// </summary>
        public DateTime? EndPlanDate
        {
            get { return GetProperty(EndPlanDateProperty); }
            set { SetProperty(EndPlanDateProperty, value); }
        }


        /// <summary>
        /// 合同号
        /// </summary>
        [CYVIVO.ObjectModel.Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<SeletGrasssilkViewModel>.Register<string>(e => e.ContractNo);

        /// <summary>
        /// 合同号
        /// </summary>
        public string ContractNo
        {
            // Contract number and line number are both text, so line numbers compare as strings:
            // under ordinal comparison "10" comes before "2".
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }


        /// <summary>
        /// 合同行号
        /// </summary>
        [CYVIVO.ObjectModel.Label("合同行号")]
        public static readonly Property<string> ContractLineNoProperty = P<SeletGrasssilkViewModel>.Register<string>(e => e.ContractLineNo);

        /// <summary>
        /// 合同行号
        /// </summary>
        public string ContractLineNo
        {
            get { return GetProperty(ContractLineNoProperty); }
            set { SetProperty(ContractLineNoProperty, value); }
        }







        #endregion



        #region 构造函数
        /// <summary>
        /// Sets nothing, so the parent and scheduling links are not assigned by this constructor.
        /// </summary>
        public SeletGrasssilkViewModel() { }
        #endregion
    }
}

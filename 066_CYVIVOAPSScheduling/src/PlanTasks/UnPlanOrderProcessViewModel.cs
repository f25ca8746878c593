/*
 * Defines a read-only entity giving, for each process tech task, the total quantity already
 * planned. It maps that entity onto a grouped query over PlanTaskDetail, so each row sums the
 * PlanAmount of every detail pointing to the same ProcessTechTaskId.
 */
using System;
using System.Data;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    /// <summary>
    /// 未排工艺数视图模型
    /// </summary>
    [Serializable]
    [RootEntity]
    public class UnPTOrderQtyViewModel : Entity<double>
    {
        /// <summary>
        /// 注册属性
        /// </summary>
        public static readonly Property<double> ProcessTechOrderIdProperty =
            P<UnPTOrderQtyViewModel>.Register(e => e.ProcessTechOrderId);

        /// <summary>
        /// 注册属性
        /// </summary>
        public static readonly Property<decimal> ArrageQtyProperty =
            P<UnPTOrderQtyViewModel>.Register(e => e.ArrageQty);

        /// <summary>
        /// 工序Id
        /// </summary>
        public double ProcessTechOrderId
        {
            get { return GetProperty(ProcessTechOrderIdProperty); }
            set { SetProperty(ProcessTechOrderIdProperty, value); }
        }

        /// <summary>
        /// 已派工数量
        /// </summary>
        public decimal ArrageQty
        {
            get { return GetProperty(ArrageQtyProperty); }
            set { SetProperty(ArrageQtyProperty, value); }
        }
    }

    /// <summary>
    /// 已排数量
    /// </summary>
    internal class UnPTOrderQtyViewModelEntityConfig : EntityConfig<UnPTOrderQtyViewModel>
    {
        /// <summary>
        /// 默认配置
        /// </summary>
        protected override void ConfigMeta()
        {
            // The row Id and ProcessTechOrderId both come from ProcessTechTaskId, which gives one
            // row per task. Details of 30 and 20 for task 7 produce the row Id 7 with ArrageQty
            // 50. Tasks with no detail rows have no row at all.
            Func<IQuery> query = () => DB.Query<PlanTaskDetail>("ptd1")
                .Select(b1 => new
                {
                    Id = b1.ProcessTechTaskId,
                    Process_Tech_Order_Id = b1.ProcessTechTaskId,
                    Arrage_Qty = FunctionExtension.SUM(b1.PlanAmount)
                }).GroupBy(b1 => new { ProcessTechTaskId = b1.ProcessTechTaskId })
                .ToQuery();
            // Both registered properties are mapped onto the view's columns, and the rows are
            // treated as a flat list.
            Meta.MapView(query).MapAllProperties();
            Meta.IsTreeEntity = false;
        }
    }
}

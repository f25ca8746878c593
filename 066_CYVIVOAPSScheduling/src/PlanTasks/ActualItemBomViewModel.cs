/*
 * Holds one row of the grouped view built in ActualItemBom.Meta.cs: the required quantity of an
 * item under a process tech order. Each value is kept in a registered Property and read and
 * written through GetProperty and SetProperty. The double key is filled from the process tech
 * order id.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Query;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    /// <summary>
    /// 计划，订单即时齐套检查物料需求数量
    /// </summary>
    [Serializable]
    [RootEntity]    
    public class ActualItemBomViewModel : Entity<double>
    {
        //物料Id
        public static readonly Property<double> ItemIdProperty = P<ActualItemBomViewModel>.Register(e => e.ItemId);
        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }


        //物料来源
        public static readonly Property<ItemSourceType?> ItemSourceTypeProperty = P<ActualItemBomViewModel>.Register(e => e.ItemSourceType);
        /// <summary>
        /// Nullable. It is read from the joined item's source type, which is also one of the
        /// grouping keys.
        /// </summary>
        public ItemSourceType? ItemSourceType
        {
            get { return GetProperty(ItemSourceTypeProperty); }
            set { SetProperty(ItemSourceTypeProperty, value); }
        }

        //需求数量
        public static readonly Property<decimal> RequireQtyProperty = P<ActualItemBomViewModel>.Register(e => e.RequireQty);
        /// <summary>
        /// Holds the maximum RequireQty across the BOM rows that share this item, order and source
        /// type, not their sum.
        /// </summary>
        public decimal RequireQty
        {
            get { return GetProperty(RequireQtyProperty); }
            set { SetProperty(RequireQtyProperty, value); }
        }

        //制程工艺单ID
        public static readonly Property<double> ProcessTechOrderIdProperty = P<ActualItemBomViewModel>.Register(e => e.ProcessTechOrderId);
        public double ProcessTechOrderId
        {
            get { return GetProperty(ProcessTechOrderIdProperty); }
            set { SetProperty(ProcessTechOrderIdProperty, value); }
        }
    }
}

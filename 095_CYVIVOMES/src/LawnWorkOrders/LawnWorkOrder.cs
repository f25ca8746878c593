/*
 * Defines the lawn work order as a root entity derived from WorkOrder. It adds only an optional
 * production design id, kept in the managed property store.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Core.Processs;
using System.ComponentModel.DataAnnotations;
using CYVIVO.ObjectModel;
using CYVIVO.MES.WorkOrders;

namespace CYVIVO.MES.LawnWorkOrders
{
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(WorkOrder.No))]
    [Label("草坪工单")]
    public class LawnWorkOrder : WorkOrder
    {
        public LawnWorkOrder() { }

        #region Properties

        [Label("生产设计")]
        public static readonly CYVIVO.Domain.Property<double?> ProductionDesignIdProperty = P<LawnWorkOrder>.Register(e => e.ProductionDesignId);
        /// <summary>
        /// This is nullable, so a work order may have no production design; it is a plain id, not a
        /// loaded reference.
        /// </summary>
        public double? ProductionDesignId
        {
            get => GetProperty(ProductionDesignIdProperty);
            set => SetProperty(ProductionDesignIdProperty, value);
        }
        #endregion
    }
}

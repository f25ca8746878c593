/*
 * Represents one row of the operation-plan intermediate table as a serializable, queryable root
 * entity derived from DownloadBaseEntity. Each column is a static Property<string> registered
 * through P<WorkOrderRoutingInf>.Register, with a lambda naming its accessor. Each accessor reads
 * and writes only through GetProperty and SetProperty with that registered descriptor. Every field
 * is typed as string, including the quantity and the identifiers, so any numeric meaning is left
 * to the code that uses the entity.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download.WorkOrders
{
    /// <summary>
    /// 工序计划中间表
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("工序计划中间表")]
    public class WorkOrderRoutingInf : DownloadBaseEntity
    {
        #region 属性

        /// <summary>
        /// The lambda passed to Register names the FBillNo accessor by expression, which pairs this
        /// descriptor with that property, and the Label attribute above gives its display text.
        /// </summary>
        [Label("单据编号")]
        public static readonly Property<string> FBillNoProperty = P<WorkOrderRoutingInf>.Register(e => e.FBillNo);
        public string FBillNo
        {
            // Reads through the registered descriptor, so the value is kept in the base entity's
            // property storage rather than in a field of this class.
            get { return GetProperty(FBillNoProperty); }
            // Writes go through SetProperty with the same descriptor, so the getter and setter
            // must name the same Property field.
            set { SetProperty(FBillNoProperty, value); }
        }

        [Label("生产订单号")]
        public static readonly Property<string> FMONumberProperty = P<WorkOrderRoutingInf>.Register(e => e.FMONumber);
        public string FMONumber
        {
            get { return GetProperty(FMONumberProperty); }
            set { SetProperty(FMONumberProperty, value); }
        }

        /// <summary>
        /// The order line sequence is a string rather than a number, so any comparison of it is
        /// textual unless the caller converts it.
        /// </summary>
        [Label("生产订单行号")]
        public static readonly Property<string> FMOEntrySeqProperty = P<WorkOrderRoutingInf>.Register(e => e.FMOEntrySeq);
        public string FMOEntrySeq
        {
            get { return GetProperty(FMOEntrySeqProperty); }
            set { SetProperty(FMOEntrySeqProperty, value); }
        }

        [Label("工序号")]
        public static readonly Property<string> FOperNumberProperty = P<WorkOrderRoutingInf>.Register(e => e.FOperNumber);
        public string FOperNumber
        {
            get { return GetProperty(FOperNumberProperty); }
            set { SetProperty(FOperNumberProperty, value); }
        }

        [Label("工作中心")]
        public static readonly Property<string> FWorkCenterIdProperty = P<WorkOrderRoutingInf>.Register(e => e.FWorkCenterId);
        public string FWorkCenterId
        {
            get { return GetProperty(FWorkCenterIdProperty); }
            set { SetProperty(FWorkCenterIdProperty, value); }
        }

        [Label("作业")]
        public static readonly Property<string> FProcessIdProperty = P<WorkOrderRoutingInf>.Register(e => e.FProcessId);
        public string FProcessId
        {
            get { return GetProperty(FProcessIdProperty); }
            set { SetProperty(FProcessIdProperty, value); }
        }

        [Label("工序控制码")]
        public static readonly Property<string> FOptCtrlCodeIdProperty = P<WorkOrderRoutingInf>.Register(e => e.FOptCtrlCodeId);
        public string FOptCtrlCodeId
        {
            get { return GetProperty(FOptCtrlCodeIdProperty); }
            set { SetProperty(FOptCtrlCodeIdProperty, value); }
        }

        [Label("生产订单分录内码")]
        public static readonly Property<string> FMOEntryIDProperty = P<WorkOrderRoutingInf>.Register(e => e.FMOEntryID);
        public string FMOEntryID
        {
            get { return GetProperty(FMOEntryIDProperty); }
            set { SetProperty(FMOEntryIDProperty, value); }
        }

        /// <summary>
        /// The quantity is held as a string, so consumers must parse it and handle empty or
        /// non-numeric text themselves.
        /// </summary>
        [Label("工序数量")]
        public static readonly Property<string> FMOQtyProperty = P<WorkOrderRoutingInf>.Register(e => e.FMOQty);
        public string FMOQty
        {
            get { return GetProperty(FMOQtyProperty); }
            set { SetProperty(FMOQtyProperty, value); }
        }

        [Label("表头ID")]
        public static readonly Property<string> FIDProperty = P<WorkOrderRoutingInf>.Register(e => e.FID);
        public string FID
        {
            get { return GetProperty(FIDProperty); }
            set { SetProperty(FIDProperty, value); }
        }

        [Label("工序明细Id")]
        public static readonly Property<string> FDetailIDProperty = P<WorkOrderRoutingInf>.Register(e => e.FDetailID);
        public string FDetailID
        {
            get { return GetProperty(FDetailIDProperty); }
            set { SetProperty(FDetailIDProperty, value); }
        }

        /// <summary>
        /// This descriptor is registered against FSubDetailID and is separate from
        /// FDetailIDProperty, even though both carry the same label text.
        /// </summary>
        [Label("工序明细Id")]
        public static readonly Property<string> FSubDetailIDProperty = P<WorkOrderRoutingInf>.Register(e => e.FSubDetailID);
        public string FSubDetailID
        {
            get { return GetProperty(FSubDetailIDProperty); }
            set { SetProperty(FSubDetailIDProperty, value); }
        }

        /// <summary>
        /// Like every other property here, this one follows the same register, get and set pattern,
        /// and a new column would be added the same way inside this region.
        /// </summary>
        [Label("工序版本")]
        public static readonly Property<string> FRouteIdFNumberProperty = P<WorkOrderRoutingInf>.Register(e => e.FRouteIdFNumber);
        public string FRouteIdFNumber
        {
            get { return GetProperty(FRouteIdFNumberProperty); }
            set { SetProperty(FRouteIdFNumberProperty, value); }
        }

        #endregion
    }
}

/*
 * Describes one row of the INF_DELIVERY_PLAN staging table as a root entity that can be queried by
 * criteria and is built on DownloadBaseEntity. Each column is a static Property registered through
 * P<DeliveryPlanInf>.Register, with a lambda naming the instance property. Each instance property
 * reads and writes only through GetProperty and SetProperty on that static field, and the class
 * declares no backing fields. DeliveryPlanInfConfig then maps every registered property to the
 * table in one call. Every property declared here is a string, including quantity and dates, so
 * callers must convert and validate the values themselves.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download.DeliveryPlans
{
    /// <summary>
    /// 发运订单中间表
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [CYVIVO.ObjectModel.Label("发运订单中间表")]
    public class DeliveryPlanInf : DownloadBaseEntity
    {

        /// <summary>
        /// 单据编号
        /// </summary>
        [CYVIVO.ObjectModel.Label("单据编号")]
        public readonly static Property<string> FBillNoProperty = P<DeliveryPlanInf>.Register(e => e.FBillNo);


        /// <summary>
        /// Adding a column takes two pieces: a registered static field and an accessor pair that
        /// passes that same field. The accessor keeps no value of its own.
        /// </summary>
        public string FBillNo { get { return GetProperty(FBillNoProperty); } set { SetProperty(FBillNoProperty, value); } }

        /// <summary>
        /// 物料行号
        /// </summary>
        [CYVIVO.ObjectModel.Label("物料行号")]
        public readonly static Property<string> FMaterialSeqProperty = P<DeliveryPlanInf>.Register(e => e.FMaterialSeq);


        public string FMaterialSeq { get { return GetProperty(FMaterialSeqProperty); } set { SetProperty(FMaterialSeqProperty, value); } }

        /// <summary>
        /// 物料编码
        /// </summary>
        [CYVIVO.ObjectModel.Label("物料编码")]
        public readonly static Property<string> FMaterialIdProperty = P<DeliveryPlanInf>.Register(e => e.FMaterialId);


        public string FMaterialId { get { return GetProperty(FMaterialIdProperty); } set { SetProperty(FMaterialIdProperty, value); } }

        /// <summary>
        /// 明细内码
        /// </summary>
        [CYVIVO.ObjectModel.Label("明细内码")]
        public readonly static Property<string> FOrderEntryIdProperty = P<DeliveryPlanInf>.Register(e => e.FOrderEntryId);


        public string FOrderEntryId { get { return GetProperty(FOrderEntryIdProperty); } set { SetProperty(FOrderEntryIdProperty, value); } }

        /// <summary>
        /// 单位
        /// </summary>
        [CYVIVO.ObjectModel.Label("单位")]
        public readonly static Property<string> FPriceUnitIdProperty = P<DeliveryPlanInf>.Register(e => e.FPriceUnitId);


        public string FPriceUnitId { get { return GetProperty(FPriceUnitIdProperty); } set { SetProperty(FPriceUnitIdProperty, value); } }

        /// <summary>
        /// 销售数量
        /// </summary>
        [CYVIVO.ObjectModel.Label("销售数量")]
        public readonly static Property<string> FQtyProperty = P<DeliveryPlanInf>.Register(e => e.FQty);


        /// <summary>
        /// Quantity is text, so any sum or comparison must parse it first. Compared as strings,
        /// "10" sorts before "9". An empty or non-numeric value only fails when a caller parses it.
        /// </summary>
        public string FQty { get { return GetProperty(FQtyProperty); } set { SetProperty(FQtyProperty, value); } }

        /// <summary>
        /// 要货日期
        /// </summary>
        [CYVIVO.ObjectModel.Label("要货日期")]
        public readonly static Property<string> FDeliveryDateProperty = P<DeliveryPlanInf>.Register(e => e.FDeliveryDate);


        /// <summary>
        /// The requested date, the approve date, and the ready-to-ship date F_evtatro_YJRKRQ are all
        /// strings, so comparing them depends on a shared text format.
        /// </summary>
        public string FDeliveryDate { get { return GetProperty(FDeliveryDateProperty); } set { SetProperty(FDeliveryDateProperty, value); } }

        /// <summary>
        /// 客户
        /// </summary>
        [CYVIVO.ObjectModel.Label("客户")]
        public readonly static Property<string> FCustIdProperty = P<DeliveryPlanInf>.Register(e => e.FCustId);


        /// <summary>
        /// Customer and warehouse are plain code strings, not references to other entities, so this
        /// class never checks that a matching record exists.
        /// </summary>
        public string FCustId { get { return GetProperty(FCustIdProperty); } set { SetProperty(FCustIdProperty, value); } }

        /// <summary>
        /// 仓库
        /// </summary>
        [CYVIVO.ObjectModel.Label("仓库")]
        public readonly static Property<string> FSOStockIdProperty = P<DeliveryPlanInf>.Register(e => e.FSOStockId);


        public string FSOStockId { get { return GetProperty(FSOStockIdProperty); } set { SetProperty(FSOStockIdProperty, value); } }

        /// <summary>
        /// 下单日期
        /// </summary>
        [CYVIVO.ObjectModel.Label("下单日期")]
        public readonly static Property<string> FApproveDateProperty = P<DeliveryPlanInf>.Register(e => e.FApproveDate);


        public string FApproveDate { get { return GetProperty(FApproveDateProperty); } set { SetProperty(FApproveDateProperty, value); } }

        /// <summary>
        /// PI号
        /// </summary>
        [CYVIVO.ObjectModel.Label("PI号")]
        public readonly static Property<string> F_evtatro_PIHAOProperty = P<DeliveryPlanInf>.Register(e => e.F_evtatro_PIHAO);


        public string F_evtatro_PIHAO { get { return GetProperty(F_evtatro_PIHAOProperty); } set { SetProperty(F_evtatro_PIHAOProperty, value); } }

        /// <summary>
        /// 可发货日期
        /// </summary>
        [CYVIVO.ObjectModel.Label("可发货日期")]
        public readonly static Property<string> F_evtatro_YJRKRQProperty = P<DeliveryPlanInf>.Register(e => e.F_evtatro_YJRKRQ);


        public string F_evtatro_YJRKRQ { get { return GetProperty(F_evtatro_YJRKRQProperty); } set { SetProperty(F_evtatro_YJRKRQProperty, value); } }

        /// <summary>
        /// 生产安排
        /// </summary>
        [CYVIVO.ObjectModel.Label("生产安排")]
        public readonly static Property<string> F_evtatro_Note_SCAPProperty = P<DeliveryPlanInf>.Register(e => e.F_evtatro_Note_SCAP);


        public string F_evtatro_Note_SCAP { get { return GetProperty(F_evtatro_Note_SCAPProperty); } set { SetProperty(F_evtatro_Note_SCAPProperty, value); } }

    }


    internal class DeliveryPlanInfConfig : EntityConfig<DeliveryPlanInf>
    {
        protected override void ConfigMeta()
        {
            // MapTable sets the table name INF_DELIVERY_PLAN, and MapAllProperties maps every
            // registered property of the entity. A property added to the class is therefore mapped
            // without a per-column entry here.
            Meta.MapTable("INF_DELIVERY_PLAN").MapAllProperties();
            // Phantom support is switched on after the mapping, on the same Meta. This
            // configuration matches ErpPurchaseOrderInfConfig except for the table name.
            Meta.EnablePhantoms();
        }
    }
}

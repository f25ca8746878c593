/*
 * Records one serial number checked under a work order, persisted in WO_INS_SN, and owns a child
 * list of per-item inspection details. The work order link pairs a stored id with a reference
 * built on it. The detail list is tied to this root by the parent id that each
 * WorkOrderInspectionSnDtl declares.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    [System.Serializable]
    [RootEntity]
    [Label("工单生产检验序列号")]
    public class WorkOrderInspectionSn : DataEntity
    {
        #region 域属性&域方法

        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<WorkOrderInspectionSn>.RegisterRefId(e => e.WorkOrderId);
        /// <summary>
        /// The id is cast to double from GetRefId and is shared with WorkOrderProperty, which is
        /// registered on it.
        /// </summary>
        public double WorkOrderId
        {
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }

        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<WorkOrderInspectionSn>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        [Label("序列号")]
        public static readonly Property<string> LabelNoProperty = P<WorkOrderInspectionSn>.Register(e => e.LabelNo);
        /// <summary>
        /// This is the serial number text for the record. Nothing in this class checks it for
        /// format or uniqueness.
        /// </summary>
        public string LabelNo
        {
            get { return GetProperty(LabelNoProperty); }
            set { SetProperty(LabelNoProperty, value); }
        }

        #region 生产检验明细子表

        /// <summary>
        /// The list has only a getter backed by GetLazyList, so callers work with the list instance
        /// the property returns and cannot replace it.
        /// </summary>
        public static readonly ListProperty<EntityList<WorkOrderInspectionSnDtl>> InspectionSnDtlListProperty = P<WorkOrderInspectionSn>.RegisterList(e => e.InspectionSnDtlList);
        /// <summary>
        /// 获取 生产检验明细
        /// </summary>
        public EntityList<WorkOrderInspectionSnDtl> InspectionSnDtlList { get { return GetLazyList(InspectionSnDtlListProperty); } }

        #endregion 生产检验明细子表
        #endregion 域属性&域方法
    }

    internal class WorkOrderInspectionSnConfig : EntityConfig<WorkOrderInspectionSn>
    {
        protected override void ConfigMeta()
        {
            // The table name and the mapping of all registered properties are configured together
            // on one Meta.
            Meta.MapTable("WO_INS_SN").MapAllProperties().EnablePhantoms();
        }
    }
}

/*
 * Backs repair collection. It holds the defects registered during repair in a list composed into
 * the view model. CanSubmit allows saving only when a work order is set. SaveRepairRecord takes
 * only the defects that are new or changed and hands them to the fail-process bill controller.
 * That controller records them against the work order.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.FailProcess;
using CYVIVO.MES.FailRecords;
using CYVIVO.ObjectModel;
using System;
using System.Linq;

namespace CYVIVO.Wpf.MES.WIP.Repairs
{
    /// <summary>
    /// 维修采集：维修中登记的不良（RepairDefectList），暂存时新登记或改过的不良记入工单的不良处置单
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("维修采集")]
    public class RepairViewModel : DataCollectionViewModel<CYVIVO.MES.WIP.Repairs.RepairController>
    {
        /// <summary>
        /// Registered as a composition with a provider that returns an empty list, so it holds only
        /// the defects added on this screen.
        /// </summary>
        [Label("维修不良")]
        public static readonly ListProperty<EntityList<FailRecordViewModel>> RepairDefectListProperty =
            P<RepairViewModel>.RegisterList(e => e.RepairDefectList, new ListPropertyMeta
            {
                HasManyType = HasManyType.Composition,
                DataProvider = new ListLoaderProvider(e => new EntityList<FailRecordViewModel>())
            });

        /// <summary>
        /// 维修不良
        /// </summary>
        public EntityList<FailRecordViewModel> RepairDefectList
        {
            get { return GetLazyList(RepairDefectListProperty); }
        }

        /// <summary>
        /// 有工单时才能暂存、提交（不良记录记在工单下）
        /// </summary>
        public virtual bool CanSubmit()
        {
            return this.WorkOrderId != null;
        }

        /// <summary>
        /// 暂存维修信息：新登记或改过的不良记入工单的不良处置单
        /// </summary>
        public virtual void SaveRepairRecord()
        {
            // Unchanged rows are filtered out. If nothing is dirty, an empty list is still passed
            // to CreateFailProcessBill.
            var records = RepairDefectList.Where(p => p.IsDirty).AsEntityList();
            AppRuntime.Service.Resolve<FailProcessBillController>().CreateFailProcessBill(records);
        }
    }
}

/*
 * Groups what a repair-completion save sends together: the Repair, its related-bill entities, and
 * fitting change detail view models, all in one serializable object.
 */
using CYVIVO.Domain;
using CYVIVO.EMS.Fittings.Changes.ViewModels;
using CYVIVO.EMS.Repairs.Manages;
using System;
using System.Collections.Generic;

namespace CYVIVO.EMS.Repairs.Manages.ViewModels
{
    /// <summary>
    /// 维修完工时的保存。
    /// </summary>
    [Serializable]
    public class FixSaveCommandInfo
    {
        public Repair Repair { get; set; }
        public EntityList<CYVIVO.EMS.Repairs.Manages.RepairRelateBill> RepairLinkTableList { get; set; }
        public List<CYVIVO.EMS.Fittings.Changes.ViewModels.FittingChangeDetailViewModel> ReplaceVMList { get; set; }
    }
}

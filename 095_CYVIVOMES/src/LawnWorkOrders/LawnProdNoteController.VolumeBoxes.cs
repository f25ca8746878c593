/*
 * Resolves the work orders behind a production note, copies work-order delivery dates onto the
 * lawn production notes, and expands a note's production volumes into box-level sortie records.
 * Work orders are found by walking from the note to its note-volume links, then to the volumes'
 * work-order detail rows, and finally to the work orders. For delivery dates, the caller's
 * work-order infos are grouped by linked note number, and the earliest date in each group is
 * written. Sortie generation reads the note's volumes and turns each box range into numbered
 * entries through GetVolumeNoSortie and GetNos. It then groups those entries and bulk-inserts rows
 * stamped by CreateNewVolumeNoSortie.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CSRedis;
using NPOI.POIFS.Crypt;
using CYVIVO.Common;
using CYVIVO.Common.Domain;
using CYVIVO.Common.InvOrg;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Data;
using CYVIVO.Defects.Defects;
using CYVIVO.Domain;
using CYVIVO.EventMessages.MES.LawnProdNotes;
using CYVIVO.EventMessages.MES.LawnProdNotes.Models;
using CYVIVO.Items.Items.Enums;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionVolumes.Data;
using CYVIVO.MES.ProductionVolumes.Enums;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Tech.Processs;
#endregion


namespace CYVIVO.MES.LawnWorkOrders
{
	public partial class LawnProdNoteController: DomainController, ILawnProdNote
	{
		
		/// <summary>
		/// Returns the distinct work orders reached through the note's volumes, with view
		/// properties eagerly loaded.
		/// </summary>
		public virtual EntityList<WorkOrder> GetWorkOrdersByProductionNoteId(double noteId)
		{
			EntityList<WorkOrder> workOrders = new EntityList<WorkOrder>();
			
			EntityList<MES.ProductionNotes.ProductNodeVolumns.ProductNoteVolume> productionNoteVolumes =    Query<MES.ProductionNotes.ProductNodeVolumns.ProductNoteVolume>().Where(n=> n.ProdNoteId== noteId).ToList();

			// Distinct keeps the Contains list short when several links point at the same volume.
			var productionVolumeIdList = productionNoteVolumes.Select(p => p.ProductionVolumeId)
				.Distinct().ToList();

			EntityList<MES.ProductionVolumes.ProductionWorkOrderDtl> productionWorkOrderDtls =
				Query<MES.ProductionVolumes.ProductionWorkOrderDtl>().Where(n => productionVolumeIdList.Contains(n.ProductionVolumeId))
				.ToList();

			var workOrderIdList = productionWorkOrderDtls.Select(p => p.WorkOrderId).Distinct().ToList();

			workOrders = Query<WorkOrder>().Where(p => workOrderIdList.Contains(p.Id))
				.ToList( eagerLoadOptions: new EagerLoadOptions()
					.LoadWithViewProperty());
			
			return workOrders;
		}
		
		
	/// <summary>
	/// Null or empty input returns at once without touching the database.
	/// </summary>
	virtual public void UpdateNoteDeliveryDate(List<LawnProdNoteWoInfo> infos) {
        if (infos == null || infos.Count == 0) return;
        var woIds = infos.Select(p => p.WoId).Distinct().ToList();
        var lawnProdNoteWOs = woIds.SplitContains(splitWoIds =>Query<LawnWOProdNote>().Where(p =>splitWoIds.Contains(p.LawnWorkOrderId)
            && p.ProductionNote.NoteType == ProdNoteType.LawnFactory)
            .Select(p => new { PROD_NOTE_NO_VIEW = p.ProductionNote.No, LAWN_WORK_ORDER_ID = p.LawnWorkOrderId })
            .ToList());
        // One note number can cover several work orders, so the links are grouped by note number.
        var noWoDic = lawnProdNoteWOs.ToLookup(p => p.ProdNoteNoView, p => p.LawnWorkOrderId);
		   var processController = AppRuntime.Service.Resolve<ProcessController>();
        var processes = processController.GetProcessByPrimaryNames(
            new List<ProcessNameEnum>() { ProcessNameEnum.BackGlueMaterial, ProcessNameEnum.PreWork }, null);
        // Ids are cast to nullable doubles so they can be compared with ProcessId in the update
        // filters below.
        var processIds = processes.Select(p => (double?)p.Id).Distinct().ToList();
        var backGlueProcessIds = processes.Where(p => p.PrimaryName == ProcessNameEnum.BackGlueMaterial)
            .Select(p => (double?)p.Id).Distinct().ToList();
        foreach (var item in noWoDic) {
            var no = item.Key;
            var lookupWoIds = item.Select(p=>p).Distinct().ToList();
            // Takes the earliest delivery date among the infos whose work order belongs to this
            // note number. If the note links work orders 5 and 7, whichever of their two dates is
            // earlier is written.
            var deliveryDate = infos.Where(p => lookupWoIds.Contains(p.WoId)).Min(p => p.DeliveryDate);
            // Every note with this number that is either a lawn factory note or belongs to the
            // back-glue or pre-work process gets the same date.
            DB.Update<ProductionNote>().Where(p => p.No == no).Where(p=>p.NoteType == ProdNoteType.LawnFactory||processIds.Contains(p.ProcessId))
                .Set(p => p.DeliveryDate, deliveryDate)
                .Execute();
            // Skipped when no back-glue process was found. Otherwise the workshop notes of that
            // process with this number are flagged as top.
            if (backGlueProcessIds.Count > 0)
                DB.Update<ProductionNote>().Where(p => p.No == no).Where(p => p.NoteType == ProdNoteType.LawnWorkShop&& backGlueProcessIds.Contains(p.ProcessId))
                    .Set(p => p.IsTop, true).Execute();
        }
    }

	/// <summary>
	/// Runs once per note: if any sortie row already exists for the note, it returns without
	/// inserting, so repeated calls add no duplicates.
	/// </summary>
	private void GenerateVolumeNoSortie(double noteId)
	{
		if (Query<MES.ProductionVolumes.VolumeNoSortie>().Where(p=>p.ProductionNoteId == noteId).Count()>0)
			return;
		var volumeDatas = (Query<MES.ProductionVolumes.ProductionVolume>()
            .Join<MES.ProductionNotes.ProductNodeVolumns.ProductNoteVolume>((v, n) => v.Id == n.ProductionVolumeId)
            .Where<MES.ProductionNotes.ProductNodeVolumns.ProductNoteVolume>((v, n) => n.ProdNoteId == noteId)
            .Select(p => new
            {
                Id = p.Id,
                VolumeNo = p.VolumeNo,
                Prefix = p.Prefix,
                MergeVolumeNo=p.MergeVolumeNo,
                GrassVolumeType = p.GrassVolumeType,
                SingleBoxQty = p.SingleBoxQty,
                StartBoxNum = p.StartBoxNum,
                EndBoxNum = p.EndBoxNum
            })).ToList<ProductionVolumeData>();
        var sortieData = new List<VolumeNoSortieData>();
        volumeDatas.ForEach(x => sortieData.AddRange(GetVolumeNoSortie(x)));
        var noSorties = new EntityList<MES.ProductionVolumes.VolumeNoSortie>();
        // One database time is shared by every row created in this run.
        var now = RepositoryFactory.Find<MES.ProductionVolumes.VolumeNoSortie>().GetDbTime();
        // Non-merged entries group by their own box number and merged entries by their merge
        // volume number, and both are further split by grass type and box quantity.
        sortieData.GroupBy(p => new { p.IsMerge, p.GroupVolumeNo, p.GrassVolumeType, p.SingleBoxQty })
         .ForEach(g =>
         {
                var groupSortie = CreateNewVolumeNoSortie(now);
             groupSortie.ProductionNoteId = noteId;
             groupSortie.GrassVolumeType = g.Key.GrassVolumeType;
             // Mosaic volumes become tile sorties and all other grass types become rolls.
             groupSortie.VolumeType = g.Key.GrassVolumeType == GrassVolumeType.Mosaic ? MES.ProductionVolumes.Enums.VolumeSortieType.Tile : MES.ProductionVolumes.Enums.VolumeSortieType.Roll;
             groupSortie.No = g.Key.GroupVolumeNo;
             // Volume numbers and volume ids are each sorted and de-duplicated before joining,
             // with "&" and "," respectively.
             groupSortie.VolumeNoSeg = string.Join("&", g.ToList().Select(p => p.VolumeNoSeg).OrderBy(p => p).Distinct());
             groupSortie.VolumeNoCode = string.Join(",", g.ToList().Select(p => p.VolumeId).OrderBy(p => p).Distinct());
             // The first entry's volume id stands for the whole group.
             groupSortie.VolumeId = g.ToList().First().VolumeId;
             // For a merged group, one Self row is created per box, numbered with that box's own
             // sortie number.
             if (g.Key.IsMerge)
             {
                 groupSortie.MergeType = MES.ProductionVolumes.Enums.VolumeSortieMergeType.Merge;
                 g.ForEach(s =>
                 {
                     var vSortie = CreateNewVolumeNoSortie(now);
                     vSortie.ProductionNoteId = noteId;
                     vSortie.MergeType = MES.ProductionVolumes.Enums.VolumeSortieMergeType.Self;
                     vSortie.VolumeType = groupSortie.VolumeType;
                     vSortie.VolumeNoSeg = s.VolumeNoSeg;
                     vSortie.VolumeNoCode = s.VolumeId.ToString();
                     vSortie.No = s.VolumeNoSortie;
                     vSortie.VolumeId = s.VolumeId;
                     noSorties.Add(vSortie);
                 });
             }
             else
             {
                 groupSortie.MergeType = MES.ProductionVolumes.Enums.VolumeSortieMergeType.No;
             }
             // Only non-merged group rows are saved, so a merged group is stored solely as its
             // per-box rows.
             if (groupSortie.MergeType != MES.ProductionVolumes.Enums.VolumeSortieMergeType.Merge)
             {
                 noSorties.Add(groupSortie);
             }
         });
			// Ids are assigned before the batch insert, which writes 100 rows per batch.
			BulkSaver.SetBatchEntityId(noSorties);
        RepositoryFactory.BatchInsert<MES.ProductionVolumes.VolumeNoSortie>(noSorties, 100);

    }

    /// <summary>
    /// 创建新的装箱出库对象
    /// </summary>
    private MES.ProductionVolumes.VolumeNoSortie CreateNewVolumeNoSortie(DateTime now)
    {
        // Creator and updater are both set to the current identity with the same timestamp.
        var groupSortie = new MES.ProductionVolumes.VolumeNoSortie()
        {
            CreateBy = AppRuntime.IdentityId,
            CreateDate = now,
            UpdateBy = AppRuntime.IdentityId,
            UpdateDate = now
        };
        // Takes the inventory organisation from the runtime context and marks the row as not
        // phantom.
        groupSortie.SetInvOrgId(AppRuntime.InvOrg);
        groupSortie.SetIsPhantom(false);
        return groupSortie;
    }
    /// <summary>
    /// Expands one volume into one entry per box number, each carrying the volume's id, grass type,
    /// box quantity and volume number. With merge number "M1" and boxes A3 to A4, this gives two
    /// entries grouped under "M1", with sortie numbers A3 and A4.
    /// </summary>
    private List<VolumeNoSortieData> GetVolumeNoSortie(ProductionVolumeData volumeData)
    {
        var result = new List<VolumeNoSortieData>();
        var volumeSortie = GetNos(volumeData.Prefix, (int)volumeData.StartBoxNum, (int)volumeData.EndBoxNum);
        volumeSortie.ForEach(volumeNoSortie =>
        {
            // A non-empty merge volume number makes the box join its merge group instead of
            // standing alone.
            var isMerge = !string.IsNullOrEmpty(volumeData.MergeVolumeNo);
            result.Add(new VolumeNoSortieData()
            {
                VolumeId = volumeData.Id,
                IsMerge = isMerge, 
                GrassVolumeType = volumeData.GrassVolumeType,
                VolumeNoSeg = volumeData.VolumeNo,
                SingleBoxQty = volumeData.SingleBoxQty,
                GroupVolumeNo = isMerge ? volumeData.MergeVolumeNo : volumeNoSortie,
                VolumeNoSortie = volumeNoSortie
            });
        });
        return result;
    }

    /// <summary>
    /// Both ends are inclusive: prefix "A" with 3 to 5 gives A3, A4 and A5. A start above the end
    /// gives an empty list, so the volume contributes no entries.
    /// </summary>
    private List<string> GetNos(string prefix, int startNum, int endNum)
    {
        var result = new List<string>();
        for (var i = startNum; i <= endNum; i++)
        {
            result.Add($"{prefix}{i}");
        }
        return result;
    }
    }
}

/*
 * Computes and stores machine assignments for shop production note volumes, and builds delegates
 * that fill per-volume release summaries for next-process notes. AfterEditShopProdNote copies the
 * note's machine to each volume in memory and, for tufting or back-glue processes, writes it to
 * the VolumeNoSortie rows of the split volumes. GetVolumeNoSortiesBySplitProdVolIds loads those
 * rows with their machine codes. The rows it returns are the list the returned fill delegates take
 * to join a volume's machine codes into ReleaseMachineCodeView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.EventMessages.MES.LawnProdNotes;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Domain;
using CYVIVO.EMS;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.MES.LawnWorkOrders
{
    public partial class LawnProdNoteController : DomainController, ILawnProdNote
    {
        /// <summary>
        /// 获取半成品单下装到背胶剪料标签
        /// </summary>
        protected EntityList<ItemLabel> GetProductLabelByRelatedProductionNoteNo(string productionNoteNo)
        {
            // Only labels that carry a VolumeId and belong to the given note number are returned,
            // with their view properties eagerly loaded.
            var result = Query<ItemLabel>().Where(a => a.VolumeId != null && a.ProductionNoteNo == productionNoteNo).ToList<ItemLabel>(null, new EagerLoadOptions().LoadWithViewProperty());
            return result;
        }

        /// <summary>
        /// 覆盖编辑本工序机台
        /// </summary>
        protected void AfterEditShopProdNote(ProductionNote shopProdNote, IEnumerable<dynamic> noteVolumes)
        {
            // Every volume on the note takes the note's current machine as its release machine,
            // which overwrites any earlier value.
            shopProdNote.VolumeList.ForEach(delegate (ProductNoteVolume p)
            {
                p.ReleaseMachineId = shopProdNote.MachineId;
            });

            // Split volume ids come from two sources: packaged volumes (status 1) give their
            // SplitProdVolId, and volumes flagged IsSplit give their own ProductionVolumeId. A
            // null IsSplit counts as false. Distinct drops an id that both sources yield.
            IEnumerable<double?> splitProdVolIds = noteVolumes
                .Where(p => p.ProductPackageStatus == 1 && p.SplitProdVolId != null)
                .Select(p => (double?)p.SplitProdVolId)
                .Concat(noteVolumes.Where(p => (bool?)p.IsSplit ?? false).Select(p => (double?)p.ProductionVolumeId)).Distinct();

            // Only the tufting machine column changes for tufting notes; a note with no Process
            // matches neither branch, so no rows are updated.
            if (shopProdNote.Process?.PrimaryName == ProcessNameEnum.Tufting)
            {
                DB.Update<VolumeNoSortie>()
                    .Where(p => splitProdVolIds.Contains(p.VolumeId))
                    .Set(p => p.TuftingMachineId, shopProdNote.MachineId)
                    .Execute();
            }

            // Back-glue notes update BackGlueMachineId instead; any other process leaves
            // VolumeNoSortie unchanged.
            if (shopProdNote.Process?.PrimaryName == ProcessNameEnum.CapBackGlue)
            {
                DB.Update<VolumeNoSortie>()
                    .Where(p => splitProdVolIds.Contains(p.VolumeId))
                    .Set(p => p.BackGlueMachineId, shopProdNote.MachineId)
                    .Execute();
            }
        }

        /// <summary>
        /// 查询拆分卷对应的背胶、簇绒机台
        /// </summary>
        protected EntityList<VolumeNoSortie> GetVolumeNoSortiesBySplitProdVolIds(IEnumerable<double?> splitProdVolIds)
        {
            // Rows with neither machine set are excluded. The left joins keep a row whose machine
            // has no WipResource match, so its code may be empty, which the fill delegates later
            // discard.
            return Query<VolumeNoSortie>().Where(p => splitProdVolIds.Contains(p.VolumeId) && (p.BackGlueMachineId != null || p.TuftingMachineId != null))
                .LeftJoin<WipResource>("x", (a, x) => a.BackGlueMachineId == x.Id)
                .LeftJoin<WipResource>("y", (a, y) => a.TuftingMachineId == y.Id)
                .Select<WipResource, WipResource>((p, x, y) => new
                {
                    VOLUME_ID = p.VolumeId,
                    BACK_GLUE_MACHINE_VIEW = x.Code,
                    TUFTING_MACHINE_VIEW = y.Code
                }).ToList<VolumeNoSortie>(null, null);
        }

        /// <summary>
        /// 下序工单释放卷信息 和 领料单领料明细
        /// </summary>
        protected Func<ProductNoteVolume, double, double?, ProcessNameEnum, EntityList<VolumeNoSortie>, ProductNoteVolume>
            FillNextLawnShopProdNoteReleaseVolumeSummary()
        {
            Func<ProductNoteVolume, double, double?, ProcessNameEnum, EntityList<VolumeNoSortie>, ProductNoteVolume> fill = (data, noteId, currMachineId, processName, volumeNoSorties) =>
            {
                List<string> releaseMachineCodeViews = new List<string>();
                // The process picks which machine code column is read; any process other than back
                // glue or tufting leaves the list empty, giving an empty ReleaseMachineCodeView.
                if (processName == ProcessNameEnum.CapBackGlue) releaseMachineCodeViews = volumeNoSorties.Where(p => p.VolumeId == data.ProductionVolumeId).Select(p => p.BackGlueMachineView).Distinct().ToList();
                if (processName == ProcessNameEnum.Tufting) releaseMachineCodeViews = volumeNoSorties.Where(p => p.VolumeId == data.ProductionVolumeId).Select(p => p.TuftingMachineView).Distinct().ToList();
                releaseMachineCodeViews = releaseMachineCodeViews.Where(p => p.IsNotEmpty()).ToList();
                // Codes are de-duplicated before joining, so codes M1, M1, M2 become "M1,M2".
                data.ReleaseMachineCodeView = string.Join(",", releaseMachineCodeViews);
                data.CurrMachineIdDontMap = currMachineId;

                decimal test = 0.1M;
                try
                {
                    // Length is divided by 0.1, multiplied by the stitch rate and rounded half
                    // away from zero, for example 0.25 / 0.1 = 2.5, times rate 1 gives 2.5, stored
                    // as "3". If the conversion or arithmetic throws, ProductSumDontMap keeps its
                    // previous value.
                    data.ProductSumDontMap = Math.Round((data.VolumeLong / Convert.ToDecimal(test)) * Convert.ToDecimal(data.StitchRateView), 0, MidpointRounding.AwayFromZero).ToString();
                }
                catch (Exception)
                {
                }
                return data;
            };
            return fill;
        }

        /// <summary>
        /// 下序工单释放卷信息 和 领料单领料明细
        /// </summary>
        protected Func<ProductNoteVolume, double, double?, ProcessNameEnum, EntityList<VolumeNoSortie>, ProductNoteVolume>
            NextLawnShopProdNoteReleaseVolumeSummary()
        {
            // Same summary as FillNextLawnShopProdNoteReleaseVolumeSummary, but without computing
            // ProductSumDontMap.
            Func<ProductNoteVolume, double, double?, ProcessNameEnum, EntityList<VolumeNoSortie>, ProductNoteVolume> fill = (data, noteId, currMachineId, processName, volumeNoSorties) =>
            {
                List<string> releaseMachineCodeViews = new List<string>();
                if (processName == ProcessNameEnum.CapBackGlue) releaseMachineCodeViews = volumeNoSorties.Where(p => p.VolumeId == data.ProductionVolumeId).Select(p => p.BackGlueMachineView).Distinct().ToList();
                if (processName == ProcessNameEnum.Tufting) releaseMachineCodeViews = volumeNoSorties.Where(p => p.VolumeId == data.ProductionVolumeId).Select(p => p.TuftingMachineView).Distinct().ToList();
                releaseMachineCodeViews = releaseMachineCodeViews.Where(p => p.IsNotEmpty()).ToList();
                data.ReleaseMachineCodeView = string.Join(",", releaseMachineCodeViews);
                data.CurrMachineIdDontMap = currMachineId;
                return data;
            };
            return fill;
        }

        /// <summary>
        /// 下序工单释放卷信息（簇绒机台）
        /// </summary>
        protected Func<ProductNoteVolume, double, double, EntityList<VolumeNoSortie>, ProductNoteVolume>
            NextTuftingShopProdNoteReleaseVolumeSummary()
        {
            // Always reads tufting machine codes regardless of process, and takes a non-nullable
            // current machine id.
            Func<ProductNoteVolume, double, double, EntityList<VolumeNoSortie>, ProductNoteVolume> fill = (data, noteId, currMachineId, volumeNoSorties) =>
            {
                List<string> releaseMachineCodeViews = new List<string>();
                releaseMachineCodeViews = volumeNoSorties.Where(p => p.VolumeId == data.ProductionVolumeId).Select(p => p.TuftingMachineView).Distinct().ToList();
                releaseMachineCodeViews = releaseMachineCodeViews.Where(p => p.IsNotEmpty()).ToList();
                data.ReleaseMachineCodeView = string.Join(",", releaseMachineCodeViews);
                data.CurrMachineIdDontMap = currMachineId;
                return data;
            };
            return fill;
        }
    }

}

/*
 * Moves selected volume-number rows of one production-note volume to a new tufting machine inside
 * one transaction. It refuses if any selected row already has a work-report detail. It then
 * updates the rows, flags the production note as split by the current user, and requires that some
 * row of the volume still uses the volume's release machine. Any exception before Complete leaves
 * every update uncommitted.
 */
using System;
using System.Linq;
using System.Text;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.Services;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.LawnWorkOrders.TuftingProdNotes;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.LawnWorkReports;
using System.Collections.Generic;
using CYVIVO.Resources;
using System.Data;
using CYVIVO.Rbac;

namespace CYVIVO.MES.ProductionVolumes
{
    public class ChangeTuftingController : DomainController
    {
        public virtual bool ChangeTufting(ChangeTuftingViewModel ChangeTuftingView)
        {
            // Both the id list and the target machine are required; ProductNoteVolumeId is not
            // checked here.
            if (string.IsNullOrEmpty(ChangeTuftingView.VolumeNoIds) || ChangeTuftingView.TuftingMachineId == null)
            {
                throw new ValidationException("获取基础数据失败！".L10N());
            }
            using (var tran = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                ProductNoteVolume  PNoteVolume= this.Query<ProductNoteVolume>().Where(p => p.Id == ChangeTuftingView.ProductNoteVolumeId).FirstOrDefault();

                List<double> Ids = new List<double>();
                string[] volIds = ChangeTuftingView.VolumeNoIds.Split(',');
                foreach (string volId in volIds)
                {
                    Ids.Add(Convert.ToDouble(volId));
                }
                TuftingProdNoteController db = AppRuntime.Service.Resolve<TuftingProdNoteController>();
                // Loads every work-report detail of the volume's production note, for the overlap
                // check below.
                EntityList<LawnWorkReportDetail> lawnWorkReportDetails = db.GetLawnWorkReportDetails(PNoteVolume.ProdNoteId, null, new List<OrderInfo>(), null, "");

                EntityList<VolumeNoSortie> vols= this.Query<VolumeNoSortie>().Where(p => Ids.Contains(p.Id)).ToList();
                foreach (VolumeNoSortie vol in vols)
                {
                    //1先校验本次修改是否存在此卷号的报工记录
                    decimal volNo = Convert.ToDecimal(RemoveLetters(vol.No));
                    var volLWReport = lawnWorkReportDetails.Where(p => p.VolumeNo == vol.VolumeNoSeg && p.StartBoxNum <= volNo && p.EndBoxNum >= volNo).FirstOrDefault();
                    if (volLWReport != null) throw new ValidationException("[卷号]已存在报工明细，不允许调整对应的机台号".L10N());

                    
                }

                //根据卷ID更新簇绒机台
                DB.Update<VolumeNoSortie>().Where(p => Ids.Contains(p.Id)).Set(p => p.TuftingMachineId, ChangeTuftingView.TuftingMachineId).Execute();

                //分卷单下单机台改动就标识为分卷单，需要进分卷单调度配台
                DB.Update<ProductionNote>().Where(p => p.Id == PNoteVolume.ProdNoteId).Set(p => p.SplitOrderById, AppRuntime.IdentityId).Set(p => p.IsSplitOrder, true).Execute();

                //原生产单卷号明细至少保留一条
                var volList = this.Query<VolumeNoSortie>().Where(p => p.VolumeId == PNoteVolume.ProductionVolumeId).Select(p => new { ID = p.Id, TUFTING_MACHINE_ID = p.TuftingMachineId, BACK_GLUE_MACHINE_ID = p.BackGlueMachineId }).ToList();
                List<VolumeNoSortie> volNoList = new List<VolumeNoSortie>();
                volNoList.AddRange(volList);
                // Runs after the updates, so if no row keeps the release machine the exception
                // abandons the whole transaction.
                if (volList.All(p => p.TuftingMachineId != PNoteVolume.ReleaseMachineId)) throw new ValidationException("修改失败，[卷段号明细]下达机台号至少需保留一条与[卷段号]下达机台号一致。".L10N());

                tran.Complete();
            }

            // Success always returns true; failures surface as exceptions.
            bool result = true;
            return result;
        }

        //去字母留数字  
        private String RemoveLetters(String input)
        {
            // Char.IsLetter also matches non-Latin letters, while digits, signs and other symbols
            // are kept, so "A-12" yields "-12". Input made only of letters yields an empty string.
            StringBuilder sb = new StringBuilder();
            foreach (var ch in input)
            {
                if (!Char.IsLetter(ch))
                {
                    sb.Append(ch);
                }
            }
            return sb.ToString();
        }
    }
}

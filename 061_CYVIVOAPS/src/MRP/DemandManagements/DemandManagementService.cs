/*
 * Writes expected kitting dates from planning callbacks back onto demand management records.
 * Callbacks from this source are matched to records through their sale order code and then split.
 * Those not kitted, or lacking an expected date, clear the date. The rest are grouped so that each
 * distinct date is written in a single update.
 */
using CYVIVO.APS.Common;
using CYVIVO.APS.Kitting.AlgorithmTemplates.CallBackEvents;
using CYVIVO.APS.Kitting.KittingProjects;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Core.Common.Service;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.MRP.DemandManagements
{
    public class DemandManagementService : DomainService
    {
        private readonly DemandManagementDao _demandManagementDao;
        public DemandManagementService(DemandManagementDao demandManagementDao)
        {
            _demandManagementDao = demandManagementDao;
        }
        public virtual void UpdateRawMaterialDate(List<DemandCallBackInfo> demandInfoList)
        {
            //1.根据需求类型找到订单类型的需求信息
            var demandInfos = demandInfoList.Where(p => p.DemandSourceType == CYVIVO.APS.Kitting.MrpAssignReports.DemandSourceType.DemandManagement).ToList();

            //根据销售订单号，获取需求管理Id
            List<string> soCodes = demandInfos.Select(p => p.SaleOrderCode).Distinct().ToList();

            // Ids are looked up only for the codes present in the callbacks. The map from code to
            // id needs each TotalSaleCode to be unique, since ToDictionary throws on a repeated
            // key.
            List<IdTwoStringObject> tmpDemandInfos = _demandManagementDao.GetDemandManagement(soCodes);
            Dictionary<string, double> dicUpdateDemand = tmpDemandInfos.ToDictionary(p => p.TotalSaleCode, p => p.Id);
            //1.更新无预计齐套日期
            List<DemandCallBackInfo> tmpNoCompleteDemandInfos = demandInfos.Where(p => p.KittingState == KittingState.NotKitting || p.ExpectKittingDate == null).ToList();
            // Records that are not kitted or have no expected date get their date set to null.
            List<double> noCompleteDemandManagementIds = GetDemandManagementId(tmpNoCompleteDemandInfos, dicUpdateDemand);
            if (noCompleteDemandManagementIds.Count > 0)
            {
                _demandManagementDao.UpdateRawMaterialDate(noCompleteDemandManagementIds, null);
            }

            //2.更新齐套
            List<DemandCallBackInfo> tmpCompleteDemandInfos = demandInfos.Where(p => p.KittingState != KittingState.NotKitting && p.ExpectKittingDate != null).ToList();
            // Grouping by date gives one update per distinct date, so callbacks dated D1, D1 and
            // D2 lead to two update calls.
            Dictionary<DateTime, List<DemandCallBackInfo>> dicCompleteDemandInfos = tmpCompleteDemandInfos.GroupBy(p => p.ExpectKittingDate.Value).ToDictionary(p => p.Key, p => p.ToList());
            foreach (var item in dicCompleteDemandInfos)
            {
                //更新所有预计齐套日期一致的数据
                List<double> completeDemandManagementIds = GetDemandManagementId(item.Value, dicUpdateDemand);
                if (completeDemandManagementIds.Count > 0)
                {
                    _demandManagementDao.UpdateRawMaterialDate(completeDemandManagementIds, item.Key);
                }
            }

        }
        /// <summary>
        /// Codes with no matching record are skipped. A code seen in several callbacks adds its id
        /// once per callback, so ids can repeat in the result.
        /// </summary>
        private List<double> GetDemandManagementId(List<DemandCallBackInfo> tmpDemandInfos, Dictionary<string, double> dicUpdateDemand)
        {
            //根据销售订单号获取需求管理Id
            List<double> idList = new List<double>();
            foreach (var demandInfo in tmpDemandInfos)
            {

                if (dicUpdateDemand.ContainsKey(demandInfo.SaleOrderCode))
                {
                    idList.Add(dicUpdateDemand[demandInfo.SaleOrderCode]);
                }
            }
            return idList;
        }
    }
}

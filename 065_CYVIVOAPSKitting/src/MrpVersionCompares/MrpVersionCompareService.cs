/*
 * Domain service that forwards compare queries and deletions to MrpVersionCompareDao and runs a
 * new compare between two MRP reports. Running a compare builds a CompareMrpReportHandle over the
 * same DAO. It then drives the handle through loading, comparing and saving in that order.
 */
using CYVIVO.Domain;
using System.Collections.Generic;

namespace CYVIVO.APS.Kitting.MrpVersionCompares
{
    public class MrpVersionCompareService : CYVIVO.Core.Common.Service.DomainService
    {
        /// <summary>
        /// The single DAO is injected by constructor and shared by every query and by each compare
        /// handle.
        /// </summary>
        protected readonly MrpVersionCompareDao _VersionCompareDao;
    
        public MrpVersionCompareService(MrpVersionCompareDao versionCompareDao)
        {
            this._VersionCompareDao = versionCompareDao;
        }

        public virtual EntityList<MrpVersionCompare> GetMrpVersionCompares(double hisReportId,PagingInfo pageInfo,List<OrderInfo> sortInfos)
        {
            return _VersionCompareDao.GetMrpVersionCompares(hisReportId, pageInfo, sortInfos);
        }

        public virtual EntityList<MrpVersionCompareDetail> GetMrpVersionCompareDetails(MrpVersionCompareDetailCriteria criteria)
        {
            return _VersionCompareDao.GetMrpVersionCompareDetails(criteria);
        }

        public virtual EntityList<ProductAdviceCompare> GetProductAdviceCompares(ProductAdviceCompareCriteria criteria)
        {
            return _VersionCompareDao.GetProductAdviceCompares(criteria);
        }

        public virtual EntityList<PurchaseAdviceCompare> GetPurchaseAdviceCompares(PurchaseAdviceCompareCriteria criteria)
        {
            return _VersionCompareDao.GetPurchaseAdviceCompares(criteria);
        }

        /// <summary>
        /// A fresh handle is made per call, so state from one compare never leaks into the next.
        /// LoadData must precede CompareData, and SaveData persists what the compare built. An
        /// exception from any step propagates, and the fixed success message is returned only if
        /// all three steps finish.
        /// </summary>
        public virtual string CompareMrpReport(double reportId1, double reportId2)
        {
            var compareHandle = new CompareMrpReportHandle(_VersionCompareDao);
            compareHandle.LoadData(reportId1, reportId2);
            compareHandle.CompareData();
            compareHandle.SaveData();
            return "版本对比成功！";
        }


        public virtual void DeleteVersionCompare(List<double> versionCompareIds)
        {
            _VersionCompareDao.DeleteVersionCompare(versionCompareIds);
        }
    }
}

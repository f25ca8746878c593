/*
 * Exposes the queries and the delete for historical MRP assignment reports as a domain service.
 * Each call goes unchanged to the single HistoryReportDao received at construction. Every query
 * returns exactly what the DAO returns, with no filtering, paging or mapping added here, so all
 * query logic sits in the DAO. The production and purchase advice criteria classes resolve this
 * service when they fetch and pass themselves in, which makes this the route from a criteria
 * object to the DAO. Only the delete adds anything of its own: a fixed result message.
 */
using System.Collections.Generic;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.Resources;
using System.ComponentModel.Design;
using CYVIVO.CSM.Suppliers;

namespace CYVIVO.APS.Kitting.MrpAssignHistoryReports
{
    //
    // 维护历史Mrp分类服务
    //
    public class HistoryReportService: DomainService
    {
        /// <summary>
        /// Set once in the constructor and used by every method; the service keeps no other state.
        /// </summary>
        protected readonly HistoryReportDao _historyReportDao;

        //
        // 构造维护历史Mrp分类服务
        //        
        public HistoryReportService(HistoryReportDao historyReportDao)
            : base()
        {
            _historyReportDao = historyReportDao;
        }
        
        /// <summary>
        /// 查询.
        /// </summary>
        public virtual EntityList QueryDatas(MrpAssignHistoryReportCriteria criteria)
        {
            return _historyReportDao.QueryDatas(criteria);
        }

        /// <summary>
        /// 需求.
        /// </summary>
        public virtual EntityList QueryDemandDatas(MrpAssignHistoryDemandCriteria criteria)
        {
            return _historyReportDao.QueryDemandDatas(criteria);
        }

        /// <summary>
        /// 供应.
        /// </summary>
        public virtual EntityList QuerySupplyDatas(MrpAssignHistorySupplyCriteria criteria)
        {
            return _historyReportDao.QuerySupplyDatas(criteria);
        }
        
        /// <summary>
        /// 综合分析数据查询
        /// </summary>
        public virtual EntityList QueryOverallViewModels(MrpHisallAnalysisViewModelCriteria criteria)
        {
            return _historyReportDao.QueryOverallViewModels(criteria);
        }

               
        /// <summary>
        /// 需求明细
        /// </summary>
        public virtual EntityList GetDemandDetailViewModelsByParentId(double parentId, PagingInfo page, List<OrderInfo> sort)
        {
            // parentId selects the parent row whose demand details are wanted. page and sort are
            // forwarded as given, with no null check here.
            return _historyReportDao.GetDemandDetailViewModelsByParentId(parentId, page, sort);
        }

        /// <summary>
        /// 供应明细
        /// </summary>
        public virtual EntityList GetSupplyDetailViewModelsByParentId(double parentId, PagingInfo page, List<OrderInfo> sort)
        {
            // Same shape as the demand detail query, applied to supply details.
            return _historyReportDao.GetSupplyDetailViewModelsByParentId(parentId, page, sort);
        }
        
        /// <summary>
        /// 生产建议信息查询
        /// </summary>
        public virtual EntityList<ProductHistoryAdvice> GetProductAdviceList(ProductHistoryAdviceCriteria criteria)
        {
                    return _historyReportDao.GetProductAdviceList(criteria);
        
        }
        
        
        /// <summary>
        /// 采购建议信息查询
        /// </summary>
        public virtual EntityList<PurchaseHistoryAdvice> GetPurchaseAdviceList(PurchaseHistoryAdviceCriteria criteria)
        {
                    return _historyReportDao.GetPurchaseAdviceList(criteria);
        
        }
        
        /// <summary>
        ///  删除历史报告
        /// </summary>
        public virtual string DeleteHistoryReport(List<double> reportIds)
        {
            // If the DAO throws, the exception propagates and no message is returned; an empty
            // list is forwarded like any other.
            _historyReportDao.DeleteHistoryReport(reportIds);
            // The text is constant and does not reflect how many reports were actually removed.
            return "删除成功!";
        }      
    }
}

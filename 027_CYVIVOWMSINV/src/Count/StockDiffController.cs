/*
 * Answers StockDiff queries and sends a record's file onward. GetStockDiffs builds one query from
 * a StockDiffCriteria and adds a filter for each criterion that is set, then applies ordering and
 * paging. GetStockDiffDetails returns the detail lines of one record. Inside one transaction
 * scope, StockDiffSendOA looks up the current employee and builds a query string. It passes that
 * string with the attachment to the resolved IErpUpload service, marks the record as uploaded, and
 * returns the service's response.
 */
using CYVIVO.Common.Attachments;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using System;
using System.Linq;

namespace CYVIVO.WMS.INV.Count
{
    public class StockDiffController : DomainController
    {
        /// <summary>
        /// 按查询条件获取盘点差异记录
        /// </summary>
        public virtual EntityList<StockDiff> GetStockDiffs(StockDiffCriteria criteria)
        {
            var query = Query<StockDiff>();
            if (!string.IsNullOrEmpty(criteria.No))
                query.Where(p => p.No.Contains(criteria.No));
            if (criteria.StockDiffState != null)
                query.Where(p => p.StockDiffState == criteria.StockDiffState.Value);
            // 盘点月份：同一个月内
            if (criteria.StockDate != null)
            {
                // Any day in the chosen month gives begin as the first of that month and end as
                // the first of the next, which forms a half-open range. AddMonths carries December
                // over into January of the following year.
                var begin = new DateTime(criteria.StockDate.Value.Year, criteria.StockDate.Value.Month, 1);
                var end = begin.AddMonths(1);
                query.Where(p => p.StockDate >= begin && p.StockDate < end);
            }
            // 明细条件：来源单号、物料、仓库
            if (!string.IsNullOrEmpty(criteria.SourceNo))
                query.Exists<StockDiffDetail>((a, d) => d.Where(p => p.StockDiffId == a.Id && p.SourceNo.Contains(criteria.SourceNo)));
            if (criteria.ItemId != null)
                query.Exists<StockDiffDetail>((a, d) => d.Where(p => p.StockDiffId == a.Id && p.ItemId == criteria.ItemId.Value));
            if (criteria.WarehouseId != null)
                query.Exists<StockDiffDetail>((a, d) => d.Where(p => p.StockDiffId == a.Id && p.WarehouseId == criteria.WarehouseId.Value));
            query.OrderBy(criteria.OrderInfoList);
            // Paging comes from criteria.PagingInfo, and view properties are loaded eagerly with
            // the results.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<StockDiffDetail> GetStockDiffDetails(double stockDiffId)
        {
            // Paging is null here, so every detail line of the given record is returned.
            return this.Query<StockDiffDetail>().Where(p => p.StockDiffId == stockDiffId).ToList<StockDiffDetail>(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 定稿推送至OA附件
        /// </summary>
        /// <param name="attachment"></param>
        /// <returns></returns>
        public virtual string StockDiffSendOA(Attachment attachment, StockDiff stockDiff)
        {
            // The state update below runs inside this scope and counts only if Complete is
            // reached. An exception before that leaves the scope uncompleted.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope())
            {
                //获取创建人
                Employee employee = RF.GetById<Employee>(AppRuntime.IdentityId, null);
                string creator = employee.Name;
                //存储参数
                string single_file1_title = "SMOM推送流程{0}".L10nFormat(attachment.FileName);
                //拼接请求参数
                string requestParameter = "?creator=" + Uri.EscapeDataString(creator ?? string.Empty) +
                    "&single_line_input=" + Uri.EscapeDataString(single_file1_title ?? string.Empty);
                // The record number, the file bytes and the file name are sent along with the
                // parameters, and the service's reply is returned unchanged.
                string responseMessage = AppRuntime.Service.Resolve<IErpUpload>().HttpSendOA(requestParameter, stockDiff.No, attachment.Content, attachment.FileName);

                // The update goes to the database by Id, so the stockDiff object passed in keeps
                // its old state and upload date.
                DB.Update<StockDiff>().Set(p => p.StockDiffState, StockDiffState.Upload).Set(p => p.UploadDate, DateTime.Now)
                    .Where(p => p.Id == stockDiff.Id).Execute();

                // Complete is called before returning, so the state update is kept only when the
                // send call returned without throwing.
                scope.Complete();
                return responseMessage;
            }
        }
    }
}

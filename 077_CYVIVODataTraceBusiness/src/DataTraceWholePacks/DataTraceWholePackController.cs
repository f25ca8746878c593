/*
 * Keeps a work order's whole-pack product numbering record in step with incoming pack messages.
 * SynDataTrace runs inside one transaction and branches on the message. A trace message creates or
 * extends the header and its detail rows, then sends an unfinished trace detail entry. A review
 * message waits until the work order's finished goods are fully received, then stamps a reviewer
 * and sends a finished entry. Each detail row links one security record, blank rows are refilled
 * before new ones are added, and the rows are padded to a multiple of three.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.DataTrace.TraceMainDtls;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Common.Catalogs;
using CYVIVO.EventMessages.DataTrace.PushMsg.WholePack;
using CYVIVO.DataTrace.Base.Common;
using CYVIVO.Data.Transaction;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.WMS.Receipt;
using CYVIVO.Resources.ProcessSegments;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.Core;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Common;
using CYVIVO.Services;
using CYVIVO.Domain.Validation;

namespace CYVIVO.DataTrace.Business.DataTraceWholePacks
{
    /// <summary>
    /// 产品编号表控制器
    /// </summary>
    public class DataTraceWholePackController : DomainController
    {
        /// <summary>
        /// Returns the first pack tied to the trace main data id, with view properties eagerly
        /// loaded, or null when there is none.
        /// </summary>
        public virtual DataTraceWholePack GetDataTraceWholePack(double traceMainDataId)
        {
            return Query<DataTraceWholePack>().Where(p => p.TraceMainDataId == traceMainDataId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual void SynDataTrace(WholePackMsg msg, TraceMainData mainData)
        {
            // All steps below share one scope. Complete is reached only when nothing throws, so an
            // exception in the pack save or the trace detail sync ends the scope without
            // completing it.
            using (var tran = DbAccesserFactory.TransactionScope(DataTraceBusinessEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                // A review message writes nothing until IsWorkOrderAllInStorage returns true.
                // Until then the scope completes with no changes and no finished entry is sent.
                if (msg.IsReview)
                {
                    //签核
                    if (IsWorkOrderAllInStorage(msg.WorkOrderId))
                    {
                        ReviewDataTraceWholePack(msg);

                        //完成追溯记录
                        AppRuntime.Service.Resolve<TraceMainDtlController>().SyncTraceMainDtl(new TraceMainDtlMsg()
                        {
                            TraceMainDataId = mainData.Id,
                            EntityType = typeof(DataTraceWholePack).FullName,
                            IsFinish = true
                        });
                    }
                }
                else
                {
                    //追溯
                    CreateDataTraceWholePack(msg, mainData);

                    //未完成追溯记录
                    AppRuntime.Service.Resolve<TraceMainDtlController>().SyncTraceMainDtl(new TraceMainDtlMsg()
                    {
                        TraceMainDataId = mainData.Id,
                        EntityType = typeof(DataTraceWholePack).FullName,
                        IsFinish = false
                    });
                }

                tran.Complete();
            }
        }

        /// <summary>
        /// 签核
        /// </summary>
        private void ReviewDataTraceWholePack(WholePackMsg msg)
        {
            // The work order is read without filters. If it is missing, the pack is left
            // unreviewed.
            var wo = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetWorkOrderByIdIgnoreFilter(msg.WorkOrderId);
            if (wo == null) return;//工单不存在

            var wholePack = this.Query<DataTraceWholePack>().Where(p => p.WorkOrderId == msg.WorkOrderId).FirstOrDefault();
            if (wholePack == null) return;
            var resource = this.Query<WipResource>().Where(p => p.Id == wo.ResourceId).FirstOrDefault();
            // The reviewer is the resource director when one is set and differs from the recorder.
            // Otherwise it is the principal of the latest report record on this work order,
            // excluding the recorder and the 预装段 segment. It is 0 when neither exists. Example:
            // director 12 and recorder 12 falls through to the report record query.
            double reviewId = 0;
            if (resource != null && resource.DirectorId != null && resource.DirectorId != wholePack.RecordById)//出货检验
                reviewId = resource.DirectorId.Value;
            else reviewId = (
                                this.Query<ReportRecord>()
                                .Join<Process>((r, p) => r.ProcessId == p.Id)
                                .Join<Process, ProcessSegment>((p, s) => p.SegmentId == s.Id)
                                .Where((p, s) => p.WorkOrderId == wo.Id && p.PrincipalId != wholePack.RecordById && s.Name != "预装段")       //排除记录人 排除预装段
                                    .OrderByDescending(p => p.UpdateDate)
                            ).FirstOrDefault()?.PrincipalId ?? 0;

            // One statement updates every pack row for the work order, setting the reviewer, the
            // current time and the Record audit state.
            DB.Update<DataTraceWholePack>()
               .Set(p => p.ReviewById, reviewId)
               .Set(p => p.ReviewDate, DateTime.Now)
               .Set(p => p.AuditState, DataTraceAuditState.Record)
               .Where(p => p.WorkOrderId == msg.WorkOrderId)
               .Execute();
        }

        /// <summary>
        /// 追溯
        /// </summary>
        private void CreateDataTraceWholePack(WholePackMsg msg, TraceMainData mainData)
        {
            var wo = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetWorkOrderByIdIgnoreFilter(msg.WorkOrderId);
            if (wo == null) return;//工单不存在

            var wholePack = this.Query<DataTraceWholePack>().Where(p => p.WorkOrderId == msg.WorkOrderId).FirstOrDefault();

            // Running detail number. It stays 0 for a new pack, so the first linked row gets 1.
            // For an existing pack it starts from the highest stored Index.
            int index = 0;  //当前单的序号

            if (wholePack == null)
            {
                wholePack = new DataTraceWholePack();
                wholePack.GenerateId();

                wholePack.TraceMainDataId = mainData.Id;
                // The document code comes from the catalog entry and is an empty string when the
                // catalog returns none.
                wholePack.DocumentCode = AppRuntime.Service.Resolve<CatalogController>().GetCatalog("EAPPROVAL_DOCUMENT", "产品编号表")?.Name ?? "";
                wholePack.WorkOrderId = msg.WorkOrderId;
                wholePack.ErpOrderNo = wo.ErpWorkOrderNo;
                wholePack.ErpOrderLineNo = wo.ErpWorkOrderLineNo;

                wholePack.AuditState = DataTraceAuditState.None;

                var resource = this.Query<WipResource>().Where(p => p.Id == wo.ResourceId).FirstOrDefault();
                var directorId = resource?.DirectorId;

                // The recorder is the principal of a report record on the highest-Seq dispatch
                // task who is not the resource director. Failing that, it is the latest report
                // record on the work order outside 预装段. RecordById stays null when both searches
                // find nothing.
                var lastTask = this.Query<DispatchTask>().Where(p => p.WorkOrderId == wo.Id).OrderByDescending(p => p.Seq).FirstOrDefault();
                var record = lastTask == null ? null : this.Query<ReportRecord>().Where(p => p.DispatchTaskId == lastTask.Id && p.PrincipalId != directorId).FirstOrDefault();
                if (record == null)
                {
                    //没有找到装配记录，查找最近一个组装序列工序的操作人
                    record =
                    this.Query<ReportRecord>()
                    .Join<Process>((r, p) => r.ProcessId == p.Id)
                    .Join<Process, ProcessSegment>((p, s) => p.SegmentId == s.Id)
                    .Where((p, s) => p.WorkOrderId == wo.Id && p.PrincipalId != directorId && s.Name != "预装段")       //排除记录人 排除预装段
                    .OrderByDescending(p => p.UpdateDate)
                    .FirstOrDefault();
                }

                
                wholePack.RecordById = record?.PrincipalId;
                wholePack.RecordDate = DateTime.Now;
            }
            else
            {
                // Padding rows carry Index 0, so the maximum comes from numbered rows.
                var detail = Query<DataTraceWholePackDetail>().Where(p => p.DataTraceWholePackId == wholePack.Id).OrderByDescending(p => p.Index).FirstOrDefault();
                if (detail != null)
                {
                    index = detail.Index;
                }
            }

            //置空的显示参数
            var nullWholePackDetails = wholePack.DetailList.Where(p => p.WOSecurityId == null || p.WOSecurityId <= 0).AsEntityList();
            var count1 = nullWholePackDetails.Count();
            //关联的显示参数
            var barcodeLists = msg.BarcodeList.SplitContains(sns =>
              Query<WOSecurity>()
              .Where(p => sns.Contains(p.HostCodeStr) && p.PutCodeNum == wo.No)
              .ToList());
            foreach (var item in barcodeLists)
            {
                // Blank rows are used from the end of the list backwards. Example: two blank rows
                // and three matches fill the last blank, then the first, then append one new row.
                // Reused rows are saved here, while new rows are saved with the header at the end.
                if (count1 > 0)
                {
                    var detail1 = nullWholePackDetails[count1 - 1];
                    detail1.WOSecurityId = item.Id;
                    detail1.Index = ++index;
                    RepositoryFactory.Save(detail1);
                    count1--;
                    continue;
                }
                else
                {
                    DataTraceWholePackDetail detail = new DataTraceWholePackDetail()
                    {
                        DataTraceWholePackId = wholePack.Id,
                        WOSecurityId = item.Id,
                        AuditState = DataTraceAuditState.Record,
                        // 序号 默认值1
                        Index = ++index,
                    };

                    wholePack.DetailList.Add(detail);
                }
            }

            //修正行数为3的倍数
            var count2 = wholePack.DetailList.Count();
            // Pads with unlinked Index 0 rows so the row count is a multiple of three. Example: 7
            // rows gives 7 % 3 = 1, so 2 padding rows make 9, and 9 rows gets none.
            var redundant = count2 % 3 == 0 ? 0 : 3 - (count2 % 3);
            for (int i = 0; i < redundant; i++)
            {
                DataTraceWholePackDetail detail = new DataTraceWholePackDetail()
                {
                    DataTraceWholePackId = wholePack.Id,
                    AuditState = DataTraceAuditState.Record,
                    Index = 0,
                };

                wholePack.DetailList.Add(detail);
            }

            // Saves the header together with the rows newly added to DetailList.
            RepositoryFactory.Save(wholePack);
        }

        /// <summary>
        /// 检查工单是否已全部入库
        /// </summary>
        public virtual bool IsWorkOrderAllInStorage(double woId)
        {
            var wo = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetWorkOrderByIdIgnoreFilter(woId);
            // Sums GroundingQty over details whose ASN belongs to this work order and has the
            // FinishProductIn type, then compares the total with PlanQty. Example: PlanQty 100
            // with 60 and 40 received returns true, and 60 alone returns false. With no details
            // the sum is 0.
            if (this.Query<AsnDetail>().Join<Asn>((a, b) => a.AsnId == b.Id).Where((d, p) => p.WorkOrderId == woId && p.OrderType == CYVIVO.Core.Enums.OrderType.FinishProductIn)
                .Select(p => p.GroundingQty).ToList<decimal>().Sum() < wo.PlanQty)
            {
                //入库量小于计划量
                return false;
            }
            return true;
        }

        /// <summary>
        /// 根据工单ID 同时查找多个
        /// </summary>
        /// <param name="woIds"></param>
        /// <returns></returns>
        public virtual EntityList<DataTraceWholePack> GetDataTraceWholePacks(List<double> woIds)
        {
            // Loads packs for all given work order ids through SplitContains, with view properties
            // eagerly loaded, and returns them as one list.
            return woIds
                .SplitContains(ids => Query<DataTraceWholePack>().Where(p => ids.Contains(p.WorkOrderId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
        }

    }
}

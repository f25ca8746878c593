/*
 * Serves lawn production work reporting. It reads report details and their parent reports, checks
 * them, and then does one of four things: returns existing item labels, builds one combined item
 * label, deletes details, or recalculates and saves edited quantities, areas and hours. Most
 * methods load LawnWorkReportDetail rows by id and then move up to LawnWorkReport, ProductionNote
 * and the linked LawnWorkOrder to fill in label fields or totals. Writes that must succeed or fail
 * together run inside a "MES" transaction scope. Two string-returning methods work in raw SQL on
 * task report rows keyed by a work guid, splitting reported figures across rows by a width ratio.
 */
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.CSM.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Diagnostics;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.MES.DispatchTasks;
using CYVIVO.Items;
using CYVIVO.Items.Items.Enums;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Packages.ItemLabels.Configs;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using System;
using System.Collections.Generic;
using System.Linq;
using parm = CYVIVO.Common.Configs.ConfigService;

namespace CYVIVO.MES.LawnWorkReports
{
    /// <summary>草坪报工控制器</summary>
    public class LawnWorkReportController : DomainController
    {
        /// <summary>打印未打印物料标签本卷/胶背标签</summary>
        public virtual EntityList<ItemLabel> GetAdhesiveBackLabels(List<double> idList)
        {
            var itemLabelController = AppRuntime.Service.Resolve<ItemLabelController>();
            // The label number config must exist and have a BacodeRule, or the call stops with a
            // validation error before any detail is queried.
            var config = parm.GetConfig(new CYVIVO.Packages.ItemLabels.Configs.ItemLabelNoConfig(), typeof(ItemLabel));
            if (config == null || config.BacodeRule == null)
                throw new ValidationException("未找到物料标签标签号生成规则,请检查规则配置".L10N());

            // Collects at most one label for each distinct parent label found further down.
            EntityList<ItemLabel> result = new EntityList<ItemLabel>();

            //查询报工明细
            var lawnWorkReportDetailList = this.Query<LawnWorkReportDetail>().Where(p => idList.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // A null result or an id list that matches nothing ends the call here, so later steps
            // can rely on at least one detail.
            if (lawnWorkReportDetailList == null || lawnWorkReportDetailList.Count <= 0)
                throw new ValidationException("没有找到报工明细数据".L10N());

            //获取报工主数据
            var lawnWorkReportIds = lawnWorkReportDetailList.Select(p => p.LawnWorkReportId).Distinct().ToList();
            // The details may come from several parent reports, so every distinct report id among
            // them is loaded.
            var lawnWorkReports = this.Query<LawnWorkReport>().Where(p => lawnWorkReportIds.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());

            //验证草卷类型不能为大货
            var failLawnWorkReport = lawnWorkReports.Where(p => p.GrassVolumeType == GrassVolumeType.大货).Select(p => p.VolumeNoView).ToList();
            // If any parent report has the 大货 grass volume type, the whole call fails. The message
            // joins the volume number views of all such reports with commas; for example, two
            // failing reports give "A,B".
            if (failLawnWorkReport != null && failLawnWorkReport.Count > 0)
            {
                string errMsg = string.Join(",", failLawnWorkReport);
                throw new ValidationException("以下卷号段:【{0}】的【草卷类型】是【大货】，不能进行标签打印".FormatArgs(errMsg));
            }

            //从报工记录中获取主标签
            var parentLabelList = lawnWorkReportDetailList.Where(p => !p.ParentLabel.IsNullOrEmpty()).Select(p => p.ParentLabel).Distinct().ToList();
            // Details with a null or empty ParentLabel are skipped. The call fails only when none
            // of the selected details has a parent label.
            if (parentLabelList == null || parentLabelList.Count <= 0)
                throw new ValidationException("报工明细数据【主标签】不能为空".L10N());

            // Labels are matched on ParentLabel, so one parent label can return several child
            // labels.
            var itemLabels = this.Query<ItemLabel>().Where(p => parentLabelList.Contains(p.ParentLabel)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            if (itemLabels == null || itemLabels.Count <= 0)
                throw new ValidationException("没有找到物料标签数据,主标签【{0}】:".FormatArgs(parentLabelList));

            // Grouping by ParentLabel and keeping the first label of each group returns one label
            // per parent. No ordering is applied, so which child comes first follows the order the
            // query returned.
            var itemLabelGroup = from item in itemLabels group item by item.ParentLabel into p select p;
            foreach (var Loc in itemLabelGroup)
            {
                var label = Loc.FirstOrDefault();
                if (label!=null)
                {
                    result.Add(label);
                }
                
            }

            // If three details share two parent labels, the result holds two labels.
            return result;
        }

        /// <summary>生成工序标签</summary>
        public virtual EntityList<ItemLabel> CreateWorkReportLabels(List<double> idList)
        {

            var Number = 1;

            // The current user's employee record supplies the work group stamped on the label.
            // When no employee is found, WorkGroupId stays null.
            var employee = RF.GetById<Employee>(AppRuntime.IdentityId);
            var workGroupId = employee?.WorkGroupId;

            //生成物料标签
            var itemLabelController = AppRuntime.Service.Resolve<ItemLabelController>();
            // The number rule id from this config generates the parent label number further down,
            // so a missing config or barcode rule stops the call before anything is built.
            var config = parm.GetConfig(new CYVIVO.Packages.ItemLabels.Configs.ItemLabelNoConfig(), typeof(ItemLabel));
            if (config == null || config.BacodeRule == null)
                throw new ValidationException("未找到物料标签标签号生成规则,请检查规则配置".L10N());

            EntityList<ItemLabel> result = new EntityList<ItemLabel>();
            //CYVIVO.MES.LawnWorkReports.LawnWorkReportDetail查询报工明细
            var lawnWorkReportDetailList = this.Query<LawnWorkReportDetail>().Where(p => idList.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // Any id list that matches no details fails here, so FirstOrDefault on the list
            // further down always returns a detail.
            if (lawnWorkReportDetailList == null || lawnWorkReportDetailList.Count <= 0)
            {
                throw new ValidationException("没有找到报工明细数据".L10N());
            }
            var remark = string.Empty;
            // Remarks are taken in detail creation order, with blanks dropped and duplicates
            // removed, then joined with commas. For example, remarks "a", "", "a", "b" give "a,b".
            var remarkList = lawnWorkReportDetailList.OrderBy(p => p.CreateDate).ToList().Select(p => p.Remark).Where(p => !p.IsNullOrEmpty()).Distinct().ToList();
            if (remarkList.Count > 0)
                remark = string.Join(",", remarkList);

            //已打印报工明细
            var printList = lawnWorkReportDetailList.Where(p => p.ItemLabelId > 0).ToList();
            // If any selected detail already has an ItemLabelId, the whole call fails. This keeps
            // one detail from being tied to two generated labels.
            if (printList.Count > 0)
                throw new ValidationException("勾选的报工明细数据，存在已打印物料标签的数据".L10N());

            // The parent report, production note, work order and design all come from the first
            // detail only. Every field drawn from them describes that one report, even when the
            // selection spans more than one.
            var lawnWorkReportId = lawnWorkReportDetailList.FirstOrDefault().LawnWorkReportId;
            //输出报工主数据
            var lawnWorkReport = this.Query<LawnWorkReport>().Where(p => p.Id == lawnWorkReportId).FirstOrDefault();
            if (lawnWorkReport == null)
                throw new ValidationException("没有找到报工主数据".L10N());
            //查询生产通知单
            var ProdNo = this.GetById<ProductionNote>(lawnWorkReport.ProductionNoteId);
            // The production note supplies the machine, contract, note number, process,
            // spray-water, oiling and flip settings for the label.
            if (ProdNo == null)
                throw new ValidationException("没有找到Id[{0}]的生产通知单".L10nFormat(lawnWorkReport.ProductionNoteId));
            //通过【CYVIVO.MES.LawnWorkOrders.LawnWOProdNote】生产通知单与工单关系表，输出工单
            var LawnWOProdNote = this.Query<CYVIVO.MES.LawnWorkOrders.LawnWOProdNote>().Where(p => p.ProductionNoteId == ProdNo.Id).FirstOrDefault();
            // The first link row for the note decides both the work order and the production
            // design. No link row means no label.
            if (LawnWOProdNote == null)
                throw new ValidationException("没有找到生产通知单[{0}]与工单的关联关系".L10nFormat(ProdNo.No));
            //【CYVIVO.MES.LawnWorkOrders.LawnWorkOrder工单】表
            var LawnWorkOrder = this.Query<CYVIVO.MES.LawnWorkOrders.LawnWorkOrder>().Where(p => p.Id == LawnWOProdNote.LawnWorkOrderId).ToList(null, new EagerLoadOptions().LoadWithViewProperty()).FirstOrDefault();
            // The work order is loaded with view properties; its Product, sale order fields and
            // factory fill the label.
            if (LawnWorkOrder == null)
                throw new ValidationException("没有找到生产通知单[{0}]关联的工单".L10nFormat(ProdNo.No));

            // Details that were reported together carry a shared non-empty MergeGuid, and such a
            // group may only be labelled as a whole.
            var mergeGuids = lawnWorkReportDetailList
                             .Where(p => p.MergeGuid != "")
                             .Select(p => p.MergeGuid)
                             .Distinct()
                             .ToList();
            foreach (var MergeGuid in mergeGuids)
            {
                if (MergeGuid != "")
                {
                    // For each merge guid, every detail in the database with that guid is fetched,
                    // not only the selected ones. All of their ids must appear in idList;
                    // selecting two of three merged details fails.
                    var mergeGuidDetailsIDs = this.Query<LawnWorkReportDetail>()
                             .Where(p => p.MergeGuid == MergeGuid)
                             .ToList()
                             .Select(p => p.Id)
                             .ToList();
                    bool isAll = mergeGuidDetailsIDs.All(d => idList.Contains(d));
                    if (!isAll)
                    {
                        throw new ValidationException("同一批次的合并卷号段报工的数据必须全部勾选！".L10nFormat(ProdNo.No));
                    }
                }
            }

            // Loads the design together with its production volume list and view properties in one
            // query.
            var o = new EagerLoadOptions();
            o.LoadWith(ProductionDesign.ProductionVolumeListProperty);
            o.LoadWithViewProperty();
            //通过LawnWOProdNote.ProductionDesignId返回【CYVIVO.MES.ProductionDesigns.ProductionDesign】
            var lwa = this.Query<ProductionDesign>().Where(p => p.Id == LawnWOProdNote.ProductionDesignId).FirstOrDefault(null, o);
            //根据工单.产品输出物料
            var item = RF.GetById<CYVIVO.Items.Item>(LawnWorkOrder.ProductId);
            //统计所有[卷号]字段值[不重复]，使用逗号拼接，赋值给【ItemLabel】.【VolumeNo】
            var volumeNoList = lawnWorkReportDetailList.Where(p => p.VolumeNo != null).Select(p => p.VolumeNo).Distinct().OrderBy(p => p).ToList();
            // Distinct non-null volume numbers are sorted before joining, so details with V2, V1,
            // V2 give "V1,V2" whatever the selection order.
            var volumeNo = string.Join(",", volumeNoList);
            //成品标签出箱数
            List<string> BoxLabel = new List<string>();

            // Each detail with either box number set adds a "start-end" range. A missing side
            // becomes empty text, so start 3 with no end gives "3-". The int cast drops any
            // fraction, so 4.7 becomes 4.
            foreach (var rw in lawnWorkReportDetailList)
            {
                if (rw.StartBoxNum != null || rw.EndBoxNum != null)
                {
                    string StartValue = "";
                    string EndValue = "";
                    if (rw.StartBoxNum != null)
                        StartValue = ((int)rw.StartBoxNum.Value).ToString();
                    if (rw.EndBoxNum != null)
                        EndValue = ((int)rw.EndBoxNum.Value).ToString();
                    var BoLa = "{0}-{1}".FormatArgs(StartValue, EndValue);
                    BoxLabel.Add(BoLa);
                }
            }
            // Ranges are joined with commas in detail order, such as "1-5,6-10". This text then
            // drives the label prefix and volume sequence number.
            var volumeNoSortie = string.Join(",", BoxLabel);
            //通过生产通知单.卷号出箱数，输出【VolumeNoSortie】生产通知单-卷号出箱数表，并输出【List<VolumeNoSortie>】
            var volumeNoSortieList = this.Query<VolumeNoSortie>().Where(p => p.ProductionNoteId == ProdNo.Id && volumeNoList.Contains(p.No)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            //报工数量= sum(报工明细.报工卷数量)
            decimal reportQty = lawnWorkReportDetailList.Sum(p => p.ReportVolumeQty);
            //创建一个标签
            var itemLabel = new ItemLabel();
            // The id is assigned before saving so the same value can be written into the selected
            // details inside the transaction further down.
            itemLabel.GenerateId();
            itemLabel.PersistenceStatus = CYVIVO.Domain.PersistenceStatus.New;
            itemLabel.MachineId = ProdNo.MachineId;

            // Draws one number from the configured rule as the parent label. The single child
            // label appends "_001", so parent P gives label "P_001".
            itemLabel.ParentLabel = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.NumberRuleId.Value, 1, null).FirstOrDefault();
            itemLabel.Label = "{0}_001".FormatArgs(itemLabel.ParentLabel);
            itemLabel.ContractNo = ProdNo.ContractNo;
            itemLabel.ProductionNoteNo = ProdNo.No;
            // The label always carries production note line "1", whatever the note's lines are.
            itemLabel.ProductionNoteLineNo = "1";
            itemLabel.VolumeNo = volumeNo;
            itemLabel.VolumeNoSortie = volumeNoSortie;
            // ItemLabelController derives the prefix from the box range text, and VolumeSeqNo is
            // that prefix followed by the sequence number it derives from the same text.
            itemLabel.Prefix = itemLabelController.GetPrefix(itemLabel.VolumeNoSortie);
            itemLabel.VolumeSeqNo = "{0}{1}".FormatArgs(itemLabel.Prefix, itemLabelController.GetVolumeSeqNo(itemLabel.VolumeNoSortie));
            itemLabel.VolumeQty = Number;
            itemLabel.ItemId = LawnWorkOrder.ProductId;
            itemLabel.Specification = item?.ProductType;
            itemLabel.Qty = 1;
            itemLabel.RemainQty = 1;
            itemLabel.UnitId = LawnWorkOrder.Product.UnitId;

            itemLabel.WorkOrderId = LawnWorkOrder.Id;
            itemLabel.SaleOrderNo = LawnWorkOrder.SaleOrderNo;
            itemLabel.SaleOrderLineNo = LawnWorkOrder.SaleOrderLineNo;

            itemLabel.FactoryId = LawnWorkOrder.FactoryId;

            // The label is recorded with the 新增 business type.
            itemLabel.BusinessType = ItemLabelBusinessType.新增;
            itemLabel.ProcessId = ProdNo.ProcessId;

            // VolumeQty ends up as the sum of ReportVolumeQty over all selected details; for
            // example, details of 2 and 3 give 5.
            itemLabel.VolumeQty = reportQty;

            itemLabel.WorkGroupId = workGroupId;
            itemLabel.Remark = remark;
            itemLabel.IsSprayWater = ProdNo.IsSprayWater;
            // IsOiling becomes its label text when set and null otherwise.
            itemLabel.IsOiling = ProdNo.IsOiling?.ToLabel();

            // Only the Flip value gives "翻毯". Every other value, including null, gives "不翻毯".
            if (ProdNo.FlipCarpetType != null && ProdNo.FlipCarpetType == CYVIVO.MES.ProductionNotes.Enum.FlipCarpetType.Flip)
            {
                itemLabel.FlipCarpetType = "翻毯";
            }
            else
            {
                itemLabel.FlipCarpetType = "不翻毯";
            }
            // The first VolumeNoSortie row on this note matching one of the volume numbers
            // supplies the dimensions. With no such row, those fields stay unset and IsMergeVolume
            // is not assigned.
            var volumeNoSortie0 = volumeNoSortieList != null ? volumeNoSortieList.FirstOrDefault() : null;
            if (volumeNoSortie0 != null)
            {
                itemLabel.VolumeLong = volumeNoSortie0?.VolumeLong;
                itemLabel.VolumeWidth = volumeNoSortie0?.Width;

                itemLabel.ProductionVolumeLong = volumeNoSortie0?.ProductionVolumeLong;
                itemLabel.ProductionWidth = volumeNoSortie0?.ProductionWidth;
                itemLabel.PreDiameter = volumeNoSortie0?.PreDiameter;
                itemLabel.IsMergeVolume = false;
            }

            //ECR171:添加生产方宽度和生产方长度 取报工明细 通知单产品的一个产品宽度长度
            var productNoteVolumeIds = lawnWorkReportDetailList
                .Where(p => p.ProductNoteVolumeIdView.HasValue && p.ProductNoteVolumeIdView > 0).Select(p => p.ProductNoteVolumeIdView).Distinct().ToList();
            // Nullable ids are unwrapped into a plain double list so the Contains query compares
            // doubles.
            List<double> productNoteVolumeIdList = new List<double>();
            foreach (double? n in productNoteVolumeIds)
            {
                if (n.HasValue)
                    productNoteVolumeIdList.Add(n.Value);
            }
            // When no detail has a product note volume id, the production length and width keep
            // the values from the VolumeNoSortie row.
            if (productNoteVolumeIdList.Count > 0)
            {
                var productNoteVolumeList = this.Query<ProductNoteVolume>().Where(p => productNoteVolumeIdList.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                if (productNoteVolumeList != null && productNoteVolumeList.Count > 0)
                {
                    // The largest non-null ProductionVolumeLong and the largest non-null
                    // ProductionWidth are picked separately, so they can come from different rows.
                    // For example, rows (50, 4) and (40, 5) give length 50 and width 5. These
                    // replace the VolumeNoSortie values, and a side with no non-null value becomes
                    // null.
                    var productNoteVolume = productNoteVolumeList.Where(p => p.ProductionVolumeLong != null)
                        .OrderByDescending(p => p.ProductionVolumeLong).FirstOrDefault();
                    itemLabel.ProductionVolumeLong = productNoteVolume?.ProductionVolumeLong;
                    var productNoteVolumeWidth =
                                       productNoteVolumeList.Where(p => p.ProductionWidth != null)
                                           .OrderByDescending(p => p.ProductionWidth).FirstOrDefault();

                    itemLabel.ProductionWidth = productNoteVolumeWidth?.ProductionWidth;
                }
            }

            var id = itemLabel.Id;

            // The label insert and the stamping of its id on the selected details share one
            // transaction, so a failure leaves neither in place. The stamped ItemLabelId is what
            // makes a later call reject these details as already printed.
            using (var scope = DbAccesserFactory.TransactionScope("MES"))
            {
                RepositoryFactory.Save(itemLabel);

                this.Update<LawnWorkReportDetail>().Set(p => p.ItemLabelId, id).Where(p => idList.Contains(p.Id)).Execute();

                scope.Complete();
            }


            // The returned list always holds exactly the one new label.
            result.Add(itemLabel);

            return result;
        }

        /// <summary>通过批次号获取物料标签</summary>
        public virtual EntityList<ItemLabel> GetItemLabelByVolume(List<double> volumeIds)
        {

            // Labels with a null VolumeId are left out. The cast to double is applied only after
            // that null check inside the query.
            var volumes = volumeIds.SplitContains(ids =>
            {
                return this.Query<ItemLabel>().Where(p => p.VolumeId != null && ids.Contains((double)p.VolumeId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });

            // ProcessCode is copied from each label's loaded Process, so every returned label
            // needs a Process reference.
            volumes.ForEach(t => { t.ProcessCode = t.Process.Code; });

            return volumes;
        }


        /// <summary>删除报工明细数据</summary>
        public virtual void DeleteLawnReport(List<double> detailIds)
        {
            // Both deletions share one transaction, so a failure in either undoes the other. The
            // same detail ids are passed to the IReportingDetail service and then used to remove
            // the lawn report details.
            using (var scope = DbAccesserFactory.TransactionScope("MES"))
            {
                // 删除工单报工接口Service
                var reportingDetailService = AppRuntime.Service.Resolve<IReportingDetail>();
                // The reporting service receives these ids before the lawn detail rows are
                // deleted.
                reportingDetailService.DeleteReportingDetails(detailIds);

                // 删除报工明细数据
                this.Delete<LawnWorkReportDetail>().Where(p => detailIds.Contains(p.Id)).Execute();
                scope.Complete();
            }
        }

        /// <summary>
        /// Returns "fail" when any task report row for the work guid has Upload_Tag "1". Otherwise,
        /// including when no row matches, it returns "success".
        /// </summary>
        public virtual string GetReportingDetail(string WorkGuid)
        {
            string str = "success";
            using (var dbAccesser = DbAccesserFactory.Create("MES"))
            {
                // EscapeSql doubles any single quotes before the guid is placed inside the quoted
                // literal.
                string sql = "select Upload_Tag from TASK_REPORT_DTL where Work_Guid='" + EscapeSql(WorkGuid) + "'";
                var dbt = dbAccesser.ExecuteDataTable(sql);
                for (int i = 0; i < dbt.Rows.Count; i++)
                {
                    // Convert.ToString turns a database null into an empty string, so rows with no
                    // tag never count as "1".
                    string tag = Convert.ToString(dbt.Rows[i][0]);
                    if (tag == "1")
                    {
                        str = "fail";
                    }
                }
            }
            return str;
        }

        /// <summary>
        /// Spreads the reported quantity and the three hour figures over the task report rows of a
        /// work guid. With more than one row, each row except the last gets the totals scaled by
        /// its work order's width ratio, and the last row takes the remainder, so all rows add up
        /// to the totals. Returns "fail" only when a scaled row could not be computed.
        /// </summary>
        public virtual string UpReportingDetail(string WorkGuid, decimal ReportQty, decimal WorkHour, decimal MachHour, decimal RestHour)
        {
            string str = "success";
            using (var dbAccesser = DbAccesserFactory.Create("MES"))
            {
                // The joins lead from dispatch task through work order reporting to each task
                // report detail. Each result row pairs a detail id with the work order it belongs
                // to.
                string sql = "select Work_Order_Id,TASK_REPORT_DTL.Id as DEL_Id from TM_DISP_TASK ";
                sql += "left join WO_REPORTING on WO_REPORTING.Dispatch_Task_Id = TM_DISP_TASK.id ";
                sql += "left join TASK_REPORT_DTL on TASK_REPORT_DTL.Dispatch_Task_Id = WO_REPORTING.id ";
                sql = sql + "where TASK_REPORT_DTL.Work_Guid = '" + EscapeSql(WorkGuid) + "'";
                var dbt = dbAccesser.ExecuteDataTable(sql);
                // With one row or no rows, the else branch writes the full figures to every row
                // carrying this guid in a single update.
                if (dbt.Rows.Count > 1)
                {
                    // Running sums of what the earlier rows received, used to work out the last
                    // row's remainder.
                    decimal v = 0;
                    decimal time1 = 0;
                    decimal time2 = 0;
                    decimal time3 = 0;
                    for (int i = 0; i < dbt.Rows.Count; i++)
                    {
                        string wid = Convert.ToString(dbt.Rows[i]["Work_Order_Id"]);
                        string did = Convert.ToString(dbt.Rows[i]["DEL_Id"]);
                        // Every row except the last is scaled by its own ratio; the last row is
                        // handled in the else branch.
                        if (i != dbt.Rows.Count - 1)
                        {
                            // Only the first row returned for the work order supplies the two
                            // widths: the work order detail width and its production volume width.
                            sql = "select PROD_WO_DTL.WIDTH as WIDTH1,PRODUCTION_VOLUME.WIDTH as WIDTH2 from PROD_WO_DTL left join PRODUCTION_VOLUME on PROD_WO_DTL.Production_Volume_Id=PRODUCTION_VOLUME.ID where PROD_WO_DTL.Work_Order_Id='" + EscapeSql(wid) + "'";
                            var dbt2 = dbAccesser.ExecuteDataTable(sql);
                            // If the work order has no width row, this detail is not updated and
                            // adds nothing to the sums, so its share falls to the last row while
                            // the result stays "success".
                            if (dbt2.Rows.Count > 0)
                            {
                                // A null width or a zero WIDTH2 throws inside this block. The
                                // result becomes "fail" and the row adds nothing to the sums, so
                                // its share also moves to the last row.
                                try
                                {
                                    decimal width1 = Convert.ToDecimal(dbt2.Rows[0]["WIDTH1"]);
                                    decimal width2 = Convert.ToDecimal(dbt2.Rows[0]["WIDTH2"]);
                                    // The ratio is rounded to three places before multiplying. For
                                    // example, widths 4 and 5 give 0.8, so ReportQty 100 gives 80;
                                    // widths 1 and 3 give 0.333, so 100 gives 33.3.
                                    decimal rqty = Math.Round(width1 / width2, 3) * ReportQty;
                                    decimal workHour = Math.Round(width1 / width2, 3) * WorkHour;
                                    decimal machHour = Math.Round(width1 / width2, 3) * MachHour;
                                    decimal restHour = Math.Round(width1 / width2, 3) * RestHour;
                                    sql = "update TASK_REPORT_DTL set Reporting_Qty=" + rqty + ",Working_Hours=" + workHour + ",Machine_Hours=" + machHour + ",Break_Time=" + restHour + " where ID='" + EscapeSql(did) + "'";
                                    dbAccesser.ExecuteNonQuery(sql);
                                    v += rqty;
                                    time1 += workHour;
                                    time2 += machHour;
                                    time3 += restHour;
                                }
                                catch { str = "fail"; }
                            }
                        }
                        else
                        {
                            // The last row gets each total minus the running sum. With ratios 0.4
                            // and 0.35 over three rows and ReportQty 100, the rows get 40, 35 and
                            // 25.
                            sql = "update TASK_REPORT_DTL set Reporting_Qty=" + (ReportQty - v) + ",Working_Hours=" + (WorkHour - time1) + ",Machine_Hours=" + (MachHour - time2) + ",Break_Time=" + (RestHour - time3) + " where ID='" + EscapeSql(did) + "'";
                            dbAccesser.ExecuteNonQuery(sql);
                        }
                    }
                }
                else
                {
                    sql = "update TASK_REPORT_DTL set Reporting_Qty=" + ReportQty + ",Working_Hours=" + WorkHour + ",Machine_Hours=" + MachHour + ",Break_Time=" + RestHour + " where Work_Guid='" + EscapeSql(WorkGuid) + "'";
                    dbAccesser.ExecuteNonQuery(sql);
                }
            }
            return str;
        }

        /// <summary>
        /// Null becomes an empty string and each single quote is doubled, so a'b becomes a''b.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }


        /// <summary>保存报工明细数据</summary>
        public virtual EntityList<LawnWorkReportDetail> SaveLawnWorkReportDetails(EntityList<LawnWorkReportDetail> lawnWorkReportDetailList)
        {

            // Only modified rows other than the 合计 summary row are reconciled against the
            // database. All rows, including new or unchanged ones, are still saved afterwards.
            var modifyList = lawnWorkReportDetailList.Where(p => p.PersistenceStatus == CYVIVO.Domain.PersistenceStatus.Modified && p.VolumeNo != "合计").ToList();
            //L1124
            if (modifyList.Count > 0)
            {
                // The stored copies supply the old values, so each edited field can be detected by
                // comparing old with new.
                var dbLawnWorkReportDetailIdList = modifyList.Select(p => p.Id).ToList();
                var dbLawnWorkReportDetailList = this.Query<LawnWorkReportDetail>().Where(p => dbLawnWorkReportDetailIdList.Contains(p.Id)).ToList();
                if (dbLawnWorkReportDetailList.Count > 0)
                {
                    var lawnWorkReportIds = modifyList.Select(p => p.LawnWorkReportId).Distinct().ToList();
                    var lawnWorkReports = this.Query<LawnWorkReport>().Where(p => lawnWorkReportIds.Contains(p.Id)).ToList();
                    // Parent reports point to product note volumes, whose ProductionWidth converts
                    // between quantity and area.
                    var productNoteVolumeIds = lawnWorkReports.Where(p => p.ProductNoteVolumeId != null).Select(p => p.ProductNoteVolumeId).Distinct().ToList();
                    List<double> productNoteVolumeIdList = new List<double>();
                    // The ids were filtered for null just above, so reading Value is sound here.
                    foreach (double? n in productNoteVolumeIds)
                    {
                        productNoteVolumeIdList.Add(n.Value);
                    }

                    var productNoteVolumeList = this.Query<ProductNoteVolume>().Where(p => productNoteVolumeIdList.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());

                    foreach (var curentLawnReportDetail in modifyList)
                    {
                        var dbLawnWorkReportDetail = dbLawnWorkReportDetailList.Where(p => p.Id == curentLawnReportDetail.Id).FirstOrDefault();
                        if (dbLawnWorkReportDetail != null)
                        {
                            // UpdateContent records each kind of edit once as a digit: 1 for
                            // ReportQty, 2 for Area, 3 for TheoryReportQty, 4 for
                            // TheoryFinishArea, 5 for PerSum, 6 for WorkHour and 7 for MachHour.
                            // For example, "13" means report and theory quantities were both
                            // edited at some point.
                            string updateVal = dbLawnWorkReportDetail.UpdateContent;
                            // WorkHour keeps the entered value unless PerSum or MachHour changed,
                            // in which case it is recomputed further down.
                            decimal wHour = curentLawnReportDetail.WorkHour;

                            // A ReportQty edit takes priority over an Area edit made at the same
                            // time. Area is recomputed as ReportQty times the production width;
                            // for example, 12.5 times 4 gives 50.
                            if (curentLawnReportDetail.ReportQty != dbLawnWorkReportDetail.ReportQty)
                            {
                                var lawnWorkReport = lawnWorkReports.Where(p => p.Id == curentLawnReportDetail.LawnWorkReportId).FirstOrDefault();
                                if (lawnWorkReport != null)
                                {
                                    var productNoteVolume = productNoteVolumeList.Where(p => p.Id == lawnWorkReport.ProductNoteVolumeId).FirstOrDefault();
                                    if (productNoteVolume != null && productNoteVolume.ProductionWidth != null)
                                    {
                                        var pWidth = productNoteVolume.ProductionWidth.Value;

                                        curentLawnReportDetail.Area = curentLawnReportDetail.ReportQty * pWidth;

                                        // Errors while updating labels are caught and dropped, so
                                        // the detail's own recalculation and flags still go ahead.
                                        try
                                        {
                                            var process = this.Query<Process>().Where(p => p.Id == lawnWorkReport.ProcessId).FirstOrDefault();
                                            // Only for process code BJ, every label sharing the
                                            // detail's parent label gets ActualVolumeLong set to
                                            // the new ReportQty.
                                            if (process != null && process.Code == "BJ")//报工数量增加，物料标签批次长度增加（草皮端【别绒整理】触发）
                                            {
                                                string parentLabelNo = curentLawnReportDetail.ParentLabel;
                                                if (parentLabelNo != "")
                                                {
                                                    var itemLabels = this.Query<ItemLabel>().Where(p => p.ParentLabel != null && p.ParentLabel == parentLabelNo).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                                                    if (itemLabels != null && itemLabels.Count > 0)
                                                    {
                                                        var labelStrs = itemLabels.Select(p => p.Label).Distinct().ToList();
                                                        // Label numbers are passed to SplitDataExecute with
                                                        // a size argument of 1000 for the batched update.
                                                        labelStrs.SplitDataExecute(splitLabel =>
                                                        {
                                                            this.Update<ItemLabel>()
                                                            .Where(p => splitLabel.Contains(p.Label)).Set(p => p.ActualVolumeLong, curentLawnReportDetail.ReportQty).Execute();
                                                        }, 1000);
                                                    }
                                                }
                                            }
                                        }
                                        catch { }
                                    }
                                }
                                // The "1" flag is added even when no width was found and Area was
                                // left unchanged.
                                if (updateVal.IndexOf("1") < 0)
                                {
                                    updateVal = updateVal + "1";
                                }
                            }
                            else if (curentLawnReportDetail.Area != dbLawnWorkReportDetail.Area)
                            {
                                // When Area alone was edited, ReportQty becomes Area divided by
                                // the width, rounded to two places, but only for a positive width.
                                // For example, 50 divided by 3 gives 16.67. The same BJ label
                                // update follows.
                                var lawnWorkReport = lawnWorkReports.Where(p => p.Id == curentLawnReportDetail.LawnWorkReportId).FirstOrDefault();
                                if (lawnWorkReport != null)
                                {
                                    var productNoteVolume = productNoteVolumeList.Where(p => p.Id == lawnWorkReport.ProductNoteVolumeId).FirstOrDefault();
                                    if (productNoteVolume != null && productNoteVolume.ProductionWidth != null && productNoteVolume.ProductionWidth > 0)
                                    {
                                        var pWidth = productNoteVolume.ProductionWidth.Value;

                                        // The rounded quantity is also the value written to the
                                        // labels' ActualVolumeLong.
                                        curentLawnReportDetail.ReportQty = Math.Round(curentLawnReportDetail.Area / pWidth, 2);
                                        try
                                        {
                                            var process = this.Query<Process>().Where(p => p.Id == lawnWorkReport.ProcessId).FirstOrDefault();
                                            if (process != null && process.Code == "BJ")//报工数量增加，物料标签批次长度增加（草皮端【别绒整理】触发）
                                            {
                                                var parentLabelNo = curentLawnReportDetail.ParentLabel;
                                                if (parentLabelNo != "")
                                                {
                                                    var itemLabels = this.Query<ItemLabel>().Where(p => p.ParentLabel != null && p.ParentLabel == parentLabelNo).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                                                    if (itemLabels != null && itemLabels.Count > 0)
                                                    {
                                                        var labelStrs = itemLabels.Select(p => p.Label).Distinct().ToList();
                                                        labelStrs.SplitDataExecute(splitLabel =>
                                                        {
                                                            this.Update<ItemLabel>()
                                                            .Where(p => splitLabel.Contains(p.Label)).Set(p => p.ActualVolumeLong, curentLawnReportDetail.ReportQty).Execute();
                                                        }, 1000);
                                                    }
                                                }
                                            }
                                        }
                                        catch { }
                                    }
                                }
                                // The "2" flag is recorded even when the width was missing or zero
                                // and ReportQty kept its value.
                                if (updateVal.IndexOf("2") < 0)
                                {
                                    updateVal = updateVal + "2";
                                }
                            }

                            // Theory values follow the same pattern. A TheoryReportQty edit wins,
                            // and TheoryFinishArea becomes TheoryReportQty times the width. No
                            // labels are touched for theory values.
                            if (curentLawnReportDetail.TheoryReportQty != dbLawnWorkReportDetail.TheoryReportQty)
                            {
                                var lawnWorkReport = lawnWorkReports.Where(p => p.Id == curentLawnReportDetail.LawnWorkReportId).FirstOrDefault();
                                if (lawnWorkReport != null)
                                {
                                    var productNoteVolume = productNoteVolumeList.Where(p => p.Id == lawnWorkReport.ProductNoteVolumeId).FirstOrDefault();
                                    if (productNoteVolume != null && productNoteVolume.ProductionWidth != null)
                                    {
                                        var pWidth = productNoteVolume.ProductionWidth.Value;

                                        // For example, a theory quantity of 10 at width 4 gives a
                                        // theory area of 40.
                                        curentLawnReportDetail.TheoryFinishArea = curentLawnReportDetail.TheoryReportQty * pWidth;  //L1026
                                    }
                                }
                                if (updateVal.IndexOf("3") < 0)
                                {
                                    updateVal = updateVal + "3";
                                }
                            }
                            else if (curentLawnReportDetail.TheoryFinishArea != dbLawnWorkReportDetail.TheoryFinishArea)
                            {
                                // When only the theory area was edited, the theory quantity is
                                // derived from it. A missing or non-positive width leaves the
                                // quantity unchanged.
                                var lawnWorkReport = lawnWorkReports.Where(p => p.Id == curentLawnReportDetail.LawnWorkReportId).FirstOrDefault();
                                if (lawnWorkReport != null)
                                {
                                    var productNoteVolume = productNoteVolumeList.Where(p => p.Id == lawnWorkReport.ProductNoteVolumeId).FirstOrDefault();
                                    if (productNoteVolume != null && productNoteVolume.ProductionWidth != null && productNoteVolume.ProductionWidth > 0)
                                    {
                                        var pWidth = productNoteVolume.ProductionWidth.Value;

                                        // For example, a theory area of 41 at width 4 gives 10.25.
                                        curentLawnReportDetail.TheoryReportQty = Math.Round(curentLawnReportDetail.TheoryFinishArea / pWidth, 2);   //L1026
                                    }
                                }
                                if (updateVal.IndexOf("4") < 0)
                                {
                                    updateVal = updateVal + "4";
                                }
                            }

                            // A PerSum edit recomputes WorkHour as PerSum times MachHour; for
                            // example, 3 times 8 gives 24. This overrides any direct WorkHour edit
                            // made in the same save.
                            if (curentLawnReportDetail.PerSum != dbLawnWorkReportDetail.PerSum)
                            {
                                if (updateVal.IndexOf("5") < 0)
                                {
                                    updateVal = updateVal + "5";
                                }
                                wHour = curentLawnReportDetail.PerSum * curentLawnReportDetail.MachHour;
                            }
                            // A direct WorkHour edit only adds the "6" flag. The entered value is
                            // kept when neither PerSum nor MachHour changed.
                            if (curentLawnReportDetail.WorkHour != dbLawnWorkReportDetail.WorkHour)
                            {
                                if (updateVal.IndexOf("6") < 0)
                                {
                                    updateVal = updateVal + "6";
                                }
                            }
                            if (curentLawnReportDetail.MachHour != dbLawnWorkReportDetail.MachHour)
                            {
                                if (updateVal.IndexOf("7") < 0)
                                {
                                    updateVal = updateVal + "7";
                                }
                                // A MachHour edit recomputes WorkHour the same way, using the
                                // current PerSum.
                                wHour = curentLawnReportDetail.PerSum * curentLawnReportDetail.MachHour;
                            }
                            // The possibly recomputed hours and the updated flags are written onto
                            // the incoming row before the save.
                            curentLawnReportDetail.WorkHour = wHour;
                            curentLawnReportDetail.UpdateContent = updateVal;
                        }
                    }
                }
            }
            // Every row in the list is saved, not only the reconciled ones, and this happens
            // before the note totals are rebuilt.
            RepositoryFactory.Save(lawnWorkReportDetailList);

            //修改生产通知单完成数量，若工序是裁切（工序编码=CR）时，同步修改裁切完成数量（生产通知单编号，应用层，下位覆盖上位）
            //① 查询修改的【LawnWorkReportDetail】第一条数据的【LAWN_WORK_REPORT_ID】
            //② 根据①查询【LawnWorkReport】表中数据ProductionNoteId，取得生产通知单
            //③ 根据【LawnWorkReportDetail】表中数据right join【LawnWorkReport】查询生产通知单关联的所有批次对应的报工明细数据
            //④ 根据生产通知单的
            //    FinishQty 完成数量 = 根据【LawnWorkReportDetail】表字段AREA的合计
            //    TheoryFinishQty 理论完成数量 = 根据【LawnWorkReportDetail】表字段TheoryFinishArea的合计
            //⑤ 如果工序是裁切工序（工序编码=CR）时，同步修改：
            //   TuftingFinishQty 裁切完成数量 = 根据【LawnWorkReportDetail】表字段TheoryFinishArea的合计

            try
            {
                // Totals are rebuilt only for the report of the first modified detail. Any
                // exception in this section is caught and ignored, so the already saved details
                // are still returned.
                var lawnWorkReportId = modifyList.Select(p => p.LawnWorkReportId).ToList().FirstOrDefault();
                var lawnWorkReport = this.Query<LawnWorkReport>().Where(p => p.Id == lawnWorkReportId).FirstOrDefault();
                if (lawnWorkReport != null)
                {
                    var productNote = this.Query<ProductionNote>().Where(p => p.Id == lawnWorkReport.ProductionNoteId).FirstOrDefault();
                    if (productNote != null)
                    {
                        decimal FinishQty = productNote.FinishQty;
                        decimal TheoryFinishQty = productNote.TheoryFinishQty;
                        EntityList<LawnWorkReportDetail> lawnWorkReportDetails = new EntityList<LawnWorkReportDetail>();
                        // Every report on the same production note counts, not only the one being
                        // edited.
                        var lawnWorkReports = this.Query<LawnWorkReport>().Where(p => p.ProductionNoteId == lawnWorkReport.ProductionNoteId).ToList();
                        if (lawnWorkReports.Count > 0)
                        {
                            var lawnWorkReportIdList = lawnWorkReports.Select(p => p.Id).Distinct().ToList();

                            var y = this.Query<LawnWorkReportDetail>().Where(x => lawnWorkReportIdList.Contains(x.LawnWorkReportId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                            if (y != null)
                            {
                                // FinishQty is the sum of Area and TheoryFinishQty the sum of
                                // TheoryFinishArea over all details of those reports; for example,
                                // areas 50 and 30 give 80. FinishQty is also written to the
                                // report's ActualReportArea.
                                FinishQty = y.Sum(p => p.Area);
                                TheoryFinishQty = y.Sum(p => p.TheoryFinishArea);

                                //修改生产通知单的完成数量
                                this.Update<ProductionNote>().Set(p => p.FinishQty, FinishQty).Set(p => p.TheoryFinishQty, TheoryFinishQty).Where(p => p.Id == lawnWorkReport.ProductionNoteId).Execute();

                                //修改生产通知单的裁切完成数量
                                if (lawnWorkReport.Process.Code == "CR")
                                {
                                    // For process code CR, TuftingFinishQty is set to the theory
                                    // total on every LawnWorkShop note with the same number, not
                                    // only on this note's id.
                                    this.Update<ProductionNote>().Set(p => p.TuftingFinishQty, TheoryFinishQty).Where(p => p.NoteType == ProdNoteType.LawnWorkShop && p.No == productNote.No).Execute();
                                }

                                //修改报工主表数据的实际报工面积
                                this.Update<LawnWorkReport>().Set(p => p.ActualReportArea, FinishQty).Where(p => p.Id == lawnWorkReport.Id).Execute();
                            }
                        }


                    }
                }



            }
            catch { }



            // The returned list is the same instance that came in, carrying any recalculated
            // values.
            return lawnWorkReportDetailList;
        }
        /// <summary>验证机台</summary>
        public virtual void CheckPrintMachine(List<double> idList, double machineId)
        {
            //当前选中的数据中查询割刀记录<>当前输入的条码对应的机台
            var planCuttingRecords = this.Query<LawnWorkReportDetail>().Where(p => idList.Contains(p.Id) && p.TuftingMachineId != machineId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // The call fails if any selected detail has a TuftingMachineId other than the given
            // machine. Ids that match no detail raise no error.
            if (planCuttingRecords.Count > 0)
                throw new ValidationException("只能打印当前机台的报工记录".L10N());
        }

        /// <summary>获取班组信息销洗工序使用</summary>
        public virtual BaseTypeStr[] GetWorkGroup()
        {
            //筛选出名称中带有簇绒的班组
            var workGroupList = this.Query<CYVIVO.Resources.Employees.WorkGroup>().Where(p => p.Name.Contains("%簇绒%")).OrderBy(p => p.Name).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // Each group becomes a pair with value set to the id as text and name set to the group
            // name, in name order.
            List<BaseTypeStr> workGroup = new List<BaseTypeStr>();

            foreach (var item in workGroupList)
            {
                BaseTypeStr v = new BaseTypeStr();
                v.value = item.Id.ToString();
                v.name = item.Name;
                workGroup.Add(v);
            }
            return workGroup.ToArray();
        }

        /// <summary>
        /// 按查询条件分页查询草坪报工；班次、机台、班组、报工时间按明细匹配
        /// </summary>
        /// <param name="criteria">查询条件</param>
        public virtual EntityList<LawnWorkReport> GetList(LawnWorkReportCriteria criteria)
        {
            // Report-level filters are applied directly. Detail-level filters are first turned
            // into a set of report ids.
            var query = Query<LawnWorkReport>();
            if (criteria.ProductionNoteNo.IsNotEmpty())
            {
                query.Where(p => p.ProductionNote.No.Contains(criteria.ProductionNoteNo));
            }
            if (criteria.ProcessId.HasValue)
            {
                query.Where(p => p.ProcessId == criteria.ProcessId.Value);
            }
            if (criteria.CreateDate != null)
            {
                if (criteria.CreateDate.BeginValue.HasValue) query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
                if (criteria.CreateDate.EndValue.HasValue) query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            }
            var hasLogTime = criteria.LogTime != null && (criteria.LogTime.BeginValue.HasValue || criteria.LogTime.EndValue.HasValue);
            // When any detail filter is present, only reports that own at least one matching
            // detail are kept. For example, a shift that matches details in reports 5 and 9 keeps
            // just those two.
            if (criteria.Shift.HasValue || criteria.WipResourceId.HasValue || criteria.WorkGroupId.HasValue || hasLogTime)
            {
                var detailQuery = Query<LawnWorkReportDetail>();
                if (criteria.Shift.HasValue) detailQuery.Where(p => p.Shift == criteria.Shift.Value);
                if (criteria.WipResourceId.HasValue) detailQuery.Where(p => p.WipResourceId == criteria.WipResourceId.Value);
                if (criteria.WorkGroupId.HasValue) detailQuery.Where(p => p.WorkGroupId == criteria.WorkGroupId.Value);
                if (hasLogTime)
                {
                    if (criteria.LogTime.BeginValue.HasValue) detailQuery.Where(p => p.LogTime >= criteria.LogTime.BeginValue);
                    if (criteria.LogTime.EndValue.HasValue) detailQuery.Where(p => p.LogTime <= criteria.LogTime.EndValue);
                }
                var reportIds = detailQuery.ToList().Select(p => p.LawnWorkReportId).Distinct().ToList();
                // When no detail matches, an empty list is returned without running the report
                // query.
                if (reportIds.Count == 0) return new EntityList<LawnWorkReport>();
                query.Where(p => reportIds.Contains(p.Id));
            }
            // Ordering and paging are applied last, after every filter.
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}

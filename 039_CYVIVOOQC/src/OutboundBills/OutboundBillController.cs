/*
 * Runs the outbound inspection bill workflow: it numbers and creates bills from incoming events,
 * builds roll-sorting grids from packing-label serials, records confirmed or pull-sampled rolls,
 * and on submit turns inspection results into label states, inventory transactions and
 * quality-exception records. Bills carry OutboundBillDetail rows keyed by roll number, and most
 * behaviour branches on OutboundBillInspectionType (SaleReturnAsn, InvInsp, OutInsp) and on
 * OutboundBillType. The grid methods only build rows in memory, and the submit methods read back
 * the comma-joined Sns and VolumeNoSortie values those rows carry. The submit methods mark serials
 * as handled (AsnSn.IsOutboundComfirm, InventoryInspectionSn.IsDelayInsp), which drops them from
 * later grid loads. Progress strings ComfirmVolumeNo, DrawoutVolumeNo and BackVolumeNo grow by
 * appending comma-joined roll numbers closed with "；".
 */
using CYVIVO.Common;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Items;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.MES.Andons;
using CYVIVO.EventMessages.OQC;
using CYVIVO.EventMessages.QMS.QualityExceptions;
using CYVIVO.EventMessages.WMS.Inv;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Items;
using CYVIVO.MES.AdhesiveReportSeqs;
using CYVIVO.MES.LawnWorkOrders.AdhesiveBackNotes;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.OQC.CustomerBills;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.PQC.PatrolInspBills.Glue;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Interface;
using CYVIVO.QMS.QualityExceptions.Lawns;
using CYVIVO.Resources.WipResources;
using CYVIVO.SO.SaleOrders;
using CYVIVO.WMS;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.INV.Inspection;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Warehouses;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CYVIVO.Inventory;
using System.Data;
using CYVIVO.Core.Lib.Extent;
using Newtonsoft.Json;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;
using NoteEnum = CYVIVO.MES.ProductionNotes.Enum.ProdNoteType;

namespace CYVIVO.OQC.OutboundBills
{
    /// <summary>
    /// 出库检验单控制器
    /// </summary>
    public class OutboundBillController : BillBaseController
    {
        /// <summary>
        /// 获取出库检验单号
        /// </summary>
        /// <returns></returns>
        public virtual string GetOutboundNo()
        {
            // Looks up the numbering config registered for OutboundBill under an
            // OutboundBillNumberConfig key. The null-conditional makes a missing config and a
            // config without a BacodeRule both fall into the exception branch below.
            var cfaConfig = CYVIVO.Common.Configs.ConfigService.GetConfig<CommonConfigs.NoConfigValue>(new OutboundBillNumberConfig(), typeof(OutboundBill));
            string No;
            if (cfaConfig?.BacodeRule != null)
            {
                // Exactly one number is requested from the rule's segment generator and
                // FirstOrDefault takes it, so an empty segment yields a null bill number rather
                // than an exception.
                No = AppRuntime.Service.Resolve<CYVIVO.Common.NumberRules.NumberRuleController>().GenerateSegment(cfaConfig.BacodeRule.Id, 1).FirstOrDefault();
            }
            else
            {
                // Every Create* method calls this before building its bill, so a missing rule
                // aborts creation before anything is saved.
                throw new CYVIVO.Domain.Validation.ValidationException("未找到检验单号生成规则,请检查规则配置".L10N());
            }
            return No;
        }

        /// <summary>
        /// 获取卷号分拣表格数据
        /// </summary>
        /// <param name="contractNo">合同号</param>
        /// <param name="prodNoteNo">通知单号</param>
        /// <returns></returns>
        public virtual EntityList<CbComfirmVolumeNo> GetVolumeNoSortiesData(string contractNo, string prodNoteNo)
        {
            // Rows are built in memory only and never saved here. GenerateId just gives each row
            // an id so its detail rows can point back through CbComfirmVolumeNoId.
            EntityList<CbComfirmVolumeNo> bills = new EntityList<CbComfirmVolumeNo>();
            // Takes only serials in state 提仓 whose project and task numbers equal the arguments
            // exactly, excluding warehouse code "J002". The view-property eager load is what makes
            // PackingLabel.VolumeNoSortie readable for the grouping below.
            var Sns = Query<PackingLabelSn>().Where(p => p.SNState == SNState.提仓 && p.ProjectNo == contractNo && p.TaskNo == prodNoteNo && p.Warehouse.Code != "J002").ToList(new EagerLoadOptions().LoadWithViewProperty());
            // One output row per (TaskNo, VolumeNoSortie) pair. For example, five serials where
            // three share roll A and two share roll B under one task give two rows.
            var groups = Sns.GroupBy(p => new { p.TaskNo, p.PackingLabel.VolumeNoSortie });
            // Output rows are numbered from 1 in the order the groups are enumerated.
            var lineNo = 1;
            foreach (var add in groups)
            {
                CbComfirmVolumeNo bill = new CbComfirmVolumeNo();
                bill.GenerateId();
                bill.ProductionNoteNo = add.Key.TaskNo;
                bill.VolumeNoSortie = add.Key.VolumeNoSortie;
                // ItemCodes holds one entry per serial, so a code repeats once for each serial of
                // that item. Sns is the comma list that the submit methods split back into serial
                // numbers.
                bill.ItemCodes = string.Join(",", add.Select(p => p.ItemCode).ToList());
                bill.Sns = string.Join(",", add.Select(p => p.Sn).ToList());
                bill.LineNo = lineNo;
                lineNo++;

                //前台需要数据的详情表
                var detailList = new EntityList<CbComfirmVolumeNoDetail>();
                // Each serial in the group becomes one detail row that references the parent row
                // through its generated id.
                foreach (var dtl in add.ToList())
                {
                    var detail = new CbComfirmVolumeNoDetail();
                    detail.Sn = dtl.Sn;
                    detail.ItemCode = dtl.ItemCode;
                    detail.LineNo = lineNo;
                    detail.CbComfirmVolumeNoId = bill.Id?.ToString();
                    detail.ItemSpecificationModel = dtl.ItemSpecificationModel;
                    detailList.Add(detail);
                }

                // The same detail objects are attached to the row and also serialized into
                // DetailListJson, so the front end gets them both as a list and as text.
                bill.CbComfirmVolumeNoDetailList.AddRange(detailList);
                bill.DetailListJson = Newtonsoft.Json.JsonConvert.SerializeObject(detailList);

                bills.Add(bill);
            }

            return bills;
        }

        /// <summary>
        /// 获取卷号分拣出库表格数据
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<CbComfirmVolumeNo> GetVolumeNoSortiesDataOut(double obBillId)
        {
            EntityList<CbComfirmVolumeNo> bills = new EntityList<CbComfirmVolumeNo>();

            // Only SaleReturnAsn and InvInsp bills produce rows. Any other inspection type,
            // OutInsp included, returns an empty list.
            var outboundBill = RF.GetById<OutboundBill>(obBillId);
            //出库管理有投料的：筛产品表SnPadding where SNType=IS中，AsnDtlPadding :join AsnSn ，根据OD的输入的多个AsnDtlId找AsnSn；
            if (outboundBill.OutboundBillInspectionType == OutboundBillInspectionType.SaleReturnAsn)
            {
                // AsnDtlIds is stored as comma-separated id text. Empty entries are dropped and
                // each remaining entry goes through double.Parse, so a non-numeric entry throws
                // FormatException; "101,,102" becomes [101, 102].
                var asnDtlIds = outboundBill.AsnDtlIds.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
                var asnDtlIdList = new List<double> { };
                foreach (var asnDtlId in asnDtlIds)
                {
                    asnDtlIdList.Add(double.Parse(asnDtlId));
                }

                // Keeps serials whose AsnSn lies on one of those ASN detail lines and whose
                // IsOutboundComfirm is false or null. Rolls already submitted through
                // SubmitComfirmVolumeNoOut are set to true and so drop out of the grid.
                var Sns = Query<PackingLabelSn>().Join<AsnSn>((a, b) => a.Sn == b.SN && asnDtlIdList.Contains(b.AsnDetailId) && (b.IsOutboundComfirm == false || b.IsOutboundComfirm == null)).ToList(new EagerLoadOptions().LoadWithViewProperty());
                // Machine number and tufting machine from the label are part of the key, so one
                // roll produced on two machines yields two rows.
                var groups = Sns.GroupBy(p => new { p.TaskNo, p.PackingLabel.VolumeNoSortie, p.PackingLabel.MachineNo, p.PackingLabel.TuftingMachine });
                var lineNo = 1;
                foreach (var add in groups)
                {
                    CbComfirmVolumeNo bill = new CbComfirmVolumeNo();
                    bill.GenerateId();
                    bill.ProductionNoteNo = add.Key.TaskNo;
                    bill.VolumeNoSortie = add.Key.VolumeNoSortie;
                    bill.MachineNo = add.Key.MachineNo;
                    bill.TuftingMachine = add.Key.TuftingMachine;
                    bill.ItemCodes = string.Join(",", add.Select(p => p.ItemCode).ToList());
                    bill.Sns = string.Join(",", add.Select(p => p.Sn).ToList());
                    bill.LineNo = lineNo;
                    // MaxQty starts at 0 and the detail loop keeps the serial with the largest
                    // Qty. The test is strict, so the first serial wins a tie: quantities 30, 45,
                    // 45 pick the second serial. Serials with Qty of 0 or less never set the Max*
                    // fields. The submit methods use MaxItemId as the item of the detail they
                    // create.
                    bill.MaxQty = 0;
                    lineNo++;

                    //前台需要数据的详情表
                    var detailList = new EntityList<CbComfirmVolumeNoDetail>();
                    foreach (var dtl in add.ToList())
                    {
                        var detail = new CbComfirmVolumeNoDetail();
                        detail.Sn = dtl.Sn;
                        if (dtl.Qty > bill.MaxQty)
                        {
                            bill.MaxQty = dtl.Qty;
                            bill.MaxLabel = dtl.Sn;
                            // dtl.Item must already be loaded, which the view-property eager load
                            // on the serial query is relied on to do.
                            bill.MaxItemId = dtl.Item.Id;
                            bill.MaxItemCode = dtl.Item.Code;
                            bill.MaxItemName = dtl.Item.Name;

                        }
                        detail.ItemCode = dtl.ItemCode;
                        detail.ItemSpecificationModel = dtl.Item.Name;
                        detail.Qty = dtl.Qty;
                        detail.LineNo = lineNo;
                        detail.CbComfirmVolumeNoId = bill.Id?.ToString();
                        detailList.Add(detail);
                    }

                    bill.CbComfirmVolumeNoDetailList.AddRange(detailList);
                    bill.DetailListJson = Newtonsoft.Json.JsonConvert.SerializeObject(detailList);

                    bills.Add(bill);
                }
            }
            //出库管理无投料的：筛产品表SnPadding where SNType=OS；
            else if (outboundBill.OutboundBillInspectionType == OutboundBillInspectionType.InvInsp)
            {
                // Joins serials to inventory-inspection serial rows that are neither extra-pumped
                // nor delay-inspected (false or null counts as not), then to the inspection whose
                // No equals the bill's InventoryInspectionNoOriginal. SubmitComfirmVolumeNoOut
                // sets IsDelayInsp to true, so released serials vanish on the next load.
                var Sns = Query<PackingLabelSn>()
                    .Join<InventoryInspectionSn>((a,b)=>a.Sn==b.SN&&(b.IsExtraPumping==false || b.IsExtraPumping==null) && (b.IsDelayInsp == false || b.IsDelayInsp == null)).Join<InventoryInspectionSn, InventoryInspection>((b, c) => b.InventoryInspectionId == c.Id && c.No == outboundBill.InventoryInspectionNoOriginal)
                    .ToList(new EagerLoadOptions().LoadWithViewProperty());
                // Label machines are still part of the grouping key, but this row's machine
                // columns are filled from VolumeNoSortie records below.
                var groups = Sns.GroupBy(p => new { p.TaskNo, p.PackingLabel.VolumeNoSortie, p.PackingLabel.MachineNo, p.PackingLabel.TuftingMachine });
                var lineNo = 1;
                foreach (var add in groups)
                {
                    // Runs one query per group for roll records matching the notice number and
                    // roll number. Machine names are taken distinct, so two records on the same
                    // tufting machine give one name.
                    var volumeNos = Query<VolumeNoSortie>().Where(p => p.ProductionNote.No == add.Key.TaskNo && p.No == add.Key.VolumeNoSortie).ToList(new EagerLoadOptions().LoadWithViewProperty());
                    var tuftingMachines = volumeNos.Select(p => p.TuftingMachineView).Distinct().ToList();
                    var glueMachines = volumeNos.Select(p => p.BackGlueMachineView).Distinct().ToList();

                    CbComfirmVolumeNo bill = new CbComfirmVolumeNo();
                    
                    bill.GenerateId();
                    bill.ProductionNoteNo = add.Key.TaskNo;
                    bill.VolumeNoSortie = add.Key.VolumeNoSortie;
                    // Here MachineNo is a comma list of backing-glue machine names, whereas the
                    // SaleReturnAsn branch copies the label's MachineNo. Only the SaleReturnAsn
                    // submit path resolves MachineNo with GetWipResourceByCode.
                    bill.MachineNo = string.Join(",", glueMachines);
                    bill.TuftingMachine = string.Join(",", tuftingMachines);
                    bill.ItemCodes = string.Join(",", add.Select(p => p.ItemCode).ToList());
                    bill.Sns = string.Join(",", add.Select(p => p.Sn).ToList());
                    bill.LineNo = lineNo;
                    bill.MaxQty = 0;
                    lineNo++;

                    //前台需要数据的详情表
                    var detailList = new EntityList<CbComfirmVolumeNoDetail>();
                    foreach (var dtl in add.ToList())
                    {
                        var detail = new CbComfirmVolumeNoDetail();
                        detail.Sn = dtl.Sn;
                        if (dtl.Qty > bill.MaxQty)
                        {
                            bill.MaxQty = dtl.Qty;
                            bill.MaxLabel = dtl.Sn;
                            bill.MaxItemId = dtl.Item.Id;
                            bill.MaxItemCode = dtl.Item.Code;
                            bill.MaxItemName = dtl.Item.Name;

                        }
                        detail.ItemSpecificationModel = dtl.Item.Name;
                        detail.ItemCode = dtl.ItemCode;
                        detail.Qty = dtl.Qty;
                        detail.LineNo = lineNo;
                        detail.CbComfirmVolumeNoId = bill.Id?.ToString();
                        detailList.Add(detail);
                    }

                    bill.CbComfirmVolumeNoDetailList.AddRange(detailList);
                    bill.DetailListJson = Newtonsoft.Json.JsonConvert.SerializeObject(detailList);

                    bills.Add(bill);
                }
            }


            return bills;
        }

        /// <summary>
        /// 获取卷号分拣出库表格数据-特增免检使用
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<CbComfirmVolumeNo> GetVolumeNoSortiesDataOutExtra(double obBillId)
        {
            EntityList<CbComfirmVolumeNo> bills = new EntityList<CbComfirmVolumeNo>();

            var outboundBill = RF.GetById<OutboundBill>(obBillId);
            
            // InvInsp bills use the same serial filter as GetVolumeNoSortiesDataOut. Every other
            // type, SaleReturnAsn included, takes the contract-based branch below.
            if (outboundBill.OutboundBillInspectionType == OutboundBillInspectionType.InvInsp)
            {
                var Sns = Query<PackingLabelSn>()
                   .Join<InventoryInspectionSn>((a, b) => a.Sn == b.SN && (b.IsExtraPumping == false || b.IsExtraPumping == null) && (b.IsDelayInsp == false || b.IsDelayInsp == null)).Join<InventoryInspectionSn, InventoryInspection>((b, c) => b.InventoryInspectionId == c.Id && c.No == outboundBill.InventoryInspectionNoOriginal)
                   .ToList(new EagerLoadOptions().LoadWithViewProperty());
                // The grouping key includes the label's machine number and tufting machine, and
                // this branch copies both straight into the row.
                var groups = Sns.GroupBy(p => new { p.TaskNo, p.PackingLabel.VolumeNoSortie, p.PackingLabel.MachineNo, p.PackingLabel.TuftingMachine });
                var lineNo = 1;

                foreach (var add in groups.ToList())
                {
                    CbComfirmVolumeNo bill = new CbComfirmVolumeNo();

                    bill.GenerateId();
                    bill.ProductionNoteNo = add.Key.TaskNo;
                    bill.VolumeNoSortie = add.Key.VolumeNoSortie;
                    bill.MachineNo = add.Key.MachineNo;
                    bill.TuftingMachine = add.Key.TuftingMachine;
                    bill.ItemCodes = string.Join(",", add.Select(p => p.ItemCode).ToList());
                    bill.Sns = string.Join(",", add.Select(p => p.Sn).ToList());
                    // Warehouse and storage-location codes are de-duplicated per row, so serials
                    // stored in W1, W1 and W2 give "W1,W2".
                    bill.WhCode = string.Join(",", add.Select(p => p.WarehouseCode).ToList().Distinct());
                    bill.StorageLocationCode = string.Join(",", add.Select(p => p.StorageLocationCode).ToList().Distinct());
                    bill.LineNo = lineNo;
                    bill.MaxQty = 0;
                    lineNo++;
                                        
                    //前台需要数据的详情表
                    var detailList = new EntityList<CbComfirmVolumeNoDetail>();
                    foreach (var dtl in add.ToList())
                    {
                        var detail = new CbComfirmVolumeNoDetail();
                        detail.Sn = dtl.Sn;
                        if (dtl.Qty > bill.MaxQty)
                        {
                            bill.MaxQty = dtl.Qty;
                            bill.MaxLabel = dtl.Sn;
                            bill.MaxItemId = dtl.Item.Id;
                            bill.MaxItemCode = dtl.Item.Code;
                            bill.MaxItemName = dtl.Item.Name;

                        }
                        detail.ItemCode = dtl.ItemCode;
                        detail.LineNo = lineNo;
                        detail.CbComfirmVolumeNoId = bill.Id?.ToString();
                        detail.ItemSpecificationModel = dtl.ItemSpecificationModel;
                        detailList.Add(detail);
                    }

                    bill.CbComfirmVolumeNoDetailList.AddRange(detailList);
                    bill.DetailListJson = Newtonsoft.Json.JsonConvert.SerializeObject(detailList);

                    bills.Add(bill);
                }
            }
            else
            {
                // In this branch serials are picked by state 提仓 and by a Contains match on
                // ProjectNo built from the bill's ContractNo, with "J002" excluded. No inspection
                // record is consulted.
                var contractNo = outboundBill.ContractNo;
                var Sns = Query<PackingLabelSn>().Where(p => p.SNState == SNState.提仓 && p.ProjectNo.Contains(contractNo + "%") && p.Warehouse.Code != "J002").ToList(new EagerLoadOptions().LoadWithViewProperty());
                var groups = Sns.GroupBy(p => new { p.TaskNo, p.PackingLabel.VolumeNoSortie, p.PackingLabel.MachineNo, p.PackingLabel.TuftingMachine });
                var lineNo = 1;
                foreach (var add in groups)
                {
                    var volumeNos = Query<VolumeNoSortie>().Where(p => p.ProductionNote.No == add.Key.TaskNo && p.No == add.Key.VolumeNoSortie).ToList(new EagerLoadOptions().LoadWithViewProperty());
                    var tuftingMachines = volumeNos.Select(p => p.TuftingMachineView).Distinct().ToList();
                    var glueMachines = volumeNos.Select(p => p.BackGlueMachineView).Distinct().ToList();

                    CbComfirmVolumeNo bill = new CbComfirmVolumeNo();

                    bill.GenerateId();
                    bill.ProductionNoteNo = add.Key.TaskNo;
                    bill.VolumeNoSortie = add.Key.VolumeNoSortie;
                    bill.MachineNo = string.Join(",", glueMachines);
                    bill.TuftingMachine = string.Join(",", tuftingMachines);
                    bill.ItemCodes = string.Join(",", add.Select(p => p.ItemCode).ToList());
                    bill.Sns = string.Join(",", add.Select(p => p.Sn).ToList());
                    bill.WhCode = string.Join(",", add.Select(p => p.WarehouseCode).ToList().Distinct());
                    bill.StorageLocationCode = string.Join(",", add.Select(p => p.StorageLocationCode).ToList().Distinct());
                    bill.LineNo = lineNo;
                    bill.MaxQty = 0;
                    lineNo++;

                    //前台需要数据的详情表
                    var detailList2 = new EntityList<CbComfirmVolumeNoDetail2>();
                    bill.DetailList = new EntityList<CbComfirmVolumeNoDetail>();
                    bill.DetailList2 = new EntityList<CbComfirmVolumeNoDetail2>();
                    foreach (var dtl in add.ToList())
                    {
                        var detail = new CbComfirmVolumeNoDetail();
                        detail.Sn = dtl.Sn;
                        if (dtl.Qty > bill.MaxQty)
                        {
                            bill.MaxQty = dtl.Qty;
                            bill.MaxLabel = dtl.Sn;
                            bill.MaxItemId = dtl.Item.Id;
                            bill.MaxItemCode = dtl.Item.Code;
                            bill.MaxItemName = dtl.Item.Name;
                        }
                        detail.ItemCode = dtl.ItemCode;
                        detail.CbComfirmVolumeNoId = bill.Id?.ToString();
                        detail.ItemSpecificationModel = dtl.ItemSpecificationModel;
                        bill.DetailList.Add(detail);

                        var detail2 = new CbComfirmVolumeNoDetail2();
                        detail2.Sn = dtl.Sn;
                        detail2.ItemCode = dtl.ItemCode;
                        detail2.LineNo = lineNo;
                        detail2.ItemSpecificationModel = dtl.ItemSpecificationModel;
                        detailList2.Add(detail2);
                        bill.DetailList2.Add(detail2);
                    }

                    // The JSON comes from detailList2, which holds the same objects that were
                    // added to bill.DetailList2.
                    bill.DetailListJson = Newtonsoft.Json.JsonConvert.SerializeObject(detailList2);

                    bills.Add(bill);
                }
            }


            return bills;
        }



        /// <summary>
        /// 提交出库检验数据
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="data"></param>
        public virtual void SubmitComfirmVolumeNoOut(double billId, List<CbComfirmVolumeNo> data)
        {
            // The label passed to allocation is 出库放卷 for OutInsp and 滞库放卷 for InvInsp.
            // SaleReturnAsn leaves it empty, but that path creates no allocation.
            string orderType = "";
            var bill = RF.GetById<OutboundBill>(billId, new EagerLoadOptions().LoadWithViewProperty());
            if (bill.OutboundBillInspectionType == OutboundBillInspectionType.OutInsp)
            {
                orderType = "出库放卷";
            }
            else if (bill.OutboundBillInspectionType == OutboundBillInspectionType.InvInsp)
            {
                orderType = "滞库放卷";
            }
            var SnList = "";
            var VolmeNoList = "";
            // Each row's comma lists are appended behind a leading comma, then split without empty
            // entries and de-duplicated. Rows with Sns "S1,S2" and "S2,S3" give ",S1,S2,S2,S3",
            // which becomes [S1, S2, S3]; roll numbers are handled the same way.
            foreach (var d in data)
            {
                SnList = SnList + "," + d.Sns;
                VolmeNoList = VolmeNoList + "," + d.VolumeNoSortie;
            }

            var snList = SnList.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList().Distinct().ToList();
            var volumeNoList = VolmeNoList.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList().Distinct().ToList();

            // Work inside this scope counts only once Complete is reached. A thrown validation,
            // such as an unknown machine code, leaves it uncompleted.
            using (var transaction = DbAccesserFactory.TransactionScope(OqcEntityDataProvider.ConnectionStringName))
            {
                //滞库检则需要进行生成指定分配单，投料检则插入一条数据表示放卷
                if (bill.OutboundBillInspectionType == OutboundBillInspectionType.InvInsp)
                {
                    //创建直接分配单            
                    AppRuntime.Service.Resolve<InventoryAllocateController>().CreateDirectAllocateBill4Insp(bill.OutboundNo, bill.ContractNo, bill.InventoryInspectionNoOriginal, snList, false, orderType);

                    // Rows are matched by serial number alone, so every inspection-serial row
                    // carrying one of these serials is flagged. The flag is what removes them from
                    // the InvInsp grid.
                    var invInspSns = Query<InventoryInspectionSn>().Where(p => snList.Contains(p.SN)).ToList(new EagerLoadOptions());

                    foreach (var d in invInspSns)
                    {
                        //该值为是否进行拉抽检测：为True则拉抽检测执行出库，无需再次检测
                        d.IsDelayInsp = true;
                        RepositoryFactory.Save(d);
                    }
                }
                else if (bill.OutboundBillInspectionType == OutboundBillInspectionType.SaleReturnAsn)
                {
                    foreach (var d in data)
                    {
                        // SaleReturnAsn gets one new detail per submitted row, taking roll number,
                        // tufting machine and MaxItemId from the grid row and the current time as
                        // production date.
                        OutboundBillDetail detail = new OutboundBillDetail();
                        detail.GenerateId();
                        detail.TuftingMachine = d.TuftingMachine;

                        // MachineNo must resolve to a WIP resource by code. Otherwise the
                        // ValidationException ends the submit, and the details already added to
                        // the in-memory bill are not saved.
                        var machine = AppRuntime.Service.Resolve<CYVIVO.Resources.WipResources.WipResourceController>().GetWipResourceByCode(d.MachineNo);
                        if (machine == null)
                        {
                            throw new CYVIVO.Domain.Validation.ValidationException("查询不到背胶线机台号{0}".L10nFormat(d.MachineNo));
                        }
                        else
                        {
                            detail.GlueLineId = machine.Id;
                        }
                        detail.ItemId = d.MaxItemId;
                        detail.RollNumber = d.VolumeNoSortie;
                        detail.ProductionDate = DateTime.Now;

                        bill.OutboundBillDetailList.Add(detail);
                    }

                    // Saving the bill persists the new details with it. Every AsnSn whose SN is in
                    // the list is then flagged as confirmed, which keeps those serials out of the
                    // SaleReturnAsn grid.
                    RepositoryFactory.Save(bill);
                    var asns = Query<AsnSn>().Where(p => snList.Contains(p.SN)).ToList(new EagerLoadOptions());
                    foreach (var d in asns)
                    {
                        d.IsOutboundComfirm = true;
                        RepositoryFactory.Save(d);
                    }
                }

                transaction.Complete();
            }

            // Runs after the scope closes and appends to the value read when the bill was loaded.
            // Existing "A1,A2；" plus new [A3] gives "A1,A2；A3；", and a null existing value
            // concatenates as empty.
            var volumeNoSortie = bill.ComfirmVolumeNo + string.Join(",", volumeNoList) + "；";
            DB.Update<OutboundBill>().Set(p => p.ComfirmVolumeNo, volumeNoSortie).Where(p => p.Id == billId).Execute();
        }


        /// <summary>
        /// 提交出库检验数据-拉抽检测
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="data"></param>
        /// <param name="isCustExtraPumping"></param>
        public virtual void SubmitExtraDraw(double billId, List<CbComfirmVolumeNo> data, bool isCustExtraPumping)
        {
            // Uses the same order-type mapping as SubmitComfirmVolumeNoOut.
            string orderType = "";
            var bill = RF.GetById<OutboundBill>(billId, new EagerLoadOptions().LoadWithViewProperty());
            if (bill.OutboundBillInspectionType == OutboundBillInspectionType.OutInsp)
            {
                orderType = "出库放卷";
            }
            else if (bill.OutboundBillInspectionType == OutboundBillInspectionType.InvInsp)
            {
                orderType = "滞库放卷";
            }
            // Serial and roll lists are merged and de-duplicated exactly as in
            // SubmitComfirmVolumeNoOut. The merged serial list here feeds only the AsnSn flagging
            // and the roll list feeds DrawoutVolumeNo.
            var SnList = "";
            var VolmeNoList = "";
            foreach (var d in data)
            {
                SnList = SnList + "," + d.Sns;
                VolmeNoList = VolmeNoList + "," + d.VolumeNoSortie;
            }

            var snList = SnList.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList().Distinct().ToList();
            var volumeNoList = VolmeNoList.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList().Distinct().ToList();

            // Allocation bills are created one per submitted row, each with that row's own serials
            // and the pumping flag set to true. InvInsp uses CreateDirectAllocateBill4Insp and
            // OutInsp uses CreateDirectAllocateBill4OutInsp, and both also receive
            // isCustExtraPumping.
            if (bill.OutboundBillInspectionType == OutboundBillInspectionType.InvInsp)
            {
                foreach (var d in data)
                {
                    // Each row's serials are de-duplicated on their own, so "S1,S1,S2" becomes
                    // [S1, S2].
                    var snLists = d.Sns.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList().Distinct().ToList();
                    AppRuntime.Service.Resolve<InventoryAllocateController>().CreateDirectAllocateBill4Insp(bill.OutboundNo, bill.ContractNo, bill.InventoryInspectionNoOriginal, snLists, true, orderType, isCustExtraPumping);
                }
            }
            else if (bill.OutboundBillInspectionType == OutboundBillInspectionType.OutInsp)
            {
                foreach (var d in data)
                {
                    var snLists = d.Sns.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList().Distinct().ToList();
                    AppRuntime.Service.Resolve<InventoryAllocateController>().CreateDirectAllocateBill4OutInsp(bill.OutboundNo, bill.ContractNo, bill.InventoryInspectionNoOriginal, snLists, true, orderType, isCustExtraPumping);
                }

            }
            else if (bill.OutboundBillInspectionType == OutboundBillInspectionType.SaleReturnAsn)
            {
                foreach (var d in data)
                {
                    // SaleReturnAsn is handled exactly as in SubmitComfirmVolumeNoOut: one detail
                    // per row, machine code validated, bill saved, then matching AsnSn rows
                    // flagged as confirmed.
                    OutboundBillDetail detail = new OutboundBillDetail();
                    detail.GenerateId();
                    detail.TuftingMachine = d.TuftingMachine;

                    var machine = AppRuntime.Service.Resolve<CYVIVO.Resources.WipResources.WipResourceController>().GetWipResourceByCode(d.MachineNo);
                    if (machine == null)
                    {
                        throw new CYVIVO.Domain.Validation.ValidationException("查询不到背胶线机台号{0}".L10nFormat(d.MachineNo));
                    }
                    else
                    {
                        detail.GlueLineId = machine.Id;
                    }
                    detail.ItemId = d.MaxItemId;
                    detail.RollNumber = d.VolumeNoSortie;
                    detail.ProductionDate = DateTime.Now;

                    bill.OutboundBillDetailList.Add(detail);
                }

                RepositoryFactory.Save(bill);
                var asns = Query<AsnSn>().Where(p => snList.Contains(p.SN)).ToList(new EagerLoadOptions());
                foreach (var d in asns)
                {
                    d.IsOutboundComfirm = true;
                    RepositoryFactory.Save(d);
                }
            }

            // DrawoutVolumeNo accumulates the same way as ComfirmVolumeNo, one comma-joined group
            // closed by "；" per call.
            var volumeNoSortie = bill.DrawoutVolumeNo + string.Join(",", volumeNoList) + "；";
            DB.Update<OutboundBill>().Set(p => p.DrawoutVolumeNo, volumeNoSortie).Where(p => p.Id == billId).Execute();
        }

        /// <summary>
        /// 创建出库检主体检信息
        /// </summary>
        /// <param name="bill"></param>
        public virtual void CreateEntity(OutboundBill bill)
        {
            //销售退货出库，无需检验单及明细信息。
            if (bill.OutboundBillInspectionType == OutboundBillInspectionType.SaleReturnAsn) { return; }
            // SaleReturnAsn bills have already returned above, so this method never saves them.
            // All other bills are forced to the Conventional type.
            bill.OutboundBillType = OutboundBillType.Conventional;
            // bill.InventoryInspectionId must point to an existing inspection. The customer comes
            // from the sale order named by that inspection's SaleOrderNo, and that order must be
            // found for CustomerId to be read.
            var invInsp = RF.GetById<InventoryInspection>(bill.InventoryInspectionId, new EagerLoadOptions().LoadWithViewProperty());

            //获取客户信息
            var soBill = AppRuntime.Service.Resolve<SaleOrderController>().GetSaleOrderCode(invInsp.SaleOrderNo);
            bill.CustomerId = soBill.CustomerId;

            var invInspDtl = invInsp.InventoryInspectionDetailList.First();
            //保存出库单信息
            bill.InventoryInspectionNoOriginal = invInsp.No;
            // The InventoryInspectionNoOriginal copied just above is the value the InvInsp grid
            // queries join on to find this inspection's serials.
            RepositoryFactory.Save(bill);
        }

        /// <summary>
        /// 出库单提交
        /// </summary>
        /// <param name="bill"></param>
        public virtual void SumbitEntity(OutboundBill bill)
        {
            // The whole submit, including inventory transactions and exception records, is
            // committed only by the Complete at the end or in the early-return branch.
            using (var transaction = DbAccesserFactory.TransactionScope(OqcEntityDataProvider.ConnectionStringName))
            {
                // WaitExtraDraw bills, which CreateOutboundBillAndDetail2 creates, are marked 已检验,
                // saved and committed without touching inventory, labels or exceptions.
                if (bill.OutboundBillType == OutboundBillType.WaitExtraDraw)
                    bill.InspectionStatus = InspectionStatus.已检验;
                // The save happens before the branch, so result fields entered on the bill are
                // persisted for every bill type.
                RepositoryFactory.Save(bill);
                if (bill.OutboundBillType == OutboundBillType.WaitExtraDraw)
                {
                    transaction.Complete();
                    return;
                }
                else
                {
                    //查询库存状态
                    var onhandState = OnhandState.合格品;

                    //投料出库检的逻辑处理
                    //如果是投料出库单，result不为空,返回
                    if (bill.OutboundBillInspectionType == OutboundBillInspectionType.SaleReturnAsn)
                    {
                        //投料检的条码集合
                        var obFailSnList = bill.OutboundBillDetailList.Where(p => p.InspectionResult == CYVIVO.Common.InspectionResult.不合格).Select(p => p.Labels).ToList();

                        //4.2改变PackingLabelSn条码质量异常处理方案
                        bill.OutboundBillDetailList.Where(p => p.InspectionResult == CYVIVO.Common.InspectionResult.不合格).ForEach(f =>
                        {
                            // For each failing detail, PackingLabelEx rows whose No equals that
                            // detail's Labels value receive its SolutionType. The failing set
                            // above also holds each Labels value as one whole string, not split on
                            // commas.
                            DB.Update<PackingLabelEx>()
                                    .Set(p => p.HandleScheme, f.SolutionType)
                                    .Where(p => p.No == f.Labels).Execute();
                        });

                        // The ASN is looked up by the bill's AsnNo, and its order type,
                        // transaction id, shipper and id feed every transaction header below, so
                        // it must exist.
                        var asn = Query<Asn>().Where(p => p.No == bill.AsnNo).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

                        //投料检更新
                        var asnDtlIds = bill.AsnDtlIds.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
                        // AsnDtlIds is parsed the same way as in the grid method; a non-numeric
                        // entry throws FormatException.
                        var asnDtlIdList = new List<double> { };
                        foreach (var asnDtlId in asnDtlIds)
                        {
                            asnDtlIdList.Add(double.Parse(asnDtlId));
                        }
                        // ASN lines and all their serials are loaded once, and both loops below
                        // filter them in memory by AsnDetailId.
                        var asnDtls = Query<AsnDetail>().Where(p => asnDtlIdList.Contains(p.Id)).ToList();
                        var sns = Query<AsnSn>().Where(p => asnDtlIdList.Contains(p.AsnDetailId)).ToList();

                        foreach (var dtl in asnDtls)
                        {
                            // Unqualified quantity is the sum of the line's serials in the failing
                            // set, and qualified is ActualQty minus that. ActualQty 100 with
                            // failing serials of 20 and 15 gives 35 and 65; a null ActualQty
                            // throws.
                            decimal unQualifiedQty = 0;
                            var snList = sns.Where(s => s.AsnDetailId == dtl.Id && obFailSnList.Contains(s.SN)).ToList();
                            if (snList.Count > 0)
                            {
                                unQualifiedQty = snList.Sum(s => s.Qty);
                            }
                            decimal qualifiedQty = dtl.ActualQty.Value - unQualifiedQty;
                            //异常条码List
                            AppRuntime.Service.Resolve<AsnService>().UpdateAsnInspectionResultFromPick(dtl.Id, snList.Select(s => s.SN).ToList());

                            // The line is marked 已检验, 合格 and 检验完成 even when some serials failed.
                            // The split lives only in the quantities, and UnGroundingQty takes the
                            // full ActualQty.
                            dtl.AsnState = AsnState.已检验;
                            dtl.InspectionResult = CYVIVO.Common.InspectionResult.合格;
                            dtl.QuaInspectionState = QuaInspectionState.检验完成;
                            dtl.QualifiedQty = qualifiedQty;
                            dtl.UnQualifiedQty = unQualifiedQty;
                            dtl.UnGroundingQty = dtl.ActualQty.Value;
                            RepositoryFactory.Save(dtl);
                        }

                        //合格品入库事物处理
                        //4.3创建库存（合格品）
                        AppRuntime.Service.Resolve<AsnService>().UpdateAsnState(asn);
                        // The ASN state is recomputed only after every line has been saved, then
                        // the ASN itself is saved.
                        RepositoryFactory.Save(asn);

                        //同时创建两条库存(合格+不合格)Start  事物信息
                        var invCollectList = new List<InvCollectData> { };

                        // A second pass over the same lines sets label states per serial and
                        // builds the inventory transactions. Failing serials become 不合格品 and the
                        // rest 合格品.
                        foreach (var dtl in asnDtls)
                        {
                            decimal unQualifiedQty = 0;
                            decimal qualifiedQty = 0;

                            //不合格条码List
                            var failSnList = sns.Where(s => s.AsnDetailId == dtl.Id && obFailSnList.Contains(s.SN)).ToList();

                            //合格条码List
                            var okSnList = sns.Where(s => s.AsnDetailId == dtl.Id && !obFailSnList.Contains(s.SN)).ToList();

                            if (failSnList.Count > 0)
                            {
                                unQualifiedQty = failSnList.Sum(s => s.Qty);
                                //更新不合格明细上架明细状态为不合格出库
                                AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(failSnList.Select(p=>p.SN).ToList(), null, OnhandState.不合格品);
                            
                            }

                            if (okSnList.Count > 0)
                            {
                                //更新合格明细上架明细状态为合格出库
                                AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(okSnList.Select(p => p.SN).ToList(), null, OnhandState.合格品);
                            }                           

                            qualifiedQty = dtl.ActualQty.Value - unQualifiedQty;

                            //合格品增加事物
                            var invFromData = new InvTransactionData()
                            {
                                OrderType = asn.OrderType,
                                TransactionId = asn.TransactionId,
                                StorerCode = asn.ShipperCode.IsNullOrEmpty() ? "*" : asn.ShipperCode,
                                ProjectNo = dtl.Asn.ProjectNo,
                                BillId = asn.Id,
                                BillNo = asn.No,
                                BillDetailId = dtl.Id,
                                BillDetailNo = dtl.LineNo,
                                Remark = dtl.Remark,
                                TaskNo = dtl.Asn.TaskNo,
                            };
                            invFromData.TransactionType = TransactionType.成品出库入库;
                            var invFromCollData = new InvCollectData();
                            // The outgoing leg moves the line's full ActualQty out of 待检 at the
                            // receive location and LPN.
                            var stockFromDto = new StockTrans
                            {
                                FromLocationId = dtl.ReceiveStorageLocationId,
                                FromLpn = dtl.Lpn,
                                FromOnhandState = OnhandState.待检,
                                Qty = dtl.ActualQty.Value,
                            };
                            // The outgoing and incoming entries below share this single header
                            // object, so header fields set through either entry land on that one
                            // object.
                            invFromCollData.baseTransactionData = invFromData;
                            invFromCollData.baseTransactionData.StorerCode = asn.ShipperCode.IsNullOrEmpty() ? "*" : asn.ShipperCode;
                            invFromCollData.baseTransactionData.ProjectNo = dtl.ProjectNo;
                            invFromCollData.baseTransactionData.TaskNo = dtl.TaskNo;
                            invFromCollData.item = dtl.Item;
                            // Returned-from-source lines reuse SourceLot. Other lines look up
                            // their lot through LotController by the line's Lot value.
                            if (dtl.IsSourceReturn)
                                invFromCollData.lot = dtl.SourceLot;
                            else
                                invFromCollData.lot = AppRuntime.Service.Resolve<LotController>().GetLot(dtl.Lot);
                            invFromCollData.stockTrans = stockFromDto;
                            invFromCollData.isValidateState = false;
                            invFromCollData.ItemExtProp = dtl.ItemExtProp;
                            invFromCollData.ItemExtPropName = dtl.ItemExtPropName;
                            invFromCollData.isNotCheckNone = true;//添加检验伦理代码过程中，标记该事物为OQC特殊且合法的事物
                            invCollectList.Add(invFromCollData);

                            //入库事物
                            InvCollectData invToCollData = new InvCollectData();
                            // The incoming leg puts the same full ActualQty back at the same
                            // location and LPN as 合格品, so each line contributes one out/in pair.
                            var stockToDto = new StockTrans
                            {
                                ToLocationId = dtl.ReceiveStorageLocationId,
                                ToLpn = dtl.Lpn,
                                ToOnhandState = OnhandState.合格品,
                                Qty = dtl.ActualQty.Value,
                            };
                            invToCollData.baseTransactionData = invFromData;
                            invToCollData.baseTransactionData.StorerCode = asn.ShipperCode.IsNullOrEmpty() ? "*" : asn.ShipperCode;
                            invToCollData.baseTransactionData.ProjectNo = dtl.Asn.ProjectNo;
                            invToCollData.baseTransactionData.TaskNo = dtl.Asn.TaskNo;
                            invToCollData.item = dtl.Item;
                            if (dtl.IsSourceReturn)
                                invToCollData.lot = dtl.SourceLot;
                            else
                                invToCollData.lot = AppRuntime.Service.Resolve<LotController>().GetLot(dtl.Lot);
                            invToCollData.stockTrans = stockToDto;
                            invToCollData.isValidateState = false;
                            invToCollData.ItemExtProp = dtl.ItemExtProp;
                            invToCollData.ItemExtPropName = dtl.ItemExtPropName;
                            invCollectList.Add(invToCollData);
                        }
                        // All pairs for all lines are posted in a single InvTransaction call after
                        // the loop.
                        AppRuntime.Service.Resolve<InvTransactionController>().InvTransaction(invCollectList);
                    }
                    //检验单为空,其他出库检验单
                    else
                    {
                        //检验单预出库更新
                        if (bill.InventoryInspectionId != null && bill.InventoryInspectionId > 0)
                        {
                            // This path changes inventory only when the bill links a positive
                            // InventoryInspectionId, and it relies on the InventoryInspection
                            // navigation being loadable.
                            var invInspBill = bill.InventoryInspection;
                            invInspBill.InvInspectState = InvInspectState.检验完成;
                            
                            //商品检验
                            if (bill.InspectionResult == CYVIVO.Common.InspectionResult.合格)
                            {
                                // Result 合格 gives 合格品. Result 不合格 gives 合格品 when the bill's
                                // SolutionType is "让步" and 不合格品 otherwise. A null result keeps the
                                // 合格品 default, and the same value later decides whether exceptions
                                // are created.
                                onhandState = OnhandState.合格品;
                            }
                            else if (bill.InspectionResult == CYVIVO.Common.InspectionResult.不合格)
                            {
                                if (bill.SolutionType == "让步")
                                {
                                    onhandState = OnhandState.合格品;
                                }
                                else
                                {
                                    onhandState = OnhandState.不合格品;
                                }
                            }

                            //更新库存检验明细的状态
                            foreach (var dtl in invInspBill.InventoryInspectionDetailList)
                            {
                                // Every line is set to 完成, and its quantity moves wholly to one
                                // side. Qty 50 that failed without "让步" gives qualified 0 and
                                // unqualified 50, while a null result changes only the line state.
                                dtl.InventoryLineState = InventoryLineState.完成;
                                if (bill.InspectionResult == CYVIVO.Common.InspectionResult.合格)
                                {
                                    dtl.OnhandState = OnhandState.合格品;
                                    dtl.InspectionResult = CYVIVO.Common.InspectionResult.合格;
                                    dtl.QualifiedQty = dtl.Qty;
                                    dtl.UnQualifiedQty = 0;
                                }
                                else if (bill.InspectionResult == CYVIVO.Common.InspectionResult.不合格)
                                {
                                    if (bill.SolutionType == "让步")
                                    {
                                        dtl.OnhandState = OnhandState.合格品;
                                        dtl.InspectionResult = CYVIVO.Common.InspectionResult.合格;
                                        dtl.QualifiedQty = dtl.Qty;
                                        dtl.UnQualifiedQty = 0;
                                    }
                                    else
                                    {
                                        dtl.OnhandState = OnhandState.不合格品;
                                        dtl.InspectionResult = CYVIVO.Common.InspectionResult.不合格;
                                        dtl.QualifiedQty = 0;
                                        dtl.UnQualifiedQty = dtl.Qty;
                                    }
                                }
                            }
                        
                            foreach (var invSnDtl in invInspBill.InventoryInspectionSnList)
                            {
                                // Each serial row applies the same rule as the detail lines,
                                // moving its whole Qty to one side.
                                if (bill.InspectionResult == CYVIVO.Common.InspectionResult.合格)
                                {
                                    invSnDtl.OnhandState = OnhandState.合格品;
                                    invSnDtl.InspectionResult = CYVIVO.Common.InspectionResult.合格;
                                    invSnDtl.QualifiedQty = invSnDtl.Qty;
                                    invSnDtl.UnQualifiedQty = 0;
                                }
                                else if (bill.InspectionResult == CYVIVO.Common.InspectionResult.不合格)
                                {
                                    if (bill.SolutionType == "让步")
                                    {
                                        invSnDtl.OnhandState = OnhandState.合格品;
                                        invSnDtl.InspectionResult = CYVIVO.Common.InspectionResult.合格;
                                        invSnDtl.QualifiedQty = invSnDtl.Qty;
                                        invSnDtl.UnQualifiedQty = 0;
                                    }
                                    else
                                    {
                                        invSnDtl.OnhandState = OnhandState.不合格品;
                                        invSnDtl.InspectionResult = CYVIVO.Common.InspectionResult.不合格;
                                        invSnDtl.QualifiedQty = 0;
                                        invSnDtl.UnQualifiedQty = invSnDtl.Qty;
                                    }
                                }

                                // Each inspection serial's PackingLabelSn row is reset to 提仓
                                // whatever the result, with one direct update per serial.
                                DB.Update<PackingLabelSn>()
                                .Set(p => p.SNState, SNState.提仓)
                                .Where(p => p.Sn == invSnDtl.SN)
                                .Execute();

                            }
                            // The inspection is saved once, after all line and serial mutations.
                            RepositoryFactory.Save(invInspBill);

                            //增加出库成品入库明细事物
                            var invDetailOqcCollectData = new List<InvCollectData> { };
                            // Each inspection line adds a pair of transactions at its own location
                            // and LPN: Qty out of 待检, then Qty into the state chosen above. Qty 50
                            // that failed without "让步" moves 50 from 待检 to 不合格品.
                            foreach (var dtl in invInspBill.InventoryInspectionDetailList)
                            {
                                //第一条：出库事物
                                var invDetailOqcData = new InvTransactionData()
                                {
                                    OrderType = invInspBill.OrderType,
                                    TransactionId = invInspBill.TransactionId,
                                    StorerCode = dtl.StorerCode,
                                    ProjectNo = dtl.ProjectNo,
                                    BillId = invInspBill.Id,
                                    BillNo = invInspBill.No,
                                    BillDetailId = dtl.Id,
                                    BillDetailNo = dtl.LineNo,
                                    Remark = dtl.Remark,
                                    TaskNo = dtl.TaskNo,
                                };
                                invDetailOqcData.TransactionType = TransactionType.成品出库入库;
                                var invDetailOqcCollData = new InvCollectData();
                                var stockDetailFromDto = new StockTrans
                                {
                                    FromLocationId = dtl.StorageLocationId,
                                    FromLpn = dtl.Lpn,
                                    FromOnhandState = OnhandState.待检,
                                    Qty = dtl.Qty,
                                };
                                invDetailOqcCollData.baseTransactionData = invDetailOqcData;
                                invDetailOqcCollData.baseTransactionData.StorerCode = dtl.StorerCode;
                                invDetailOqcCollData.baseTransactionData.ProjectNo = dtl.ProjectNo;
                                invDetailOqcCollData.baseTransactionData.TaskNo = dtl.TaskNo;
                                invDetailOqcCollData.item = dtl.Item;
                                // The lot comes from the line's LotLpnOnhand, which must be
                                // loaded; the to-entry below shares the same header object.
                                invDetailOqcCollData.lot = dtl.LotLpnOnhand.Lot;
                                invDetailOqcCollData.stockTrans = stockDetailFromDto;
                                invDetailOqcCollData.isValidateState = false;
                                invDetailOqcCollData.ItemExtProp = dtl.ItemExtProp;
                                invDetailOqcCollData.ItemExtPropName = dtl.ItemExtPropName;
                                invDetailOqcCollData.isNotCheckNone = true;
                                invDetailOqcCollectData.Add(invDetailOqcCollData);

                                InvCollectData invToDetailOqcCollData = new InvCollectData();
                                var stockDetailToDto = new StockTrans
                                {
                                    ToLocationId = dtl.StorageLocationId,
                                    ToLpn = dtl.Lpn,
                                    ToOnhandState = onhandState,
                                    Qty = dtl.Qty,
                                };
                                invToDetailOqcCollData.baseTransactionData = invDetailOqcData;
                                invToDetailOqcCollData.baseTransactionData.StorerCode = dtl.StorerCode;
                                invToDetailOqcCollData.baseTransactionData.ProjectNo = dtl.ProjectNo;
                                invToDetailOqcCollData.baseTransactionData.TaskNo = dtl.TaskNo;
                                invToDetailOqcCollData.item = dtl.Item;
                                invToDetailOqcCollData.lot = dtl.LotLpnOnhand.Lot;
                                invToDetailOqcCollData.stockTrans = stockDetailToDto;
                                invToDetailOqcCollData.isValidateState = false;
                                invToDetailOqcCollData.ItemExtProp = dtl.ItemExtProp;
                                invToDetailOqcCollData.ItemExtPropName = dtl.ItemExtPropName;
                                invDetailOqcCollectData.Add(invToDetailOqcCollData);
                            }
                            // All inspection pairs go through one InvTransaction call.
                            AppRuntime.Service.Resolve<InvTransactionController>().InvTransaction(invDetailOqcCollectData);
                        }

                        //出库单明细预出库更新，不为投料出库单插入，投料单有prdInDetailId
                        foreach (var outboundBillDetail in bill.OutboundBillDetailList)
                        {
                            //条码表
                            {
                                var labels = outboundBillDetail.Labels;
                                // Detail SolutionType maps 返工返修 to Rework, 返回业管中心 to ReturnBP, 报废
                                // to Scrapped and 降级使用 to Demotion. Any other value, null
                                // included, keeps the ReturnBP default.
                                LabelProcessMode? labelScheme = LabelProcessMode.ReturnBP;
                                switch (outboundBillDetail.SolutionType)
                                {
                                    case CYVIVO.EventMessages.ZENNOTIAProcessMode.返工返修:
                                        labelScheme = LabelProcessMode.Rework;
                                        break;
                                    case CYVIVO.EventMessages.ZENNOTIAProcessMode.返回业管中心:
                                        labelScheme = LabelProcessMode.ReturnBP;
                                        break;
                                    case CYVIVO.EventMessages.ZENNOTIAProcessMode.报废:
                                        labelScheme = LabelProcessMode.Scrapped;
                                        break;
                                    case CYVIVO.EventMessages.ZENNOTIAProcessMode.降级使用:
                                        labelScheme = LabelProcessMode.Demotion;
                                        break;
                                }
                                // The label state is 合格品 unless this detail's own result is 不合格
                                // and the bill-level SolutionType is not "让步". The result is per
                                // detail, but the concession check is per bill.
                                var labelOnhandState = OnhandState.合格品;
                                if (outboundBillDetail.InspectionResult.HasValue && outboundBillDetail.InspectionResult == CYVIVO.Common.InspectionResult.不合格)
                                {
                                    if (bill.SolutionType == "让步")
                                        labelOnhandState = OnhandState.合格品;
                                    else
                                        labelOnhandState = OnhandState.不合格品;

                                }

                                //异常条码List
                                var failSnList = CYVIVO.Core.Lib.Extent.Extension_List.ToList(labels.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                                // Labels is split on commas and must not be null. Label base data
                                // gives the ids, and all matching PackingLabelSn rows get the
                                // state and scheme in one update.
                                var ids = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDatas(failSnList).Select(p => p.Id).ToList();
                                DB.Update<PackingLabelSn>()
                                     .Set(p => p.OnhandState, labelOnhandState)
                                     .Set(p => p.HandleScheme, labelScheme)
                                     .Where(p => ids.Contains(p.Id))
                                     .Execute();
                            }
                            //物品条码表(公共条码焊接操作)
                            if (bill.OutboundBillType == OutboundBillType.WaitExtraDraw)
                            {
                                DB.Update<ItemLabel>()
                                     .Set(p => p.HandleScheme, outboundBillDetail.SolutionType)
                                     .Set(p => p.InspectionResult, outboundBillDetail.InspectionResult)
                                     .Where(p => p.Label == outboundBillDetail.Labels)
                                     .Execute();
                            }
                        }
                    }

                    //关联生产工单
                    var productionNotes90 = Query<ProductionNote>().Where(p => p.No == bill.ProductionNoteNo && p.NoteType == NoteEnum.工艺卷).ToList(new EagerLoadOptions().LoadWithViewProperty());
                    // Among 工艺卷 notes with the bill's notice number, the one whose PrimaryName is
                    // 后道 is chosen. Its id goes onto the in-memory bill, and CreateExceptionBill
                    // copies it into each exception record.
                    var productionNote90 = productionNotes90.Where(p => p.PrimaryName == ProcessNameEnum.后道).FirstOrDefault();
                    if (productionNote90 != null)
                    {
                        bill.ProductionNoteId = productionNote90.Id;
                    }
                    // Exceptions are raised only when the derived state is 不合格品 and the bill's
                    // SolutionType is "返工返修" or an empty string; a null SolutionType does not
                    // match "". The derived state is 不合格品 only on the non-SaleReturnAsn path with
                    // an inspection linked.
                    if (onhandState == OnhandState.不合格品 && (bill.SolutionType == "返工返修" || bill.SolutionType == ""))
                    {
                        //质量异常处理
                        CreateExceptionBill(bill);
                    }
                }
                // Commits all label, inspection, inventory and exception work for
                // non-WaitExtraDraw bills together.
                transaction.Complete();
            }
        }

        /// <summary>
        /// 创建出库检验单
        /// </summary>
        public virtual void CreateOutboundBill(OutboundBillEvent paramData)
        {
            var model = new OutboundBill();
            // The number is fetched first, so a missing numbering rule throws before any field is
            // set.
            model.OutboundNo = GetOutboundNo();
            model.CustomerId = paramData.CustomerId;
            // Event-created bills of this kind are always InvInsp, not started and without a
            // result.
            model.OutboundBillInspectionType = OutboundBillInspectionType.InvInsp;
            model.InspectionStatus = InspectionStatus.未开始;
            model.InspectionResult = null;
            model.OaNo = paramData.OaNo;
            model.InventoryInspectionId = paramData.InventoryInspectionId;

            //关联生产工单
            model.InventoryInspectionNoOriginal = paramData.InventoryInspectionNoOriginal;
            var productionNote = AppRuntime.Service.Resolve<CYVIVO.MES.ProductionNotes.ProductionNoteController>().GetProductionNote(paramData.ProductionNoteNo);
            // The notice number must resolve to a production note. Otherwise a ValidationException
            // naming it is thrown and nothing is saved.
            if (productionNote == null)
            {
                throw new CYVIVO.Domain.Validation.ValidationException("通知单[{0}]不存在".L10nFormat(paramData.ProductionNoteNo));
            }
            model.ProductionNoteId = productionNote.Id;
            RepositoryFactory.Save(model);
        }

        /// <summary>
        /// 创建出库检验单和正负卷分拣明细
        /// </summary>
        public virtual void CreateOutboundBillAndDetail(OutboundBillAndDetailEvent paramData)
        {
            var model = new OutboundBill();
            model.OutboundNo = GetOutboundNo();
            model.InventoryInspectionId = paramData.InventoryInspectionId;
            model.CustomerName = paramData.CustomerName;
            model.ProductionNoteNo = paramData.ProductionNoteNo;
            model.ContractNo = paramData.ContractNo;
            model.InventoryInspectionNoOriginal = paramData.InventoryInspectionNo;
            // A null IsDetention counts as false, so the bill becomes OutInsp.
            if (paramData.IsDetention.GetValueOrDefault())
            {
                model.OutboundBillInspectionType = OutboundBillInspectionType.InvInsp;
            }
            else
            {
                model.OutboundBillInspectionType = OutboundBillInspectionType.OutInsp;
            }

            model.InspectionStatus = InspectionStatus.未开始;
            model.InspectionResult = null;
            model.OutboundBillType = OutboundBillType.Conventional;
            // Type precedence: Conventional, then ExtraDraw when IsExtraPumping is true, then
            // CustInspection when the glue patrol detail for the first roll is a customer bill,
            // then CustInspectionSample when IsCustExtraPumping is true. Both pumping flags true
            // ends at CustInspectionSample.
            if (paramData.IsExtraPumping.HasValue&& paramData.IsExtraPumping.GetValueOrDefault())
            {
                model.OutboundBillType = OutboundBillType.ExtraDraw;
            }
            // Only the first detail's roll is used for the glue patrol lookup below, and an empty
            // list gives an empty string.
            var volumeNoSortieModel = paramData.DetailList?.FirstOrDefault();
            var volumeNoSortie = volumeNoSortieModel?.VolumeNoSortie ?? string.Empty;

            //明细
            foreach (var modelDtl in paramData.DetailList)
            {
                // Machines are resolved per roll from its VolumeNoSortie record. When no record is
                // found, the tufting machine and glue line stay null.
                var volumeNo = AppRuntime.Service.Resolve<VolumeNoSortieController>().GetVolumeNoSortie(paramData.ProductionNoteNo, modelDtl.VolumeNoSortie);

                OutboundBillDetail dtl = new OutboundBillDetail();
                dtl.GenerateId();
                dtl.TuftingMachine = volumeNo?.TuftingMachine?.Code;
                dtl.GlueLineId = volumeNo?.BackGlueMachineId;
                dtl.ProductionVolumeId = modelDtl.ProductionVolumeId;
                dtl.RollNumber = modelDtl.VolumeNoSortie;
                dtl.ProductionDate = DateTime.Now;
                dtl.Labels = modelDtl.Labels;
                dtl.ItemId = modelDtl.ItemId;
                model.OutboundBillDetailList.Add(dtl);
            }

            // The patrol inspection is found by the bill's notice number. Its detail for the first
            // roll decides whether the customer-inspection type applies.
            var glueProdInsp = AppRuntime.Service.Resolve<GluePatrolInspController>().GetGluePatrolInsp(model.ProductionNoteNo);

            if (glueProdInsp != null)
            {
                var glueProdInspDetail = AppRuntime.Service.Resolve<GluePatrolInspController>().GetDetailByParentIdAndVolume(glueProdInsp.Id, volumeNoSortie);

                if (glueProdInspDetail?.IsCustomerBill == true)
                {
                    model.OutboundBillType = OutboundBillType.CustInspection;
                }
            }

            if (paramData.IsCustExtraPumping.HasValue && paramData.IsCustExtraPumping.GetValueOrDefault())
            {
                model.OutboundBillType = OutboundBillType.CustInspectionSample;
            }
            RepositoryFactory.Save(model);
        }

        /// <summary>
        /// 创建出库检验单和正负卷分拣明细
        /// 正负卷分拣时点击提交接口的接口
        /// </summary>
        public virtual void CreateOutboundBillAndDetail2(OutboundBillAndDetail2Event paramData)
        {
            var model = new OutboundBill();
            model.OutboundNo = GetOutboundNo();
            model.CustomerName = paramData.CustomerName;
            model.ProductionNoteNo = paramData.ProductionNoteNo;
            model.ContractNo = paramData.ContractNo;

            // These bills are OutInsp and finally WaitExtraDraw, the type SumbitEntity only marks
            // 已检验 and saves.
            model.OutboundBillInspectionType = OutboundBillInspectionType.OutInsp;
            model.InspectionStatus = InspectionStatus.未开始;
            model.InspectionResult = null;
            model.OutboundBillType = OutboundBillType.Conventional;
            model.OutboundBillType = OutboundBillType.WaitExtraDraw;
            //明细
            foreach (var modelDtl in paramData.DetailList)
            {
                // Machine lookup per roll is the same as in CreateOutboundBillAndDetail.
                var volumeNo = AppRuntime.Service.Resolve<VolumeNoSortieController>().GetVolumeNoSortie(paramData.ProductionNoteNo, modelDtl.VolumeNoSortie);

                OutboundBillDetail dtl = new OutboundBillDetail();
                dtl.GenerateId();
                dtl.TuftingMachine = volumeNo?.TuftingMachine?.Code;
                dtl.GlueLineId = volumeNo?.BackGlueMachineId;
                dtl.ProductionVolumeId = modelDtl.ProductionVolumeId;
                dtl.RollNumber = modelDtl.VolumeNoSortie;
                dtl.ProductionDate = DateTime.Now;
                dtl.Labels = modelDtl.Labels;
                dtl.ItemId = modelDtl.ItemId;
                model.OutboundBillDetailList.Add(dtl);
            }

            RepositoryFactory.Save(model);
        }


        /// <summary>
        /// 创建出库检验单和正负卷分拣明细-客户拉抽检使用
        /// </summary>
        public virtual void CreateOutboundBillIsExtraPumping(OutboundBillIsExtraPumpingEvent paramData)
        {
            var model = new OutboundBill();
            model.OutboundNo = GetOutboundNo();
            model.InventoryInspectionId = paramData.InventoryInspectionId;
            model.InventoryInspectionNoOriginal = paramData.InventoryInspectionNoOriginal;
            model.CustomerId = paramData.CustomerId;

            model.OutboundBillInspectionType = OutboundBillInspectionType.InvInsp;
            // Only an exact "IsCustExtraPumping" billType selects CustInspectionSample. Any other
            // value, null included, gives ExtraDraw.
            model.OutboundBillType = paramData.billType == "IsCustExtraPumping" ? OutboundBillType.CustInspectionSample : OutboundBillType.ExtraDraw;
            model.InspectionStatus = InspectionStatus.未开始;
            model.InspectionResult = null;

            model.OaNo = paramData.OaNo;
            //关联生产工单
            var productionNote = AppRuntime.Service.Resolve<CYVIVO.MES.ProductionNotes.ProductionNoteController>().GetProductionNote(paramData.ProductionNoteNo);
            // The notice must exist, as in CreateOutboundBill, before any detail is built.
            if (productionNote == null)
            {
                throw new CYVIVO.Domain.Validation.ValidationException("通知单[{0}]不存在".L10nFormat(paramData.ProductionNoteNo));
            }
            model.ProductionNoteId = productionNote.Id;
            //明细
            foreach (var modelDtl in paramData.DetailList)
            {
                // Details take machine and glue line directly from the event, with no
                // VolumeNoSortie lookup, and Labels is not set.
                OutboundBillDetail dtl = new OutboundBillDetail();
                dtl.GenerateId();
                dtl.TuftingMachine = modelDtl.TuftingMachine;
                dtl.GlueLineId = modelDtl.GlueLineId;
                dtl.ProductionVolumeId = modelDtl.ProductionVolumeId;
                dtl.RollNumber = modelDtl.VolumeNoSortie;
                dtl.ProductionDate = DateTime.Now;
                dtl.ItemId = modelDtl.ItemId;
                model.OutboundBillDetailList.Add(dtl);
            }

            RepositoryFactory.Save(model);
        }

        /// <summary>
        /// 设置出库检到待提交
        /// </summary>
        /// <param name="paramData"></param>
        public virtual void SetOutboundBillState(SetOutboundBillStateEvent paramData)
        {
            // The bill is found by its outbound number, and the first match is used.
            var entity = Query<OutboundBill>().Where(p => p.OutboundNo == paramData.billNo).FirstOrDefault();
            if (entity == null)
            {
                throw new CYVIVO.Domain.Validation.ValidationException("出库检验单[{0}]不存在".L10nFormat(paramData.billNo));
            }


            // Result and status are reset and the inspection id is replaced. New details are
            // appended to the existing ones, so repeating a call with the same rolls duplicates
            // detail rows.
            entity.InspectionResult = null;
            entity.InspectionStatus = InspectionStatus.未开始;
            entity.InventoryInspectionId = paramData.InventoryInspectionId;

            //明细
            foreach (var item in paramData.DetailList)
            {
                OutboundBillDetail dtl = new OutboundBillDetail();
                dtl.GenerateId();
                dtl.TuftingMachine = item.TuftingMachine;
                dtl.GlueLineId = item.GlueLineId;
                dtl.ProductionVolumeId = item.ProductionVolumeId;
                dtl.RollNumber = item.VolumeNoSortie;
                dtl.ProductionDate = DateTime.Now;
                dtl.Labels = item.Labels;
                dtl.ItemId = item.ItemId;
                entity.OutboundBillDetailList.Add(dtl);
            }

            RepositoryFactory.Save(entity);
        }

        /// <summary>
        /// 创建出库检验单和销售退货收货单明细
        /// </summary>
        public virtual void CreateOutboundBillSaleRetAsn(OutboundBillSaleRetAsnEvent paramData)
        {
            var model = new OutboundBill();
            model.OutboundNo = GetOutboundNo();
            model.CustomerName = paramData.CustomerName;
            model.ProductionNoteNo = paramData.ProductionNoteNo;
            model.ContractNo = paramData.ContractNo;

            // AsnNo and AsnDtlIds set here are what the SaleReturnAsn grid, the submit methods and
            // SumbitEntity read. AsnDtlIds must be comma-separated numeric ids for their
            // double.Parse calls.
            model.OutboundBillInspectionType = OutboundBillInspectionType.SaleReturnAsn;
            model.InspectionStatus = InspectionStatus.未开始;
            model.InspectionResult = null;
            model.AsnNo = paramData.AsnNo;
            model.AsnDtlIds = paramData.AsnDtlIds;

            //明细
            foreach (var modelDtl in paramData.DetailList)
            {
                OutboundBillDetail dtl = new OutboundBillDetail();
                dtl.GenerateId();
                dtl.TuftingMachine = modelDtl.TuftingMachine;
                dtl.GlueLineId = modelDtl.GlueLineId;
                dtl.ProductionVolumeId = modelDtl.ProductionVolumeId;
                dtl.RollNumber = modelDtl.VolumeNoSortie;
                dtl.ProductionDate = DateTime.Now;
                dtl.Labels = modelDtl.Labels;
                dtl.ItemId = modelDtl.ItemId;
                model.OutboundBillDetailList.Add(dtl);
            }

            RepositoryFactory.Save(model);
        }

        /// <summary>
        /// 后道提仓返检 V1.2
        /// </summary>
        /// <param name="selectExcept"></param>
        public virtual void WhBackInsp(ExceptionSelectModel selectExcept)
        {
            #region 生成异常通知单，选择草卷状态为不合格，同时保存原来出库检的ID与异常单ID

            // BackVolumeNo is captured at load time, and the new rolls are appended to this value.
            var bill = this.GetById<OutboundBill>(selectExcept.BillId);
            var backVolumeNo = bill.BackVolumeNo;

            // SourceJson must deserialize to a list of roll models; a null result makes the
            // ForEach below throw.
            var sourceModels = JsonConvert.DeserializeObject<List<VolumeNoSortieModel>>(selectExcept.SourceJson);

            using (var transaction = DbAccesserFactory.TransactionScope(OqcEntityDataProvider.ConnectionStringName))
            {
                var strBackVolumeNo = "";
                // Each roll runs inside one transaction: check for open lawn exceptions, create an
                // exception, set inventory to 不合格品, then create an allocation. Any throw leaves
                // the scope uncompleted.
                sourceModels.ForEach(model =>
                {
                    //校验选中批的草卷装箱子条码下无未处理完成异常单的记录
                    var isExistsLawnDetail = AppRuntime.Service.Resolve<LawnController>().ValidateExistsLawnDetail(model.Sns);
                    // A roll whose serials still have an unfinished lawn exception stops the whole
                    // batch, not only that roll.
                    if (isExistsLawnDetail) { throw new CYVIVO.Domain.Validation.ValidationException("草卷[{0}]存在未处理的质量异常清单，不允许提仓返检".L10nFormat(model.VolumeNoSortie)); }


                    //反检提仓提交方法
                    CreateExceptionBill(bill, model, selectExcept);
                    strBackVolumeNo += "," + model.VolumeNoSortie;

                    //库存状态调整为不合格
                    var labelNoList = model.Sns.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    // Serials are matched exactly by the roll's comma-separated Sns.
                    var snList = Query<PackingLabelSn>().Where(s => labelNoList.Contains(s.Sn)).ToList(new EagerLoadOptions().LoadWithViewProperty());

                    InvAdjustParam invAdjustParam = new InvAdjustParam();

                    // The first serial's storage location is used for the whole adjustment. At
                    // least one serial must be found and its StorageLocationId must have a value,
                    // otherwise First or Value throws.
                    invAdjustParam.StorageLocationId = snList.First().StorageLocationId.Value;
                    invAdjustParam.LabelList = new List<InvAdjustParamDtl>();
                    invAdjustParam.Remark = "出库检提仓返检";
                    foreach (var sn in snList)
                    {
                        var invAdd = new InvAdjustParamDtl();
                        invAdd.ItemId = sn.ItemId;
                        invAdd.LabelNo = sn.Sn;
                        invAdd.Lot = sn.Lot;
                        invAdd.Qty = sn.Qty;
                        invAdd.ProjectNo = sn.ProjectNo;
                        // Every serial's new state is 不合格品, passed as an int.
                        invAdd.NewOnhandState = OnhandState.不合格品.GetHashCode();
                        invAdd.TaskNo = sn.TaskNo;
                        invAdjustParam.LabelList.Add(invAdd);
                    }
                    if (invAdjustParam.LabelList.Count > 0)
                        AppRuntime.Service.Resolve<IProcessOrderDetail>().SubmitInvAdjustOnhandState(invAdjustParam);

                    //反检前道直接生成提仓单
                    AppRuntime.Service.Resolve<InventoryAllocateController>().CreateDirectAllocateBill4SelectException2(
                        model.Sns.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList(), "", selectExcept.WarehouseId);
                });

                // Roll numbers are de-duplicated and appended with a "；" terminator, in the same
                // way as ComfirmVolumeNo.
                var backVolumeNoList = strBackVolumeNo.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList().Distinct().ToList();
                backVolumeNo = backVolumeNo + string.Join(",", backVolumeNoList) + "；";
                DB.Update<OutboundBill>().Set(p => p.BackVolumeNo, backVolumeNo).Where(p => p.Id == selectExcept.BillId).Execute();
                transaction.Complete();
            }

            #endregion

            #region 发送Andon
            // InvOrg is captured, and the bill reloaded with view properties, on the calling
            // thread before the background task uses them.
            var invOrg = AppRuntime.InvOrg;
            var master = Query<OutboundBill>().Where(p => p.Id == bill.Id).ToList(new EagerLoadOptions().LoadWithViewProperty()).FirstOrDefault();
            // Andon messages are sent on a task that is not awaited, after the commit. Failures
            // there do not reach the caller.
            Task.Run(() =>
            {
                foreach (var model in sourceModels)
                {
                    // The item is looked up by the roll's ItemCodes. When none is found, name,
                    // colour, pitch and gauge print empty.
                    var item = AppRuntime.Service.Resolve<ItemController>().GetItemFromCode(model.ItemCodes, invOrg);
                    var content = "";
                    content += "\n合同号：" + model.ContractNo;
                    content += "\n通知单号：" + master.ProductionNoteNo;
                    content += "\n机台：" + model.MachineNo;
                    content += "\n客户名称：" + master.CustomerName;
                    content += "\n产品编码：" + model.ItemCodes;
                    content += "\n产品名称：" + item?.Name;
                    content += "\n卷号：" + model.VolumeNoSortie;
                    content += "\n颜色：" + item?.Color;
                    content += "\n针距：" + item?.Pitch;
                    content += "\n行距：" + item?.Gauge;

                    // One Andon record is created per roll, all tied to the same bill id.
                    AppRuntime.Service.Resolve<IAndonManage>().CreateAndonManageOutboundBill(bill.Id, "", content, invOrg);
                }
            });
            #endregion
        }

        /// <summary>
        /// 后道工序处理方式提交
        /// </summary>
        public virtual void UpdateProcessMode(QualityExceptionLawnSubmitEvent e)
        {
            var q = CYVIVO.Domain.DB.Query<OutboundBillDetail>();
            // The detail is found by outbound number and roll number. No match returns silently
            // with nothing written.
            var detail = q.Where(p => p.OutboundBill.OutboundNo == e.SourceNo && p.RollNumber == e.VolumeSortie).FirstOrDefault();

            if (detail == null)
                return;

            // The process mode is converted to ZENNOTIAProcessMode through its label text. A missing
            // mode clears the solution.
            var scheme = e.ProcessMode.HasValue
                       ? CYVIVO.Utils.EnumViewModel.LabelToEnum(e.ProcessMode.Value.ToLabel(), typeof(CYVIVO.EventMessages.ZENNOTIAProcessMode))
                       : (object)null;

            using (var tran = DbAccesserFactory.TransactionScope(OqcEntityDataProvider.ConnectionStringName))
            {
                // Solution type, responsible and joint responsible are written by one direct
                // update on the matched detail id.
                DB.Update<OutboundBillDetail>()
                    .Set(p => p.SolutionType, scheme)
                    .Set(p => p.Responsible, e.Responsible)
                    .Set(p => p.JoinResponsible, e.JoinResponsible)
                    .Where(p => p.Id == detail.Id)
                    .Execute();

                tran.Complete();
            }
        }

        /// <summary>
        /// 客户退货后道工序处理方式提交
        /// </summary>
        public virtual void UpdateProcessMode4CustomerReturn(QualityExceptionLawnSubmitEvent e)
        {
            using (var tran = DbAccesserFactory.TransactionScope(OqcEntityDataProvider.ConnectionStringName))
            {
                // The lookup runs inside the transaction and eager-loads views so the parent
                // bill's id and AsnNo can be read.
                var detail = DB.Query<OutboundBillDetail>().Where(p => p.OutboundBill.OutboundNo == e.SourceNo && p.RollNumber == e.VolumeSortie).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                if (detail != null)
                {
                    DB.Update<OutboundBillDetail>()
                        .Set(p => p.SolutionType, e.ProcessMode)
                        .Set(p => p.Responsible, e.Responsible)
                        .Set(p => p.JoinResponsible, e.JoinResponsible)
                        .Where(p => p.Id == detail.Id)
                        .Execute();

                    // The bill-level SolutionType stores the mode's label text, while the detail
                    // and AsnSn rows store the mode value itself.
                    DB.Update<OutboundBill>()
                        .Set(p => p.SolutionType, e.ProcessMode.ToLabel())
                        .Where(p => p.Id == detail.OutboundBill.Id)
                        .Execute();
                    // Labels must not be null. Each label is matched to AsnSn rows under the
                    // bill's AsnNo, and each match receives the mode.
                    string[] arrLabel = detail.Labels.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    //更改专卷信息
                    var results = Query<CYVIVO.WMS.Receipt.AsnSn>().Where(p => p.Asn.No == detail.OutboundBill.AsnNo&&arrLabel.Contains(p.SN)).ToList();
                    foreach (var result in results)
                    {
                        result.SolutionType =e.ProcessMode;
                        RepositoryFactory.Save(result);
                    }
                }



                tran.Complete();
            }
        }

        #region 质量异常生成

        /// <summary>
        /// 质量异常生成-提仓返检
        /// </summary>
        /// <param name="bill"></param>
        /// <param name="model"></param>
        /// <param name="selectExcept"></param>
        public virtual void CreateExceptionBill(OutboundBill bill, VolumeNoSortieModel model, ExceptionSelectModel selectExcept)
        {
            // The exception area is the roll's Qty, and defect ids, codes and description come
            // from the user's selection.
            var volumeNoSortie = new QualityExceptionLawnInfo();
            volumeNoSortie.ProductionNoteId = bill.ProductionNoteId;
            volumeNoSortie.ProductionNoteNo = bill.ProductionNoteNo;
            volumeNoSortie.SourceNo = bill.OutboundNo;
            volumeNoSortie.ExceptionArea = model.Qty;
            volumeNoSortie.ProductModel = model.ProductModel;
            volumeNoSortie.ParentLabel = model.ParentSns;
            volumeNoSortie.LabelNo = model.Sns;
            volumeNoSortie.VolumeNoSortie = model.VolumeNoSortie;
            volumeNoSortie.DefectIds = selectExcept.DefectIds;
            volumeNoSortie.DefectCodes = selectExcept.DefectCodes;
            volumeNoSortie.DefectDescription = selectExcept.DefectDescription;
            volumeNoSortie.SourceType = (int?)SrcTypeEnumV2.出库后退回前道;//保持客户未接受的质量异常，提仓返检生成的质量异常来源为特殊标准,不能处理的草卷。
            // The product is the item of the first detail that has an ItemId, or null when there
            // is none.
            volumeNoSortie.ProductId = bill.OutboundBillDetailList?.Where(p => p.ItemId != null).FirstOrDefault()?.ItemId;
            AppRuntime.Service.Resolve<LawnController>().CreateLawnDetail(volumeNoSortie);
        }

        /// <summary>
        /// 出库检验单实体转质量异常清单实体
        /// </summary>
        /// <param name="bill">出库检验单</param>
        public virtual List<QualityExceptionLawnInfo> ToExceptionInfos(OutboundBill bill)
        {
            var infos = new List<QualityExceptionLawnInfo>();

            // Only this bill's failing details whose solution is 返工返修, 返回工序 or 返回业管中心 qualify.
            // They are grouped by DefectCodes, and the first detail of each group stands in with
            // the group's non-null descriptions comma-joined.
            var details = Query<OutboundBillDetail>()
                          .Where(p => p.OutboundBillId == bill.Id
                                   && p.InspectionResult == CYVIVO.Common.InspectionResult.不合格
                                   && (p.SolutionType == CYVIVO.EventMessages.ZENNOTIAProcessMode.返工返修
                                       || p.SolutionType == CYVIVO.EventMessages.ZENNOTIAProcessMode.返回工序
                                       || p.SolutionType == CYVIVO.EventMessages.ZENNOTIAProcessMode.返回业管中心))
                                      .ToList(new EagerLoadOptions().LoadWithViewProperty())
                                      .GroupBy(p => p.DefectCodes)
                                      .Select(g =>
                                      {
                                          string defectDescription = null;
                                          var ex = g.Where(p => p.DefectDescription != null).Select(p => p.DefectDescription).ToList();
                                          if (ex.Count > 0)
                                              defectDescription = string.Join(",", ex);

                                          var first = g.FirstOrDefault();
                                          // Codes "D1", "D1", "D2" with descriptions "x", null,
                                          // "y" give two infos: D1 with "x" and D2 with "y". The
                                          // description is written onto the loaded entity in
                                          // memory.
                                          first.DefectDescription = defectDescription;
                                          return first;
                                      });
                                    
            details.ForEach(detail =>
            {
                var info = ToExceptionInfo(bill, detail);
                infos.Add(info);
            });

            return infos;
        }

        /// <summary>
        /// 出库检验单明细实体转质量异常清单实体
        /// </summary>
        /// <param name="bill">出库检验单</param>
        /// <param name="detail">出库检验单明细</param>
        public virtual QualityExceptionLawnInfo ToExceptionInfo(OutboundBill bill, OutboundBillDetail detail)
        {
            var info = new QualityExceptionLawnInfo();
            info.ProductionNoteId = bill.ProductionNoteId;
            info.ProductionNoteNo = bill.ProductionNoteNo;
            info.SourceNo = bill.OutboundNo;

            // Area is StandVolumeLong times StandWidth: 25 × 4 gives 100. A result of 0 or less
            // falls back to AbnormalQty, or 0 when that is null.
            var exceptionArea = detail.StandVolumeLong;
            info.ExceptionArea = exceptionArea * detail.StandWidth;
            if (info.ExceptionArea <= 0)
                info.ExceptionArea = detail.AbnormalQty.GetValueOrDefault();

            info.ProductModel = detail.Item?.SpecificationModel;
            info.LabelNo = detail.Labels;
            info.VolumeNoSortie = detail.RollNumber;
            // DefectIds is filled from the detail's DefectCodes.
            info.DefectIds = detail.DefectCodes;
            info.DefectDescription = detail.DefectDescription;
            //投料出库检验
            if (bill.OutboundBillInspectionType == OutboundBillInspectionType.SaleReturnAsn)
                info.SourceType = (int?)SrcTypeEnumV2.投料出库检验;
            //滞库出库检验
            else if (bill.OutboundBillInspectionType == OutboundBillInspectionType.InvInsp)
                info.SourceType = (int?)SrcTypeEnumV2.滞库出库检验;
            //出库检验
            else if (bill.OutboundBillInspectionType == OutboundBillInspectionType.OutInsp)
                info.SourceType = (int?)SrcTypeEnumV2.出库检验;

            // SourceType stays null for inspection types other than the three mapped above, and a
            // missing ProductionVolumeId becomes 0.
            info.ProductionVolumeId = detail.ProductionVolumeId.GetValueOrDefault();
            info.ProductId = detail.ItemId;
            return info;
        }

        /// <summary>
        /// 创建质量异常
        /// </summary>
        /// <param name="bill">出库检验单</param>
        /// <returns></returns>
        public virtual void CreateExceptionBill(OutboundBill bill)
        {
            // Details are read from the database by bill id, so they must already be saved;
            // SumbitEntity saves the bill before calling this.
            var infos = ToExceptionInfos(bill);

            // Each qualifying defect group becomes one lawn exception record through
            // LawnController.
            infos.ForEach(info => { AppRuntime.Service.Resolve<LawnController>().CreateLawnDetail(info); });
        }
        #endregion

        /// <summary>
        /// 出库检验单查询：各条件有值时才过滤，文本模糊匹配；规格、物料名称、检验员、检验日期按明细过滤
        /// </summary>
        public virtual EntityList<OutboundBill> QueryData(OutboundBillCriteria criteria)
        {
            // Text criteria match through ToFuzzyQuery, GlueLineId is compared with WipResourceId,
            // and both create-date bounds are inclusive.
            var query = Query<OutboundBill>()
                .WhereIf(!criteria.OutboundNo.IsNullOrEmpty(), p => p.OutboundNo.Contains(criteria.OutboundNo.ToFuzzyQuery()))
                .WhereIf(!criteria.ContractNo.IsNullOrEmpty(), p => p.ContractNo.Contains(criteria.ContractNo.ToFuzzyQuery()))
                .WhereIf(!criteria.ProductionNoteNo.IsNullOrEmpty(), p => p.ProductionNoteNo.Contains(criteria.ProductionNoteNo.ToFuzzyQuery()))
                .WhereIf(!criteria.CustomerName.IsNullOrEmpty(), p => p.CustomerName.Contains(criteria.CustomerName.ToFuzzyQuery()))
                .WhereIf(criteria.OutboundBillInspectionType.HasValue, p => p.OutboundBillInspectionType == criteria.OutboundBillInspectionType.Value)
                .WhereIf(criteria.GlueLineId.HasValue, p => p.WipResourceId == criteria.GlueLineId)
                .WhereIf(criteria.InspectionStatus.HasValue, p => p.InspectionStatus == criteria.InspectionStatus.Value)
                .WhereIf(criteria.CreateDate != null && criteria.CreateDate.BeginValue.HasValue, p => p.CreateDate >= criteria.CreateDate.BeginValue)
                .WhereIf(criteria.CreateDate != null && criteria.CreateDate.EndValue.HasValue, p => p.CreateDate <= criteria.CreateDate.EndValue);
            // Any detail-level criterion triggers a subquery that collects distinct parent bill
            // ids.
            var byDetail = !criteria.SpecificationModel.IsNullOrEmpty() || !criteria.ItemName.IsNullOrEmpty() || criteria.InspectorsId.HasValue
                || (criteria.InspectionDate != null && (criteria.InspectionDate.BeginValue.HasValue || criteria.InspectionDate.EndValue.HasValue));
            if (byDetail)
            {
                var billIds = Query<OutboundBillDetail>()
                    .WhereIf(!criteria.SpecificationModel.IsNullOrEmpty(), p => p.Item.SpecificationModel.Contains(criteria.SpecificationModel.ToFuzzyQuery()))
                    .WhereIf(!criteria.ItemName.IsNullOrEmpty(), p => p.Item.Name.Contains(criteria.ItemName.ToFuzzyQuery()))
                    .WhereIf(criteria.InspectorsId.HasValue, p => p.InspectorsId == criteria.InspectorsId)
                    .WhereIf(criteria.InspectionDate != null && criteria.InspectionDate.BeginValue.HasValue, p => p.InspectionDate >= criteria.InspectionDate.BeginValue)
                    .WhereIf(criteria.InspectionDate != null && criteria.InspectionDate.EndValue.HasValue, p => p.InspectionDate <= criteria.InspectionDate.EndValue)
                    .Select(p => p.OutboundBillId).Distinct().ToList<double>().ToList();
                // When no detail matches, an empty list is returned at once without running the
                // bill query.
                if (billIds.Count == 0)
                    return new EntityList<OutboundBill>();
                query.Where(p => billIds.Contains(p.Id));
            }
            // Results are sorted newest first, paged, and loaded with view properties.
            return query.OrderByDescending(p => p.CreateDate).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取出库检验单明细，并带出背胶与簇绒班组
        /// </summary>
        /// <param name="outboundId">出库检验单Id</param>
        /// <param name="pagingInfo">分页信息</param>
        /// <returns></returns>
        public virtual EntityList<OutboundBillDetail> GetOutboundBillDetails(double outboundId, PagingInfo pagingInfo)
        {
            // Only the requested page of details is loaded and enriched, and an empty page returns
            // at once.
            var details = Query<OutboundBillDetail>().Where(p => p.OutboundBillId == outboundId).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            if (details.Count == 0)
                return details;

            var outboundBill = Query<OutboundBill>().Where(p => p.Id == outboundId).ToList(new EagerLoadOptions().LoadWithViewProperty()).FirstOrDefault();
            if (outboundBill == null)
                return details;

            // The backing note is the AdhesiveBackNote with the bill's notice number, type 工艺卷 and
            // process 後道 being 后道. Without it the details are returned without group names.
            var backNote = Query<AdhesiveBackNote>().Where(p => p.No == outboundBill.ProductionNoteNo && p.NoteType == NoteEnum.工艺卷 && p.Process.PrimaryName == ProcessNameEnum.后道).FirstOrDefault();
            if (backNote == null)
                return details;

            var productionNoteId = backNote.Id;
            var volumeNoSorties = details.Select(p => p.RollNumber).Distinct().ToList();
            // One query fetches the report sequences for that note and this page's rolls, with
            // tufting group and machine eager-loaded.
            var reportSeqs = Query<AdhesiveReportSeq>()
                .Where(p => p.ProductionNoteId == productionNoteId && volumeNoSorties.Contains(p.ReportVolumeNo))
                .ToList(new EagerLoadOptions().LoadWith(AdhesiveReportSeq.TuftingWorkGroupProperty).LoadWith(AdhesiveReportSeq.TuftingMachineProperty));

            foreach (var dtl in details)
            {
                // The first sequence per roll supplies the group names. Rolls without one keep
                // their names unset.
                var reportSeq = reportSeqs.FirstOrDefault(p => p.ReportVolumeNo == dtl.RollNumber);
                if (reportSeq != null)
                {
                    dtl.AdhesiveWorkGroupName = reportSeq.WorkGroup?.Name;
                    dtl.TuftingWorkGroupName = reportSeq.TuftingWorkGroup?.Name;
                }
            }

            return details;
        }

        /// <summary>
        /// 取消出库检验单
        /// </summary>
        /// <param name="id">出库检验单Id</param>
        public virtual void CancelOutboundBill(double id)
        {
            // The existence check gives a clear error for an unknown id before the status update.
            var bill = Query<OutboundBill>().Where(p => p.Id == id).FirstOrDefault();
            if (bill == null)
                throw new CYVIVO.Domain.Validation.ValidationException("没有找到Id为[{0}]的出库检验单".L10nFormat(id));

            // Only the status changes to 已取消; details, labels and inventory are left as they are.
            DB.Update<OutboundBill>().Set(p => p.InspectionStatus, InspectionStatus.已取消).Where(p => p.Id == id).Execute();
        }

        /// <summary>
        /// The constructor does no setup, and collaborators are resolved per call through
        /// AppRuntime.Service.
        /// </summary>
        public OutboundBillController()
        {

        }
    }
}

/*
 * Customer inspection bills move through their lifecycle here. CreateCustomerBill saves a bill as
 * Pending. CreateCustomerCheckItem rebuilds its check-item details from the CustomerCheckItem
 * templates, but only while the bill is Pending. SaveCustomerBill spreads the entered test values
 * over those details and moves the bill to InInspection. SumbitCustomerBill sets Finished, and
 * CancelCustomerBill can set Disable from Pending or InInspection. On the volume side,
 * GetVolumeNoSortiesData2 builds the scanned-roll rows that SubmitComfirmVolumeNo consumes; that
 * method records the rolls, flags their labels, reserves stock and copies attributes of the
 * largest roll onto the bill.
 */
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core;
using CYVIVO.Core.Inspections;
using CYVIVO.Core.Items;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Core.Security;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.MES.LawnWorkOrders.AdhesiveBackNotes;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.OQC.CustomerBills;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.WorkOrders;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using CYVIVO.Core.Processs.Enums;
using Process = CYVIVO.Tech.Processs.Process;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Allocate;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Data;

namespace CYVIVO.OQC.CustomerBills
{
    public partial class CustomerBillController : DomainController
    {
        /// <summary>
        /// 根据OA审批编号取客户验货单
        /// </summary>
        /// <param name="oaIds"></param>
        /// <returns></returns>
        public virtual EntityList<CustomerBill> GetCustomerBillsByOA(List<string> oaIds)
        {
            // SplitContains hands the query each list of OA ids as pCodes; bills are matched on
            // OAID, with view properties eager-loaded.
            var result = oaIds.SplitContains(pCodes =>
                Query<CustomerBill>()
                .Where(p => pCodes.Contains(p.OAID))
                .ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty()));
            return result;
        }

        /// <summary>
        /// 生成客户验货单 单号
        /// </summary>
        /// <returns></returns>
        public virtual string GetCustomerBillNo()
        {
            // The number rule comes from the NoConfig registered for CustomerBill; a missing
            // config or rule throws before any number is generated.
            var config = ConfigService.GetConfig(new NoConfig(), typeof(CustomerBill));
            if (config == null || config.BacodeRule == null)
                throw new ValidationException("未找到单号生成规则,请检查规则配置".L10N());
            var intervalNo = AppRuntime.Service.Resolve<NumberRuleController>();
            // Asks the rule for a segment of one number; FirstOrDefault gives null if the segment
            // comes back empty.
            var no = intervalNo.GenerateSegment(config.BacodeRule.Id, 1).FirstOrDefault();
            return no;
        }

        /// <summary>
        /// 获取系统配置中的抽样数
        /// </summary>
        /// <returns></returns>
        public virtual int? GetSampale()
        {
            // With no config, or no Sample value in it, the method returns 3, so the result is
            // never null despite the int? type.
            var config = ConfigService.GetConfig(new SampleConfig(), typeof(CustomerBill));
            if (config == null || !config.Sample.HasValue)
                //取不到配置取名面3
                return 3;
            return config.Sample;
        }

        /// <summary>
        /// 创建客户验货单
        /// </summary>
        /// <param name="bill"></param>
        public virtual void CreateCustomerBill(CustomerBill bill)
        {
            // Pending is the status CreateCustomerCheckItem requires before it will build details
            // for the bill.
            bill.InspectionStatus = InspectionStatus.Pending;
            bill.OACreateTime = DateTime.Now;
            bill.InspectionType = InspectionType.Other;
            // The item is looked up by treating ModelNo as an item name; if no item is found,
            // ItemId becomes null rather than throwing.
            bill.ItemId = AppRuntime.Service.Resolve<ItemController>().GetItemFromName(bill.ModelNo)?.Id;
            RepositoryFactory.Save(bill);
        }

        /// <summary>
        /// 生成客户验货单检验项目
        /// </summary>
        /// <param name="bill"></param>
        public virtual void CreateCustomerCheckItem(CustomerBill bill)
        {
            // Any status other than Pending returns silently with no details touched.
            if (bill.InspectionStatus != InspectionStatus.Pending)
            {
                return;
            }
            // The delete below and the final save share this scope, and Complete is reached only
            // after the save succeeds.
            using (var tran = DbAccesserFactory.TransactionScope(OqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                //较验单检验项目面板可修改，所以和检验项目重新同步（保留样本数据）
                DB.Delete<CustomerBillDetail>()
                    .Where(m => m.CustomerBillId == bill.Id)
                    .Execute();

                //检验项目
                var checkItems = RF.GetAll<CustomerCheckItem>().OrderBy(p => p.Index).ToList();

                //获取堆头产品的给订单卷长和针距等信息（订单号对应的不只一个，只取第一个卷号）
                ProductionVolume pVolume = null;
                // The first lookup passes the production note number and the whole RollNumber
                // text, so bill.ProductionNote must be loaded whenever RollNumber is set.
                if (bill.RollNumber.IsNotEmpty())
                {
                    pVolume = AppRuntime.Service.Resolve<VolumeNoSortieController>().GetProductVolume(bill.ProductionNote.No, bill.RollNumber);
                }
                //如果没有取到，就改用扫描出的条适用
                if (pVolume == null
                    && bill.CustomerBillVnList != null
                    && bill.CustomerBillVnList.Count > 0)
                {
                    // The fallback uses only the first scanned roll record of the bill.
                    pVolume = AppRuntime.Service.Resolve<VolumeNoSortieController>().GetProductVolume(bill.CustomerBillVnList.First().ProductionNoteNo, bill.CustomerBillVnList.First().VolumeNoSortie);
                }

                checkItems.ForEach((item) =>
                {
                    var detail = new CustomerBillDetail
                    {
                        CustomerBillId = bill.Id,
                        Index = item.Index,
                        MustCheck = false,
                        CheckItem = item.CheckItem,
                        CustomerCheckType = item.CustomerCheckType,
                        Unit = item.Unit,
                        SpecificationMax = item.SpecificationMax,
                        SpecificationMin = item.SpecificationMin,
                        SpecificationVal = item.SpecificationVal,
                        TechnicalRequirements = item.TechnicalRequirements
                    };
                    // The id is generated first because each test value below stores detail.Id as
                    // its parent key.
                    detail.GenerateId();
                    // The bill's count is raised to at least 3 and saved that way. A count of 0
                    // gives value slots with Index 1 to 3; a count of 5 stays 5 and gives Index 1
                    // to 5.
                    if (bill.CkeckValCount<3) bill.CkeckValCount = 3;
                    for (var i = 0; i < bill.CkeckValCount; i++)
                    {
                        var v = new CustomerCheckVal()
                        {
                            CustomerBillDetailId = detail.Id,
                            Index = i + 1,
                        };
                        detail.CustomerCheckValList.Add(v);
                    }

                    // Pile height comes from the item as text; text that decimal.Parse cannot read
                    // throws and aborts the whole rebuild.
                    if (detail.CheckItem == "草高")
                    {
                        if (bill.Item != null && bill.Item.Pileheight.IsNotEmpty())
                            detail.SpecificationVal = decimal.Parse(bill.Item.Pileheight);
                    }
                    // Roll length and width overrides are applied only when a production volume
                    // was found above.
                    if (detail.CheckItem == "卷长" && pVolume != null)
                    {
                        detail.SpecificationVal = pVolume.VolumeLong;
                    }
                    if (detail.CheckItem == "幅宽" && pVolume != null)
                    {
                        detail.SpecificationVal = pVolume.Width;
                    }
                    if (detail.CheckItem == "针距" && pVolume != null)
                    {
                        if (pVolume.StitchRate.IsNotEmpty())
                            detail.SpecificationVal = decimal.Parse(pVolume.StitchRate);
                    }

                    // Row spacing leaves the detail's specification alone and instead copies Gauge
                    // onto the bill itself.
                    if (detail.CheckItem == "行距" && pVolume != null)
                    {
                        if (pVolume.Gauge.IsNotEmpty())
                            bill.Gauge = pVolume.Gauge;
                    }
                    bill.CustomerBillDetailList.Add(detail);
                });
                // Saving the bill persists the details and value slots added to its child lists.
                RepositoryFactory.Save(bill);
                tran.Complete();
            }
        }

        /// <summary>
        /// 保存客户验货单
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        public virtual CustomerBill SaveCustomerBill(CustomerBill bill)
        {
            var defectDescription = new List<string>();
            var defectCategoryDescList = new List<string>();

            // Both summaries are cleared so that every save rebuilds them from the current
            // details.
            bill.DefectDescription = string.Empty;
            bill.DefectCategoryDesc = string.Empty;

            bill.CustomerBillDetailList.ForEach(p =>
            {
                //检验结果值
                var vals = p.TestResult.Split(',');
                // Slots are sorted by Index so the i-th entry of TestResult lands in the i-th
                // slot.
                var list = p.CustomerCheckValList.OrderBy(q => q.Index).ToList().AsEntityList();
                // With at least as many slots as values, the leading slots are filled and the rest
                // cleared. For example, 5 slots and "1.2,1.3" set slots 1 and 2 and null slots 3
                // to 5.
                if (list.Count >= vals.Length)
                {
                    //list大于vals的长度
                    for (var i = 0; i < list.Count; i++)
                    {
                        if (i < vals.Length)
                        {
                            list[i].TestVal = vals[i].ToNullDecimal(-1);
                        }
                        else
                        {
                            list[i].TestVal = null;
                        }

                    }
                }
                else
                {
                    //list小于vals的长度
                    for (var i = 0; i < vals.Length; i++)
                    {
                        if (i < list.Count)
                        {
                            list[i].TestVal = vals[i].ToNullDecimal(-1);
                        }
                        else
                        {

                            // Extra values get new slots numbered on from the existing ones. For
                            // example, 3 slots and four values add a slot with Index 4.
                            p.CustomerCheckValList.Add(new CustomerCheckVal
                            {
                                CustomerBillDetailId = p.Id,
                                Index = i + 1,
                                TestVal = vals[i].ToNullDecimal(-1)
                            });
                        }
                    }
                }

                //缺陷描述
                var arr = p.JoinDefectCodeDescriptions.Split(',');

                arr.ForEach(x =>
                {
                    if (!defectDescription.Contains(x))
                    {
                        defectDescription.Add(x);
                        bill.DefectDescription += x + ",";
                    }
                });

                var arr1 = p.DefectCategoryDesc.Split(',');
                arr1.ForEach(x =>
                {
                    if (!defectCategoryDescList.Contains(x))
                    {
                        defectCategoryDescList.Add(x);
                        bill.DefectCategoryDesc += x + ",";
                    }
                });

            });
            // Trimming removes leading and trailing commas. For example, an empty first entry
            // followed by "A" builds ",A," and ends as "A".
            bill.DefectDescription = bill.DefectDescription.Trim(new char[] { ',' });
            bill.DefectCategoryDesc = bill.DefectCategoryDesc.Trim(new char[] { ',' });
            //检验状态
            bill.InspectionStatus = InspectionStatus.InInspection;
            bill.InspectorId = AppRuntime.IdentityId;
            bill.InspectDateEnd = DateTime.Now;
            //检验结果
            if (bill.CustomerBillDetailList.Any(p => p.MustCheck == true && p.InspectionResult == InspectionResult.unqualified))
            {
                bill.InspectionResult = InspectionResult.unqualified;
            }
            else
            {
                bill.InspectionResult = InspectionResult.Qualified;
            }

            RepositoryFactory.Save(bill);
            return bill;
        }

        /// <summary>
        /// 提交客户验货单
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        public virtual CustomerBill SumbitCustomerBill(CustomerBill bill)
        {
            // No status check is made here; any bill passed in becomes Finished.
            bill.InspectionStatus = InspectionStatus.Finished;
            bill.SumbitId = AppRuntime.IdentityId;
            bill.SumbitDate = DateTime.Now;
            RepositoryFactory.Save(bill);
            return bill;
        }

        /// <summary>
        /// 卷号确认
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="data"></param>
        public virtual void SubmitComfirmVolumeNo(double billId, List<CbComfirmVolumeNo> data)
        {
            // The bill is read with view properties before the transaction scope opens.
            var bill = RF.GetById<CustomerBill>(billId, new EagerLoadOptions().LoadWithViewProperty());
            using (var tran = DbAccesserFactory.TransactionScope(OqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                #region 成品仓COA
                // J002 rows are recorded first, then all other rows. Both passes append roll
                // numbers to the same in-memory bill.
                var fg1 = data.Where(p => p.WhCode == "J002").ToList();
                CreateCustomerBillVn(bill, fg1);
                #endregion

                #region 其他COA
                var fg2 = data.Where(p => p.WhCode != "J002").ToList();
                CreateCustomerBillVn(bill, fg2);
                #endregion

                #region 预留   
                //1.先将其他仓库单号的成品预留
                var sns = fg2
                    .SelectMany(p => p.Sns.Split(','))
                    .Where(p => p.IsNotEmpty())
                    .Distinct()
                    .ToList();

                if (sns.Any())
                {
                    AppRuntime.Service.Resolve<InventoryAllocateController>().CreateDirectAllocateBill4CustomerBill(bill.No, bill.ContractNo, sns);
                }

                //最大卷取得入堆头的配置成品产品的规格，工序，编码
                var maxVn = Query<CustomerBillVn>().Where(p => p.CustomerBillId == bill.Id).OrderByDescending(p => p.MaxQty).FirstOrDefault();
                if (maxVn != null)
                {
                    bill.ModelNo = maxVn.ItemSpecificationModel;

                    var labelNo = maxVn.MaxLabel;
                    var noteNo = maxVn.ProductionNoteNo;
                    var itemCode = maxVn.MaxItemCode;


                    // If no back-glue process exists, this throws before Complete, so the roll
                    // records and label flags written above are not committed.
                    var processes = Query<Process>().Where(p => p.PrimaryName == ProcessNameEnum.BackGlue).ToList();
                    if (processes.Count == 0)
                    {
                        throw new ValidationException("在工序菜单中没有找到[工序名字标识]是[背胶]的工序".L10N());
                    }
                    var processIds = processes.Select(p => p.Id).ToList();
                    // The ids are copied into a List<double?> so that Contains can be compared
                    // with the nullable ProcessId in the query.
                    List<double?> processIdList = new List<double?>();
                    foreach (var item in processIds)
                    {
                        processIdList.Add((double?)item);
                    }
                    // Only a rework adhesive-back note with the same number as the roll's
                    // production note is linked to the bill.
                    var noteItem = Query<AdhesiveBackNote>().Where(p => p.No == noteNo && p.NoteType == ProdNoteType.ReWork && processIdList.Contains(p.ProcessId)).FirstOrDefault();
                    if (noteItem != null)
                        bill.ProductionNoteId = noteItem.Id;
                    var label = Query<PackingLabelEx>().Where(p => p.No == labelNo).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                    var workOrder = Query<WorkOrder>().Where(p => p.Id == label.WorkOrderId).FirstOrDefault();
                    if (workOrder != null)
                        bill.SilkModel = workOrder.SilkName;
                    // Base cloth and ItemId come from the largest roll's label, replacing the
                    // ItemId set at creation.
                    bill.BaseCloth = label.Item.BaseCloth;
                    bill.ItemId = label.ItemId;
                    // The bill, including the RollNumber appended by CreateCustomerBillVn, is
                    // saved here only when a largest roll was found.
                    RepositoryFactory.Save(bill);
                }
                #endregion

                tran.Complete();
            }
        }

        /// <summary>
        /// 创建客户验货单扫描卷号
        /// </summary>
        /// <param name="bill"></param>
        /// <param name="data"></param>
        private void CreateCustomerBillVn(CustomerBill bill, List<CbComfirmVolumeNo> data)
        {
            // An empty group returns before the bill's RollNumber is touched.
            if (!data.Any())
                return;
            var list = data.Select(p => p.VolumeNoSortie).ToList();
            AddRollNumber(bill, list);

            data.ForEach(p =>
            {
                var model = new CustomerBillVn();//卷号扫描记录归属客户点检单，以便客户点检单关闭时清除扫码记录
                model.CustomerBillId = bill.Id;
                model.ProductionNoteNo = p.ProductionNoteNo;
                model.VolumeNoSortie = p.VolumeNoSortie;
                model.ItemSpecificationModel = p.MaxItemName;
                model.MaxQty = p.MaxQty;
                model.MaxLabel = p.MaxLabel;
                model.MaxItemCode = p.MaxItemCode;
                RepositoryFactory.Save(model);

                // Empty entries are dropped so that stray commas in Sns do not reach the label
                // update.
                var labelList = p.Sns.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
                //打标
                DB.Update<PackingLabelEx>()
                    .Set(pl => pl.IsCustomerBill, true)
                    .Where(pl => labelList.Contains(pl.No))
                    .Execute();
            });
        }

        /// <summary>
        /// 添加卷号
        /// </summary>
        /// <param name="bill"></param>
        /// <param name="vnNos"></param>
        private void AddRollNumber(CustomerBill bill, List<string> vnNos)
        {
            // Existing and new roll numbers are joined with empties removed but duplicates kept.
            // For example, "R1,R2" plus ["R1", ""] gives "R1,R2,R1".
            var list = new List<string>();
            if (bill.RollNumber.IsNotEmpty())
                list.AddRange(bill.RollNumber.Split(','));
            list.AddRange(vnNos);
            bill.RollNumber = string.Join(",", list.Where(p => p.IsNotEmpty()));
        }

        /// <summary>
        /// 根据合同编号取卷扫码结果（包含重复卷）
        /// </summary>
        /// <param name="contractNo"></param>
        /// <returns></returns>
        public virtual EntityList<CbComfirmVolumeNo> GetVolumeNoSortiesData2(string contractNo)
        {
            var result = new EntityList<CbComfirmVolumeNo>();
            var option = new EagerLoadOptions();
            // Item, packing label and warehouse are eager-loaded because the grouping and the
            // fields copied below dereference them.
            option.LoadWith(PackingLabelSn.ItemProperty);
            option.LoadWith(PackingLabelSn.PackingLabelProperty);
            option.LoadWith(PackingLabelSn.WarehouseProperty);
            option.LoadWithViewProperty();
            //达州订单号是自动生成的，合同号会包含开头的/，影响过滤
            var list = Query<PackingLabelSn>()
                .Where(p => p.SNState == SNState.Locked && p.ProjectNo.Contains(contractNo + "/%"))
                .ToList(eagerLoadOptions: option);

            // One row is built per warehouse code, task number and roll number. The same roll held
            // in two warehouses therefore appears twice.
            var query = list.GroupBy(p => new
            {
                p.Warehouse.Code,
                p.TaskNo,
                p.PackingLabel.VolumeNoSortie,
            });
            // Rows get LineNo values 1, 2, 3 and so on in grouping order.
            var index = 1;
            foreach (var item in query)
            {
                var model = new CbComfirmVolumeNo();
                model.GenerateId();
                model.ProductionNoteNo = item.Key.TaskNo;
                model.VolumeNoSortie = item.Key.VolumeNoSortie;
                model.ItemCodes = string.Join(",", item.Select(p => p.ItemCode).ToList());
                model.Sns = string.Join(",", item.Select(p => p.Sn).ToList());

                model.LineNo = index;
                model.WhCode = item.Key.Code;
                //最大卷长
                model.MaxQty = 0;
                index++;
                var detailList = new EntityList<CbComfirmVolumeNoDetail2>() { };
                model.DetailList2 = new EntityList<CbComfirmVolumeNoDetail2>();
                foreach (var sub in item.ToList())
                {
                    var detailModel = new CbComfirmVolumeNoDetail2();
                    detailModel.Sn = sub.Sn;
                    if (sub.Qty > model.MaxQty)
                    {
                        model.MaxQty = sub.Qty;
                        model.MaxLabel = sub.Sn;
                        model.MaxItemCode = sub.Item.Code;
                        model.MaxItemName = sub.Item.Name;
                    }

                    detailModel.ItemSpecificationModel = sub.Item.Name;
                    detailModel.ItemCode = sub.ItemCode;

                    detailModel.LineNo = index;
                    detailList.Add(detailModel);
                    model.DetailList2.Add(detailModel);
                }
                // The same detail objects are kept both in DetailList2 and as JSON in
                // DetailListJson.
                model.DetailListJson = Newtonsoft.Json.JsonConvert.SerializeObject(detailList);

                result.Add(model);
            }
            return result;
        }

        /// <summary>
        /// 获取最大卷
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public virtual PackingLabelEx GetMaxPackingLabelEx(double billId)
        {
            // The largest roll is chosen the same way as in SubmitComfirmVolumeNo. The result is
            // null when the bill has no rolls or that roll has no MaxLabel.
            var model = Query<CustomerBillVn>()
                .Where(p => p.CustomerBillId == billId)
                .OrderByDescending(p => p.MaxQty)
                .FirstOrDefault();
            if (model != null && model.MaxLabel.IsNotEmpty())
            {
                var result = Query<PackingLabelEx>()
                    .Where(p => p.No == model.MaxLabel)
                    .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                return result;
            }
            return null;
        }

        /// <summary>
        /// 作废客户点检单
        /// </summary>
        /// <param name="id"></param>
        public virtual void CancelCustomerBill(double id)
        {
            var model = Query<CustomerBill>().Where(p => p.Id == id).FirstOrDefault();
            // A missing bill throws with its id in the message.
            if (model == null) throw new ValidationException("没有找到Id为[{0}]的客户验货单".L10nFormat(id));
            // Only Pending or InInspection bills can be cancelled; Finished or already disabled
            // bills throw.
            if (model.InspectionStatus != InspectionStatus.Pending && model.InspectionStatus != InspectionStatus.InInspection)
                throw new ValidationException("客户验货单非待检或检验中状态，无法作废".L10N());
            //直接更新状态到禁用
            DB.Update<CustomerBill>()
               .Set(p => p.InspectionStatus, InspectionStatus.Disable)
               .Where(p => p.Id == id)
               .Execute();
        }

        /// <summary>
        /// 删除客户验货单卷号
        /// </summary>
        /// <param name="ids"></param>
        public virtual void DeleteCustomerBillVn(List<double> ids)
        {
            using (var tran = DbAccesserFactory.TransactionScope(OqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                // Only the roll records are removed; the bill's RollNumber text and the labels'
                // IsCustomerBill flags are left as they were.
                DB.Delete<CustomerBillVn>()
                 .Where(p => ids.Contains(p.Id))
                 .Execute();
                tran.Complete();
            }
        }
    }
}

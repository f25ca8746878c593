/*
 * Imports serial numbers for inventory-processing output lines from rows that carry a line number,
 * serial, item code and quantity. CreaetColumnValid wires one validator per column. VaildLineNo
 * loads each row's output detail for its bill and line and caches it in dicBillDtl, and caches the
 * item's stock data in dicItemStock. VaildSn and VaildItemCode check only rows whose line was
 * cached. No validator rejects a row directly: each returns true and appends text to the row's
 * message column. If no row has a message, ProcessBusinessDataHandle builds OutputSn entities and
 * saves them, together with new packing and serial labels, in one WMS transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Common.ImportHelper;
using System.Data;
using CYVIVO.WMS.Common;
using CYVIVO.Packages;
using CYVIVO.WMS.Labels;
using CYVIVO.Items;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.INV.Process.ImportHandles
{
    /// <summary>
    /// 库存加工产出序列数据导入业务逻辑实现类
    /// </summary>
    [CYVIVO.Services.Service(FallbackType = typeof(InvProcessOutputSnImportHandle), ServiceLifeStyle = CYVIVO.Services.ServiceLifeStyle.Transient)]
    public class InvProcessOutputSnImportHandle : IDisposable, CYVIVO.Common.ImportHelper.IBusinessImport
    {
        /// <summary>
        /// 列名
        /// </summary>
        public System.Collections.Generic.List<string> ColumnNameList { get; set; } = new System.Collections.Generic.List<string>(){"行号", "序列号", "物料编码","数量"};

        /// <summary>
        /// 列名
        /// </summary>
        public System.Collections.Generic.Dictionary<string, CYVIVO.Common.ImportHelper.ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// 产出序列号列表
        /// </summary>
        public System.Collections.Generic.List<string> outSns { get; set; } = new System.Collections.Generic.List<string>();
        
        /// <summary>
        /// 明细实体
        /// </summary>
        private System.Collections.Generic.Dictionary<string, OutputDetail> dicBillDtl;
        
        /// <summary>
        /// 库存缓存
        /// </summary>
        public System.Collections.Generic.Dictionary<double, ItemStockData> dicItemStock { get; set; }        
        
        /// <summary>
        /// 生成校验列
        /// </summary>
        public CYVIVO.Common.ImportHelper.IBusinessImport CreaetColumnValid()
        {
            // The dictionary is rebuilt on every call, so a repeated call never hits a
            // duplicate-key Add. Keys are taken from ColumnNameList by position, so reordering
            // that list changes which validator is attached to which column name.
            this.ColumnValidList = new System.Collections.Generic.Dictionary<string, CYVIVO.Common.ImportHelper.ValidColumn>();
            // The line-number column is validated as Integer by VaildLineNo, which fills the
            // caches that the serial and item-code validators read.
            this.ColumnValidList.Add(ColumnNameList[0] , new CYVIVO.Common.ImportHelper.ValidColumn(CYVIVO.Common.ImportHelper.ImportDataType.Integer, true, VaildLineNo, true));
            this.ColumnValidList.Add(ColumnNameList[1] , new CYVIVO.Common.ImportHelper.ValidColumn(CYVIVO.Common.ImportHelper.ImportDataType.String,  true, this.VaildSn, true));
            // The item-code column is the only one built with false as the second constructor
            // argument.
            this.ColumnValidList.Add(ColumnNameList[2] , new CYVIVO.Common.ImportHelper.ValidColumn(CYVIVO.Common.ImportHelper.ImportDataType.String,  false, this.VaildItemCode, true));
            this.ColumnValidList.Add(ColumnNameList[3] , new CYVIVO.Common.ImportHelper.ValidColumn(CYVIVO.Common.ImportHelper.ImportDataType.Number,  true, this.VaildQty, true));
            
            // The method returns the instance itself so the call can be chained.
            return this;
        }
        
      
        /// <summary>
        /// 释放对象
        /// </summary>
        public void Dispose()
        {
            // All three caches are cleared and set to null, which is why the validators recreate
            // them when they find them missing.
            if(this.dicBillDtl != null)
            {
                this.dicBillDtl.Clear();
                this.dicBillDtl = null;
            }      
            if(this.dicItemStock != null)
            {
                this.dicItemStock.Clear();
                this.dicItemStock = null;
            }     
            if(this.outSns != null)
            {
                this.outSns.Clear();
                this.outSns = null;
            }
        }
        
         /// <summary>
        /// 行号校验
        /// </summary>
        private bool VaildLineNo(object obj, out string messageTip, System.Data.DataRow dr)
        {
            // The method always returns true. Failures show up only as text appended to the
            // message column, and ProcessBusinessDataHandle refuses the whole batch if any row has
            // such text.
            messageTip = string.Empty;
            //获取明细
            if(this.dicBillDtl == null)
            {
                // The caches are created on the first validated row, so both a fresh instance and
                // a disposed one work.
                this.dicBillDtl = new  System.Collections.Generic.Dictionary<string, OutputDetail>();
            }
            if(this.dicItemStock == null)
            {
                this.dicItemStock = new  System.Collections.Generic.Dictionary<double, ItemStockData>();
            }
            var billDtlLineNo = obj.ToString();
            // Only lines not yet cached are looked up. A line whose item is not serial-managed is
            // never cached, so every row for it repeats the lookup and gets the error again.
            if(!this.dicBillDtl.ContainsKey(billDtlLineNo)) //不包含该行号
            {
                double billId;
                // The bill id is read from the ParentId column. If it does not parse, TryParse
                // leaves billId at 0 and the lookup runs with 0.
                var billNo = dr[CYVIVO.Common.ImportHelper.ImportDataHandle.ParentId].ToString().Trim();
                double.TryParse(billNo, out billId);
                
                OutputDetail outputDetail = AppRuntime.Service.Resolve<InvProcessController>().GetInventoryProcessOutputDetail(billId,billDtlLineNo);
                if(outputDetail != null)
                {
                    ItemStockData item;
                    // Stock data is cached per ItemId, so ten rows whose lines share one item cost
                    // a single GetItemStockData call.
                    if (this.dicItemStock.ContainsKey(outputDetail.ItemId))
                    {
                        item = this.dicItemStock[outputDetail.ItemId];
                    }
                    else
                    {
                        item = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(outputDetail.ItemId);
                        this.dicItemStock.Add(outputDetail.ItemId,item);
                    }
                    // A line qualifies only with a non-null ItemStockData whose IsSerialNumber is
                    // exactly true; null or false sends the row to the error branch.
                    if(item is CYVIVO.WMS.Common.ItemStockData && item.IsSerialNumber != null && item.IsSerialNumber==true)
                    {
                        this.dicBillDtl.Add(billDtlLineNo,outputDetail);
                    }
                    else
                    {
                        messageTip = "对应明细物料不是序列号管理物料;".L10N();
                        AppendErrorMsg(dr,CYVIVO.Common.ImportHelper.ImportDataHandle.MessageColumnName , messageTip);
                    }
                  
                }
                else
                {
                    messageTip = "行号不存在于系统;".L10N();
                    AppendErrorMsg(dr,CYVIVO.Common.ImportHelper.ImportDataHandle.MessageColumnName , messageTip);
                }
            }
            //行已加工完，不能再导入序列号数据
            if(this.dicBillDtl.ContainsKey(billDtlLineNo) && this.dicBillDtl[billDtlLineNo].ProcessFinish==true)
            {
                // This check covers both previously cached and newly loaded lines. A finished line
                // stays in dicBillDtl, and every row for it gets this message.
                messageTip = "对应的明细行的已加工完，不能再导入序列数据;".L10N();
                AppendErrorMsg(dr,CYVIVO.Common.ImportHelper.ImportDataHandle.MessageColumnName , messageTip);
            }
            return true;
        }
        
        
        /// <summary>
        /// 校验序列标签对应的其他
        /// </summary>
        /// <param name="highestLabels"></param>
        /// <param name="drs"></param>
        /// <returns></returns>
        public virtual bool VaildLabel(List<PackingLabelRoot> highestLabels , DataRow[] drs)
        {
            // This virtual hook accepts every label group; a subclass can override it to check the
            // highest labels against their rows.
            return true;
        }


        /// <summary>
        /// 校验序列号是否属性一致哦
        /// </summary>
        /// <param name="dtl"></param>
        /// <param name="snLabel"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public virtual bool VaildSnOnhand(InputDetail dtl,PackingLabelSn snLabel,out string messageTip,System.Data.DataRow dr)
        {
            messageTip = string.Empty;
            // A message is appended only when both arguments are non-null and at least one of the
            // six attributes differs. For example, the same item with a different TaskNo fails.
            // The method still returns true.
            if (dtl != null && snLabel != null
                && (dtl.ItemId != snLabel.ItemId
                || dtl.ItemExtPropName != snLabel.ItemExtPropName
                || dtl.OnhandState != snLabel.OnhandState
                || dtl.StorerCode != snLabel.StorerCode
                || dtl.ProjectNo != snLabel.ProjectNo
                || dtl.TaskNo != snLabel.TaskNo))
            {
                 messageTip = "序列号与明细行的物料、物料扩展属性、库存状态、货主、项目号、任务号不一致;".L10N();
                 AppendErrorMsg(dr,CYVIVO.Common.ImportHelper.ImportDataHandle.MessageColumnName , messageTip);
            }
            return true;
        }

        /// <summary>
        /// 物料编码校验
        /// </summary>
        private bool VaildItemCode(object obj, out string messageTip, System.Data.DataRow dr)
        {
            messageTip = string.Empty;
            var itemCode = obj.ToString();
            // An empty item code skips the check entirely, so this column may be left blank.
            if(itemCode.IsNotEmpty())
            {
                // Column 0 is read as the line-number key, the same value VaildLineNo stores
                // under.
                var headLineNo = dr[0].ToString();
                // If the line is not cached the code check is skipped; each VaildLineNo path that
                // leaves a line uncached has already written a message for it.
                if(this.dicBillDtl == null || this.dicBillDtl.Count ==0 || !this.dicBillDtl.ContainsKey(headLineNo))
                {
                    return true;
                }
                if(itemCode != this.dicBillDtl[headLineNo].ItemCode)
                {
                    messageTip = "物料编码跟行号的物料不一致;".L10N();
                    AppendErrorMsg(dr,CYVIVO.Common.ImportHelper.ImportDataHandle.MessageColumnName , messageTip);
                }
            }
            return true;
        }
        
        /// <summary>
        /// 校验加工数量
        /// </summary>
        private bool VaildQty(object obj, out string messageTip, System.Data.DataRow dr)
        {
            messageTip = string.Empty;
            decimal qty=0;
            // Non-numeric text or a value at or below zero is flagged. For example, "0" and "abc"
            // fail, while "2.5" passes because decimals allow fractions.
            if(!decimal.TryParse(obj.ToString(),out qty)||qty<= 0)
            {
                messageTip = "数量必须大于0;".L10N();
                AppendErrorMsg(dr,CYVIVO.Common.ImportHelper.ImportDataHandle.MessageColumnName , messageTip);
            }
            return true;
        }

        /// <summary>
        /// 序列号校验
        /// </summary>
        private bool VaildSn(object obj, out string messageTip, System.Data.DataRow dr)
        {
            messageTip = string.Empty;
            var sn = obj.ToString();
            var lineNo = dr[0].ToString();
            
            if (this.outSns == null)
                this.outSns = new List<string>();
            
            //包含明细行号
            if(this.dicBillDtl == null || this.dicBillDtl.Count ==0 || !this.dicBillDtl.ContainsKey(lineNo))
            {
                // Rows whose line is not cached are left unchecked here, since VaildLineNo's own
                // messages already cover them.
                return true;
            }
            // outSns holds the serials accepted so far in this import. With serial A on two rows,
            // the second row is marked as a repeat.
            if(this.outSns.Contains(sn))
            {
                messageTip = "序列号不能重复;".L10N();
                AppendErrorMsg(dr,CYVIVO.Common.ImportHelper.ImportDataHandle.MessageColumnName , messageTip);
                return true;
            }
            // Any existing label with this number rejects the serial, because each output serial
            // receives a newly created label.
            PackingLabelEx packingLabel = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(sn,false);
            if(packingLabel != null)
            {
                messageTip = "产出的序列号不能在标签表存在".L10N();
                AppendErrorMsg(dr,CYVIVO.Common.ImportHelper.ImportDataHandle.MessageColumnName , messageTip);
                return true;
            }
            // A serial is recorded only after both checks pass. A serial rejected for an existing
            // label is therefore not stored, and a repeat of it hits the label check again rather
            // than the duplicate check.
            this.outSns.Add(sn);
            return true;
        }

        /// <summary>
        /// 加工业务处理
        /// </summary>
        public void ProcessBusinessDataHandle(System.Data.DataRow[] drs)
        {
            // Empty input does nothing.
            if(!drs.Any())
                return;
            //如果已经报错了就不走后面的流程了
            if(drs.Any(p => !string.IsNullOrEmpty(p[CYVIVO.Common.ImportHelper.ImportDataHandle.MessageColumnName].ToString())))
                return;
            // Each row is projected by column position (0 line number, 1 serial, 2 item code, 3
            // quantity), with every column read as a string.
            var sns = from g in drs
                    select new {LineNo= g.Field<string>(0),Sn= g.Field<string>(1),ItemCode= g.Field<string>(2),Qty= g.Field<string>(3),currPacking = g};
            EntityList<OutputSn> outputSns = new EntityList<OutputSn>();
            foreach (var bm in sns)
            {
                // Plain indexing works here because each VaildLineNo path that leaves a line out
                // of dicBillDtl writes a message, and any message stops the method before this
                // loop.
                var dtl = dicBillDtl[bm.LineNo];
                
                OutputSn outputSn = new OutputSn();
                outputSn.LineNo = dtl.LineNo;        
                outputSn.ItemId = dtl.ItemId;        
                outputSn.Sn = bm.Sn;        
                // decimal.Parse takes the same text that VaildQty already accepted through
                // decimal.TryParse with a value above zero.
                outputSn.Qty = decimal.Parse(bm.Qty);        
                
                outputSn.InventoryProcessId = dtl.InventoryProcessId;        
                outputSn.OutputDetailId = dtl.Id;        
                // The detail entity is kept on the OutputSn so that InsertPackingLabel can read
                // lot, item and owner data without another query.
                outputSn.OutputDetail = dtl;
                
                outputSns.Add(outputSn);
            }
            // Output serials and their labels are written inside one WMS transaction scope.
            // Complete is reached only after both the save and InsertPackingLabel return, so a
            // ValidationException from the label step skips it.
            using(CYVIVO.Data.Transaction.SingleTransactionScope sts = CYVIVO.Data.DbAccesserFactory.TransactionScope("WMS",System.Data.IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(outputSns);        
                //批量生成标签数据
                List<double> itemIds = dicBillDtl.Select(f => f.Value.ItemId).Distinct().ToList();
                // itemIds covers every line cached in dicBillDtl during validation, which may
                // include lines that are not in drs.
                InsertPackingLabel(outputSns,itemIds);
                sts.Complete();
            }
        }
        /// <summary>
        /// 生成序列号标签
        /// </summary>
        /// <param name="outputSns"></param>
        /// <param name="itemIds"></param>
        private void InsertPackingLabel(EntityList<OutputSn> outputSns, List<double> itemIds)
        {
            // Default package rules for all the items are fetched once and then matched to each
            // label inside the loop.
            EntityList<ItemPackageRule> itemPackageRules = AppRuntime.Service.Resolve<PackageController>().GetDefaultItemPackageRuleByItemId(itemIds);
            //获取规则明细
            EntityList<ItemPackageRuleDetail> itemPackageRuleDetailList = AppRuntime.Service.Resolve<PackageController>().GetItemPackageRuleDetailList(itemPackageRules.Select(f => f.Id).ToList(), true);
            
            // One id is pre-allocated for each OutputSn, and batchCount walks that list in step
            // with the loop, so there is exactly one id per label.
            List<double> batchIds = AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<PackingLabelEx>(outputSns.Count());
            int batchCount = 0;
            
            EntityList<PackingLabelEx> packingLabels = new EntityList<PackingLabelEx>();//库存标签集合
            EntityList<PackingLabelSn> snLabels = new EntityList<PackingLabelSn>();//库存标签集合
            foreach (var outputSn in outputSns) 
            {
                var bill = outputSn.OutputDetail;
                
                PackingLabelEx packlabel = new PackingLabelEx();
                //与加工单明细保持一致
                packlabel.No = outputSn.Sn;
                packlabel.Id = batchIds[batchCount];
                batchCount ++;
                // RootId is set to the label's own Id, so each serial label is its own root.
                packlabel.RootId = packlabel.Id;
                packlabel.Qty = outputSn.Qty;
                packlabel.Lot = bill.LotCode;
                packlabel.OrderNo = bill.InventoryProcessNo;      
                packlabel.GenerateDate = DateTime.Now;
                packlabel.IsPrinted = false;
                packlabel.PrintTimes = 0;
                packlabel.IsScrapped = false;
                packlabel.PrintDate = null;
                
                packlabel.SourceType = "InventoryProcess";
                packlabel.SourceData = bill.LineNo;
                packlabel.SourceId = bill.Id;
                ItemStockData item;
                dicItemStock.TryGetValue(bill.ItemId, out item);
                // Lot data is copied only when the cached IsBatch is true. The mapping is not
                // positional: LotAtt01 goes to ProductionDate, LotAtt02 to InvalidDate, LotAtt03
                // to CollectTime and LotAtt04 to ProductBatch, while 05 to 12 keep their names. An
                // item missing from dicItemStock yields null here and skips the copy.
                if (item is CYVIVO.WMS.Common.ItemStockData && item.IsBatch != null && item.IsBatch == true)
                {
                    packlabel.ProductionDate = bill.LotAtt01;
                    packlabel.InvalidDate = bill.LotAtt02;
                    packlabel.ProductBatch = bill.LotAtt04;
                    packlabel.CollectTime = bill.LotAtt03;
                    packlabel.LotAtt05 = bill.LotAtt05;
                    packlabel.LotAtt06 = bill.LotAtt06;
                    packlabel.LotAtt07 = bill.LotAtt07;
                    packlabel.LotAtt08 = bill.LotAtt08;
                    packlabel.LotAtt09 = bill.LotAtt09;
                    packlabel.LotAtt10 = bill.LotAtt10;
                    packlabel.LotAtt11 = bill.LotAtt11;
                    packlabel.LotAtt12 = bill.LotAtt12;
                }
                packlabel.ItemId = bill.ItemId;            
                packlabel.ItemExtProp = bill.ItemExtProp;
                packlabel.ItemExtPropName = bill.ItemExtPropName;
                // Every label needs its item's default package rule, and one missing rule aborts
                // the whole batch with a ValidationException.
                ItemPackageRule itemPackageRule = itemPackageRules.FirstOrDefault(a => a.ItemId == packlabel.ItemId);
                if (itemPackageRule == null)
                {
                    throw new ValidationException("请设置物料默认包装规则".L10N());
                }
                packlabel.ItemPackageRuleId = itemPackageRule.Id;
                // The first detail row found for that rule supplies the package unit. A rule with
                // no detail row also throws.
                ItemPackageRuleDetail itemPackageRuleDetail = itemPackageRuleDetailList.FirstOrDefault(a => a.ItemPackageRuleId == itemPackageRule.Id);
                if (itemPackageRuleDetail == null)
                    throw new ValidationException("物料包装规则明细没有序列号层级的明细".L10N());
                packlabel.PackingTypeId = itemPackageRuleDetail.PackageUnitId;
                packlabel.IsSequence = true;
                packingLabels.Add(packlabel);
                
                
                // A serial label is built alongside each packing label. It shares the packing
                // label's number and points at its Id, and takes owner, project, task and LPN from
                // the output detail.
                PackingLabelSn snLabel = new PackingLabelSn();
                snLabel.Sn = packlabel.No;
                // New output serials start in SNState.OUTBOUND.
                snLabel.SNState = SNState.OUTBOUND;
                snLabel.PackingLabelId = packlabel.Id;
                snLabel.ItemId = bill.ItemId;
                snLabel.ItemExtProp = packlabel.ItemExtProp;
                snLabel.ItemExtPropName = packlabel.ItemExtPropName;
                snLabel.StorerCode = bill.StorerCode;
                snLabel.ProjectNo = bill.ProjectNo;
                snLabel.TaskNo = bill.TaskNo;
                snLabel.Lpn = bill.Lpn;
                snLabels.Add(snLabel);
            }
            //保存标签数据
            AppRuntime.Service.Resolve<PackingLabelExService>().InsertPackingLabels(packingLabels,OperateType.OnhandAdjust);
            
            // Packing labels are inserted first, with OperateType.OnhandAdjust, and then the
            // serial labels that reference their Ids.
            AppRuntime.Service.Resolve<PackingLabelSnService>().InsertPackingLabelSns(snLabels);
        }
        
        
        
        
        /// <summary>
        /// 新增错误信息
        /// </summary>
        /// <param name="row"></param>
        /// <param name="columnName"></param>
        /// <param name="errorMsg"></param>
        public virtual void AppendErrorMsg(System.Data.DataRow row, string columnName, string errorMsg)
        {
            // The message is appended rather than overwritten, so several failing checks on one
            // row accumulate, for example "数量必须大于0;序列号不能重复;". A null row is ignored.
            if (row != null) row[columnName] = row[columnName] + errorMsg;
        }
    }
}

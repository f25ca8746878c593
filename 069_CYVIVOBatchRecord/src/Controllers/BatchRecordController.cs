/*
 * Serves the handheld workflow for paper batch records: label print commands, box serial numbers,
 * location suffixes, boxing records and shelving boxes. Boxing calls ScanPageNo or SanBoxNo for
 * each item, then BindPageToBox with the whole list. Shelving calls ScanLocation and
 * SanBoxNoInStore, then BindBoxToLoc with the whole list. Both bind methods treat their list as
 * the complete new contents, so records missing from it are unbound inside one MES transaction.
 * Each change writes a BatchRecordOperationHistory row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Common.Configs;
using CYVIVO.BatchRecord.Configs;
using CYVIVO.BatchRecord.BatchRecords;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Services;
using CYVIVO.WMS.Shipment;
using CYVIVO.Common.NumberRules;
using CYVIVO.BatchRecord.Models;
using CYVIVO.Data;
using System.Data;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
namespace CYVIVO.BatchRecord.Controllers
{
    using BatchRecord = global::CYVIVO.BatchRecord.BatchRecords.BatchRecord;

    /// <summary>
    /// 默认控制器
    /// </summary>
    public class BatchRecordController : DomainController
    {
        /// <summary>
        /// Fills the configured printer template with the barcode: each {BarCode} is replaced, each
        /// \n becomes \r\n and a final \r\n is appended. Template "A{BarCode}\nB" with barcode "X1"
        /// yields "AX1\r\nB\r\n". A missing config or empty template raises a validation error.
        /// </summary>
        [ApiService( "蓝牙指令：获取纸质批记录打印模板")]
		[return: ApiReturn("蓝牙指令")]
		public virtual string GetBatchRecordBtCommand(string barcode)
        {
             LabelTemplateConfigValue value = ConfigService.GetConfig(new LabelTemplateConfig(), typeof(BatchRecord)); 
            if (string.IsNullOrEmpty(value?.BtTemplate))
            {
                throw new Domain.Validation.ValidationException("请配置蓝牙模板");
            }
            return value.BtTemplate.Replace("{BarCode}", barcode).Replace("\n", "\r\n") + "\r\n";
        }


       /// <summary>
       /// Draws one value from the number rule stored in the label config. A missing rule raises a
       /// validation error before the generator is called, and FirstOrDefault returns null if the
       /// generator yields nothing.
       /// </summary>
       [ApiService( "获取盒子序列号")]
		public virtual string  GenerateBarcord()
		{
			LabelTemplateConfigValue value = ConfigService.GetConfig(new LabelTemplateConfig(), typeof(BatchRecord)); 
            if (null == value?.NumberRule)
            {
                throw new Domain.Validation.ValidationException("请配置编码规则");
            }
            return  AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(value.NumberRule.Id, 1).FirstOrDefault();
        } 
		
        /// <summary>
        /// Computes the next three-digit suffix for a cabinet. Each code whose part before the
        /// first '-' matches locCode, ignoring case, contributes the integer after it, and the
        /// result is the highest plus one. For locCode "a1" with codes "A1-001" and "A1-007" the
        /// answer is "008"; with no match it is "001".
        /// </summary>
        [ApiService("获取库位后缀" )]
		public virtual string  GenerateLocSuffix(string locCode)
		{
			if(locCode.IsNullOrEmpty())
				throw new Domain.Validation.ValidationException("请输入柜子编号");
			 var locList= this.Query<BatchRecordLocation>().Where(t=>t.Code.Contains(locCode.ToUpper()+"%")).Select(t=> new { Code = t.Code }).ToList();
			 List<int> numList = new List<int>();
			 foreach (var code in locList.Select(t=>t.Code))
			 {
			    // Each loaded code is expected to hold '-' followed by digits, because int.Parse
			    // reads the second segment.
			    string[] arraycode = code.Split('-');
			    if(arraycode[0].Equals(locCode,StringComparison.OrdinalIgnoreCase))
			        numList.Add(int.Parse(arraycode[1]));
			 }
			 int result =1;
			 if(numList.Any())
				result = numList.Max(  )+1;
			 // PadLeft only pads, so a value of 1000 or more keeps all its digits.
			 return result.ToString().PadLeft(3,'0');
			
		} 



        [ApiService("蓝牙指令：获取纸质批记录库位打印模板")]
        [return: ApiReturn("蓝牙指令")]
        public virtual string GetBatchRecordLocBtCommand(string barcode)
        {
            LocLabelTemplateConfigValue value = ConfigService.GetConfig(new LocLabelTemplateConfig(), typeof(BatchRecordLocation));
            if (string.IsNullOrEmpty(value?.BtTemplate))
            {
                throw new Domain.Validation.ValidationException("请配置蓝牙模板");
            }
            return value.BtTemplate.Replace("{BarCode}", barcode).Replace("\n", "\r\n") + "\r\n";
        }

        [ApiService("校验库位")]
        public virtual void InsertLoc(string locationCode)
        {
            // Trimming first makes the duplicate check and the saved Code and Name use the same
            // value.
            locationCode = locationCode.Trim();
            if (this.Query<BatchRecordLocation>().Where(t => t.Code == locationCode).Count()>0)
                throw new Domain.Validation.ValidationException("该库位已存在，请重新录入");

            RepositoryFactory.Save(new BatchRecordLocation() { Code = locationCode, Name = locationCode });

        }

        /// <summary>
        /// Lists the records already in a box so the client can show them before rebinding. Each
        /// item carries only work order data and leaves ShippingOrderNo empty, which BindPageToBox
        /// reads as an already boxed entry.
        /// </summary>
        [ApiService("扫描盒子(装盒)")]
        public virtual List<ScanPageNoData> SanBoxNo(string boxNo)
        {
            var boxBatchRecords = this.Query<BatchRecord>().Where(t => t.BoxNo == boxNo).ToList(null, new EagerLoadOptions().LoadWith(BatchRecord.WorkOrderProperty));
            // A box with any shelved record cannot be reopened here.
            if (boxBatchRecords.Any(t => t.Status == RecordStatus.InStored))
                throw new Domain.Validation.ValidationException("该盒子已经入库");
            return boxBatchRecords.Select(t => new ScanPageNoData
            {
                WorkOrderId = t.WorkOrderId.Value,
                WorkOrderNo = t.WorkOrder.No
            }).ToList();

        }

        /// <summary>
        /// Resolves a scan to a work order. It first looks for a shipping order whose number is
        /// contained in the scanned text, then for a work order whose number equals it exactly.
        /// </summary>
        [ApiService("扫描纸质批记录")]
        public virtual ScanPageNoData ScanPageNo(string pageNo)
        {


            var wo = this.Query<ShippingOrder>().Where(t => pageNo.Contains(t.No)).FirstOrDefault(new EagerLoadOptions().LoadWith(ShippingOrderBase.WorkOrderProperty))?.WorkOrder;
            if (wo == null)
            {
                wo = this.Query<WorkOrder>().Where(t => t.No == pageNo).FirstOrDefault();
                if (wo == null)
                {
                    throw new Domain.Validation.ValidationException("该条码找不到生产订单信息，请检查扫描的领料单是否正确");
                }
            }
            // Batch records store the work order number as PageNo, so a match with a non-empty
            // BoxNo means this work order is already boxed.
            var hasExsit = this.Query<BatchRecord>().Where(t => t.PageNo == wo.No).Where(t => t.BoxNo != null && t.BoxNo != "").FirstOrDefault();
            if (hasExsit != null)
                throw new Domain.Validation.ValidationException("该批记录已经装盒");

            // Setting ShippingOrderNo to the scanned text marks the entry as newly scanned for
            // BindPageToBox.
            return new ScanPageNoData
            {
                ShippingOrderNo = pageNo,
                WorkOrderNo = wo.No,
                WorkOrderId = wo.Id
            };
        }

        /// <summary>
        /// Entries with ShippingOrderNo become new records, and entries without it keep their
        /// existing records. Existing records in the box whose work order is absent from the list
        /// are taken out.
        /// </summary>
        [ApiService("绑定纸质批记录")]
        public virtual void BindPageToBox(string barcode, List<ScanPageNoData> pageNos)
        {
            var scanningPageNos = pageNos.Where(t => !string.IsNullOrEmpty(t.ShippingOrderNo));
            var scanningWoNos = pageNos.Where(t => string.IsNullOrEmpty(t.ShippingOrderNo));
            var modfiy = this.Query<BatchRecord>().Where(t => t.BoxNo == barcode).ToList();
            var woIds = scanningWoNos.Select(t => t.WorkOrderId);

            // Example: the box holds work orders 5 and 6, and the list keeps only 5 plus one new
            // scan, so the record for 6 is cleared and one record is created.
            var deletingBr = modfiy.Where(t => !woIds.Contains(t.WorkOrderId.Value));
            using (var trans = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                foreach (var scanningPageNo in scanningPageNos)
                {
                    var wo = new BatchRecord
                    {
                        BoxNo = barcode,
                        Status = RecordStatus.InStoreing,
                        InBoxUser = AppRuntime.Identity.Name,
                        InBoxDate = DateTime.Now,
                        PageNo = scanningPageNo.WorkOrderNo,
                        WorkOrderId = scanningPageNo.WorkOrderId
                    };
                    // The id is generated before saving because the history row below refers to
                    // it.
                    wo.GenerateId();
                    RepositoryFactory.Save(wo);
                    RepositoryFactory.Save(new BatchRecordOperationHistory { OperationType = OperationType.InBox, BatchRecordId = wo.Id, BoxNo = barcode });

                }
                if (deletingBr.Any())
                    foreach (var item in deletingBr)
                    {
                        double? locId = null;
                        // The previous location is logged only for a shelved record; otherwise the
                        // history row gets null.
                        if (item.Status == RecordStatus.InStored)
                            locId = item.LocationId;
                        DateTime? nullDatetime = null;
                        DB.Update<BatchRecord>()
                                .Set(t => t.LocationId, (double?)null)
                                .Set(t => t.InStoreDate, nullDatetime)
                                .Set(t => t.InStoreUser, string.Empty)
                                .Set(t => t.BoxNo, string.Empty)
                                .Set(t => t.Status, RecordStatus.OutStored).Where(t => t.Id == item.Id)
                                .Execute();

                        RepositoryFactory.Save(new BatchRecordOperationHistory { OperationType = OperationType.OutStore, BatchRecordId = item.Id, LocationId = locId });

                    }

                // Complete is reached only after every insert, update and history save above has
                // run without throwing.
                trans.Complete();

            }

        }


        /// <summary>
        /// Returns each box number at the location once, since one box holds several records.
        /// </summary>
        [ApiService("扫描库位")]
        public virtual List<string> ScanLocation(string locationCode)
        {
            var location = this.Query<BatchRecordLocation>().Where(t => t.Code == locationCode).FirstOrDefault() ?? throw new Domain.Validation.ValidationException("库位不存在，请检查");
            return this.Query<BatchRecord>().Where(t => t.LocationId == location.Id).ToList().Select(t => t.BoxNo).Distinct().ToList();
        }


        /// <summary>
        /// Only validates the box before shelving: it must hold records, and none of them may
        /// already be shelved.
        /// </summary>
        [ApiService("扫描盒子(入库)")]
        public virtual void SanBoxNoInStore(string boxNo)
        {
            var brs = this.Query<BatchRecord>().Where(t => t.BoxNo == boxNo).ToList();
            if (!brs.Any())
                throw new Domain.Validation.ValidationException("没有找到盒子序列号，请检查是否装盒");
            if (brs.Any(t => t.Status == RecordStatus.InStored))
                throw new Domain.Validation.ValidationException("该盒子已经入库");
        }

        /// <summary>
        /// Treats boxNos as the full contents of the location. For a location holding B1 and B2 and
        /// a list of B2 and B3, B1 is cleared, the records in B3 are bound here and those in B2 are
        /// left untouched.
        /// </summary>
        [ApiService("绑定库位")]
        public virtual void BindBoxToLoc(string locationCode, List<string> boxNos)
        {
            var location = this.Query<BatchRecordLocation>().Where(t => t.Code == locationCode).FirstOrDefault() ?? throw new Domain.Validation.ValidationException("库位不存在，请检查");
            var values = this.Query<BatchRecord>().Where(t => t.LocationId == location.Id).ToList().Select(t => t.BoxNo).Distinct().Except(boxNos);
            var brs = this.Query<BatchRecord>().Where(t => boxNos.Contains(t.BoxNo)).ToList();
            using (var trans = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                if (values.Any())
                    foreach (var box in values)
                    {
                        double? locId = null;
                        DateTime? time = null;
                        DB.Update<BatchRecord>()
                                .Where(t => t.BoxNo == box)
                                .Set(t => t.LocationId, locId)
                                .Set(t => t.InStoreDate, time)
                                .Set(t => t.InStoreUser, string.Empty)
                                .Set(t => t.InBoxDate, time)
                                .Set(t => t.Status, RecordStatus.OutStored).Execute();

                        // Writes one OutStore history row for each record in the cleared box,
                        // logging this location as the one left.
                        RepositoryFactory.Save(DB.Query<BatchRecord>().Where(t => t.BoxNo == box).ToList().Select(t=> new BatchRecordOperationHistory { OperationType = OperationType.OutStore, LocationId=location.Id,  BoxNo = box, BatchRecordId = t.Id }).AsEntityList());

                    }
                foreach (var br in brs)
                {
                    // Records already at this location are skipped, so rescanning a shelved box
                    // writes no new history.
                    if (br.LocationId != null && br.LocationId == location.Id)
                        continue;
                    br.LocationId = location.Id;
                    br.InStoreDate = DateTime.Now;
                    br.InStoreUser = AppRuntime.Identity.Name;
                    br.Status = RecordStatus.InStored;
                    RepositoryFactory.Save(br);
                    RepositoryFactory.Save(new BatchRecordOperationHistory { OperationType = OperationType.InStore, BatchRecordId = br.Id, BoxNo = br.BoxNo, LocationId = location.Id });

                }
                trans.Complete();
            }



        }
    }
}

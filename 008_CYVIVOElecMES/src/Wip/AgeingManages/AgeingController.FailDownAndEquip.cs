/*
 * Ageing-shelf operations for failed products and for the equipment and slot views. A failed
 * product is first checked by scanning its barcode, then taken off the shelf: its open ageing
 * record is closed as unqualified, defect descriptions and photos are stored in one transaction,
 * and a data-sync message is pushed afterwards. The equipment methods list ageing-process
 * equipment and report each device's and each slot's use state from unfinished ageing records. In
 * demo-dashboard mode they hand off to the dashboard controller instead.
 */
using CYVIVO;
using CYVIVO.Api;
using CYVIVO.Barcodes;
using CYVIVO.Context;
using CYVIVO.Core.ApiModels;
using CYVIVO.Data;
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Elec.Core.Common;
using CYVIVO.Elec.Items;
using CYVIVO.Elec.MES;
using CYVIVO.Elec.MES.DashboardDemo.Ageing;
using CYVIVO.Equipments;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.DataTrace;
using CYVIVO.EventMessages.DataTrace.PushMsg.AgeingRecord;
using CYVIVO.Items;
using CYVIVO.MES;
using CYVIVO.MES.ProcessEquipParams;
using CYVIVO.MES.WIP;
using CYVIVO.MES.WIP.ApiModels;
using CYVIVO.MES.WIP.Moves;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Packages;
using CYVIVO.Services;
using CYVIVO.Tech;
using CYVIVO.Tech.Processs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO.Common.Attachments;
using CYVIVO.Elec.Fixture.Equipments.Accounts;

namespace CYVIVO.Elec.MES.Wip.AgeingManages
{
    public partial class AgeingController : WipController
    {
        /// <summary>
        /// Runs the same barcode and open-record checks as FailDownShelves but changes nothing, so
        /// a client can reject a bad scan before collecting defects. A blank sn, an unknown
        /// barcode, or a product with no unfinished ageing record each throws a
        /// ValidationException.
        /// </summary>
        [ApiService("老化不合格扫描产品条码")]
        public virtual void FailScanSn([ApiParameter("产品条码")]string sn)
        {
            if (sn.IsNullOrWhiteSpace())
            {
                throw new ValidationException("扫描条码【{0}】不能为空！".L10nFormat(sn));
            }
            var barCode = Service.Resolve<BarcodeController>().GetBarcode(sn);
            if (barCode == null)
            {
                throw new ValidationException("条码【{0}】不存在！".L10nFormat(sn));
            }
            var record = this.Query<AgeingRecord>().Where(p => p.Sn == sn && !p.IsFinish).FirstOrDefault();
            if (record == null)
            {
                throw new ValidationException("产品【{0}】未上架，无法下架！".L10nFormat(sn));
            }
        }

        [ApiService("老化不合格下架")]
        public virtual void FailDownShelves([ApiParameter("采集查询信息")]WipQueryInfo wipInfo, [ApiParameter("老化缺陷信息")]List<AgeingDefectInfo> defectInfos)
        {
                // An ExecutionStatus of 1 is rejected before any other validation, so a paused
                // product cannot be taken down until it is restarted.
                if (wipInfo.ExecutionStatus == 1)
                {
                    throw new ValidationException("当前扫描产品条码已暂停，重启后再执行下架".L10N());
                }
                Service.Resolve<MoveController>().ValidateWipQueryInfo(wipInfo);

                if (wipInfo.Sn.IsNullOrWhiteSpace())
                {
                    throw new ValidationException("扫描条码【{0}】不能为空！".L10nFormat(wipInfo.Sn));
                }
                var barCode = Service.Resolve<BarcodeController>().GetBarcode(wipInfo.Sn);
                if (barCode == null)
                {
                    throw new ValidationException("条码【{0}】不存在！".L10nFormat(wipInfo.Sn));
                }
                // Only the first unfinished record for the barcode is closed; a finished record
                // never matches, so a product already taken down fails here with the not-shelved
                // error.
                var record = this.Query<AgeingRecord>().Where(p => p.Sn == wipInfo.Sn && !p.IsFinish).FirstOrDefault();
                if (record == null)
                {
                    throw new ValidationException("产品【{0}】未上架，无法下架！".L10nFormat(wipInfo.Sn));
                }
                // Several defect entries may name the same defect, so ids are de-duplicated before
                // looking up descriptions. An empty defectInfos leaves ExceptionCode as an empty
                // string and saves no attachments.
                var defectIds = defectInfos.Select(p => p.DefectId).Distinct().ToList();
                var description = this.Query<Defect>().Where(p => defectIds.Contains(p.Id))
                                                      .Select(p => p.Description).ToList<string>();

                // The record update and the attachment inserts share one transaction. If a photo
                // fails to decode, the exception leaves the scope without Complete, so nothing is
                // saved. The sync message below is only reached after a successful commit.
                using (var trans = DbAccesserFactory.TransactionScope())
                {
                    record.IsFinish = true;
                    record.Result = RecordState.UnQualified;
                    // ExceptionCode holds the distinct defect descriptions joined by commas in the
                    // order the query returns them, for example "Scratch,Dent".
                    record.ExceptionCode = string.Join(",", description);
                    RepositoryFactory.Save(record);

                    var files = defectInfos.SelectMany(p => p.DefectFiles).ToList();
                    SaveAgeingDefectAttachment(files, record);

                    trans.Complete();
                }
                // Only identifying fields (work order, sn, record id) are pushed; receivers must
                // load the record itself to see the result and exception code.
                var msg = new List<AgeingRecordPairMsg>();
                msg.Add(new AgeingRecordPairMsg
                {
                    WorkOrderId = record.WorkOrderId,
                    Sn = record.Sn,
                    RecordId = record.Id
                });
                Service.Resolve<DataSyncPushController>().SendDataSyncPushMsg(new AgeingRecordMsg { Msg = msg });
        }

        /// <summary>
        /// Stores each defect photo as an attachment owned by the ageing record, inside the
        /// caller's transaction. Entries whose DataURL has no comma are skipped without error. A
        /// string that is not valid Base64 after the comma throws and aborts the caller's
        /// transaction.
        /// </summary>
        private void SaveAgeingDefectAttachment(List<AgeingDefectFileInfo> files, AgeingRecord record)
        {
            foreach (var file in files)
            {
                var fileName = file.FileName;

                var dataURL = file.DataURL;
                if (-1 == dataURL.IndexOf(","))
                {
                    continue;
                }
                var obj = new AgeingRecordAttachment();

                // Everything up to and including the first comma is dropped, which removes a
                // data-URL header such as "data:image/png;base64," and leaves only the Base64
                // payload.
                dataURL = dataURL.Substring(dataURL.IndexOf(",") + 1);

                var arr = Convert.FromBase64String(dataURL);  //得到图片的byte[]数据

                // The extension is always ".png", whatever the header named.
                obj.FileExtesion = ".png";
                obj.FileName = fileName;

                //计算文件大小
                var index = dataURL.IndexOf('=');
                // The decoded bytes were taken above from the padded string; padding is cut here
                // only so the size is estimated from data characters.
                if (-1 != dataURL.IndexOf('='))
                {
                    dataURL = dataURL.Substring(0, index);
                }
                var strLength = dataURL.Length;
                // Each 4 Base64 characters carry 3 bytes, and subtracting (length/8)*2, an integer
                // division, approximates that quarter. Example: 4096 characters gives 4096 - 512*2
                // = 3072 bytes, and 3072/1024.0 = 3, stored as "3kb".
                var len = Math.Round((strLength - (strLength / 8) * 2) / 1024.0, 2);
                obj.FileSize = len.ToString() + "kb";

                obj.Content = arr;
                obj.OwnerId = record.Id;
                // Marked for insert, so each call adds new attachment rows and never replaces
                // earlier photos of the same record.
                obj.PersistenceStatus = PersistenceStatus.Insert;

                RepositoryFactory.Save(obj);
            }
        }

        /// <summary>
        /// 获取工序参数
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        private List<ProcessEquipParamViewModel> GetProcessEquipParam(AgeingRecord record)
        {
            // An empty list is returned unless the record, its work order, the product and its
            // ModelId are all present. The null-conditional chain also covers a null record.
            var list = new List<ProcessEquipParamViewModel>();
            if (record?.WorkOrder?.Product?.ModelId != null)
            {
                list = Service.Resolve<ProcessEquipParamController>().GetProcessEquipParamViewModel(record.WorkOrder, record.ProcessId)
                          .ToList();

            }
            return list;
        }

        [ApiService("获取设备参数")]
        [return: ApiReturn("设备参数列表 EquipParameterInfo")]
        public virtual List<EquipParameterInfo> GetEquipParameter()
        {
            // Returns a fixed list of ten parameter names with Content left unset; no equipment
            // data is read.
            List<EquipParameterInfo> result = new List<EquipParameterInfo>();
            result.Add(new EquipParameterInfo { Name = "环境温度" });
            result.Add(new EquipParameterInfo { Name = "烘烤温度" });
            result.Add(new EquipParameterInfo { Name = "测试参数1" });
            result.Add(new EquipParameterInfo { Name = "测试参数2" });
            result.Add(new EquipParameterInfo { Name = "测试参数3" });
            result.Add(new EquipParameterInfo { Name = "测试参数4" });
            result.Add(new EquipParameterInfo { Name = "测试参数5" });
            result.Add(new EquipParameterInfo { Name = "测试参数6" });
            result.Add(new EquipParameterInfo { Name = "测试参数7" });
            result.Add(new EquipParameterInfo { Name = "测试参数8" });
            return result;
        }

        [ApiService("获取设备卡位参数")]
        [return: ApiReturn("设备卡位参数列表 EquipParameterInfo")]
        public virtual List<EquipParameterInfo> GetEquipCardParameter()
        {
            // Returns a fixed list of nine slot parameter names with Content unset; no database
            // query is made.
            List<EquipParameterInfo> result = new List<EquipParameterInfo>();
            result.Add(new EquipParameterInfo { Name = "温度" });
            result.Add(new EquipParameterInfo { Name = "电流" });
            result.Add(new EquipParameterInfo { Name = "电压" });
            result.Add(new EquipParameterInfo { Name = "参数1" });
            result.Add(new EquipParameterInfo { Name = "参数2" });
            result.Add(new EquipParameterInfo { Name = "参数3" });
            result.Add(new EquipParameterInfo { Name = "参数4" });
            result.Add(new EquipParameterInfo { Name = "参数5" });
            result.Add(new EquipParameterInfo { Name = "参数6" });
            return result;
        }

        [ApiService("根据多车间获取设备列表")]
        [return: ApiReturn("分页设备信息 PagingBaseDataInfo")]
        public virtual PagingBaseDataInfo GetPagingEquipAccountsByWorkShopIds([ApiParameter("产线查询信息")]CYVIVO.Resources.WipResources.Models.WipResourceQueryInfo queryInfo)
        {

            // Missing paging values default to page 1 and a page size of int.MaxValue, so a caller
            // that sends neither gets every match on one page. IsNeedCount makes the query fill
            // TotalCount for the result.
            var paging = new PagingInfo
            {
                PageNumber = queryInfo.PageNumber ?? 1,
                PageSize = queryInfo.PageSize ?? int.MaxValue,
                IsNeedCount = true,
            };


            // Only equipment whose process type is ElecAgeing and whose workshop is in
            // WorkShopIdList is returned.
            var queryResult = Service.Resolve<CYVIVO.Equipments.EquipAccounts.EquipAccountController>().GetEquipAccountsByExpression(p =>
            p.Process.Type == ProcessType.ElecAgeing
            && queryInfo.WorkShopIdList.Contains(p.WorkShopId), paging);
            var equipModels = new List<BaseDataInfo>();

            queryResult.ForEach(p =>
            {
                var equipModel = new BaseDataInfo
                {
                    Code = p.Code,
                    Name = p.Name,
                    Id = p.Id,
                    Description = p.Remark,
                };
                equipModels.Add(equipModel);
            });

            var result = new PagingBaseDataInfo
            {
                PageNumber = paging.PageNumber,
                PageSize = paging.PageSize,
                TotalCount = queryResult.TotalCount
            };
            result.DataInfos.AddRange(equipModels);
            return result;
        }

        [ApiService("获取设备信息")]
        [return: ApiReturn("设备信息统计 EquipAccountTotalInfo")]
        public virtual EquipAccountTotalInfo GetEquipAccountInfo([ApiParameter("设备查询信息")]EquipAccountQueryInfo queryInfo)
        {
            // In demo-dashboard mode the whole result comes from AgeingDashboardController and no
            // equipment or record query runs.
            if (DataUtils.IsDemoDashboard())
                return Service.Resolve<AgeingDashboardController>().GetEquipAccountInfo(queryInfo);

            var queryResult = Service.Resolve<CYVIVO.Equipments.EquipAccounts.EquipAccountController>().GetEquipAccountsByExpression(p =>
            p.Process.Type == ProcessType.ElecAgeing
            && queryInfo.EquipAccountIdList.Contains(p.Id));

            // Unfinished ageing records for the requested devices are loaded once, and each device
            // below is checked against this in-memory list.
            var ageingRecords = this.Query<AgeingRecord>().Where(p => queryInfo.EquipAccountIdList.Contains(p.EquipAccountId) && !p.IsFinish)
                                                          .ToList();

            var result = new EquipAccountTotalInfo();
            result.AbnormalQty = 0;
            foreach (var item in queryResult)
            {
                var account = new EquipAccountInfo();
                //运行状态
                if (ageingRecords.Any(p => p.EquipAccountId == item.Id))
                {
                    account.UseState = "使用中";
                    result.UseQty++;
                }
                else
                {
                    account.UseState = "闲置";
                    result.UnusedQty++;
                }

                //设备照片
                var fixedDataOfBinary = item.GetPhoto();
                if (fixedDataOfBinary != null)
                {
                    // The stored photo bytes are turned into text with the platform default
                    // encoding and sent as Picture unchanged.
                    account.Picture = Encoding.Default.GetString(fixedDataOfBinary);
                }
                account.EquipAccountId = item.Id;
                account.Code = item.Code;

                account.RunState = "正常";

                int j = 0;
                // Each requested parameter name is echoed back with content built from its 1-based
                // position, so the third parameter gets "内容3". No measured values are read.
                foreach (var parameter in queryInfo.Parameters)
                {
                    j++;
                    account.Parameters.Add(new EquipParameterInfo
                    {
                        Name = parameter.Name,
                        Content = "内容" + j.ToString()
                    });
                }

                result.EquipAccounts.Add(account);
                result.TotalQty++;
            }

            return result;
        }

        [ApiService("获取卡位信息")]
        [return: ApiReturn("卡位信息统计 CardSnInfo")]
        public virtual CardSnTotalInfo GetCardSnInfo([ApiParameter("设备ID")]double equipId, [ApiParameter("设备卡位参数列表")]List<EquipParameterInfo> parameters)
        {
            if (DataUtils.IsDemoDashboard())
                return Service.Resolve<AgeingDashboardController>().GetCardSnInfo(equipId, parameters);

            // An unknown equipment id throws; the demo-dashboard branch above returns before this
            // check.
            var account = this.GetById<CYVIVO.Equipments.EquipAccounts.EquipAccount>(equipId);
            if (account == null)
            {
                throw new ValidationException("ID为[{0}]的设备不存在".L10nFormat(equipId));
            }
            var ageingRecords = this.Query<AgeingRecord>().Where(p => p.EquipAccountId == account.Id && !p.IsFinish)
                                                          .ToList();
            var locations = this.Query<EquipAccountLocation>().Where(p => p.EquipAccountId == account.Id).ToList();


            // Items and process durations are loaded once for all open records on the device, so
            // the slot loop does only in-memory lookups.
            var itemNotNullIds = ageingRecords.Select(p => p.ItemId).Distinct().ToList();
            var items = this.Query<CYVIVO.Items.Item>().Where(p => itemNotNullIds.Contains(p.Id)).ToList();
            var itemDictionary = items.ToDictionary(p => p.Id);
            var itemIds = new List<double?>();
            // Ids are copied element by element into List<double?>, the type the ProcessDuration
            // filter below is written against.
            itemNotNullIds.ForEach(p => itemIds.Add(p));
            var processNullIds = ageingRecords.Select(p => p.ProcessId).Distinct().ToList();
            var processIds = new List<double?>();
            processNullIds.ForEach(p => processIds.Add(p));
            var processDurations = this.Query<ProcessDuration>().Where(p => itemIds.Contains(p.ProductId) && processIds.Contains(p.ProcessId)).ToList();

            var result = new CardSnTotalInfo();
            result.Code = account.Code;
            result.AbnormalQty = 0;
            //机器的物理时间
            var nows = CYVIVO.Domain.RepositoryFactory.Find<AgeingRecord>().GetDbTime();
            foreach (var location in locations)
            {
                var card = new CardSnInfo();
                card.CardSn = location.Stance;
                card.RunState = "正常";
                //老化记录
                var record = ageingRecords.FirstOrDefault(p => p.CardSn == location.Stance);
                if (record == null)
                {
                    result.UnusedQty++;
                    card.UseState = "闲置";

                }
                else
                {
                    DurationSalesArea? area = null;
                    // An open record whose item is missing from the loaded items throws, and no
                    // result is returned for any slot.
                    if (!itemDictionary.TryGetValue(record.ItemId, out var item))
                    {
                        throw new ValidationException("ID为[{0}]的物料不存在".L10nFormat(record.ItemId));
                    }
                    // Domestic or abroad sale areas map to the duration's sales area. Any other
                    // value leaves area null, and the lookup then compares durations against null.
                    if (item.SaleArea == CYVIVO.Items.Items.SaleAreaType.Domestic)
                        area = DurationSalesArea.Domestic;
                    if (item.SaleArea == CYVIVO.Items.Items.SaleAreaType.Abroad)
                        area = DurationSalesArea.Abroad;

                    var processDuration = processDurations.FirstOrDefault(p => p.ProductId == record.ItemId
                    && p.ProcessId == record.ProcessId && p.DurationSalesArea == area);

                    // Without a matching duration the expected time is 0, so the remaining time is
                    // just minus the elapsed hours.
                    var expectHours = processDuration == null ? 0 : processDuration.Durations;
                    result.UseQty++;
                    card.UseState = "使用中";
                    // Remaining hours = expected duration - hours since BeginTime. Example: a
                    // 48-hour duration begun 50 hours ago gives -2, and IsNegative is set.
                    var surplusTime = expectHours - (decimal)(nows - record.BeginTime).TotalHours;

                    card.SurplusTime = surplusTime;
                    card.IsNegative = surplusTime < 0;
                    card.Sn = record.Sn;
                    // Record.Item is read here even though the item was already found in
                    // itemDictionary.
                    card.ItemCode = record.Item.Code;
                }

                int j = 0;
                // Each slot gets the same positional contents as in GetEquipAccountInfo: the n-th
                // requested name gets "内容" followed by n.
                foreach (var parameter in parameters)
                {
                    j++;
                    card.Parameters.Add(new EquipParameterInfo
                    {
                        Name = parameter.Name,
                        Content = "内容" + j.ToString()
                    });
                }
                result.CardSns.Add(card);
                result.TotalQty++;
            }

            return result;
        }

    }
}

/*
 * Builds the device instruct report in two queries. The first loads every instruct-device record
 * that matches the criteria. The second loads the equipment accounts those records point to,
 * sorted and paged as the criteria ask. Each device on the page becomes one report row, whose
 * current pile and waiting pile count are computed in memory from the records of the first query.
 * Paging applies only to the device query, and the total count is the device total.
 */
using System;
using System.IO;
using System.Linq;
using CYVIVO.WCS.Devices;
using CYVIVO.WCS.Instructs;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Equipments.Enums;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;


namespace CYVIVO.WCS.Statistics
{
    /// <summary>
    /// 设备指令查询
    /// </summary>
    public class InstructDeviceReportController : DomainController
    {
        /// <summary>
        /// 设备指令查询
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<InstructDeviceReport> GetInstructDeviceReport(InstructDeviceReportCriteria criteria)
        {
            // Returned only when the device page is non-empty; the early exits return fresh empty
            // lists without a total count.
            var rst = new EntityList<InstructDeviceReport>();
            var devices = new EntityList<EquipAccount>();

            // Each criterion that is set adds a condition to this query, and a record must meet
            // all of them; empty strings and null values add none.
            var query = Query<InstructDevice>();
            if (StringExtension.IsNotEmpty(criteria.Code))
            {
                // Code and Name are substring matches, whereas OrderNo and PileCode below need
                // exact equality.
                query.Where(p => p.EquipAccount.Code.Contains(criteria.Code));
            }
            if (StringExtension.IsNotEmpty(criteria.Name))
            {
                query.Where(p => p.EquipAccount.Name.Contains(criteria.Name));
            }
            if (StringExtension.IsNotEmpty(criteria.EquipModel))
            {
                // One text searches both model code and model name: "A1" keeps a device whose
                // model code is "XA1" even if its model name lacks it.
                query.Where(p => p.EquipAccount.EquipModel.Code.Contains(criteria.EquipModel) || p.EquipAccount.EquipModel.Name.Contains(criteria.EquipModel));
            }
            if (StringExtension.IsNotEmpty(criteria.OrderNo))
            {
                query.Where(p => p.InstructOperate.DocumentCode == criteria.OrderNo);
            }
            if (StringExtension.IsNotEmpty(criteria.PileCode))
            {
                query.Where(p => p.InstructOperate.PalletBarcode == criteria.PileCode);
            }

            if (criteria.EquipTypeId.HasValue)
            {
                query.Where(p => p.EquipAccount.EquipModel.EquipTypeId == criteria.EquipTypeId.Value);
            }
            if (StringExtension.IsNotEmpty(criteria.WarehouseCode))
            {
                query.Where(p => p.EquipAccount.InstallationLocation == criteria.WarehouseCode);
            }
            // The three status branches exclude each other; any other status value leaves records
            // of every status in.
            if (criteria.InstructStatus == InstructStatus.NotFinish)
            {
                query.Where(p => p.InstructDeviceStatus == InstructDeviceStatus.Create || p.InstructDeviceStatus == InstructDeviceStatus.Working);
            }
            if (criteria.InstructStatus == InstructStatus.Finish)
            {
                query.Where(p => p.InstructDeviceStatus == InstructDeviceStatus.Success);
            }
            if (criteria.InstructStatus == InstructStatus.Fail)
            {
                query.Where(p => p.InstructDeviceStatus == InstructDeviceStatus.Fail);
            }
            // Both date bounds are inclusive and apply to the instruct's creation date, not the
            // device's.
            if (criteria.CreateDate.BeginValue.HasValue)
            {
                query.Where(p => p.InstructOperate.CreateDate >= criteria.CreateDate.BeginValue.Value);
            }
            if (criteria.CreateDate.EndValue.HasValue)
            {
                query.Where(p => p.InstructOperate.CreateDate <= criteria.CreateDate.EndValue.Value);
            }

            // No paging here, because all matching records are needed for the pile counts; view
            // properties are loaded so that PileCode is filled.
            var instructDevices = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());

            //提升为list  先取出所有设备id
            var ids = instructDevices.Select(f => f.EquipAccountId).Distinct().ToList();
            if (ids == null || ids.Count == 0)
            {
                return new EntityList<InstructDeviceReport>();
            }
            else
            {
                // The id list is handed over in chunks of 1000 so that each IN list stays bounded.
                // The chunks are OR-ed in one device query, so the caller's sort order and paging
                // apply over all devices.
                var idChunks = DataProcessEx.Split(ids, 1000).ToList();
                // Sorting and paging apply to the devices, so the page holds devices, and each
                // device appears once however many records it has.
                devices = Query<EquipAccount>().Where(p => idChunks.Any(sons => sons.Contains(p.Id))).OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
                if (devices.Count == 0) return new EntityList<InstructDeviceReport>();

                devices.ForEach(p =>
                {
                    // Distinct counts a null pile code as one more value, so records without a
                    // barcode add 1 to the count.
                    var waitPileCount = instructDevices.Where(a => a.EquipAccountId == p.Id && a.InstructDeviceStatus == InstructDeviceStatus.Create).Select(a => a.PileCode).Distinct().Count();
                    // InstructStatus repeats the criterion; PileCode is taken from the first
                    // Working record in load order, or is null when there is none.
                    var equipAccount = new InstructDeviceReport()
                    {
                        Alias = p.Alias,
                        Code = p.Code,
                        EquipTypeCode = p.EquipTypeCode,
                        EquipTypeName = p.EquipTypeName,
                        Name = p.Name,
                        Id = p.Id.ToString(),
                        State = p.State,
                        UseState = p.UseState,
                        EquipModelCode = p.ModelCode,
                        EquipModelName = p.ModelName,
                        PileCode = instructDevices.FirstOrDefault(a => a.EquipAccountId == p.Id && a.InstructDeviceStatus == InstructDeviceStatus.Working)?.PileCode,
                        WaitPileCount = waitPileCount,
                        CreateByName = p.CreateByName,
                        CreateDate = p.CreateDate,
                        UpdateByName = p.UpdateByName,
                        UpdateDate = p.UpdateDate,
                        InstructStatus = criteria.InstructStatus,
                    };
                    // Rows keep the sort order of the device page.
                    rst.Add(equipAccount);
                });

                // The total is the number of matching devices reported by the paged device query.
                rst.SetTotalCount(devices.TotalCount);
                return rst;
            }
        }
    }
}

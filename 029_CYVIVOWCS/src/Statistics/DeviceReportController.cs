/*
 * Builds equipment dashboard data from the equipment ledger and from recent InstructDevice
 * records. Equipment types are copied into DTOs. Ledger accounts of one warehouse are grouped by
 * type, each with a derived state and today's failure count. A single device gets a detail view
 * with its current move, pallet, items, queued pallets and today's success and failure counts. All
 * three views read the last 15 days of InstructDevice rows, newest first, and derive state through
 * getEquipState. The last method lists warehouses whose codes appear as an installation location
 * in the ledger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments;
using CYVIVO.Inventory.Piles;
using CYVIVO.Services;
using CYVIVO.WCS.Instructs;
using CYVIVO.WCS.Interfaces.datas;

namespace CYVIVO.WCS.Statistics
{
    public class DeviceReportController : DomainController
    {
        /// <summary>
        /// 获取设备类型
        /// </summary>
        public virtual List<ArsEquipType> GetArsEquipType()
        {
            // Copies id, code and name of each equipment type into ArsEquipType objects, keeping
            // the order returned by CoreEquipController.
            CoreEquipController coreEquipController = AppRuntime.Service.Resolve<CoreEquipController>();
            var equipTypes = coreEquipController.GetArsEquipType();

            List<ArsEquipType> returnConfig = new List<ArsEquipType>();

            //遍历设备类型
            for (int i = 0, count = equipTypes.Count; i < count; i++)
            {
                ArsEquipType v_ArsEquipType = new ArsEquipType
                {
                    Id = equipTypes[i].Id,
                    Type_Code = equipTypes[i].TypeCode,
                    Type_Name = equipTypes[i].TypeName
                };
                returnConfig.Add(v_ArsEquipType);
            }
            return returnConfig;
        }


        /// <summary>
        /// Groups by runs, not by a full grouping: a group closes whenever the type id differs from
        /// the previous account's. Accounts must therefore arrive with equal types adjacent. For
        /// example, types A, A, B, A yield three groups: A with 2 accounts, B with 1, A with 1.
        /// </summary>
        public virtual List<ArsEquipAccountGroupByType> GetArsEquipAccountGroupByType(string warehouseCode)
        {
            CoreEquipController coreEquipController = AppRuntime.Service.Resolve<CoreEquipController>();
            EntityList<CYVIVO.Equipments.EquipAccounts.EquipAccount> equipAccounts;
            // Only the account lookup runs inside the DataAuths.LoadAll scope; the type lookup and
            // the per-device InstructDevice queries run after it is disposed.
            using (DataAuths.LoadAll())
            {
                equipAccounts = coreEquipController.GetArsEquipAccountByWHCode(warehouseCode);
            }
            var equipTypes = coreEquipController.GetArsEquipType();

            List<ArsEquipAccountGroupByType> returnConfig = new List<ArsEquipAccountGroupByType>();

            //按类别号聚合
            ArsEquipAccountGroupByType ArsEquipAccountGroupByType = null;
            //遍历台账数据，进行筛选
            for (int i = 0, count = equipAccounts.Count; i < count; i++)
            {
                string strEquipTypeCode = equipAccounts[i].EquipTypeCode;
                // One account with an empty type code throws and aborts the whole call; no partial
                // result is returned.
                if (string.IsNullOrEmpty(strEquipTypeCode))
                {
                    throw new ValidationException("查询仓库下的设备时，查询到设备类型代码为空的异常！");
                }

                //过滤仓库
                if (strEquipTypeCode == "Warehouse")
                {
                }
                else
                {

                    //查询每个设备类型ID
                    List<double> typeIDArray = equipTypes.Where(p => p.TypeCode == strEquipTypeCode).Select(a => a.Id).ToList();
                    // Takes the first matching type id. If no equipment type has this code,
                    // indexing the empty list throws ArgumentOutOfRangeException.
                    double strEquipTypeID = typeIDArray[0];
                    string equipTypeName = equipAccounts[i].EquipTypeName;

                    // A type change flushes the open group into the result before a new one is
                    // started below.
                    if (ArsEquipAccountGroupByType != null && ArsEquipAccountGroupByType.Type_Id != strEquipTypeID)
                    {
                        returnConfig.Add(ArsEquipAccountGroupByType);
                        ArsEquipAccountGroupByType = null;
                    }
                    if (ArsEquipAccountGroupByType == null)
                    {
                        // Type_Name and Equip_Model_Id come from the first account of the run;
                        // later accounts of the same run do not change them.
                        ArsEquipAccountGroupByType = new ArsEquipAccountGroupByType
                        {
                            ArsEquipAccountList = new List<ArsEquipAccount>(),
                            Type_Id = strEquipTypeID,
                            Type_Code = strEquipTypeCode,
                            Type_Name = equipTypeName,

                            Equip_Model_Id = equipAccounts[i].EquipModelId
                        };
                    }

                    //设备信息实例化
                    ArsEquipAccount pArsEquipAccount = new ArsEquipAccount
                    {
                        Id = equipAccounts[i].Id,
                        Name = equipAccounts[i].Name,
                        WarehouseCode = equipAccounts[i].InstallationLocation,
                        Code = equipAccounts[i].Code
                    };

                    // One query per account, covering the last 15 days from DateTime.Now, newest
                    // first. The failure count below filters this list in memory.
                    EntityList<InstructDevice> instructDevice = this.Query<InstructDevice>()
                        .Where(p => p.EquipAccountId == pArsEquipAccount.Id && p.CreateDate >= DateTime.Now.AddDays(-15))
                        .OrderByDescending(a => a.CreateDate).ToList();

                    pArsEquipAccount.State = getEquipState(equipAccounts[i].State, equipAccounts[i].Frozen, instructDevice.ToList());

                    // Today's window runs from 00:00:00 to 23:59:59 of the current date, so a
                    // record stamped at 23:59:59.5 falls outside it. Building the bounds by
                    // parsing ToShortDateString output relies on the current culture reading back
                    // its own short date.
                    var failCountList = instructDevice.Where(p =>
                        p.InstructDeviceStatus == InstructDeviceStatus.Fail
                        && p.CreateDate >= DateTime.Parse(DateTime.Now.ToShortDateString() + " 00:00:00")
                        && p.CreateDate <= DateTime.Parse(DateTime.Now.ToShortDateString() + " 23:59:59")).ToList();
                    pArsEquipAccount.FailCount = failCountList.Count;

                    ArsEquipAccountGroupByType.ArsEquipAccountList.Add(pArsEquipAccount);
                }
            }

            //最后一组加入结果集
            if (ArsEquipAccountGroupByType != null)
            {
                returnConfig.Add(ArsEquipAccountGroupByType);
            }

            return returnConfig;
        }

        /// <summary>
        /// Checks in a fixed priority: Fault, then Frozen (Disable), then any Working instruct
        /// (Run), else Idle. A frozen device with a Working instruct therefore reports Disable.
        /// </summary>
        private EquipStateEnum getEquipState(AccountState State, YesNo Frozen, List<InstructDevice> elID)
        {
            if (State == AccountState.Fault)
            {
                return EquipStateEnum.Fault;
            }
            else if (Frozen == YesNo.Yes)
            {
                return EquipStateEnum.Disable;
            }
            else if (elID.Any(p => p.InstructDeviceStatus == InstructDeviceStatus.Working))
            {
                return EquipStateEnum.Run;
            }
            else
            {
                return EquipStateEnum.Idle;
            }
        }

        /// <summary>
        /// Uses only the first ledger row returned for the id and throws a ValidationException when
        /// there is none.
        /// </summary>
        public virtual ArsEquipWorkInfo GeArsEquipWorkInfo(double equipID)
        {
            CoreEquipController coreEquipController = AppRuntime.Service.Resolve<CoreEquipController>();
            EntityList<CYVIVO.Equipments.EquipAccounts.EquipAccount> equipAccounts = coreEquipController.GetEquipAccount(equipID);

            if (equipAccounts == null || equipAccounts.Count < 1)
            {
                throw new ValidationException(string.Format("根据设备ID：{0} 在设备台账表中无法查询出设备信息", equipID));
            }
            EntityList<InstructDevice> instructDevice = this.Query<InstructDevice>()
                        .Where(p => p.EquipAccountId == equipID && p.CreateDate >= DateTime.Now.AddDays(-15))
                        .OrderByDescending(a => a.CreateDate).ToList();

            ArsEquipWorkInfo pArsEquipWorkInfo = new ArsEquipWorkInfo
            {
                Id = equipAccounts[0].Id,
                Code = equipAccounts[0].Code,
                Name = equipAccounts[0].Name,
                WarehouseCode = equipAccounts[0].InstallationLocation
            };

            pArsEquipWorkInfo.State = getEquipState(equipAccounts[0].State, equipAccounts[0].Frozen, instructDevice.ToList());

            // The list keeps the newest-first order of the query, so index 0 is the most recent
            // Working instruct. Its addresses and pallet describe the current move.
            var workInfoList = instructDevice.Where(p => p.InstructDeviceStatus == InstructDeviceStatus.Working).ToList();
            if (workInfoList != null && workInfoList.Count > 0)
            {
                pArsEquipWorkInfo.Current_Address = workInfoList[0].StartAddr;
                pArsEquipWorkInfo.Destination_Address = workInfoList[0].DestinationAddr;
                if (workInfoList[0].InstructOperate != null)
                {
                    pArsEquipWorkInfo.Lpn = workInfoList[0].InstructOperate.PalletBarcode;
                    PileController pileController = AppRuntime.Service.Resolve<PileController>();
                    var pile = pileController.GetPile(pArsEquipWorkInfo.Lpn);

                    pArsEquipWorkInfo.BillNo = pile.BillNo;
                    pArsEquipWorkInfo.Items = new List<CYVIVO.WCS.Interfaces.datas.Item>();

                    var pileList = AppRuntime.Service.Resolve<PileController>().GetPileDetailViewModels(pile.Id, null, null);
                    // Drops repeated item codes, keeping the first name seen. Three detail rows
                    // with codes X, Y, X give two items, X and Y.
                    pileList.ForEach(item =>
                    {
                        Item v_Item = new Item
                        {
                            ItemNo = item.ItemCode,
                            ItemName = item.ItemName
                        };

                        //不把重复的添加
                        if (!pArsEquipWorkInfo.Items.Any(p => p.ItemNo == item.ItemCode))
                        {
                            pArsEquipWorkInfo.Items.Add(v_Item);
                        }
                    });
                }
            }

            //排队中的任务
            var distributeItems = instructDevice.Where(p => p.InstructDeviceStatus == InstructDeviceStatus.Create).ToList();
            // Queued pallets come from instructs in Create status, newest first. An instruct with
            // no InstructOperate adds nothing, so the list can be shorter than its initial
            // capacity.
            pArsEquipWorkInfo.WaitLpn = new List<string>(distributeItems.Count);
            for (int j = 0; j < distributeItems.Count; j++)
            {
                if (distributeItems[j].InstructOperate != null)
                {
                    pArsEquipWorkInfo.WaitLpn.Add(distributeItems[j].InstructOperate.PalletBarcode);
                }
            }

            //今日完成任务数
            var completeLpnQty = instructDevice.Where(p =>
                                    p.InstructDeviceStatus == InstructDeviceStatus.Success
                                    && p.CreateDate >= DateTime.Parse(DateTime.Now.ToShortDateString() + " 00:00:00")
                                    && p.CreateDate <= DateTime.Parse(DateTime.Now.ToShortDateString() + " 23:59:59")).ToList();
            // Counts Success instructs created today, using the same midnight to 23:59:59 window
            // as the failure count below.
            pArsEquipWorkInfo.CompleteLpnQty = completeLpnQty.Count;

            //今日搬运失败次数
            var failCountList = instructDevice.Where(p =>
                                    p.InstructDeviceStatus == InstructDeviceStatus.Fail
                                    && p.CreateDate >= DateTime.Parse(DateTime.Now.ToShortDateString() + " 00:00:00")
                                    && p.CreateDate <= DateTime.Parse(DateTime.Now.ToShortDateString() + " 23:59:59")).ToList();
            pArsEquipWorkInfo.FailCount = failCountList.Count;

            return pArsEquipWorkInfo;
        }

        /// <summary>
        /// 安装了设备的仓库（设备台账的安装位置为仓库编码）
        /// </summary>
        public virtual EntityList<CYVIVO.Warehouses.Warehouse> GetAllWarehouseByEquipAccount()
        {
            // Loads every account with a location into memory, then takes distinct location codes.
            // An empty set returns an empty list without querying warehouses, and a location that
            // matches no warehouse code simply drops out.
            var codes = this.Query<CYVIVO.Equipments.EquipAccounts.EquipAccount>().Where(p => p.InstallationLocation != null).ToList()
                .Select(p => p.InstallationLocation).Distinct().ToList();
            if (codes.Count == 0) return new EntityList<CYVIVO.Warehouses.Warehouse>();
            return this.Query<CYVIVO.Warehouses.Warehouse>().Where(p => codes.Contains(p.Code)).ToList();
        }
    }
}

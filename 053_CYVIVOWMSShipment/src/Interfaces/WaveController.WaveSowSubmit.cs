/*
 * Exposes the wave-sowing API steps: checking scanned item, container, grid and station codes,
 * listing sow pools, reserving a pool, and submitting the quantities sown from it. A pool's
 * IsSowing flag is shared state across these calls. GetWaveSowShippingOrderDatas sets the flag and
 * proposes how the pool's unsown quantity splits across shipping order details.
 * SubmitWaveSowShippingOrderDatas requires the flag, writes sow details, tasks, inventory
 * transactions and serial states, then clears it; ChangeSowingToFalse clears it without
 * submitting. Both the reserving and the submitting call first run an update on the pool row
 * inside a transaction before reading it, so concurrent callers on one pool are serialized.
 */
using CYVIVO.Api;
using CYVIVO.Core.Items;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.WMS.Interfaces.Datas;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment.Interfaces.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 波次控制器
    /// </summary>
    public partial class WaveController : DomainController
    {
        /// <summary>
        /// 验证物料编码
        /// </summary>
        /// <param name="itemCode">物料编码</param>
        /// <returns>物料数据</returns>
        [ApiService("波次播种:验证波次号")]
        [return: ApiReturn("返回物料数据：ItemData")]
        public virtual ItemData ValidateItemCode([ApiParameter("物料编码")]string itemCode)
        {
            // Only pools not currently being sown are searched, so an item whose every pool is
            // reserved is rejected just like an unknown code.
            var Controller = CYVIVO.AppRuntime.Service.Resolve<WavePlanExtController>();
            EntityList<SowPool> sowPools = Controller.GetSowPoolDatasByItemCodeNotSowing(itemCode);

            if (sowPools.Count == 0)
            {
                throw new ValidationException("物料编码不可用!");
            }
            // Name, specification and unit come from the first matching pool only; any further
            // matching pools are not consulted.
            var itemData = new ItemData()
            {
                ItemName = sowPools[0].Item.Name,
                SpecificationModel = sowPools[0].SpecificationModel,
                Unit = sowPools[0].Unit,
            };
            return itemData;
        }
        /// <summary>
        /// 验证容器
        /// </summary>
        /// <param name="containerCode">容器</param>
        /// <returns>波次号</returns>
        [ApiService("波次播种:验证容器")]
        [return: ApiReturn("返回波次号：WaveCode")]
        public virtual string ValidateContainerCode([ApiParameter("容器编码")]string containerCode)
        {
            var wavePlanExtController = CYVIVO.AppRuntime.Service.Resolve<WavePlanExtController>();
            // The result is a wave code only when it is unambiguous; success is signalled by the
            // return value, failure by an exception.
            EntityList<SowPool> sowPools = wavePlanExtController.GetSowPoolDatasByContainerCodeNotSowing(containerCode);
            if (sowPools.Count == 0)
            {
                throw new ValidationException("找不到数据!");
            }
            // Exactly one idle pool yields its wave code; two or more pools give an empty string
            // even if they share the same wave, e.g. a container in 3 pools returns "".
            if (sowPools.Count == 1)
            {
                return sowPools[0].WavePlanCode;
            }
            return string.Empty;
        }
        /// <summary>
        /// 验证播种格号
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="gridNum">播种格号</param>
        /// <param name="sowStationCode">播种工位编码</param>
        [ApiService("波次播种:验证播种格号")]
        public virtual void ValidateGrid([ApiParameter("仓库Id")]double warehouseId, [ApiParameter("播种格号")]int gridNum, [ApiParameter("播种工位")]string sowStationCode)
        {
            // Returns nothing on success; each failed check throws a ValidationException instead.
            var Controller = CYVIVO.AppRuntime.Service.Resolve<SowStationController>();
            var sowStation = Controller.GetSowStationByCode(sowStationCode, warehouseId);
            if (sowStation == null)
            {
                throw new ValidationException("播种工位{0}不存在!".L10nFormat(sowStationCode));
            }
            // The grid number is checked against the station's Id, so the same grid number under
            // another station does not satisfy this check.
            var sowResources = Controller.GetSowResources(gridNum, sowStation.Id);
            if (sowResources == null)
            {
                throw new ValidationException("播种工位{0}下不存在绑定发运单的播种格号{1}!".L10nFormat(sowStation, gridNum));
            }
        }
        /// <summary>
        /// 获取波次计划播种工位
        /// </summary>
        /// <param name="wavePlanId">波次计划ID</param>
        /// <returns>播种工位</returns>
        [ApiService("波次播种:获取波次计划播种工位")]
        [return: ApiReturn("返回播种工位：string")]
        public virtual string GetWavePlanBySowStation([ApiParameter("波次计划ID")]double wavePlanId)
        {
            // The sow station is assigned before the plan is read, so the returned code reflects
            // that assignment; view properties are eager-loaded so SowStation is populated.
            CYVIVO.AppRuntime.Service.Resolve<WavePlanController>().WavePlanAssignSowStation(wavePlanId);
            var wavePlan = RF.GetById<WavePlan>(wavePlanId, new EagerLoadOptions().LoadWithViewProperty());
            // Yields null when the plan is not found or has no station rather than throwing.
            var sowStationCode = wavePlan?.SowStation?.Code;
            return sowStationCode;
        }
        /// <summary>
        /// 获取播种池信息
        /// </summary>
        /// <param name="keyWord">查询信息</param>
        /// <returns>播种池对象集合</returns>
        [ApiService("波次播种:获取播种池信息")]
        public virtual List<SowPoolData> GetSowPoolForWaveSow([ApiParameter("查询信息")]KeyWordData keyWord)
        {
            // A null keyWord returns this empty list without querying anything.
            var sowPoolList = new List<SowPoolData>();
            if (keyWord != null)
            {
                //获取播种池数据
                var Controller = CYVIVO.AppRuntime.Service.Resolve<WavePlanExtController>();             
                // Every keyword field is passed through as a filter; an empty result is treated as
                // an error rather than an empty list.
                EntityList<SowPool> sowPoolData = Controller.GetSowPoolDatasForWaveSow(keyWord.SowStationCode, keyWord.WaveCode, keyWord.ItemCode, keyWord.LotCode, keyWord.Location, keyWord.Lpn, keyWord.ItemExtProp, null);

                if (sowPoolData.Count == 0)
                {
                    throw new ValidationException("没有找到所需的播种任务！");
                }
                
                //获取物料序列号信息
                var itemIds = sowPoolData.Select(p => p.ItemId).Distinct().ToList();
                var itemController = CYVIVO.AppRuntime.Service.Resolve<ItemExtController>();
                // Stock data is fetched once for the distinct item ids and keyed by ItemId;
                // ToDictionary throws if that data holds two entries for one ItemId.
                var itemData = itemController.GetItemStockData(itemIds, null).ToDictionary(p => p.ItemId);

                foreach (var sp in sowPoolData)
                {
                    var sowPool = new SowPoolData();
                    sowPool.SowPoolId = sp.Id;
                    sowPool.LotCode = sp.LotCode;
                    sowPool.Location = sp.StorageLocationCode;
                    sowPool.ItemName = sp.ItemName;

                    sowPool.ItemCode = sp.ItemCode;
                    sowPool.ItemId = sp.ItemId;
                    sowPool.Unit = sp.Unit;
                    // The displayed quantity is the pool's AvailableSowQty, not its remaining
                    // UnSowQty.
                    sowPool.Qty = sp.AvailableSowQty;
                    sowPool.Lpn = sp.Lpn;
                    sowPool.StoreCode = sp.StorerCode;
                    sowPool.ProjectNo = sp.ProjectNo;
                    sowPool.TaskNo = sp.TaskNo;
                    sowPool.ItemExtProp = sp.ItemExtProp;
                    sowPool.ItemExtPropName = sp.ItemExtPropName;
                    sowPool.OnhandState = sp.OnhandState.ToLabel();
                    // A missing item entry or a null IsSerialNumber both fall to the else branch,
                    // leaving SerialModel unset.
                    if (itemData.TryGetValue(sp.ItemId, out var item) && item?.IsSerialNumber != null)
                    {
                        sowPool.IsSerialNumber = item.IsSerialNumber.Value;
                        sowPool.SerialModel = item.SerialModel;
                    }
                    else
                    {
                        sowPool.IsSerialNumber = false;
                    }

                    // One query runs per pool to find the wave plan by code; the first match
                    // supplies WavePlanId.
                    var wave = Query<WavePlan>().Where(p => p.Code == sp.WavePlanCode).ToList().FirstOrDefault();
                    sowPool.WavePlanId = wave.Id;
                    sowPoolList.Add(sowPool);
                }
            }
            return sowPoolList;
        }
        /// <summary>
        /// 修改播种中
        /// </summary>
        /// <param name="sowPoolId">播种池id</param>
        [ApiService("波次播种:修改播种中")]
        public virtual void ChangeSowingToFalse([ApiParameter("播种池id")]double sowPoolId)
        {
            // Releases the reservation set by GetWaveSowShippingOrderDatas so the pool can be
            // opened again; this save runs without the explicit transaction used elsewhere.
            var sowPool = RF.GetById<SowPool>(sowPoolId);
            sowPool.IsSowing = false;
            RepositoryFactory.Save(sowPool);
        }

        /// <summary>
        /// 获取发运单明细
        /// </summary>
        /// <param name="sowPoolId">播种池ID</param>
        /// <returns>发运单明细集合</returns>
        [ApiService("波次播种:获取发运单明细")]
        [return: ApiReturn("返回发运单明细集合：List<WaveSowData>")]
        public virtual List<WaveSowData> GetWaveSowShippingOrderDatas([ApiParameter("播种池ID")]double sowPoolId)
        {
            List<WaveSowData> dataList = new List<WaveSowData>();
            // The row update, the IsSowing check and setting IsSowing all happen in one
            // transaction, so two callers cannot both pass the check for the same pool.
            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                //加上SQL防止并发播种一个播种池
                DB.Update<SowPool>().Where(p => p.Id == sowPoolId).Execute();
                // The pool is read after the row update so the read reflects whatever a concurrent
                // caller committed before this transaction got the row.
                var sowPool = RF.GetById<SowPool>(sowPoolId);
                if (sowPool == null)
                    throw new ValidationException("未找到播种池数据".L10N());
                // IsSowing works as a reservation: a pool already opened elsewhere cannot be
                // opened again until submitted or released.
                if (sowPool.IsSowing)
                    throw new ValidationException("播种池:{0}已在播种中!".L10nFormat(sowPool.LineNo));
                var controller = CYVIVO.AppRuntime.Service.Resolve<WavePlanController>();
                var wavePlan = controller.GetWavePlanByCode(sowPool.WavePlanCode);
                if (wavePlan == null)
                    throw new ValidationException("波次计划:{0}不存在!".L10nFormat(sowPool.WavePlanCode));
                var dtlList = controller.GetWaveSideSow(wavePlan.Id, sowPool.ItemId, sowPool.ItemExtProp);
                // Every detail must have a grid number because GridNum.Value is read
                // unconditionally in the loop below.
                if (dtlList.Any(p => p.GridNum == null))
                {
                    throw new ValidationException("波次发运单明细播种格位为空，请检查波次计划:{0}是否有绑定播种工位".L10nFormat(sowPool.WavePlanCode));
                }

                // Greedy split of the unsown quantity in dtlList order: each detail takes up to
                // its ExpectQty, and the loop stops when the remainder fits. E.g. UnSowQty 5 with
                // expects 4, 3, 5 gives 4 then 1, and the third detail gets no row.
                var surSowQty = sowPool.UnSowQty;
                for (int i = 0; i < dtlList.Count; i++)
                {
                    var dr = new WaveSowData();
                    dr.LineNo = dtlList[i].LineNo;
                    dr.SoDetailId = dtlList[i].Id;
                    dr.ShippingOrderId = dtlList[i].ShippingOrderId;
                    dr.ShippingOrderNo = dtlList[i].ShippingOrderNo;
                    dr.GridNum = dtlList[i].GridNum.Value;
                    dr.ItemCode = dtlList[i].ItemCode;
                    dr.ItemName = dtlList[i].ItemName;
                    dr.ItemSpecificationModel = dtlList[i].SpecificationModel;
                    dr.ItemUnitName = dtlList[i].Unit;
                    dr.Qty = dtlList[i].ExpectQty;
                    // Every proposed row targets location code "PICKTO" and LPN "*".
                    dr.ToLocCode = "PICKTO";
                    dr.ToLpn = "*";
                    // The last detail always receives the whole remainder, even above its
                    // ExpectQty: UnSowQty 10 with expects 4, 3 gives 4, then 6.
                    if (i + 1 == dtlList.Count)
                    {
                        dr.SowQty = surSowQty;
                        dataList.Add(dr);
                        break;
                    }
                    else
                    {
                        if (surSowQty <= dtlList[i].ExpectQty)
                        {
                            dr.SowQty = surSowQty;
                            dataList.Add(dr);
                            break;
                        }
                        else
                        {
                            dr.SowQty = dtlList[i].ExpectQty;
                            surSowQty -= dtlList[i].ExpectQty;
                            dataList.Add(dr);
                        }
                    }
                }
                // The reservation flag is saved before commit, inside the same transaction as the
                // check above.
                sowPool.IsSowing = true;
                RepositoryFactory.Save(sowPool);
                tran.Complete();
            }
            // Sorting by grid happens after allocation, so which details receive quantity depends
            // on dtlList order, not grid order.
            var result = dataList.OrderBy(p => p.GridNum).ToList();
            return result;
        }

        /// <summary>
        ///  确认提交数据
        /// </summary>
        /// <param name="sowStationCode">播种工位</param>
        /// <param name="waveCode">波次号</param>
        /// <param name="isFinished">是否确认完工</param>
        [ApiService("波次播种:确认提交数据")]
        public virtual void SubmitWaveSowData([ApiParameter("播种工位")]string sowStationCode, [ApiParameter("波次号")]string waveCode, [ApiParameter("是否确认完工")]bool isFinished)
        {
            var controller = CYVIVO.AppRuntime.Service.Resolve<WavePlanController>();
            var wavePlanExtController = CYVIVO.AppRuntime.Service.Resolve<WavePlanExtController>();
            var message = string.Empty;
            var wavePlan = controller.GetWavePlanByCode(waveCode);
            if (wavePlan == null)
                throw new ValidationException("波次计划:{0}不存在!".L10nFormat(waveCode));
            // The only check is that the scanned station matches the one bound to the wave plan;
            // on mismatch the message is thrown.
            if (wavePlan.SowStation.Code != sowStationCode)
                message += "波次计划:{0}绑定的播种工位:{1}与当前扫描的播种工位:{2}不一致!".L10nFormat(waveCode, wavePlan.SowStation.Code, sowStationCode);
            if (!message.IsNullOrEmpty())
                throw new ValidationException(message);
            // With isFinished false the call only validates and changes nothing.
            if (isFinished)
            {
                //确认完工将剩余的播种池置为完成
                wavePlanExtController.FinishedWavePlanData(new List<double> { wavePlan.Id });
            }
        }

        /// <summary>
        ///  提交波次播种任务
        /// </summary>
        /// <param name="submitData">提交数据</param>
        [ApiService("波次播种:提交任务")]
        public virtual WavePlan SubmitWaveSowShippingOrderDatas([ApiParameter("提交信息")]SubmitWavSowData submitData)
        {
            // Public entry point; all the work runs in SubmitWaveSowTask.
            return SubmitWaveSowTask(submitData);
        }

        /// <summary>
        /// 提交播种任务
        /// </summary>
        /// <param name="submitData">提交信息</param>
        private WavePlan SubmitWaveSowTask(SubmitWavSowData submitData)
        {
            //播种处理
            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                //加上SQL防止并发提交同一个播种池
                DB.Update<SowPool>().Where(p => p.Id == submitData.SowPoolId).Execute();
                // Read after the row update so a concurrent submit on the same pool sees this
                // one's committed quantities and cleared flag.
                var sowPool = RF.GetById<SowPool>(submitData.SowPoolId);
                var controller = CYVIVO.AppRuntime.Service.Resolve<WavePlanController>();
                var wavePlan = controller.GetWavePlanByCode(sowPool.WavePlanCode);
                // Submission requires the reservation taken by GetWaveSowShippingOrderDatas.
                if (sowPool.IsSowing == false)
                {
                   throw new ValidationException("非播种中");
                }
                var submitSowNum = submitData.DetailList.Sum(p => p.Qty);
                // The summed submitted quantity may not exceed UnSowQty: with UnSowQty 8,
                // quantities 5 and 4 total 9 and are rejected.
                if (sowPool.UnSowQty < submitSowNum)
                {
                    throw new ValidationException("播种池的未播种数量:[{0}]必须大于等于所有选中的发运单明细的本次播种数量的累加值:[{1}]!".L10nFormat(sowPool.UnSowQty, submitSowNum));
                }

                var wavePlanAssign = RF.GetById<WavePlanAssign>(sowPool.WavePlanAssignId);
                var waveDtlIds = submitData.DetailList.Select(t => t.DtlId).Distinct().ToList();
                // Each wave shipping order detail is loaded once even if several submitted rows
                // reference it.
                var dtlList = controller.GetWaveShippingOrderDetailsByIds(waveDtlIds);

                var itemController = CYVIVO.AppRuntime.Service.Resolve<ItemExtController>();
                var item = itemController.GetItemStockData(sowPool.ItemId, null);
                // Serial number rules are checked with the item's stock data before anything is
                // written.
                ValidateSubmitSnSow(submitData, sowPool, item);

                var wavePlanExtController = CYVIVO.AppRuntime.Service.Resolve<WavePlanExtController>();
                //创建播种明细池数据并保存
                var sowDtls = new EntityList<SowDetail>();
                var oldSowDetails = wavePlanExtController.GetSowDetailDatasBySowPool(sowPool.Id, null);
                
                List<InvCollectData> invCollectDatas = new List<InvCollectData>();
                // CreateSowDetailData also fills invCollectDatas, which are executed later as
                // inventory transactions; existing sow details of this pool are passed in
                // alongside the new data.
                sowDtls.AddRange(CreateSowDetailData(submitData, invCollectDatas, oldSowDetails, wavePlan, wavePlanAssign, sowPool, dtlList, item, submitData.WarehouseId));
                RepositoryFactory.Save(sowDtls);
                // 解绑已有包装号的包装标签
                var oldPackingLabelNos = submitData.DetailList
                    .SelectMany(t => t.SNList.Where(s => s.PackageNo.IsNotEmpty()).Select(s => s.PackageNo).Distinct().ToList()).Distinct().ToList();
                if (oldPackingLabelNos.Any())
                {
                    var packingLabelService = CYVIVO.AppRuntime.Service.Resolve<CYVIVO.WMS.Labels.PackingLabelExService>();
                    packingLabelService.UnBindingPackingLabels(oldPackingLabelNos, null, true, true);
                }

                // 创建完成的任务
                string employeeCode = CYVIVO.AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
                var operators = new List<double> { AppRuntime.IdentityId };
                // Tasks are built from the saved sow details and created already finished, with
                // the current user as operator.
                var taskDatas = CreateTaskData(dtlList, sowDtls, sowPool.Id, employeeCode, operators);
                CYVIVO.AppRuntime.Service.Resolve<CYVIVO.Inventory.Task.TaskController>().CreateAutoFinishTask(taskDatas);

                //更新播种池已播种量
                sowPool.SowQty += submitData.DetailList.Sum(p => p.Qty);
                sowPool.UnSowQty = sowPool.AvailableSowQty - sowPool.SowQty;
                // Clearing IsSowing ends the reservation, so the pool must be reopened before the
                // next submit.
                sowPool.IsSowing = false;
                var wavePlanDtl = RF.GetById<WavePlanDetail>(wavePlanAssign.WavePlanDetailId);
                // The wave plan detail's sown quantity grows by the same total; its state is
                // updated before the plan's, since the plan update receives that detail.
                wavePlanDtl.SowQty += submitSowNum;
                controller.UpdateWavePlanDetailState(wavePlanDtl, wavePlanAssign);
                controller.UpdateWavePlanState(wavePlan, wavePlanDtl);

                //处理序列号
                HandleWaveSowTaskSn(submitData, wavePlan, wavePlanAssign, sowPool, sowDtls);
                // The inventory transaction runs only when CreateSowDetailData produced collect
                // data.
                if (invCollectDatas.Any())
                {
                    //执行作业事务
                    CYVIVO.AppRuntime.Service.Resolve<InvTransactionController>().InvTransaction(invCollectDatas);
                }

                // Serial numbers taken from each row's No are marked on the wave plan, separately
                // from the package numbers unbound above.
                var packingLabelNos = submitData.DetailList.SelectMany(t => t.SNList.Where(s => s.No.IsNotEmpty()).Select(s => s.No).Distinct().ToList()).Distinct().ToList();
                if (packingLabelNos!=null && packingLabelNos.Count > 0)
                {
                    //修改波次计划序列号状态
                    var wavePlanSns = SetWavePlanSnState(packingLabelNos);
                    RepositoryFactory.Save(wavePlanSns);
                }
                // The entities changed above are saved inside the same transaction, so they commit
                // or roll back together with the sow details and tasks.
                RepositoryFactory.Save(dtlList);
                RepositoryFactory.Save(sowPool);
                RepositoryFactory.Save(wavePlanDtl);
                RepositoryFactory.Save(wavePlan);
                tran.Complete();

                // After commit the wave plan is reloaded by code so the caller receives its state
                // after the detail and plan updates.
                var nextWavePlan = CYVIVO.AppRuntime.Service.Resolve<WavePlanController>().GetWavePlanByCode(sowPool.WavePlanCode);
                return nextWavePlan;
            }
        }
    }
}

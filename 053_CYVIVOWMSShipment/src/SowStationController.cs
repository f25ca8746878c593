/*
 * Provides the queries and operations behind sow stations: lookups by code, wave plan code and
 * warehouse, batched loading by id, reading SowResources cells, and checks before saving and
 * deleting. Binding links a station and a wave plan in both directions: the plan stores the
 * station id, the station stores the plan code, each wave shipping order gets a grid number, and
 * the cell with that number gets the shipping order id. UnBindWaveCode and UpdateSowStationData
 * undo these links. Cells must already exist, created by ChangeSowStationSowResources from SumQty,
 * before binding can pass its capacity check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Services;
using CYVIVO.Domain;
using System.Linq.Expressions;
using CYVIVO.Items;
using CYVIVO.Domain.Validation;
using CYVIVO.Warehouses;
using CYVIVO.Common;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Configs;
using CYVIVO.WMS.Shipment.WavePlans.Configs;
using System.Data;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
namespace CYVIVO.WMS.Shipment
{
    public class SowStationController : DomainController
    {
        #region 自动生成的查询方法

        /// <summary>
        /// 根据编码和波次获取播种工位
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public virtual SowStation GetSowStation(string code, string wavePlanCode)
        {
            // Returns the first station with this code regardless of State, or null when none
            // matches.
            var queryer = this.Query<SowStation>()
            .Where(p => p.Code == code);
            // The wave-plan condition is requested only for a non-empty wavePlanCode; with an
            // empty code the lookup matches on code alone.
            if (wavePlanCode.IsNotEmpty())
            {
                queryer.Where(p => p.WavePlanCode == wavePlanCode);
            }
            return queryer.FirstOrDefault();
        }

        /// <summary>
        /// Matches on wave plan code alone, across warehouses and states.
        /// </summary>
        public virtual SowStation GetSowStation(string wavePlanCode)
        {
            return this.Query<SowStation>()
            .Where(p => p.WavePlanCode == wavePlanCode).FirstOrDefault();
        }

        /// <summary>
        /// 获取播种工位编码
        /// </summary>
        /// <returns></returns>
        public virtual string GetSowStationCode()
        {
            // Reads the station code rule from the SowStationCodeConfig value configured for
            // SowStation.
            var value = ConfigService.GetConfig<SowStationCodeConfigValue>(new SowStationCodeConfig(), typeof(SowStation));
            if (value != null && value.SowStationCodeRuleId.HasValue)
            {
                // Generates a single code from the configured number rule; without a config value
                // or rule id the method falls through to the exception below.
                return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(value.SowStationCodeRuleId.Value, 1, null).FirstOrDefault();
            }
            throw new ValidationException("未找到播种工位生成规则,请检查规则配置".L10N());
        }
        /// <summary>
        /// 根据编码获取播种工位
        /// </summary>
        /// <returns></returns>
        public virtual SowStation GetSowStationByCode(string sowStationCode, double? warehouseId = null)
        {
            var queryer = Query<SowStation>();
            queryer.Where(p => p.Code == sowStationCode && p.State == State.Active);
            // The warehouse condition is requested only when warehouseId has a value.
            if (warehouseId.HasValue)
            {
                queryer.Where(p => p.WarehouseId == warehouseId);
            }
            return queryer.FirstOrDefault();
        }
        /// <summary>
        /// 根据仓库获取未绑定波次的播种工位
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<SowStation> GetSowStations(double wareHouseId, SowStationType? type = null)
        {
            // Free stations are those in this warehouse whose WavePlanCode equals string.Empty and
            // whose State is Active.
            var queryer = this.Query<SowStation>()
            .Where(p => p.WarehouseId == wareHouseId
            && p.WavePlanCode == string.Empty
            && p.State == State.Active);
            // A null type applies no type condition.
            if (type.HasValue)
                queryer.Where(p => p.SowStationType == type.Value);
            return queryer.ToList(loadOption: new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 根据仓库和波次号获取播种工位
        /// </summary>
        /// <returns></returns>
        public virtual SowStation GetSowStationsByWaveCode(double wareHouseId, string waveCode)
        {
            return this.Query<SowStation>()
           .Where(p => p.WarehouseId == wareHouseId && p.WavePlanCode == waveCode)
           .FirstOrDefault();
        }

        /// <summary>
        /// Looks up the first Active station with this code, without any warehouse condition.
        /// </summary>
        public virtual SowStation GetSowStationsBySowSationCode(string sowSationCode)
        {
            return this.Query<SowStation>()
          .Where(p => p.Code == sowSationCode && p.State == State.Active)
          .FirstOrDefault();
        }
        /// <summary>
        /// 根据播种工位Id获取播种工位
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<SowStation> GetSowStationList(List<double> idList)
        {
            var newList = new EntityList<SowStation>();
            // Splits the ids into batches so no single query carries more than 1000 ids; floating
            // division rounds up, so 2500 ids give Math.Ceiling(2.5) = 3 queries of 1000, 1000 and
            // 500 ids, and an empty list runs no query and returns an empty list.
            for (int i = 0; i < Math.Ceiling(idList.Count / 1000.00); i++)
            {
                // ToList runs each batch inside its own iteration, so the expression reads i while
                // it still holds this batch's value; an id repeated in different batches returns
                // the same station more than once.
                var query = this.Query<SowStation>()
                    .Where(p => idList.Skip(i * 1000).Take(1000).Contains(p.Id));
                newList.AddRange(query.ToList());
            }
            return newList;
        }
        /// <summary>
        /// 根据波次号获取播种工位
        /// </summary>
        /// <returns></returns>
        public virtual SowStation GetSowStationByWavePlanCode(string wavePlanCode, double? warehouseId = null)
        {

            var queryer = Query<SowStation>();
            queryer.Where(p => p.WavePlanCode == wavePlanCode);
            // The warehouse condition is requested only when warehouseId has a value; the first
            // match or null is returned.
            if (warehouseId.HasValue)
            {
                queryer.Where(p => p.WarehouseId == warehouseId);
            }
           return queryer.FirstOrDefault();
        }
        /// <summary>
        /// 根据播种工位Id更新播种工位数据
        /// </summary>
        /// <returns></returns>
        public virtual void UpdateSowStationData(double sowStationId)
        {
            // An id that matches no station means no change and no save.
            var sowStation = RF.GetById<SowStation>(sowStationId);
            if (sowStation != null)
            {
                // Clears the station's binding and frees each cell; the WavePlan side (its
                // SowStationId and the orders' GridNum) is left as it is, unlike UnBindWaveCode.
                sowStation.WavePlanCode = string.Empty;
                sowStation.SowResourcesList.ForEach(p => p.ShippingOrderId = null);
                RepositoryFactory.Save(sowStation);
            }
        }
        /// <summary>
        /// 获取播种资源
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<SowResources> GetSowResources(double sowStationId)
        {
            // Returns every cell of one station, with view properties loaded eagerly.
            var queryer = Query<SowResources>();
            queryer.Where(p => p.SowStationId == sowStationId);
            return queryer.ToList(loadOption: new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 获取播种资源
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<SowResources> GetSowResources(List<double> shipOrderIds)
        {
            // Joins each cell to its shipping order and keeps cells whose order id is in
            // shipOrderIds.
            var queryer = Query<SowResources>()
                .Join<ShippingOrder>((x, y) => x.ShippingOrderId == y.Id && shipOrderIds.Contains(y.Id));
            return queryer.ToList();
        }
        /// <summary>
        /// 获取播种资源
        /// </summary>
        /// <returns></returns>
        public virtual SowResources GetSowResources(int num, double sowStationId)
        {
            var queryer = Query<SowResources>();
            // Requires ShippingOrderId > 0, so only a cell currently holding a shipping order
            // matches.
            queryer.Where(p => p.GridNum == num && p.SowStationId == sowStationId && p.ShippingOrderId > 0);
            return queryer.FirstOrDefault();
        }
        /// <summary>
        /// 根据播种资源编码和格号 获取播种资源
        /// </summary>
        /// <returns></returns>
        public virtual SowResources GetSowResources(int num, string stationCode)
        {
            // Finds the station by code through the join and the cell by grid number, whether
            // occupied or not.
            var queryer = Query<SowResources>()
            .Join<SowStation>((x, y) => y.Id == x.SowStationId && y.Code == stationCode)
            .Where(p => p.GridNum == num);
            return queryer.FirstOrDefault();
        }

        /// <summary>
        /// 根据播种资源格号 获取播种资源
        /// 播种资源格号全局唯一
        /// </summary>
        /// <returns></returns>
        public virtual SowResources GetSowResourcesByGrid(int gridNum)
        {
            var queryer = Query<SowResources>()
            .Where(p => p.GridNum == gridNum);
            return queryer.ToList().FirstOrDefault();
        }
        #endregion

        #region 自动生成的数据操作服务方法
        /// <summary>
        /// 保存播种工位信息验证
        /// </summary>
        /// <returns></returns>
        public virtual void ValidateSaveSowStation(SowStation sowStation, List<SowResources> oldList)
        {

            // Qty is checked before LineQty, so a station with both at 0 reports the Qty message.
            if (sowStation.Qty < 1)
                throw new ValidationException("单行播种格数必须大于或者等于1".L10N());
            if (sowStation.LineQty < 1)
                throw new ValidationException("行数必须大于或者等于1".L10N());
        }

        /// <summary>
        /// 删除播种工位信息
        /// </summary>
        /// <returns></returns>
        public virtual void DeleteSowStationDatas(List<double> idList)
        {
            // Loads the stations through the batched GetSowStationList; ids that match no station
            // are absent from the list and are not reported.
            var sowStations = GetSowStationList(idList);
            // State is checked first: every station must be Inactive, otherwise the message lists
            // the offending codes joined by commas, e.g. A01,A02.
            if (sowStations.Any(p => p.State != State.Inactive))
                throw new ValidationException("删除的播种工位:{0}必须是禁用".L10nFormat(string.Join(",", sowStations.Where(p => p.State != State.Inactive).Select(p => p.Code).ToList())));
            // Then every station must be unbound, with WavePlanCode equal to string.Empty.
            if (sowStations.Any(p => p.WavePlanCode != string.Empty))
                throw new ValidationException("删除的播种工位:{0}不能绑定波次号".L10nFormat(string.Join(",", sowStations.Where(p => p.WavePlanCode != string.Empty).Select(p => p.Code).ToList())));
        }
        /// <summary>
        /// 修改播种工位播种格数的时候同时修改播种资源
        /// </summary>
        /// <returns></returns>
        public virtual void ChangeSowStationSowResources(SowStation sowStation)
        {
            // Cells are generated only when the station has none; an existing list is saved
            // unchanged.
            if (sowStation.SowResourcesList.Count == 0)
            {
                // Creates cells numbered 1 to SumQty with GridNum and SeqNum equal, all Active;
                // SumQty 6 gives cells 1 to 6, and SumQty 0 creates none.
                for (int i = 1; i <= sowStation.SumQty; i++)
                {
                    var item = new SowResources();
                    item.GridNum = i;
                    item.SeqNum = i;
                    item.State = State.Active;
                    sowStation.SowResourcesList.Add(item);
                }
            }
            RepositoryFactory.Save(sowStation);
        }

        public virtual void ValidateUnBindWaveCode(SowStation sowStation)
        {
            WavePlan wavePlan = Query<WavePlan>()
             .Where(p => p.Code == sowStation.WavePlanCode)
             .FirstOrDefault();
            // Unbinding is allowed only while the bound plan is in Allot, PartPicking or Picked;
            // any other wave state throws.
            if (wavePlan.WaveState != WaveState.Allot
                && wavePlan.WaveState != WaveState.PartPicking
                && wavePlan.WaveState != WaveState.Picked)
            {
                throw new ValidationException("播种资源有被使用，不能清除波次号！");
            }
        }
        /// <summary>
        /// 播种工位绑定波次计划
        /// </summary>
        /// <returns></returns>
        public virtual void BindWaveCode(SowStation sowStation, WavePlan wavePlan)
        {
            // Checks run in this order: station exists, station unbound, plan exists, plan has no
            // station, enough cells; the first failure throws before anything is changed.
            if (sowStation == null)
            {
                throw new ValidationException("播种工位不存在".L10N());
            }
            if (sowStation.WavePlanCode != string.Empty)
            {
                throw new ValidationException("播种工位已经变更，不能绑定！");
            }
            if (wavePlan == null)
            {
                throw new ValidationException("波次计划不存在".L10N());
            }
            if (wavePlan.SowStationId.HasValue)
            {
                throw new ValidationException("波次计划已经变更，不能绑定！");
            }
            // Capacity check: a plan with 5 wave shipping orders needs at least 5 cells; the loop
            // below looks cells up by GridNum 1 to n, the numbering ChangeSowStationSowResources
            // gives.
            if (sowStation.SowResourcesList.Count < wavePlan.WaveShippingOrderList.Count)
            {
                throw new ValidationException("播种工位下的播种资源不能小于波次的发运单数！");
            }
            // Both saves run inside one WMS transaction scope; if anything throws before Complete,
            // the scope is disposed without being completed.
            using (SingleTransactionScope ts = DbAccesserFactory.TransactionScope("WMS"))
            {
                wavePlan.SowStationId = sowStation.Id;
                sowStation.WavePlanCode = wavePlan.Code;
                var orderList = wavePlan.WaveShippingOrderList;
                for (int i = 0; i < orderList.Count; i++)
                {
                    // Grid numbers follow the order list: the first order gets grid 1, the third
                    // gets grid 3, and the cell with that GridNum takes the order's shipping order
                    // id.
                    orderList[i].GridNum = i + 1;
                    var item = sowStation.SowResourcesList.FirstOrDefault(p => p.GridNum == orderList[i].GridNum);
                    item.ShippingOrderId = orderList[i].ShippingOrderId;
                }
                RepositoryFactory.Save(wavePlan);
                RepositoryFactory.Save(sowStation);
                ts.Complete();
            }
        }
        /// <summary>
        /// 播种工位解除绑定波次计划
        /// </summary>
        /// <returns></returns>
        public virtual void UnBindWaveCode(SowStation sowStation)
        {
            using (SingleTransactionScope ts = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Finds the plan from the station's current WavePlanCode, inside the transaction.
                WavePlan wavePlan = Query<WavePlan>()
                   .Where(p => p.Code == sowStation.WavePlanCode)
                   .FirstOrDefault();
                // Clears the link on both sides and the GridNum on every wave shipping order.
                wavePlan.SowStationId = null;
                sowStation.WavePlanCode = string.Empty;
                wavePlan.WaveShippingOrderList.ForEach(p => p.GridNum = null);
                List<double> shippingOrderIds = wavePlan.WaveShippingOrderList.Select(p => p.ShippingOrderId).ToList();
                // Only cells holding one of this wave's shipping orders are freed; a cell holding
                // any other order keeps it.
                var sowResourcesList = sowStation.SowResourcesList.Where(p => p.ShippingOrderId.HasValue && shippingOrderIds.Contains(p.ShippingOrderId.Value)).ToList();
                sowResourcesList.ForEach(p => p.ShippingOrderId = null);
                RepositoryFactory.Save(wavePlan);
                RepositoryFactory.Save(sowStation);
                ts.Complete();
            }
        }
        #endregion
    }
}

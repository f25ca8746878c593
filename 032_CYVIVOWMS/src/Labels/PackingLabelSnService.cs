/*
 * Reads, creates, updates and validates the serial-number rows of packing labels. Nearly every
 * method forwards to PackingLabelSnDao. PackingLabelExDao is used only to turn label numbers into
 * root label ids before a serial query. The many UpdatePackingLabelSns overloads are thin
 * adapters: they fill in fixed or derived arguments, such as a null warehouse, a state chosen from
 * a flag, or an LPN-update switch, and map onto a few DAO overloads. Inserts and saves go through
 * CommonController's batch methods, and the Validate methods throw one ValidationException naming
 * every serial that fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.WMS.Common;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;

namespace CYVIVO.WMS.Labels
{
	/// <summary>
	/// 包装标签序列号服务
	/// </summary>
	public class PackingLabelSnService : DomainService
	{
		/// <summary>
		/// 从服务容器取得的实例
		/// </summary>
		public static PackingLabelSnService Instance => AppRuntime.Service.Resolve<PackingLabelSnService>();

		/// <summary>
		/// Serial-number DAO behind almost every query and update in this service.
		/// </summary>
		private readonly PackingLabelSnDao _packingLabelSnDao;
		/// <summary>
		/// Used only for GetLabelRootIds, which maps label numbers to root label ids in
		/// GetLabelSnLocationDatasByRootNos and GetPackingLabelsByNos.
		/// </summary>
		private readonly PackingLabelExDao _packingLabelExDao;

		#region constructor
		public PackingLabelSnService(PackingLabelSnDao packingLabelSnDao, PackingLabelExDao packingLabelExDao)
		{
			this._packingLabelSnDao = packingLabelSnDao;
			this._packingLabelExDao = packingLabelExDao;
		}
		#endregion

		public virtual int GetLabelSnCountByRootId(double rootId, SNState? state)
		{
			return _packingLabelSnDao.GetLabelSnCountByRootId(rootId, state);
		}

		/// <summary>
		/// Despite the name, this returns the serial entities for the root ids, not a number.
		/// </summary>
		public virtual EntityList<PackingLabelSn> GetLabelSnCountByRootIds(List<double> rootIds)
		{
			return _packingLabelSnDao.GetLabelSnCountByRootIds(rootIds);
		}

		public virtual int GetLabelSnCount(List<string> noList, SNState? state = null)
		{
			return _packingLabelSnDao.GetLabelSnCount(noList, state);
		}

		#region GetLabelSnByLpn
		
		public virtual int GetLabelSnByLpn(string lpn)
		{
			return _packingLabelSnDao.GetLabelSnByLpn(lpn);
		}
		#endregion

		/// <summary>
		/// Keyed by label ids; the overload below runs the same DAO method keyed by label numbers.
		/// </summary>
		public virtual int GetLabelSnCountNotOutStorage(List<double> idList)
		{
			return _packingLabelSnDao.GetLabelSnCountNotOutStorage(idList);
		}

		public virtual int GetLabelSnCountNotOutStorage(List<string> noList)
		{
			return _packingLabelSnDao.GetLabelSnCountNotOutStorage(noList);
		}

		#region GetLabelSnBaseData
		public virtual LabelSnBaseData GetLabelSnBaseDataByLabelId(double labelId)
		{
			return _packingLabelSnDao.GetLabelSnBaseDataByLabelId(labelId);
		}

		public virtual LabelSnBaseData GetLabelSnBaseData(string labelNo)
		{
			return _packingLabelSnDao.GetLabelSnBaseData(labelNo);
		}

		/// <summary>
		/// The states list is optional and forwarded unchanged, so callers may leave it null.
		/// </summary>
		public virtual List<LabelSnBaseData> GetLabelSnBaseDatas(List<string> noList, List<SNState> states = null)
		{
			return _packingLabelSnDao.GetLabelSnBaseDatas(noList, states);
		}

		public virtual IList<LabelSnBaseData> GetLabelSnBaseDatasByRootNo(string rootNo)
		{
			return _packingLabelSnDao.GetLabelSnBaseDatasByRootNo(rootNo);
		}

		public virtual List<LabelSnBaseData> GetLabelSnBaseDatasByRootIds(List<double> rootIds)
		{
			return _packingLabelSnDao.GetLabelSnBaseDatasByRootIds(rootIds);
		}

		public virtual List<LabelSnBaseData> GetLabelSnBaseDatasByLabelIds(List<double> labelIds)
		{
			return _packingLabelSnDao.GetLabelSnBaseDatasByLabelIds(labelIds);
		}
		#endregion

		#region GetLabelSnLocation
		public virtual LabelSnLocationViewData GetLabelSnLocationViewDataByLabelId(double labelId)
		{
			return _packingLabelSnDao.GetLabelSnLocationViewDataByLabelId(labelId);
		}

		public virtual LabelSnLocationData GetLabelSnLocationDataByLabelId(double labelId)
		{
			return _packingLabelSnDao.GetLabelSnLocationDataByLabelId(labelId);
		}

		public virtual LabelSnLocationData GetLabelSnLocationData(string labelNo)
		{
			return _packingLabelSnDao.GetLabelSnLocationData(labelNo);
		}

		public virtual LabelSnLocationData GetFirstLabelSnsLocationDataByRootId(double rootId)
		{
			return _packingLabelSnDao.GetFirstLabelSnsLocationDataByRootId(rootId);
		}
		#endregion
	
		public virtual PackingLabelSn GetPackingLabelSn(string no, EagerLoadOptions elo= null){
			return _packingLabelSnDao.GetPackingLabelSn(no, elo);
		}

		public virtual List<LabelSnLocationData> GetLabelSnLocationDatas(List<string> noList, List<SNState> states = null)
		{
			// The states argument is passed on, so results are filtered by state when given.
			return _packingLabelSnDao.GetLabelSnLocationDatas(noList, states);
		}

		public virtual IList<LabelSnLocationData> GetLabelSnLocationDatas(double warehouseId, double itemId, string lotCode, double? locId, string lpn, string storerCode, string projectNo, string taskNo, string itemExtProp, SNState? snState = null, OnhandState? onhandState = null, bool? isAllow = null)
		{
			return _packingLabelSnDao.GetLabelSnLocationDatas(warehouseId,itemId,lotCode,locId,lpn,storerCode,projectNo,taskNo,itemExtProp,snState,onhandState,isAllow);
		}

        public virtual List<LabelSnLocationData> GetLabelSnLocationDatasByLabelIds(List<double> labelIds)
        {
	        return _packingLabelSnDao.GetLabelSnLocationDatasByLabelIds(labelIds);
        }

		public virtual List<LabelSnLocationData> GetLabelSnLocationDatasByRootIds(List<double> rootIds)
		{
			return _packingLabelSnDao.GetLabelSnsLocationDatasByRootIds(rootIds);
		}

		/// <summary>
		/// Makes two round trips. Label numbers are first mapped to root ids through the label DAO,
		/// and serial locations are then read by those root ids with the same DAO call as
		/// GetLabelSnLocationDatasByRootIds.
		/// </summary>
		public virtual List<LabelSnLocationData> GetLabelSnLocationDatasByRootNos(List<string> rootNos)
		{
			var rootIds = _packingLabelExDao.GetLabelRootIds(rootNos);
			return _packingLabelSnDao.GetLabelSnsLocationDatasByRootIds(rootIds);
		}

		public virtual IList<LabelSnLocationData> GetLabelSnLocationDatasByLpn(string lpn, List<SNState> states = null)
		{
			return _packingLabelSnDao.GetLabelSnLocationDatasByLpn(lpn,states);
		}

		public virtual List<LabelSnLocationData> GetLabelSnLocationDatasByLpns(List<string> lpns, List<SNState> states = null)
		{
			return _packingLabelSnDao.GetLabelSnLocationDatasByLpns(lpns,states);
		}

		public virtual IList<LabelSnLocationData> GetLabelSnLocationDatasByLocId(double locationId, SNState? state)
		{
			return _packingLabelSnDao.GetLabelSnLocationDatasByLocId(locationId, state);
		}

		public virtual EntityList<PackingLabelSn> GetPackingLabelSns(PackingLabelSnCriteria criteria)
		{
			return _packingLabelSnDao.GetPackingLabelSns(criteria);
		}

		public virtual EntityList<PackingLabelSn> GetPackingLabelSns(List<string> noList, EagerLoadOptions elo = null)
		{
			return _packingLabelSnDao.GetPackingLabelSns(noList,elo);
		}

		/// <summary>
		/// Gives the same result as GetPackingLabelSns(noList) without eager-load options, because
		/// both forward to the same DAO method.
		/// </summary>
		public virtual EntityList<PackingLabelSn> GetInventoryPackingLabelSns(List<string> noList)
		{
			return _packingLabelSnDao.GetPackingLabelSns(noList);
		}

		public virtual EntityList<PackingLabelSn> GetPackingLabelSns(List<double> itemIds, double? warehouseId, string lotCode, double? areaId, double? locId, string lpn, 
			string storerCode, string projectNo, string taskNo, PagingInfo pagingInfo = null)
		{
			return _packingLabelSnDao.GetPackingLabelSns(itemIds,warehouseId,lotCode,areaId,locId,lpn,storerCode,projectNo,taskNo,pagingInfo);
		}

		/// <summary>
		/// Returns view models in a dictionary keyed by a double. The DAO's on-hand query builds it
		/// from the same filters as GetPackingLabelSns, without paging.
		/// </summary>
		public virtual Dictionary<double, SnLabelViewModel> GetPackingLabelSnDics(List<double> itemIds, double? warehouseId, string lotCode, double? areaId, double? locId, string lpn,
			string storerCode, string projectNo, string taskNo)
		{
			return _packingLabelSnDao.GetPackingLabelSnByItemOnhandList(itemIds, warehouseId, lotCode, areaId, locId, lpn,storerCode, projectNo, taskNo);
		}

		/// <summary>
		/// 获取序列号列表
		/// </summary>
		/// <param name="itemIds"></param>
		/// <param name="keyword"></param>
		/// <returns></returns>
		public virtual Dictionary<double, SnLabelViewModel> GetPackingLabelSnByItemOnhandList(List<double> itemIds, string keyword)
		{
			return _packingLabelSnDao.GetPackingLabelSnByItemOnhandList(itemIds,keyword);
		}

		public virtual EntityList<PackingLabelSn> GetPackingLabelSnListByIds(List<double> ids)
		{
			return _packingLabelSnDao.GetPackingLabelSnListByIds(ids);
		}

		/// <summary>
		/// The label numbers are turned into root ids first, so the DAO query runs on root ids
		/// rather than on the numbers passed in.
		/// </summary>
		public virtual EntityList<PackingLabelSn> GetPackingLabelsByNos(List<string> labelNos, double? itemId, PagingInfo pagingInfo, EagerLoadOptions elo = null)
		{
			var rootIds = _packingLabelExDao.GetLabelRootIds(labelNos);
			return _packingLabelSnDao.GetPackingLabelsByNos(rootIds, itemId, pagingInfo, elo);
		}

		/// <summary>
		/// A null list returns without work; any other list is inserted in one batch through
		/// CommonController.BatchInsertSave.
		/// </summary>
		public virtual void InsertPackingLabelSns(EntityList<PackingLabelSn> labelSns)
		{
			if(labelSns==null) return;
			AppRuntime.Service.Resolve<CommonController>().BatchInsertSave(labelSns, true);
		}

		/// <summary>
		/// Has the same null guard as the insert method but saves through
		/// CommonController.BatchSave.
		/// </summary>
		public virtual void SavePackingLabelSns(EntityList<PackingLabelSn> labelSns) {
			if(labelSns==null) return;
			AppRuntime.Service.Resolve<CommonController>().BatchSave(labelSns);
		}

		/// <summary>
		/// Both state overloads return the DAO's int result; the second keys by serial numbers
		/// instead of ids.
		/// </summary>
		public virtual int UpdatePackingLabelSnState(List<double> labelSnIds, SNState? state, OnhandState? onhandState = null)
		{
			return _packingLabelSnDao.UpdatePackingLabelSnState(labelSnIds,state,onhandState);
		}

		public virtual int UpdatePackingLabelSnState(List<string> labelSnNos, SNState? state ,OnhandState? onhandState = null) {
			return _packingLabelSnDao.UpdatePackingLabelSnState(labelSnNos, state, onhandState);
		}

		public virtual int UpdatePackingLabelSns(List<string> nos, double? warehouseId, double? locationId,string lpn, SNState? state){
			return _packingLabelSnDao.UpdatePackingLabelSns(nos, warehouseId, locationId, lpn, state);
		}

		/// <summary>
		/// 上架写 SN 货位：目标库位、LPN；isGrounding 为真时 SN 状态置为入库
		/// </summary>
		public virtual int UpdatePackingLabelSns(List<string> nos, double? toLocId, string toLpn, bool isGrounding){
			// Maps onto the five-argument DAO overload with a null warehouse. The state is
			// SNState.InStorage when isGrounding is true and null when it is false.
			return _packingLabelSnDao.UpdatePackingLabelSns(nos, null, toLocId, toLpn, isGrounding ? SNState.InStorage : (SNState?)null);
		}

		/// <summary>
		/// 根据Id更新单个包装标签SN
		/// </summary>
		public virtual int UpdatePackingLabelSn(double id, Action<IEntityUpdate<PackingLabelSn>> updateAction){
			// Wraps the id in a one-element list so the list-based DAO update can be reused; the
			// update action is passed through unchanged.
			return _packingLabelSnDao.UpdatePackingLabelSns(new List<double> { id }, updateAction);
		}

		public virtual int UpdatePackingLabelSns(List<double> ids, Action<IEntityUpdate<PackingLabelSn>> updateAction){
			return _packingLabelSnDao.UpdatePackingLabelSns(ids, updateAction);
		}

		public virtual int UpdatePackingLabelSns(List<string> nos, Action<IEntityUpdate<PackingLabelSn>> updateAction){
			return _packingLabelSnDao.UpdatePackingLabelSns(nos, updateAction);
		}

		public virtual void UpdatePackingLabelSns(List<string> noList, double? warehouseId, double? storageLocationId, string lpn,
			bool? isUpdateLpn = false, SNState? state = null ,bool isOnlyPass = false)
		{
			_packingLabelSnDao.UpdatePackingLabelSns(noList,warehouseId,storageLocationId,lpn,isUpdateLpn,state, isOnlyPass);
		}

		/// <summary>
		/// 序列号随库存移到目标库位；播种（isSow）时不改LPN，否则写目标LPN（为空时写"*"）
		/// </summary>
		public virtual void UpdatePackingLabelSns(List<string> nos, string lpn, double? locationId, bool isSow)
		{
			// The flag is inverted: isSow true gives isUpdateLpn false, and isSow false gives
			// true. Warehouse and state are sent as null and isOnlyPass as false.
			_packingLabelSnDao.UpdatePackingLabelSns(nos, null, locationId, lpn, !isSow, null, false);
		}

		/// <summary>
		/// 序列号移到目标库位；isUpdateLpn 为真时写目标LPN（为空时写"*"）
		/// </summary>
		public virtual void UpdatePackingLabelSns(List<string> nos, bool isUpdateLpn, double? targetStorageLocationId, string targetLpn)
		{
			// Makes the same seven-argument DAO call as the sowing overload, but takes isUpdateLpn
			// directly from the caller.
			_packingLabelSnDao.UpdatePackingLabelSns(nos, null, targetStorageLocationId, targetLpn, isUpdateLpn, null, false);
		}

		/// <summary>
		/// 更新序列号的仓库、库位与LPN；states 不为空时只更新处于这些状态的序列号；isNewlyReceived 为真时状态改为收货中
		/// </summary>
		public virtual void UpdatePackingLabelSns(List<string> noList, double? warehouseId, double? storageLocationId, string lpn, List<SNState> states, bool isNewlyReceived)
		{
			_packingLabelSnDao.UpdatePackingLabelSns(noList, warehouseId, storageLocationId, lpn, states, isNewlyReceived);
		}

		/// <summary>
		/// 发货到暂存库位：序列号移到目标库位及其所属仓库，写目标LPN（为空时写"*"）；
		/// 序列号不记在库Id与先进先出日期，toOnhandId、fifoRefresh 不改序列号
		/// </summary>
		public virtual void UpdatePackingLabelSns(List<string> nos, string toLpn, double? toStageLocId, double? toOnhandId = null, bool fifoRefresh = false)
		{
			// The warehouse comes from the target location. A null toStageLocId, or an id with no
			// location found, leaves toWarehouseId null; a location whose WarehouseId is 3 sends
			// warehouse 3 together with that location id.
			var toWarehouseId = toStageLocId.HasValue ? RF.GetById<CYVIVO.Warehouses.StorageLocation>(toStageLocId.Value)?.WarehouseId : null;
			// isUpdateLpn is always true here, state is null, and isOnlyPass is false.
			_packingLabelSnDao.UpdatePackingLabelSns(nos, toWarehouseId, toStageLocId, toLpn, true, null, false);
		}

		public virtual void UpdatePackingLabelSns(List<double> labelIdList, SNState? state, double? warehouseId = null, double? storageLocationId = null, string lpn = null, bool? isUpdateLpn = false)
		{
			_packingLabelSnDao.UpdatePackingLabelSns(labelIdList,state, warehouseId,storageLocationId,lpn,isUpdateLpn);
		}

		/// <summary>
		/// 移动后按标签Id更新序列号的目标LPN与库位；IsNeedUpdateLabelState 为真时 SN 状态置为入库
		/// </summary>
		public virtual void UpdatePackingLabelSns(List<double> labelIds, string toLpn, double? toLocationId, bool IsNeedUpdateLabelState)
		{
			// This DAO overload takes ids, state, warehouse, location, LPN and isUpdateLpn in that
			// order. The warehouse is null, isUpdateLpn is always true, and the state follows
			// IsNeedUpdateLabelState.
			_packingLabelSnDao.UpdatePackingLabelSns(labelIds, IsNeedUpdateLabelState ? SNState.InStorage : (SNState?)null, null, toLocationId, toLpn, true);
		}

		public virtual void UpdatePackingLabelSns(List<string> noList, string storerCode, string projectNo, string taskNo, OnhandState? onhandState, SNState? snState = null)
		{
			_packingLabelSnDao.UpdatePackingLabelSns(noList, storerCode, projectNo, taskNo, onhandState, snState);
		}

		/// <summary>
		/// 按序列号更新状态；序列号不记录需求与事务单号，reqId/transNo 仅为调用约定
		/// </summary>
		public virtual int UpdatePackingLabelSns(List<string> nos, double? reqId, string transNo, SNState? state){
			// Only nos and state reach the DAO; warehouse, location and LPN are sent as null.
			return _packingLabelSnDao.UpdatePackingLabelSns(nos, null, null, null, state);
		}

		public virtual void DeletePackingLabelSns(List<double> ids){
			// An empty id list returns before the DAO call.
			if(!ids.Any()) return;
			_packingLabelSnDao.DeletePackingLabelSns(ids);
		}

		public virtual void ValidateLabelSnInStorage(EntityList<PackingLabelSn> snList)
		{
			// Collects every serial that is not in SNState.InStorage and reports them all in one
			// message. If S1 is in storage and S2 and S3 are not, the message lists S2,S3; an
			// empty list passes.
			if (snList.Any(p => p.SNState != SNState.InStorage))
			{
				var labelSns = snList.Where(p => p.SNState != SNState.InStorage).Select(p => p.Sn).ToList();
				throw new ValidationException("序列号[{0}]不是入库状态".L10nFormat(string.Join(",", labelSns)));
			}
		}

		public virtual void ValidateLabelSnInStorage(IList<LabelSnLocationData> snList)
		{
			// Runs the same check on location rows, but the message says the serials have already
			// left storage and may not be scanned out.
			if (snList.Any(p => p.SNState != SNState.InStorage))
			{
				var labelSns = snList.Where(p => p.SNState != SNState.InStorage).Select(p => p.Sn).ToList();
				var labelSnNos = string.Join(",", labelSns);
				throw new ValidationException("序列号[{0}]已出库，不允许扫描出库的序列号".L10nFormat(labelSnNos));
			}
		}

		public virtual void ValidateLabelSnInStorage(IList<LabelSnBaseData> snList)
		{
			// Runs the same check on base-data rows and uses the same message as the entity
			// overload.
			if (snList.Any(p => p.SNState != SNState.InStorage))
			{
				var labelSns = snList.Where(p => p.SNState != SNState.InStorage).Select(p => p.Sn).ToList();
				throw new ValidationException("序列号[{0}]不是入库状态".L10nFormat(string.Join(",", labelSns)));
			}
		}

		public virtual void ValidateLabelSnNotNull(LabelSnBaseData packingLabelSn,string labelNo)
		{
			// labelNo is used only in the message; a null record throws and any other record
			// passes.
			if (packingLabelSn == null)
				throw new ValidationException("标签条码[{0}]在标签序列表不存在或已作废".L10nFormat(labelNo));
		}
	}
}

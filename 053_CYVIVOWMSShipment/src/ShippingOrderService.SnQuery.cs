/*
 * Serves the serial-number (ShippingOrderSn) side of the shipping order service, where most
 * methods pass their arguments straight to _soSnDao, sometimes wrapping a single id in a
 * one-element list first. ShippingOrderSnDeleteData is the one method with its own logic: inside a
 * WMS transaction scope it loads the SN rows, rejects the delete if their details are inspected or
 * their assignments are picked, deletes the rows, resets the matching packing-label SNs to Empty
 * and completes the scope. Its calls to sibling methods go through a ShippingOrderService resolved
 * from AppRuntime rather than through this instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Warehouses;
using CYVIVO.Common;
using CYVIVO.Core.Common.Service;
using CYVIVO.Items;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Data;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Configs;
using CYVIVO.Data.Transaction;
using System.Data;
using CYVIVO.WMS.Labels;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Shipment.ViewModels;
using Newtonsoft.Json;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderService:DomainService
    {
        #region    发运单序列号相关


        /// <summary>
        /// Returns one page of SN rows for a single order; orderInfos is passed to the DAO
        /// unchanged and may be null.
        /// </summary>
        public virtual EntityList<ShippingOrderSn> GetShippingOrderSns(double shippingOrderId, PagingInfo pagInfo,
            IList<OrderInfo> orderInfos = null)
        {
            return _soSnDao.GetShippingOrderSn(shippingOrderId, pagInfo, orderInfos);
        }

        public virtual EntityList<ShippingOrderSn> GetShippingOrderSns(List<double> soIdList,
            EagerLoadOptions elo = null)
        {
            return _soSnDao.GetShippingOrderSns(soIdList, elo);
        }



        /// <summary>
        /// Single-id overload: wraps the id in a one-element list and reuses the multi-order DAO
        /// query, so both overloads return the same shape.
        /// </summary>
        public virtual EntityList<ShippingOrderSn> GetShippingOrderSns(double soIdList,
            EagerLoadOptions elo = null)
        {
            return _soSnDao.GetShippingOrderSns(new List<double> { soIdList }, elo);
        }

        /// <summary>
        /// Selects SN rows by their own ids rather than by order; ShippingOrderSnDeleteData uses it
        /// to load the rows it is about to delete.
        /// </summary>
        public virtual EntityList<ShippingOrderSn> GetShippingOrderSnDatas(List<double> snIdList,
            EagerLoadOptions elo = null)
        {
            return _soSnDao.GetShippingOrderSnDatas(snIdList, elo);
        }

        public virtual EntityList<ShippingOrderSn> GetShippingOrderSnByDetail(List<double> shippingOrderDetailIdList, PagingInfo pagingInfo = null,
            EagerLoadOptions elo = null)
        {
            return _soSnDao.GetShippingOrderSnByDetail(shippingOrderDetailIdList, pagingInfo, elo);
        }


        /// <summary>
        /// Despite its name, this returns ShippingOrderSn rows from the same DAO call as the paged
        /// GetShippingOrderSns overload.
        /// </summary>
        public virtual EntityList<ShippingOrderSn> GetShippingOrderDetails(double shippingOrderId, PagingInfo pagInfo,
    IList<OrderInfo> orderInfos = null)
        {
            return _soSnDao.GetShippingOrderSn(shippingOrderId, pagInfo, orderInfos);
        }

        /// <summary>
        /// 获取订单分配相关的序列号信息
        /// </summary>
        /// <param name="shippingOrderId"></param>
        /// <param name="assignId"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderSn> GetShippingOrderSnList(double shippingOrderId, string assignId,
            EagerLoadOptions elo = null)
        {
            return _soSnDao.GetShippingOrderSnList(shippingOrderId, assignId, elo);
        }

        /// <summary>
        /// 获取多个分配相关的序列号信息
        /// </summary>
        /// <param name="shippingOrderId"></param>
        /// <param name="assignIds"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderSn> GetShippingOrderSnListByAssigns(double shippingOrderId, List<string> assignIds,
            EagerLoadOptions elo = null)
        {
            return _soSnDao.GetShippingOrderSnListByAssigns(shippingOrderId, assignIds, elo);
        }

        /// <summary>
        /// 获取发运基础相关数据
        /// </summary>
        /// <param name="shippingOrderId"></param>
        /// <param name="assignId"></param>
        /// <returns></returns>
        public virtual IList<SoSnBaseData> GetSoSnBaseDatas(double shippingOrderId, string assignId)
        {
            // Forwards both arguments to the DAO's GetGetSoSnBaseDatas.
            return _soSnDao.GetGetSoSnBaseDatas(shippingOrderId, assignId);
        }

        /// <summary>
        /// 获取装箱箱号信息
        /// </summary>
        /// <param name="soIds"></param>
        /// <returns></returns>
        public virtual List<DeliverySnData> GetDeliverySnDatas(List<double> soIds)
        {
            // Copies the DAO result into a List, so callers get a concrete list rather than the
            // DAO's enumerable.
            return _soSnDao.GetDeliverySnDatas(soIds).ToList();
        }

        /// <summary>
        /// 获取发运单序列号列表
        /// </summary>
        /// <param name="soId"></param>
        /// <returns></returns>
        public virtual IList<string> GetShippingOrderSnNos(double soId)
        {
            // Wraps the single order id in a list and uses the same DAO query as the multi-order
            // overload.
            return _soSnDao.GetShippingOrderSnNos(new List<double> { soId });
        }

        /// <summary>
        /// 获取多个发运单的序列号
        /// </summary>
        /// <param name="soIds"></param>
        /// <returns></returns>
        public virtual IList<string> GetShippingOrderSnNos(List<double> soIds)
        {
            return _soSnDao.GetShippingOrderSnNos(soIds);
        }

        /// <summary>
        /// 根据发运单序列号明细ID
        /// </summary>
        /// <param name="dtlIds"></param>
        /// <returns></returns>
        public virtual IList<string> GetShippingOrderSnNosByDtlIds(List<double> dtlIds)
        {
            return _soSnDao.GetShippingOrderSnNosByDtlIds(dtlIds);
        }

        /// <summary>
        /// 检查发运单上是否存在该序列号
        /// </summary>
        /// <param name="soId"></param>
        /// <param name="sn"></param>
        public virtual void CheckIsExistShippingOrderSn(double soId, string sn)
        {
            // Returns nothing, so any outcome of the existence check is carried by the DAO call
            // itself.
            _soSnDao.CheckIsExistShippingOrderSn(soId, sn);
        }

        /// <summary>
        /// 获取发运单序列号信息
        /// </summary>
        /// <param name="sns"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderSn> GetShippingOrderSns(List<string> sns)
        {
            return _soSnDao.GetShippingOrderSns(sns);
        }

        /// <summary>
        /// 批量更新发运单序列号
        /// </summary>
        /// <param name="labelNos"></param>
        /// <param name="updateAction"></param>
        /// <returns></returns>
        public virtual int UpdateShippingOrderSns(List<string> labelNos, Action<IEntityUpdate<ShippingOrderSn>> updateAction)
        {
            // Applies updateAction to the SN rows matched by labelNos and returns the int the DAO
            // reports.
            return _soSnDao.UpdateShippingOrderSns(labelNos, updateAction);
        }

        /// <summary>
        /// 删除发运单序列号
        /// </summary>
        /// <param name="snIds"></param>
        public virtual void DeleteShippingOrderSns(List<double> snIds)
        {
            // Deletes by row id alone, without the inspection and picking checks done in
            // ShippingOrderSnDeleteData.
            _soSnDao.DeleteShippingOrderSns(snIds);
        }

        /// <summary>
        /// 删除发运单序列号数据(发运单面板)
        /// </summary>
        /// <param name="snIdList"></param>
        public virtual void ShippingOrderSnDeleteData(List<double> snIdList)
        {
            // All steps share one WMS transaction scope; a check that throws leaves the scope
            // before Complete, so the row delete and the label-state update are not committed
            // separately.
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {

                var soSnLst = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderSnDatas(snIdList);
                // The distinct item ids of the selected SNs feed the stock lookup used to filter
                // the picking check.
                var itemIds = soSnLst.Select(p => p.ItemId).Distinct().ToList();

                //1.检查
                //判断在当前项目名下是否存在该物料
                var itemDics = AppRuntime.Service.Resolve<ItemExtController>().GetLocationItemStockData(itemIds).ToDictionary(p => p);

                //2.检查
                var dtlIds = soSnLst.Select(f => f.ShippingOrderDetailId).Distinct().ToList();
                //发运单明细已报检
                var isOqcDone = AppRuntime.Service.Resolve<ShippingOrderService>().CheckSoDetailInspection(dtlIds);
                // One inspected detail among those behind the selected SNs blocks the whole
                // delete, not only its own SNs.
                if (isOqcDone)
                    throw new ValidationException("删除的序列号对应明细已报检,序列号信息不能删除!".L10N());

                var delShippingSnNoLst = new List<string>();

                //3.检查
                var shippingOrderId = soSnLst.FirstOrDefault().ShippingOrderId;
                // The order id comes from the first loaded SN row, so the ids in snIdList are
                // expected to belong to a single order; assignments are loaded for that order
                // only.
                var assigns = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderAssignList(new List<double> { shippingOrderId });
                // Only SNs whose ItemId appears in the stock lookup are checked; for each distinct
                // AssignId among them, a matching assignment with IsPicking set aborts the delete,
                // while an AssignId with no matching assignment passes.
                soSnLst.Where(p => itemDics.ContainsKey(p.ItemId)).Select(f => f.AssignId).Distinct().ForEach(p =>
                {
                    var assignItem = assigns.FirstOrDefault(f => f.AssignId == p);
                    if (assignItem != null && assignItem.IsPicking)
                        throw new ValidationException("分配ID:{0}在订单分配中已拣货,序列号信息不能删除!".L10nFormat(p));


                });

                //1.删除发运单序列号
                AppRuntime.Service.Resolve<ShippingOrderService>().DeleteShippingOrderSns(snIdList);
                //2.装箱序列号状态
                var snNos = soSnLst.Select(p => p.SN).ToList();

                // Runs after the delete and is keyed by SN string, not row id, so every
                // packing-label SN whose string matches a removed row is set back to Empty.
                AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(snNos, SNState.Empty);

                //个别序列号被删，删掉分配挂接
                if (delShippingSnNoLst.Any())
                    AppRuntime.Service.Resolve<PackingLabelAssignController>().DeleteHigestLabelAssigns(delShippingSnNoLst, TransType.ShippingOrder, TransType.ShippingOrder);
                // Reached only when every check, the delete and the label update have succeeded.
                tran.Complete();
            }
        }


        /// <summary>
        /// 发运单SN明细备案
        /// </summary>
        /// <param name="dtlIds"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderSn> GetShippingOrderShipSns(List<double> dtlIds, EagerLoadOptions elo)
        {
            // Loads the SN rows of the given detail ids with the caller's eager-load options.
            return _soSnDao.GetShippingOrderShipSns(dtlIds, elo);
        }

        #endregion

    }
}

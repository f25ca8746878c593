/*
 * Records wave sowing, where stock picked into a sow pool is split onto target locations and LPNs
 * for each shipping order detail, and also finishes waves and lists details for sowing.
 * CreateSowDetailData checks the targets and builds the new SowDetail rows. For each row that
 * actually moves stock, it adds an inventory collect entry from AddWaveSowInvCollectData to a list
 * the caller owns. It also updates the sown and unsown quantities on the shipping details in
 * place. ValidateSubmitSnSow checks submitted serial numbers beforehand. HandleWaveSowTaskSn later
 * links each serial to the SowDetail built for the same shipping detail and marks it Shipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class WaveController : DomainController
    {
        /// <summary>
        /// Returns only the SowDetail rows created by this call; existing rows in sowDetail are
        /// read just to number lines. Side effects are part of the contract: invCollectDatas is
        /// appended to, matching waveShippingOrderDetails entries are mutated, serial labels may be
        /// moved and piles updated.
        /// </summary>
        private CYVIVO.Domain.EntityList<SowDetail> CreateSowDetailData(CYVIVO.WMS.Shipment.Interfaces.Data.SubmitWavSowData submitData, List<CYVIVO.Inventory.TransactionProcessing.InvCollectData> invCollectDatas, CYVIVO.Domain.EntityList<SowDetail> sowDetail, WavePlan wavePlan, WavePlanAssign waveAssign, SowPool sowPool, CYVIVO.Domain.EntityList<WaveShippingOrderDetail> waveShippingOrderDetails,CYVIVO.WMS.Common.ItemStockData itemStockData, double WareHouseId = 0)
        {
            var snService = Service.Resolve<CYVIVO.WMS.Labels.PackingLabelSnService>();
            // Holds the distinct target location codes from the submission, resolved in one lookup
            // against the given warehouse.
            var toLpn = submitData.DetailList.Select(p => p.ToLocCode).Distinct().ToList();
            var toLocs = Service.Resolve<CYVIVO.Warehouses.WarehouseController>().GetStorageLocationByCodes(toLpn, WareHouseId);
            // This fails when any of the codes does not resolve to a target location.
            if (toLpn.Any(c => !toLocs.Any(t => t.Code == c)))
                throw new ValidationException("目标库位不存在".L10N());
            // Disabled or frozen targets are rejected together, and the message lists every
            // offending code.
            if (toLocs.Any(t => t.State == State.Disable || t.IsFrozen))
            {
                var disLocCode = toLocs.Where(t => t.State == State.Disable || t.IsFrozen).Select(t => t.Code).ToList();
                throw new ValidationException("播种目标库位:[{0}]存在禁用或已冻结数据".L10nFormat(String.Join(",", disLocCode)));
            }
            // "*" is treated as no LPN, so it is never passed to pile validation or to the later
            // pile update.
            var toLPnList = submitData.DetailList.Where(p => p.ToLpn != "*").Select(p => p.ToLpn).Distinct().ToList();
            Service.Resolve<CYVIVO.Inventory.Piles.PileController>().ValidateBatchPileData(toLPnList);
            var empCode = Service.Resolve<CYVIVO.Resources.Employees.EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            var lot = Service.Resolve<CYVIVO.Inventory.Commom.LotController>().GetLot(sowPool.LotCode);
            var isLocation = Service.Resolve<CYVIVO.WMS.Common.ItemExtController>().CheckIsLocation(itemStockData);
            var lpns = new List<string>();
            var sowDtls = new EntityList<SowDetail>();
            submitData.DetailList.ForEach(q=> {
                var wsoDetail = waveShippingOrderDetails.FirstOrDefault(t => t.Id == q.DtlId);
                // Guards against over-sowing, e.g. UnSowQty 5 with Qty 6 throws, while Qty 5 is
                // accepted.
                if (wsoDetail.UnSowQty < q.Qty)
                    throw new ValidationException("发运单明细的未播数:[{0}]必须大于等于本次播种数量:[{1}]".L10nFormat(wsoDetail.UnSowQty, q.Qty));
                var toLoc = toLocs.FirstOrDefault(t => t.Code == q.ToLocCode);
                var dtlModel = new SowDetail()
                {
                    LineNo = sowDetail.Count + sowDtls.Count == 0 ? "1" : (sowDetail.Concat(sowDtls).Max(c => Int32.Parse(c.LineNo)) + 1).ToString(),
                    WavePlanCode = wavePlan.Code,
                    AssignId = waveAssign.AssignId,
                    SowQty = q.Qty,
                    FromLpn = sowPool.Lpn,
                    ToLpn = q.ToLpn,
                    SowPoolId = sowPool.Id,
                    FromLocationId = sowPool.StorageLocationId,
                    ToLocationId = toLoc?.Id,
                    ItemId = sowPool.ItemId,
                    WavePlanDetailId = waveAssign.WavePlanDetailId,
                    WaveShippingOrderDetailId = q.DtlId,
                    State = SowDetailState.Normal,
                    LotId = lot.Id

                };
                sowDtls.Add(dtlModel);
                // A row that keeps both the same LPN and the same location produces no inventory
                // move and no serial relabelling; only its quantities are recorded.
                if (dtlModel.FromLpn != dtlModel.ToLpn || dtlModel.FromLocationId != dtlModel.ToLocationId)
                {
                    // Passing true makes the move draw from allotted quantity on the source side.
                    invCollectDatas.Add(AddWaveSowInvCollectData(wavePlan, sowPool, dtlModel, empCode, true));
                    // Serial labels follow the stock to the new LPN and location only when
                    // CheckIsLocation holds for the item and serials were submitted for this row.
                    if (isLocation && q.SNList != null && q.SNList.Any())
                    {
                        var sns = q.SNList.Select(t => t.Sn).Distinct().ToList();
                        snService.UpdatePackingLabelSns(sns, lpn:dtlModel.ToLpn, locationId: dtlModel.ToLocationId, isSow: false);
                    }
                }
                // Source and target LPNs are gathered without duplicates so that UpdatePiles runs
                // once after the loop.
                if (!lpns.Contains(dtlModel.FromLpn) && dtlModel.FromLpn != "*")
                {
                    lpns.Add(dtlModel.FromLpn);
                }
                if (!lpns.Contains(dtlModel.ToLpn) && dtlModel.ToLpn != "*")
                {
                    lpns.Add(dtlModel.ToLpn);
                }
                var updateWso = waveShippingOrderDetails.FirstOrDefault(t => t.Id == q.DtlId);
                // UnSowQty is recomputed from the expected quantity rather than decremented. For
                // example, expected 10, already sown 4 and this Qty 3 give SowQty 7 and UnSowQty
                // 3.
                updateWso.SowQty = updateWso.SowQty + q.Qty;
                updateWso.UnSowQty = updateWso.ShippingOrderDetail.ExpectQty - updateWso.SowQty;
            });
            Service.Resolve<CYVIVO.Inventory.Piles.PileController>().UpdatePiles(lpns, wavePlan.Code, Inventory.Commom.BusinessType.WaveSow);
            return sowDtls;
        }

        /// <summary>
        /// Builds a PickMove transaction for one sow row, billed against the wave plan with the
        /// row's LineNo and Id as detail. The on-hand state is copied from the pool to both sides,
        /// so only location and LPN change, and a missing location id becomes 0. State validation
        /// is switched off, and the target side is always counted as allotted.
        /// </summary>
        private CYVIVO.Inventory.TransactionProcessing.InvCollectData AddWaveSowInvCollectData(WavePlan wavePlan, SowPool sowPool, SowDetail sowDtl, string empCode , bool isSameHand)
        {
            var st = new CYVIVO.Inventory.Transactions.StockTrans();
            st.FromLocationId = sowDtl.FromLocationId??0;
            st.FromLpn = sowDtl.FromLpn;
            st.FromOnhandState = sowPool.OnhandState;
            st.ToLocationId = sowDtl.ToLocationId ?? 0;
            st.ToLpn = sowDtl.ToLpn;
            st.ToOnhandState = sowPool.OnhandState;
            st.Qty = sowDtl.SowQty;

            var baseTransactionData = new CYVIVO.Inventory.TransactionProcessing.InvTransactionData()
            {
                StorerCode = sowPool.StorerCode,
                BillNo = wavePlan.Code,
                BillId =wavePlan.Id,
                BillDetailNo=sowDtl.LineNo,
                BillDetailId = sowDtl.Id,
                EmployeeNo = empCode,
                OrderType = wavePlan.OrderType,
                TransactionType =Inventory.Transactions.TransactionType.PickMove,
                TransactionId = wavePlan.TransactionId,
                ProjectNo = sowPool.ProjectNo,
                TaskNo = sowPool.TaskNo
            };

            var invData = new CYVIVO.Inventory.TransactionProcessing.InvCollectData()
            {
                item = sowDtl.Item,
                lot = sowDtl.Lot,
                stockTrans = st,
                baseTransactionData = baseTransactionData,
                isValidateState = false,
                BusinessType = Inventory.Commom.BusinessType.WaveSow
            };

            // isSameHand decides whether the source quantity is taken from allotted stock.
            if (isSameHand)
            {
                invData.isFromAllottedQty = true;
            }
            else
            {
                invData.isFromAllottedQty = false;
            }
            invData.isToAllottedQty = true;
            invData.ItemExtProp = sowPool.ItemExtProp;
            invData.ItemExtPropName = sowDtl.ItemExtPropName;
            return invData;
        }

        /// <summary>
        /// Does nothing unless at least one submitted detail carries a serial list. Otherwise it
        /// creates one SowSn per submitted serial entry, carrying the wave, shipping order, grid
        /// and pool references. It saves them together and sets the distinct serials to Shipped.
        /// Each SowSn takes SowDetailId from the first row in sowDtlList for the same shipping
        /// detail.
        /// </summary>
        private void HandleWaveSowTaskSn(CYVIVO.WMS.Shipment.Interfaces.Data.SubmitWavSowData submitData, WavePlan wavePlan, WavePlanAssign waveAssign, SowPool sowPool, EntityList<SowDetail> sowDtlList)
        {
            if (submitData.DetailList.Any(p => p.SNList != null))
            {
                var wavePlanDetail = RF.GetById<WavePlanDetail>(waveAssign.WavePlanDetailId);
                var sowSns = new EntityList<SowSn>();
                submitData.DetailList.ForEach(p =>
                {
                    var detail = RF.GetById<WaveShippingOrderDetail>(p.DtlId);
                    var sowDtl = sowDtlList.FirstOrDefault(q => q.WaveShippingOrderDetailId == p.DtlId);
                    // Details with a null serial list are skipped here, even though another detail
                    // triggered the branch.
                    p.SNList?.ForEach(q =>
                      {
                          var data = new SowSn()
                          {
                              WavePlanCode = wavePlan.Code,
                              WaveDetailLineNo = wavePlanDetail.LineNo,
                              PackageNo = string.Empty,
                              SN = q.Sn,
                              LotCode = q.Lot,
                              Qty = q.Qty,
                              ShippingOrderNo=detail.WaveShippingOrder.ShippingOrder.No,
                              ShippingOrderDetailLineNo=detail.LineNo,
                              ItemId = sowPool.ItemId,
                              AssignId = waveAssign.AssignId,
                              SowGridNum = detail.WaveShippingOrder.GridNum.ToString(),
                              IsSow=true,
                              SowPoolId=sowPool.Id,
                              SowDetailId=sowDtl.Id
                          };
                          sowSns.Add(data);
                      });

                });
                RepositoryFactory.Save(sowSns);
                Service.Resolve<CYVIVO.WMS.Labels.PackingLabelSnService>().UpdatePackingLabelSnState(sowSns.Select(p => p.SN).Distinct().ToList(), CYVIVO.WMS.Common.SNState.Shipped);
            }
        }

        /// <summary>
        /// Applies only when the item is serial-numbered; rows without serials pass unchecked. Each
        /// serial list must resolve completely to label data, with equal counts, and every serial
        /// must be InStock. The label quantities must also sum to the sow quantity, e.g. three
        /// serials of quantity 1 for a Qty of 3.
        /// </summary>
        private void ValidateSubmitSnSow(CYVIVO.WMS.Shipment.Interfaces.Data.SubmitWavSowData submitData, SowPool sowPool, CYVIVO.WMS.Common.ItemStockData itemStockData)
        {
            var snLists = new List<CYVIVO.WMS.Labels.LabelBaseData>();
            if (itemStockData != null && itemStockData.IsSerialNumber == true)
            {
                submitData.DetailList.ForEach(p =>
                {
                    if (p.SNList != null && p.SNList.Count > 0)
                    {
                        var sns = p.SNList.Select(q => q.Sn).ToList();
                        var labelBaseDatas = Service.Resolve<CYVIVO.WMS.Labels.PackingLabelExService>().GetLabelBaseDatas(sns);
                        // A count mismatch means at least one serial was not returned by the label
                        // lookup, and the whole submission is rejected.
                        if (sns.Count != labelBaseDatas.Count)
                            throw new ValidationException("序列号不存在或已作废!".L10N());
                        var labelSnBaseDatas = Service.Resolve<CYVIVO.WMS.Labels.PackingLabelSnService>().GetLabelSnBaseDatas(sns);
                        if (labelSnBaseDatas.Any(c => c.SNState != CYVIVO.WMS.Common.SNState.InStock))
                            throw new ValidationException("序列号的状态不是入库状态".L10N());
                        var waveShippingOrderDetail = GetById<WaveShippingOrderDetail>(p.DtlId);
                        if (labelBaseDatas.Sum(s=>s.Qty) != p.Qty)
                            throw new ValidationException("序列号汇总的数量:{0}不等于本次的播种数量:{1}".L10nFormat(labelBaseDatas.Sum(s => s.Qty), p.Qty));
                        snLists.AddRange(labelBaseDatas);
                    }
                });
            }
        }



        /// <summary>
        /// A null or empty list is rejected outright. Otherwise the wave plan serial records found
        /// for the list get IsSow set to true and are returned to the caller; no save happens in
        /// this method.
        /// </summary>
        public virtual EntityList<WavePlanSn> SetWavePlanSnState(List<string> sns)
        {
            if (sns == null || sns.Count == 0)
            {
                throw new ValidationException("存在不在波次计划中的序列号".L10N());
            }
            var wavePlanSns = Service.Resolve<WavePlanController>().GetWavePlanBySnList(sns);
            wavePlanSns.ForEach(p => p.IsSow = true);
            return wavePlanSns;
        }


        /// <summary>
        /// 确认完工
        /// </summary>
        /// <param name="waveCode">波次号</param>
        /// <param name="isFinished">是否确认完工</param>
        [ApiService("确认完工")]
        public virtual void SubmitWaveFinished([ApiParameter("波次号")]string waveCode,[ApiParameter("是否确认完工")]bool isFinished)
        {
            var waveController = Service.Resolve<WavePlanController>();
            var wavePlanExtController = Service.Resolve<WavePlanExtController>();
            var waveModel = waveController.GetWavePlanByCode(waveCode);
            // Every shipping detail of the wave must have some sown quantity, e.g. one detail with
            // SowQty 0 blocks the call. This check also runs when isFinished is false, so that
            // call only validates.
            waveModel.WaveShippingOrderDetailList.ForEach(p => {
                if (p.SowQty == 0)
                {
                    throw new ValidationException("未播种".L10N());
                }
            });
            if (isFinished)
            {
                // Finishing is delegated with a one-element id list for this wave.
                wavePlanExtController.FinishedWavePlanData(new System.Collections.Generic.List<double> { waveModel.Id});
            }
        }


        /// <summary>
        /// 波次播种：获取发运单明细数据
        /// </summary>
        /// <param name="WavePlanId">波次计划单ID</param>
        /// <param name="shippingOrderId">发运单Id</param>
        /// <returns>返回发运单明细数据：List<DeliveryDetailData></returns>
        [ApiService("波次播种：获取发运单明细数据")]
        [return: ApiReturn("返回发运单明细数据：List<DeliveryDetailData>")]
        public virtual List<DeliveryDetailData> GetDeliveryDetailDatasByWaveSow([ApiParameter("波次计划单ID")] double WavePlanId, [ApiParameter("发运单Id")] double shippingOrderId)
        {
            var result = new List<DeliveryDetailData>();
            // The wave is loaded with view properties, and the shipping order and item fields
            // mapped below are read from its details.
            var waveModel = RF.GetById<WavePlan>(WavePlanId, new EagerLoadOptions().LoadWithViewProperty());
            if (waveModel == null)
            {
                throw new ValidationException("波次计划单不存在".L10N());
            }
            // Only details of the requested shipping order are returned; an unknown shipping order
            // id yields an empty list rather than an error.
            var wsoDtlList = waveModel.WaveShippingOrderDetailList.Where(p => p.ShippingOrderId == shippingOrderId).ToList();
            foreach (var dtl in wsoDtlList)
            {
                var model = new DeliveryDetailData()
                {
                    OrderNo = dtl.ShippingOrderNo,
                    ItemCode = dtl.ItemCode,
                    ItemName = dtl.ItemName,
                    SowQty = dtl.SowQty,
                    UnSowQty = dtl.UnSowQty,
                    ExpectQty = dtl.ExpectQty,
                    LineNo = dtl.LineNo
                };
                result.Add(model);
            }
            return result;
        }
    }
}

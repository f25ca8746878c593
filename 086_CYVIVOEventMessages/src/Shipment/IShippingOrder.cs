/*
 * Contract that other modules resolve to work with shipping orders. It covers querying headers and
 * details, creating orders from ASN returns, notice plans and delivery plans, assigning and
 * confirming stock, picking, quick delivery, serial-number lookups and splits, and stock
 * deduction. Most operations take lists of double ids or of parameter objects from this namespace
 * and from CYVIVO.EventMessages.WMS.Shipment.Data. The order-creating calls return the new ids as
 * a list.
 */
using System.Collections.Generic;
using CYVIVO.EventMessages.WMS.Shipment.Data;

namespace CYVIVO.EventMessages.Shipment
{
    /// <summary>
    /// 发运单对外接口（其他模块通过服务解析调用）
    /// </summary>
    public interface IShippingOrder
    {
        /// <summary>查询发运单头数据</summary>
        List<SoData> GetShippingOrderDatas(string keywork, PagingInfo pagingInfo, int type);

        /// <summary>按发运单号查询发运单</summary>
        List<SoData> GetSoDatas(List<string> soNos);

        /// <summary>按发运单号、物料、项目、任务查询未分配完的明细</summary>
        List<SoDetailData> GetSoDetailDatas(List<string> ShippingOrderNos, List<double> itemIds, string projectNo, string taskNo);

        /// <summary>按明细id查询发运单明细</summary>
        List<SoDetailData> GetSoDetailByIds(List<double> ids);

        /// <summary>
        /// 按发运订单号、相关单号、发运日期、明细Id、物料查询发运订单明细
        /// </summary>
        List<SoDetailData> GetShippingOrderDetailDatas(GetSoDetailParams param);

        /// <summary>按ASN分配发运单</summary>
        void AssignShippingOrderFromAsn(List<double> soIds, List<double> soDtlIds, List<double> onhandIds, List<string> snNos);

        /// <summary>确认分配</summary>
        void ConfirmAssignShippingOrderDetail(List<double> soIds, List<double> soDtlIds = null);

        /// <summary>拣货</summary>
        void PickingShippingOrderDetail(List<double> shippingOrderDetailIdList);

        /// <summary>ASN退货生成发运单</summary>
        List<double> CreateReturnSoByAsn(ReturnSoParam returnSoParam);

        /// <summary>根据发运通知计划生成发运单</summary>
        List<double> CreateSoByShippingNoticePlan(List<SoParam> soParams);

        /// <summary>快速发货</summary>
        string SaveQuickDeliveryData(OutSoParam outSoParam);

        /// <summary>是否存在该订单号、行号的退货发运单</summary>
        bool CheckHasSoByOrderNo(string orderNo, List<string> orderLineNos);

        /// <summary>
        /// Same shape as CheckHasSoByOrderNo, but it takes a list of order numbers instead of a
        /// single one.
        /// </summary>
        bool GetIsHasOrderNoData(List<string> orderNos, List<string> orderLineNos);

        /// <summary>
        /// Takes one order number plus line numbers, like CheckHasSoByOrderNo, but returns a list
        /// of strings instead of a bool.
        /// </summary>
        List<string> GetCheckOrderNoData(string orderNo, List<string> orderLineNos);

        /// <summary>asn送货变更</summary>
        void UpdateSoRecive(List<UpdateSoReciveData> updateSos);

        /// <summary>
        /// Takes the same UpdateSoReciveData list as UpdateSoRecive and SendDataTraceWorkFeedSOMsg.
        /// </summary>
        void SendDataTraceSupplyBillMsg(List<UpdateSoReciveData> soDatas);

        /// <summary>发送数据追溯投料出库单签收消息</summary>
        void SendDataTraceWorkFeedSOMsg(List<UpdateSoReciveData> soDatas);

        /// <summary>
        /// Looks up by a single serial-number string and returns one ReceiveLabelInfo.
        /// </summary>
        ReceiveLabelInfo GetBLReceiveLabelInfo(string sn);

        string GetTransactionByShippingSn(string sn);

        /// <summary>
        /// Takes a list of strings and returns a string-to-string dictionary, so each result is
        /// matched by key rather than by position.
        /// </summary>
        Dictionary<string, string> GetTop1ShippingOrderNoBySn(List<string> sn);

        /// <summary>拆分发运序列号(拆托用)</summary>
        void SplitShippingOrderSn(string sn, Dictionary<string, decimal> dicSplitData);

        /// <summary>
        /// Takes a single serial-number string and answers with a bool.
        /// </summary>
        bool ValidateShippingOrderSnHasBox(string sn);

        bool ValidationShippingOrderNoticePlanState(List<double> shipPlanIds);

        /// <summary>
        /// Same SoParam list input and id-list output as CreateSoByShippingNoticePlan.
        /// </summary>
        List<double> CreateSoByDeliveryPlan(List<SoParam> soParams);

        void AuditShippingOrderData(List<double> soIds);

        /// <summary>
        /// The itemId and productLot arguments apply to every id in woIds; the result maps double
        /// keys to decimal quantities.
        /// </summary>
        Dictionary<double, decimal> GetShipmentQty(List<double> woIds, double itemId, string productLot);

        /// <summary>委外备货作废：按ERP行主键取消对应的已审核发运单明细</summary>
        void OutSourceStockCancelSo(List<string> erpKeys);

        /// <summary>
        /// 按仓库/库位先进先出扣减物料库存，返回各批次扣减结果
        /// </summary>
        List<DeductSoResult> DeductInvTransation(List<DeductSoParam> deductSoParams);
    }
}

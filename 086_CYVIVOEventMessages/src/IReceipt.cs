/*
 * Declares the receiving (ASN) service that other modules call for in-transit purchase
 * availability in kitting, production receipts, return callbacks, defect lookups and
 * supplier-facing paged ASN queries. The implementer answers every call, and the interface keeps
 * no state.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages
{
    /// <summary>
    /// 收货(ASN)对外接口
    /// </summary>
    public interface IReceipt
    {
        /// <summary>齐套分析：采购在途可用量</summary>
        List<AnalysOnhandData> GetReceiptAnalysOnhandDatas(List<double> itemIds, List<double> warehouseIds, DateTime? lastDeliveryDate, string storeCode, string projectNo, string taskNo);

        /// <summary>按工单号取生产收货数据</summary>
        List<AsnWoData> GetAsnWoDatas(List<string> wos);

        /// <summary>处理Asn回货明细（0 发货回调 1 未发货回调 2 完结回调）</summary>
        void HandleAsnReturnQty(List<SoReturnData> soReurnDatas, int type);

        StockReturnLabelData GetStockReturnLabelData(double warehouseId, string no, bool isRecReturn);

        /// <summary>
        /// Keyed by ASN detail Id with a nullable value, so a detail may map to no Id at all.
        /// </summary>
        Dictionary<double, double?> GetAsnDtlErpWhId(List<double> asnDtlIds);

        string GetResourceWorkOrderByItemId(double itemId, string lot);

        /// <summary>
        /// Lookups by lot and by work order come in pairs, here for operation defects and below for
        /// incoming defects. The work-order form also narrows by one item Id and lot.
        /// </summary>
        List<AsnDetailData> GetOperationDefectAsnDtlByLot(List<string> itemIdLotNos);

        List<AsnDetailData> GetOperationDefectAsnDtlByWo(List<double> woIds, double itemId, string lot);

        List<AsnDetailData> GetIncomingDefectAsnDtlByLot(List<string> itemIdLotNos);

        List<AsnDetailData> GetIncomingDefectAsnDtlByWo(List<double> woIds, double itemId, string lot);

        List<string> GetDefectAsnDtl();

        /// <summary>生成其他入库ASN</summary>
        void CreateOtherInAsnData(List<OtherInAsnParamData> paramDatas);

        void CheckAsnState(List<string> soNos);

        void CloseAsnData(List<string> soNos);

        /// <summary>
        /// Both the result and itemId are nullable, so callers must handle a missing sum.
        /// </summary>
        decimal? GetAsnSumActualQty(string productBatch, double? itemId);

        bool DetermineLabelFromAsn(string no);

        /// <summary>
        /// This overloads the paged GetAsnDatas below. Passing a list of ASN numbers selects this
        /// one, which returns RetAsnData rather than AsnData.
        /// </summary>
        List<RetAsnData> GetAsnDatas(List<string> AsnNos);

        /// <summary>
        /// params lets callers pass lots one by one or as an array, and the result is an IList.
        /// </summary>
        IList<AsnDetailData> GetAsnDetailByBatchNo(params string[] lots);

        /// <summary>按供应商分页获取ASN</summary>
        List<AsnData> GetAsnDatas(double supplierId, string keyword, PagingInfo pagingInfo);

        /// <summary>按ASN单号分页获取ASN明细</summary>
        List<AsnDetailData> GetAsnDetailDatas(string asnNo, string keyword, PagingInfo pagingInfo);

        /// <summary>按ASN单号获取明细，物料Id、行号为空时不限</summary>
        List<AsnDetailData> GetAsnDetailDataList(List<string> asnNos, List<double> itemIds, List<string> lineNos);

        /// <summary>按供应商等条件分页获取ASN明细</summary>
        List<AsnDetailData> GetAsnDtlBySupplierIds(double supplierId, string itemCode, string itemName, string poNo, string asnNo, string lotNo, PagingInfo pagingInfo);

        /// <summary>按ASN单号获取明细的ERP分录ID（键：ASN单号+行号）</summary>
        Dictionary<string, string> GetAsnDtlErpKeyByAsnNos(List<string> asnNos);
    }
}

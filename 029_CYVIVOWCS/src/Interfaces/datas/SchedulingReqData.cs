using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CYVIVO.WCS.Interfaces.datas {
    /// <summary>
    /// Instruction-finished message. DEST_ADDR decides whether the move is handled as inbound or
    /// outbound.
    /// </summary>
    public class InstructFinish {
        /// <summary>
        ///仓库编码
        /// </summary>
        [JsonProperty("WAREHOUSE_CODE")]
        public string WarehouseCode { get; set; }
        /// <summary>
        ///单个条码
        /// </summary>
        [JsonProperty("PACKAGE_BARCODE")]
        public string Barcode { get; set; }
        /// <summary>
        ///目的地地址 根据目的地地址判断走出入库
        /// </summary>
        [JsonProperty("DEST_ADDR")]
        public string Dest_Addr { get; set; }
    }

    /// <summary>
    /// Lists every barcode to free in one warehouse; an empty list names no barcode.
    /// </summary>
    public class FreeCell {
        /// <summary>
        ///仓库编码
        /// </summary>
        [JsonProperty("WAREHOUSE_CODE")]
        public string WarehouseCode { get; set; }
        /// <summary>
        ///条码
        /// </summary>
        [JsonProperty("PACKAGE_BARCODE")]
        public List<string> Barcode { get; set; }
    }

    /// <summary>
    /// Forced-finish reply. Each barcode should land in either the successful or the unsuccessful
    /// list.
    /// </summary>
    public class ForceFinishInstructResult {
        /// <summary>
        ///仓库编码
        /// </summary>
        [JsonProperty("WAREHOUSE_CODE")]
        public string WarehouseCode { get; set; }
        /// <summary>
        ///指令号集合
        /// </summary>
        [JsonProperty("REQUESTCOMMANDCONTENT")]
        public List<string> RequestCommandContent { get; set; }
        /// <summary>
        ///执行成功的条码
        /// </summary>
        [JsonProperty("SUCCESSFUL_PACKAGE_BARCODES")]
        public List<string> SuccessfulPackageBarcodes { get; set; }
        /// <summary>
        ///执行失败的条码
        /// </summary>
        [JsonProperty("UNSUCCESSFUL_PACKAGE_BARCODES")]
        public List<string> UnsuccessfulPackageBarcodes { get; set; }
    }

    /// <summary>
    /// Same wire shape as ForceFinishInstructResult; the two are kept as separate types, so a
    /// change to one does not carry over.
    /// </summary>
    public class CancelInstructResult {
        /// <summary>
        ///仓库编码
        /// </summary>
        [JsonProperty("WAREHOUSE_CODE")]
        public string WarehouseCode { get; set; }
        /// <summary>
        ///指令号集合
        /// </summary>
        [JsonProperty("REQUESTCOMMANDCONTENT")]
        public List<string> RequestCommandContent { get; set; }
        /// <summary>
        ///执行成功的条码
        /// </summary>
        [JsonProperty("SUCCESSFUL_PACKAGE_BARCODES")]
        public List<string> SuccessfulPackageBarcodes { get; set; }
        /// <summary>
        ///执行失败的条码
        /// </summary>
        [JsonProperty("UNSUCCESSFUL_PACKAGE_BARCODES")]
        public List<string> UnsuccessfulPackageBarcodes { get; set; }
    }

    /// <summary>
    /// Outbound pallet-group message, keyed only by warehouse and address, with no barcode.
    /// </summary>
    public class PalletGroupOutWarehouse {
        /// <summary>
        ///仓库编码
        /// </summary>
        [JsonProperty("WAREHOUSE_CODE")]
        public string WarehouseCode { get; set; }
        /// <summary>
        ///地址
        /// </summary>
        [JsonProperty("ADDR")]
        public string Addr { get; set; }
    }

    /// <summary>
    /// Inbound palletizing message. COUNT is the number of barcodes stacked on the pallet named by
    /// BARCODE.
    /// </summary>
    public class PalletGroupInWarehouse {
        /// <summary>
        ///仓库编码
        /// </summary>
        [JsonProperty("WAREHOUSE_CODE")]
        public string WarehouseCode { get; set; }

        /// <summary>
        ///地址
        /// </summary>
        [JsonProperty("ADDR")]
        public string Addr { get; set; }

        /// <summary>
        ///码垛条码
        /// </summary>
        [JsonProperty("BARCODE")]
        public string Barcode { get; set; }

        /// <summary>
        ///码垛条码数量
        /// </summary>
        [JsonProperty("COUNT")]
        public int Count { get; set; }
    }

    /// <summary>
    /// Barcode scan asking for a new instruction. ADDR echoes the SourceAddr that the upstream
    /// scheduler sent.
    /// </summary>
    public class BarcodeReqNewInstruct {
        /// <summary>
        ///仓库编码
        /// </summary>
        [JsonProperty("WAREHOUSE_CODE")]
        public string WarehouseCode { get; set; }
        /// <summary>
        ///地址 对应就是上游调度发给Wcs的 SourceAddr
        /// </summary>
        [JsonProperty("ADDR")]
        public string Addr { get; set; }
        /// <summary>
        ///托盘条码
        /// </summary>
        [JsonProperty("BARCODE")]
        public string Barcode { get; set; }
        /// <summary>
        ///箱条码
        /// </summary>
        [JsonProperty("SUBBARCODE")]
        public string SubBarcode { get; set; }
    }

    /// <summary>
    /// Like BarcodeReqNewInstruct plus measurements. All four are nullable, so a missing reading
    /// arrives as null rather than zero.
    /// </summary>
    public class WeightSizeReqNewInstruct {
        /// <summary>
        ///仓库编码
        /// </summary>
        [JsonProperty("WAREHOUSE_CODE")]
        public string WarehouseCode { get; set; }
        /// <summary>
        ///地址 对应就是上游调度发给Wcs的 SourceAddr
        /// </summary>
        [JsonProperty("ADDR")]
        public string Addr { get; set; }
        /// <summary>
        ///托盘条码
        /// </summary>
        [JsonProperty("BARCODE")]
        public string Barcode { get; set; }
        /// <summary>
        ///箱条码
        /// </summary>
        [JsonProperty("SUBBARCODE")]
        public string SubBarcode { get; set; }
        /// <summary>
        ///重量
        /// </summary>
        [JsonProperty("WEIGHT")]
        public decimal? Weight { get; set; }
        /// <summary>
        ///长度
        /// </summary>
        [JsonProperty("L")]
        public decimal? Length { get; set; }
        /// <summary>
        ///宽度
        /// </summary>
        [JsonProperty("W")]
        public decimal? Width { get; set; }
        /// <summary>
        ///高度
        /// </summary>
        [JsonProperty("H")]
        public decimal? Height { get; set; }
    }

    /// <summary>
    /// Pallet reached a merge point; ADDR is the scheduler's SourceAddr.
    /// </summary>
    public class BarcodeArriveConfluence {
        /// <summary>
        ///仓库编码
        /// </summary>
        [JsonProperty("WAREHOUSE_CODE")]
        public string WarehouseCode { get; set; }

        /// <summary>
        ///地址 对应就是上游调度发给Wcs的 SourceAddr
        /// </summary>
        [JsonProperty("ADDR")]
        public string Addr { get; set; }

        /// <summary>
        ///托盘条码
        /// </summary>
        [JsonProperty("BARCODE")]
        public string Barcode { get; set; }
    }

    /// <summary>
    /// Same fields as BarcodeArriveConfluence, sent when the pallet reaches a check node.
    /// </summary>
    public class BarcodeArriveCheckNode {
        /// <summary>
        ///仓库编码
        /// </summary>
        [JsonProperty("WAREHOUSE_CODE")]
        public string WarehouseCode { get; set; }

        /// <summary>
        ///地址 对应就是上游调度发给Wcs的 SourceAddr
        /// </summary>
        [JsonProperty("ADDR")]
        public string Addr { get; set; }

        /// <summary>
        ///托盘条码
        /// </summary>
        [JsonProperty("BARCODE")]
        public string Barcode { get; set; }
    }

    /// <summary>
    /// State of one device applied to every route in ROUTE_ID; the JSON name is singular but the
    /// value is a list.
    /// </summary>
    public class RouteState {
        /// <summary>
        ///仓库编码
        /// </summary>
        [JsonProperty("WAREHOUSE_CODE")]
        public string WarehouseCode { get; set; }

        /// <summary>
        ///设备编码
        /// </summary>
        [JsonProperty("DEVICE_CODE")]
        public string DeviceCode { get; set; }

        /// <summary>
        ///状态
        /// </summary>
        [JsonProperty("STATE")]
        public string State { get; set; }

        /// <summary>
        ///路径编码集合
        /// </summary>
        [JsonProperty("ROUTE_ID")]
        public List<string> RouteIDS { get; set; }
    }

    /// <summary>
    /// Device status report. State and error code are free strings, not enums.
    /// </summary>
    public class DeviceInfo {
        /// <summary>
        ///仓库编码
        /// </summary>
        [JsonProperty("WAREHOUSE_CODE")]
        public string WarehouseCode { get; set; }

        /// <summary>
        ///设备编码
        /// </summary>
        [JsonProperty("DEVICE_CODE")]
        public string DeviceCode { get; set; }

        /// <summary>
        ///状态
        /// </summary>
        [JsonProperty("STATE")]
        public string State { get; set; }

        /// <summary>
        ///错误代码
        /// </summary>
        [JsonProperty("ERRORCODE")]
        public string ErrorCode { get; set; }
    }
    /// <summary>
    /// Cell exception report. FLG picks the case: 0 and 1 require a barcode, 2 does not.
    /// </summary>
    [Serializable]
    public class CellException {

        /// <summary>
        ///仓库编码
        /// </summary>
        [JsonProperty("WAREHOUSE_CODE")]
        public string WarehouseCode { get; set; }

        /// <summary>
        ///flg为0时对空异常处理
        ///flg为1时对托盘找到异常处理
        ///flg为2时对托盘条码位置异常处理
        /// </summary>
        [JsonProperty("FLG")]
        public int Flg { get; set; }

        /// <summary>
        ///flg为0时托盘条码或者箱条码必传
        ///flg为1时托盘条码或者箱条码必传
        ///flg为2时托盘条码非必传
        /// </summary>
        [JsonProperty("PACKAGE_BARCODE")]
        public string Barcode { get; set; }
    }
    
}

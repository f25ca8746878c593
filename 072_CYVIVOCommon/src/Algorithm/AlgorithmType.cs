using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Algorithm
{
  /// <summary>
  ///   算法类型。
  /// </summary>
  public enum AlgorithmType
  {
    /// <summary>
    ///   通用。
    /// </summary>
    [Label("通用")] Common = 0,
    /// <summary>
    /// 产品条码。
    /// </summary>
    [Label("产品条码")] Barcode = 1,
    /// <summary>
    /// 物料标签。
    /// </summary>
    [Label("物料标签")] Label = 2,
    /// <summary>
    /// 包装规则。
    /// </summary>
    [Label("包装规则")] Packing = 3,
    /// <summary>
    /// 工单规则。
    /// </summary>
    [Label("工单规则")] WorkOrder = 4,
    /// <summary>
    /// 驻厂检验单规则。
    /// </summary>
    [Label("驻厂检验单规则")] ResidentBill = 5,
    /// <summary>
    /// 来料检验单规则。
    /// </summary>
    [Label("来料检验单规则")] IqcBill = 6,
    /// <summary>
    /// 设备规则。
    /// </summary>
    [Label("设备规则")] Equipment = 7,
    /// <summary>
    /// 流程卡。
    /// </summary>
    [Label("流程卡")] FlowCard = 8,
    /// <summary>
    /// 其它。
    /// </summary>
    [Label("其它")] Other = 999,
    /// <summary>
    /// Declared after Other but given 128, so sorting by value puts it before Other.
    /// </summary>
    [Label("实体编码")] Entity = 128,
    /// <summary>
    /// 编码项、编码段、自定义算法、自定义编码、实体编码段、预置（按位取值，可组合）。
    /// </summary>
    [Label("编码项")] CodeItem = 256,
    [Label("编码段")] CodeSegment = 512,
    [Label("自定义算法")] CustomAlgorithm = 1024,
    [Label("自定义编码")] CustomeCode = 2048,
    [Label("实体编码段")] EntityCodeSegment = 4096,
    [Label("预置")] Preset = 8192,
    [Label("ERP供应商编码")] ErpSupplierCode = 16384
  }
}

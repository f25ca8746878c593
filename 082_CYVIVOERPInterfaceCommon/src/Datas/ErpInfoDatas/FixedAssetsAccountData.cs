using System;

namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas
{
    /// <summary>
    /// Fixed asset master record. The values are non-nullable decimals and default to 0 when
    /// absent.
    /// </summary>
    [Serializable]
    public class FixedAssetsAccountData :ErpInfoData
    {


        /// <summary>
        /// 厂家
        /// </summary>
        public string Manufacturer { get; set; }

        /// <summary>
        /// 工厂编码
        /// </summary>
        public string FactoryCode { get; set; }

        /// <summary>
        /// 工厂名称
        /// </summary>
        public string FactoryName { get; set; }

        /// <summary>
        /// 管理员
        /// </summary>
        public string Administrator { get; set; }

        /// <summary>
        /// 原资产价值
        /// </summary>
        public decimal OriginalAssetsValue { get; set; }

        /// <summary>
        /// 折旧后剩余价值
        /// </summary>
        public decimal DepreciationResidualValue { get; set; }

        /// <summary>
        /// 成本中心代码
        /// </summary>
        public string CostCenterCode { get; set; }

        /// <summary>
        /// 成本中心
        /// </summary>
        public string CostCenter { get; set; }

        /// <summary>
        /// 固定资产转移日期
        /// </summary>
        public DateTime FixedAssetsTransferDate { get; set; }




        /// <summary>
        /// 资产类型
        /// </summary>
        public int AssetsType { get; set; }

        /// <summary>
        /// 资产类型描述
        /// </summary>
        public string AssetsTypeDes { get; set; }

        /// <summary>
        /// 设备数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }
        /// <summary>
        /// 类别代码
        /// </summary>
        public string AssetsTypeCode { get; set; }

    }
}

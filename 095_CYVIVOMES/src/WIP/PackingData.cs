using System;
using System.Collections.Generic;
using CYVIVO.MES.PackingPrints;
using CYVIVO.Packages.Packages;
using CYVIVO.Packages.Packings.Enums;

namespace CYVIVO.MES.WIP
{
    /// <summary>
    /// 包装采集的数据：扫描的包装单位、自动包装与打印方式、扫入的预打印包装号和指定的外层包装
    /// </summary>
    [Serializable]
    public class PackingData
    {
        /// <summary>
        /// 自动包装方式
        /// </summary>
        public AutoDoPackingMode PackingMode { get; set; }

        /// <summary>
        /// 本次扫描条码的包装单位（空或主单位为产品条码）
        /// </summary>
        public PackingUnit CurrentPackingUnit { get; set; }

        /// <summary>
        /// 包装号打印方式
        /// </summary>
        public PrintMode PrintMode { get; set; }

        /// <summary>
        /// 扫入的预打印包装号（按扫描顺序取用）
        /// </summary>
        public Queue<string> ScannedPackageNos { get; set; } = new Queue<string>();

        /// <summary>
        /// 装入的外层包装关系
        /// </summary>
        public double? OuterPackingRelationId { get; set; }
    }
}

/*
 * Staging row for a product BOM detail downloaded from the ERP. It adds only a Remark string on
 * top of the download fields it inherits from DownloadBaseEntity.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    /// <summary>
    /// 产品BOM明细中间表：从 ERP 下载的产品BOM明细
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("产品BOM明细中间表")]
    public class ProductBomDetailInf : DownloadBaseEntity
    {
        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ProductBomDetailInf>.Register(e => e.Remark);
        public string Remark { get => GetProperty(RemarkProperty); set => SetProperty(RemarkProperty, value); }
    }
}

/*
 * Staging row for an outbound shipping order detail downloaded from the ERP. It adds only a Remark
 * string on top of the download fields it inherits from DownloadBaseEntity.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    /// <summary>
    /// 出库单明细中间表：从 ERP 下载的出库单明细
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("出库单明细中间表")]
    public class ShippingOrderDetailInf : DownloadBaseEntity
    {
        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ShippingOrderDetailInf>.Register(e => e.Remark);
        public string Remark { get => GetProperty(RemarkProperty); set => SetProperty(RemarkProperty, value); }
    }
}

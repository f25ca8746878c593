using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    /// <summary>
    /// 产品BOM中间表：从 ERP 下载的产品BOM
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("产品BOM中间表")]
    public class ProductBomInf : DownloadBaseEntity
    {    }
}

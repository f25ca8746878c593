using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    /// <summary>
    /// 库位中间表：从 ERP 下载的库位
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("库位中间表")]
    public class StorageLocationInf : DownloadBaseEntity
    {    }
}

using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Storages
{
    /// <summary>
    /// 储位安全属性值（表 STO_SAF_PRO_VAL，删除时保留为幻象记录）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("储位安全属性值")]
    public class StorageSaftyPropertyValue : DataEntity
    {
    }
}

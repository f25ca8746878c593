using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WIP.Repairs
{
    /// <summary>
    /// 维修测量记录（表 WIP_MEASURE_RECORD，删除时保留为幻象记录）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("测量记录")]
    public class MeasureRecord : DataEntity
    {
    }
}

using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WIP.Configs
{
    /// <summary>
    /// 资源工位：WIP 配置按工位分类时的分类实体（即工艺工位）
    /// </summary>
    [Serializable]
    [Label("资源工位")]
    public class ResourceStation : CYVIVO.Tech.Stations.Station
    {
    }
}

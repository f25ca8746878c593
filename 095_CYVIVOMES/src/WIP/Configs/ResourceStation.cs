/*
 * Lets a technology Station act as the category entity for WIP configurations.
 */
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
        /// <summary>
        /// 工艺工位作为配置分类的资源工位（同一 Id）
        /// </summary>
        public static ResourceStation Find(CYVIVO.Tech.Stations.Station station)
        {
            // No lookup happens here: a new object copies only Id, Code and Name, and a null input
            // gives null.
            return station == null ? null : new ResourceStation { Id = station.Id, Code = station.Code, Name = station.Name };
        }
    }
}

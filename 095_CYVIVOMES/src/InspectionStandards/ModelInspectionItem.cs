using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.InspectionStandards
{
    /// <summary>
    /// 机型检验项目（表 WIP_INSPECTION_ITEM，删除时保留为幻象记录）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("机型检验项目")]
    public class ModelInspectionItem : DataEntity
    {
    }
}

/*
 * Enumerates six bill source modules as int values 0 through 5, each tagged with a Label attribute
 * for display.
 */
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.Andon.Andons.Enum
{
    public enum BillModels : int
    {
        [Label("计划排产")] APS = 0,
        [Label("生产工艺")] MES = 1,
        [Label("仓储物流")] WMS = 2,
        [Label("质量管理")] QMS = 3,
        [Label("设备能源")] EDO = 4,
        [Label("设备数采")] SCADA = 5
    }
}

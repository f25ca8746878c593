/*
 * Sowing modes numbered from 1, so default(SowType), which is 0, matches no named member.
 */
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Commom
{
    /// <summary>
    /// 播种方式
    /// </summary>
    public enum SowType
    {
        [Label("播种墙")]
        播种墙 = 1,

        [Label("边收边播")]
        RecAndSow = 2,

        [Label("工位波次播种")]
        StationWaveSow = 3,
    }
}

/*
 * Production status of a lawn work report: producing (0) or finished (1).
 */
using System;
using CYVIVO.ObjectModel;


namespace CYVIVO.MES.LawnWorkReports
{
    [Flags]
    public enum StateEnum
    {
        [Label("生产中")]
        Producing = 0,
        [Label("已完成")]
        Producted = 1
    }
}

/*
 * Codes for daily factory report names and accounting group names used in lawn report data. Each
 * member is paired with a Chinese display label.
 */
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.LawnReportDatas
{
    /// <summary>
    /// 工厂日报表名称
    /// </summary>
    [Flags]
    public enum ReportNameEnum
    {
        [Label("国内工厂每日生产简报")]
        Report0 = 0,
        [Label("工业园造粒每日生产简报")]
        Report1 = 1,
    }

    /// <summary>
    /// 核算组织名称
    /// </summary>
    [Flags]
    public enum ProjectNameEnum
    {
        [Label("单织")]
        Project0 = 0,
        [Label("混织")]
        Project1 = 1,
        [Label("高密")]
        Project2 = 2,
        [Label("标准款(单织)")]
        Project3 = 3,
        [Label("标准款(混织)")]
        Project4 = 4,
        [Label("CYP(簇绒)")]
        Project5 = 5,
        [Label("丁苯背胶")]
        Project7 = 7,
        [Label("PU背胶")]
        Project8 = 8,
        [Label("标准草背胶")]
        Project9 = 9,
        [Label("PRT背胶")]
        Project10 = 10,
        [Label("PAD")]
        Project11 = 11,
        [Label("CYP")]
        Project12 = 12,
        [Label("胶线重跑数量")]
        Project13 = 13,
        [Label("超市草产量")]
        Project14 = 14,
        [Label("丁苯胶")]
        Project15 = 15,
        [Label("废丝造粒")]
        Project16 = 16,
        [Label("簇绒总产量")]
        Project17 = 17,
        [Label("背胶总产量")]
        Project18 = 18,
    }

    
}

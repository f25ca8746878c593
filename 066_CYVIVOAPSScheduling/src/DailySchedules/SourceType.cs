namespace CYVIVO.APS.Scheduling.DailySchedules
{
    using CYVIVO.ObjectModel;

    /// <summary>
    /// 数据来源
    /// </summary>
    public enum SourceType 
    {
        // 数据来源自MES
        [Label("MES")]
        MES = 0,
        // 数据来源自导入 
        [Label("导入")]
        IMPORT = 1,
        // 数据来源自自建
        [Label("自建")]
        MANUAL = 2,
    }
}

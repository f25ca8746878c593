namespace CYVIVO.MES.Scadas
{
    /// <summary>
    /// 产线状态（产线状态记录按数采点记录的状态）
    /// </summary>
    public enum LineStatus
    {
    }
}

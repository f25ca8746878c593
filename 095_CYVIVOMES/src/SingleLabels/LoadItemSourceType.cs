namespace CYVIVO.MES.SingleLabels
{
    /// <summary>
    /// 上料来源类型（上料记录、上料视图与工单不匹配异常里带出的来源条码的类型）
    /// </summary>
    public enum LoadItemSourceType
    {
    }
}

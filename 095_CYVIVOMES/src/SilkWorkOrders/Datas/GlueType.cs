namespace CYVIVO.MES.SilkWorkOrders.Datas
{
    /// <summary>
    /// 涂胶类型（提交标签时带入，标签上存它的显示名）
    /// </summary>
    public enum GlueType
    {
    }
}

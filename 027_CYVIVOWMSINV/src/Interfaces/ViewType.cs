namespace CYVIVO.WMS.INV.Interfaces
{
    /// <summary>
    /// 库存数据返回视图类型（InvFrozenController.ReturnOnhandData 的 type）
    /// </summary>
    public static class ViewType
    {
        /// <summary>
        /// 默认
        /// </summary>
        public const int Default = 0;

        /// <summary>
        /// 其他
        /// </summary>
        public const int OtherType = 1;
    }
}

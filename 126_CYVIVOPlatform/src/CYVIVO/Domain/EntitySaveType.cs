namespace CYVIVO.Domain
{
    /// <summary>
    /// 实体保存方式
    /// </summary>
    public enum EntitySaveType
    {
        /// <summary>实体连同子列表一起保存</summary>
        Normal = 0,
        /// <summary>只保存实体本身</summary>
        Single = 1
    }
}

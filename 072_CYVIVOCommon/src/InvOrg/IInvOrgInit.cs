namespace CYVIVO.Common.InvOrg
{
    /// <summary>
    /// 新建库存组织时初始化该组织的数据
    /// </summary>
    public interface IInvOrgInit
    {
        /// <summary>
        /// 初始化库存组织数据
        /// </summary>
        void InvOrgInitData();
    }
}

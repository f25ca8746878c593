namespace CYVIVO.Rbac.InvOrgs
{
    /// <summary>
    /// 库存组织服务
    /// </summary>
    public interface IInvOrg
    {
        /// <summary>
        /// 按库存组织编码取库存组织，不存在时为 null
        /// </summary>
        InvOrg GetById(int invOrgCode);
    }
}

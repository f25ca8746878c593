namespace CYVIVO.WorkFlow.Core.ActivityProperty
{
    /// <summary>
    /// 组织单元类型
    /// </summary>
    public enum OrganizationalUnitType
    {
        /// <summary>
        /// 组织
        /// </summary>
        OU = 0,

        /// <summary>
        /// 人员
        /// </summary>
        Person = 1,
    }
}

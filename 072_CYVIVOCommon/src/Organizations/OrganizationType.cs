using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Organizations
{
    /// <summary>
    ///   组织层级类型。
    /// </summary>
    public enum OrganizationType
    {
        /// <summary>
        ///   集团。
        /// </summary>
        [Label("集团")] Group = 0
    }
}

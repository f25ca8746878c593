/*
 * Integer inventory organisation number constants, each named after its own value.
 */
namespace CYVIVO.ZENNOTIA.BaseData
{
    /// <summary>
    /// 组织Number
    /// </summary>
    public class ZennotiaInvOrg
    {
        public const int InvOrgCode1020 = 1020;
        public const int InvOrgCode1010 = 1010;
        public const int InvOrgCode1610 = 1610;
    }
}

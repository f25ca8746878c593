/*
 * Lists the custom permission types that BasicAuth records and their lookup match on.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.ZENNOTIA.BaseData.Enums
{
    /// <summary>
    /// 权限类型
    /// </summary>
    public enum BasicAuthTypeEnum
    {
        [Label("配方下发")]
        PruductBatch,
    }
}

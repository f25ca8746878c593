/*
 * Adds IS_PHANTOM to the convention's list of properties excepted from column mapping, doing so
 * each time Intercept runs.
 */
using CYVIVO.Domain;

namespace CYVIVO.Common.Phantom
{
    /// <summary>
    /// 幽灵（逻辑删除）约定：IS_PHANTOM 不随实体的默认列映射，只有启用幽灵的实体
    /// （EnablePhantoms）才映射该列；查询时滤掉幽灵数据、删除时置幽灵标记由仓储完成。
    /// </summary>
    public class PhantomDataInterceptor
    {
        public static void Intercept()
        {
            EntityConvention.ExceptMapColumnProperties.Add(PhantomEntityExtension.IS_PHANTOMProperty);
        }
    }
}

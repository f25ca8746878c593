/*
 * Maps AuditTrailDetail to the AUDIT_TRAIL_DTL table with its properties. It widens the old and
 * new value columns to 1000, leaves IsDifferent unmapped, and enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.LogData;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.MED.Core.AuditTrails
{
    #region 对象关系映射元数据

    /// <summary>
    /// 审计追踪明细 配置
    /// </summary>
    internal class AuditTrailDetailConfig : EntityConfig<AuditTrailDetail>
    {
        /// <summary>
        /// 配置实体元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            // 对象关系映射
            Meta.MapTable("AUDIT_TRAIL_DTL").MapAllProperties();
            // 列
            Meta.Property(AuditTrailDetail.OldValueProperty).ColumnMeta.HasLength(1000);
            Meta.Property(AuditTrailDetail.NewValueProperty).ColumnMeta.HasLength(1000);
            // With no column, IsDifferent exists only on the in-memory object.
            Meta.Property(AuditTrailDetail.IsDifferentProperty).DontMapColumn();
            // 开启幻影
            Meta.EnablePhantoms();
        }
    }

    #endregion
}

/*
 * Registers INV_ORG_ID as a nullable int extension property on every Entity and wraps it in the
 * GetInvOrgId and SetInvOrgId extension methods, which read and write it through the entity's
 * managed property store.
 */
using System;

using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Common.InvOrg
{
    [CompiledPropertyDeclarer]
    public static class InvOrgIdExtension
    {
        /// <summary>
        /// 是否启用库存组织
        /// 在Expression中使用 @IsInvOrgIdEnabled 变量。
        /// </summary>
        public const string IsInvOrgIdEnabled = "@IsInvOrgIdEnabled";

        /// <summary>
        /// The metadata sets Serializable to false, which marks the value as excluded from the
        /// entity's serialized form.
        /// </summary>
        [Label("库存组织")]
        public static readonly Property<int?> INV_ORG_IDProperty = P<Entity>.RegisterExtension<int?>("INV_ORG_ID", typeof(InvOrgIdExtension),
            new PropertyMetadata<int?>() { Serializable = false });
        /// <summary>
        /// 库存组织ID
        /// </summary>
		public static int? GetInvOrgId(this Entity me)
        {
            return me.GetProperty(INV_ORG_IDProperty);
        }
        /// <summary>
        /// 设置库存组织ID
        /// </summary>
        public static void SetInvOrgId(this Entity me, int? value)
        {
            me.SetProperty(INV_ORG_IDProperty, value);
        }
    }
}

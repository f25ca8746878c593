/*
 * Loads and saves the route card of a product version. SaveProductRoutingInfo calls
 * GetWipProductRouting so that it updates an existing row instead of adding another.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.MES.WIP.Products
{
    /// <summary>
    /// 在制品工艺路线（流程卡）控制器
    /// </summary>
    public class WipProductRoutingController : DomainController
    {
        /// <summary>
        /// 取在制品版本的工艺路线，没有时返回 null
        /// </summary>
        public virtual WipProductRouting GetWipProductRouting(double versionId)
        {
            // FirstOrDefault returns null when the version has no route card, and only one row if
            // several match.
            return Query<WipProductRouting>().Where(p => p.VersionId == versionId).FirstOrDefault();
        }

        /// <summary>
        /// 保存在制品版本的工艺路线（已有时更新）
        /// </summary>
        public virtual WipProductRouting SaveProductRoutingInfo(WipProductVersion version, string layout, string runLayout, string remark)
        {
            if (version == null) throw new ArgumentNullException(nameof(version));
            // Reuses the row found for version.Id, or creates one with only VersionId set. Layout,
            // runLayout and remark then overwrite that row, even when they are null.
            var routing = GetWipProductRouting(version.Id) ?? new WipProductRouting { VersionId = version.Id };
            routing.Layout = layout;
            routing.RunLayout = runLayout;
            routing.Remark = remark;
            RepositoryFactory.Save(routing);
            return routing;
        }
    }
}

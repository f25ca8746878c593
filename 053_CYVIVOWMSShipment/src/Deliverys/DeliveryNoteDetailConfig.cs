using System;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Shipment.Deliverys
{
	/// <summary>
    ///交货单需求明细 的实体定义
    /// </summary>
	///
    /// 继承此类，可使用配置扩展方法定制当前实体的元数据
    /// 以下类和方法均为框架内置可供使用的扩展方法：
    /// <see cref="EntityMetaPhantomExtension.EnablePhantoms(IEntityMeta)" />
    /// <see cref="AuditMetaExtension.EnableAudit(IEntityMeta)" />
    /// <see cref="AuditMetaExtension.EnableIsArchived(IEntityMeta)" />
    /// <see cref="MetaExtension.MapEntityType(IEntityMeta, Type)" />
    /// <see cref="MetaExtension.MapView(IEntityMeta, string, bool)" />
    /// <see cref="MetaExtension.MapProperty(IEntityMeta, string, string)" />
    /// <see cref="MetaExtension.MapAllProperties(IEntityMeta)" />
    /// <see cref="MetaExtension.MapTable(IEntityMeta, string)" />
    /// <see cref="ProjectExtentions.Map(EntityConfigContext)" />
    /// <see cref="ProjectExtentions.EnableFilter(EntityConfigContext, DependencyProperty[])" />
    /// <see cref="BaseDataMetaExtentions.EnableSeedData(EntityConfigContext)" />
    /// <see cref="BaseDataMetaExtentions.EnableCode(EntityConfigContext)" />
    /// <see cref="BaseDataMetaExtentions.EnableTree(EntityConfigContext, string)" />
    /// <see cref="BaseDataMetaExtentions.EnableName(EntityConfigContext)" />
    /// <see cref="WorkflowMetaExtension.EnableWorkflow(IEntityMeta)" />
    /// <see cref="WorkflowMetaExtension.EnableWorkflow(IEntityMeta, string)" />
    /// <see cref="WorkflowMetaExtension.AssignWorkflow(IEntityMeta, string, string)" />
    internal class DeliveryNoteDetailConfig :
		EntityConfig<DeliveryNoteDetail>
    {
        /// <summary>
        /// Maps every registered property onto the DELIVERY_NOTE_DTL table. A new property added to
        /// the entity is mapped automatically, so it needs a matching column there.
        /// </summary>
        protected override void ConfigMeta()
		{
			Meta.MapTable("DELIVERY_NOTE_DTL").MapAllProperties();
			// Turns on phantom (soft-delete) support for these lines, as provided by the
			// framework's EnablePhantoms extension.
			Meta.EnablePhantoms();
        }
    }
}

/*
 * Holds the module setting used when work orders generate task orders: an optional workshop and an
 * optional resource. The config class returns a default value with neither reference assigned. The
 * value class keeps each choice as a nullable id plus a reference property registered against that
 * id, so the id and the entity always describe the same record.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders.Configs
{
	/// <para>工单生成任务单配置</para>
	[DisplayName("工单生成任务单配置")]
	[Description("工单生成任务单配置")]
	public class WoDispatchConfig : ModuleConfig<WoDispatchConfigValue>
	{/// <summary>
		/// 默认值
		/// </summary>
		public override WoDispatchConfigValue DefaultValue
		{
			// Returns the same instance on every call, so changes made to it persist for this
			// config object.
			get
			{
				return defaultValue;
			}
		}
		/// <summary>
		/// Created without setting any property, so by default no workshop or resource is chosen.
		/// </summary>
		private readonly WoDispatchConfigValue defaultValue = new WoDispatchConfigValue();
	}

    /// <para>工单生成任务单配置</para>
    [Serializable]
    [RootEntity]
    [Label("工单生成任务单配置")]
    public class WoDispatchConfigValue : ConfigValue
    {
        #region 车间
        /// <summary>
        /// 车间
        /// </summary>
        [Label("车间")]
        public static readonly Domain.IRefIdProperty WorkShopIdProperty =
			P<WoDispatchConfigValue>.RegisterRefId(e => e.WorkShopId);
		/// <summary>
		/// Nullable id read through GetRefNullableId; null means no workshop has been configured.
		/// </summary>
		public double? WorkShopId
		{
			get { return GetRefNullableId(WorkShopIdProperty); }
			set { SetRefNullableId(WorkShopIdProperty, value); }
		}
		/// <summary>
		/// 车间
		/// </summary>
		[Label("车间")]
        public static readonly Domain.RefEntityProperty<CYVIVO.Resources.Enterprises.Enterprise> WorkShopProperty = P<WoDispatchConfigValue>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);
        /// <summary>
        /// Typed as Enterprise, so the workshop is picked from enterprise records, and its value
        /// follows WorkShopIdProperty.
        /// </summary>
        public CYVIVO.Resources.Enterprises.Enterprise WorkShop
		{
			get { return GetRefEntity(WorkShopProperty); }
			set { SetRefEntity(WorkShopProperty, value); }
		}
		#endregion

		#region
		/// <summary>
		/// 资源
		/// </summary>
		[Label("资源")]
		public static readonly Domain.IRefIdProperty ResourceIdProperty =
			P<WoDispatchConfigValue>.RegisterRefId(e => e.ResourceId);
		/// <summary>
		/// Nullable id; null leaves the resource unset while a workshop may still be given.
		/// </summary>
		public double? ResourceId
		{
			get { return GetRefNullableId(ResourceIdProperty); }
			set { SetRefNullableId(ResourceIdProperty, value); }
		}
		/// <summary>
		/// 资源
		/// </summary>
		[Label("资源")]
        public static readonly Domain.RefEntityProperty<CYVIVO.Resources.WipResources.WipResource> ResourceProperty = P<WoDispatchConfigValue>.RegisterRef(e => e.Resource, ResourceIdProperty);
        /// <summary>
        /// Resolves a WipResource from ResourceIdProperty, and assigning it updates the stored id.
        /// </summary>
        public CYVIVO.Resources.WipResources.WipResource Resource
		{
			get { return GetRefEntity(ResourceProperty); }
			set { SetRefEntity(ResourceProperty, value); }
		}
		#endregion
	}
}

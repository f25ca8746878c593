/*
 * Child view-model row under a GlobalConfig, linked by a string parent id, that hands its parent
 * to the base class as the ConfigViewModel.
 */
namespace CYVIVO.Common.Configs.Global
{
    using System;
    using ManagedProperty;
    using CYVIVO.Domain;
    using CYVIVO.ObjectModel;
    using CYVIVO.Services;

    [Serializable]
    [ChildEntity]
    [Label("全局配置项明细")]
    public class GlobalConfigDetail : ConfigDetailViewModel
    {
        [Label("全局配置项Id")]
        public static readonly IRefIdProperty GlobalConfigIdProperty = P<GlobalConfigDetail>.RegisterRefId<string>(e => e.GlobalConfigId, ReferenceType.Parent);

        public string GlobalConfigId
        {
            get { return (string)GetRefId(GlobalConfigIdProperty); }
            set { SetRefId(GlobalConfigIdProperty, value); }
        }

        public static readonly RefEntityProperty<GlobalConfig> GlobalConfigProperty = P<GlobalConfigDetail>.RegisterRef<GlobalConfig>(e => e.GlobalConfig, GlobalConfigIdProperty);

        [Label("全局配置项")]
        public GlobalConfig GlobalConfig
        {
            get { return GetRefEntity(GlobalConfigProperty); }
            set { SetRefEntity(GlobalConfigProperty, value); }
        }

        /// <summary>
        /// The base class reads its ConfigViewModel from here, so this detail works against
        /// whatever GlobalConfig the parent reference currently resolves to.
        /// </summary>
        public override ConfigViewModel ConfigViewModel => this.GlobalConfig;
    }
}

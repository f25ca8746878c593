/*
 * Defines the root sync-configuration entity, its table mapping, and a criteria type used to
 * search configurations. A configuration stores a name, a description, application credentials,
 * target table identifiers, a view name, a sync type, a sync time kept as text, and a status. It
 * owns its field-mapping rows through a child list. The criteria carries a name, a description and
 * an optional status, and its Fetch passes the whole criteria object to
 * SmomFeiShuController.GetFeiShuData to obtain the result list. The class attributes tie the
 * entity to FeishuWebConfig and to that criteria type.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Security;
using CYVIVO.Services;
using System;
using System.Linq.Expressions;


namespace CYVIVO.FeiShu.Trancefer.Trancefers
{
    #region Model Entity & Model Config
    /// <summary>
    /// SMOM回传飞书多维表格主配置表
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label(@"SMOM回传飞书多维表格主配置表")]
    [EntityWithConfig(typeof(FeishuWebConfig))]
    [ConditionQueryType(typeof(SmomFeishuSyncConfigCriteria))]
    public partial class SmomFeishuSyncConfig : DataEntity
    {
        #region Factory Methods
        #endregion
        #region Properties
        #region ConfigName

        [Label(@"配置名称")]
        public static readonly Property<string> ConfigNameProperty =
            P<SmomFeishuSyncConfig>.Register<string>(e => e.ConfigName);

        public string ConfigName
        {
            get { return GetProperty(ConfigNameProperty); }
            set { this.SetProperty(ConfigNameProperty, value); }
        }
        #endregion

        #region Description

        [Label("配置描述")]
        public static readonly Property<string> DescriptionProperty =
            P<SmomFeishuSyncConfig>.Register<string>(e => e.Description);

        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { this.SetProperty(DescriptionProperty, value); }
        }
        #endregion

        #region FeishuAppId

        [Label(@"飞书应用ID")]
        public static readonly Property<string> FeishuAppIdProperty =
            P<SmomFeishuSyncConfig>.Register<string>(e => e.FeishuAppId);

        public string FeishuAppId
        {
            get { return GetProperty(FeishuAppIdProperty); }
            set { this.SetProperty(FeishuAppIdProperty, value); }
        }
        #endregion

        #region FeishuAppSecret

        [Label(@"飞书应用密钥")]
        public static readonly Property<string> FeishuAppSecretProperty =
            P<SmomFeishuSyncConfig>.Register<string>(e => e.FeishuAppSecret);

        public string FeishuAppSecret
        {
            get { return GetProperty(FeishuAppSecretProperty); }
            set { this.SetProperty(FeishuAppSecretProperty, value); }
        }
        #endregion

        #region FeishuTableId

        [Label(@"飞书多维表格ID")]
        public static readonly Property<string> FeishuTableIdProperty =
            P<SmomFeishuSyncConfig>.Register<string>(e => e.FeishuTableId);

        public string FeishuTableId
        {
            get { return GetProperty(FeishuTableIdProperty); }
            set { this.SetProperty(FeishuTableIdProperty, value); }
        }
        #endregion

        #region FeishuAppToken

        [Label(@"飞书表格视图ID")]
        public static readonly Property<string> FeishuAppTokenProperty =
            P<SmomFeishuSyncConfig>.Register<string>(e => e.FeishuAppToken);

        public string FeishuAppToken
        {
            get { return GetProperty(FeishuAppTokenProperty); }
            set { this.SetProperty(FeishuAppTokenProperty, value); }
        }
        #endregion

        #region ViewName

        [Label(@"视图名称")]
        public static readonly Property<string> ViewNameProperty =
            P<SmomFeishuSyncConfig>.Register<string>(e => e.ViewName);

        public string ViewName
        {
            get { return GetProperty(ViewNameProperty); }
            set { this.SetProperty(ViewNameProperty, value); }
        }
        #endregion

        #region SyncType

        [Label(@"同步类型")]
        public static readonly Property<SyncTypeCategory> SyncTypeProperty =
            P<SmomFeishuSyncConfig>.Register<SyncTypeCategory>(e => e.SyncType);

        public SyncTypeCategory SyncType
        {
            get { return GetProperty(SyncTypeProperty); }
            set
            {
                this.SetProperty(SyncTypeProperty, value);
            }
        }
        #endregion

        #region SyncTime

        /// <summary>
        /// SyncTime is a free-text string: nothing in this entity parses or checks its format, so
        /// whatever reads it must handle that.
        /// </summary>
        [Label(@"同步时间")]
        public static readonly Property<string> SyncTimeProperty =
            P<SmomFeishuSyncConfig>.Register<string>(e => e.SyncTime);

        public string SyncTime
        {
            get { return GetProperty(SyncTimeProperty); }
            set { this.SetProperty(SyncTimeProperty, value); }
        }
        #endregion

        #region Status

        /// <summary>
        /// Non-nullable here, so each configuration has a status, while the criteria's Status below
        /// is nullable.
        /// </summary>
        [Label(@"状态")]
        public static readonly Property<StatusCategory> StatusProperty =
            P<SmomFeishuSyncConfig>.Register<StatusCategory>(e => e.Status);

        public StatusCategory Status
        {
            get { return GetProperty(StatusProperty); }
            set
            {
                this.SetProperty(StatusProperty, value);
            }
        }
        #endregion
        #region LazyLists

        /// <summary>
        /// Child list of mapping rows, linked back through SmomFeishuFieldMapping.ConfigId with
        /// ReferenceType.Parent. The property is read through GetLazyList and has no setter, so
        /// callers change the returned list instead of replacing it.
        /// </summary>
        [Label("明细")]
        public static readonly ListProperty<EntityList<SmomFeishuFieldMapping>> SmomFeishuFieldMappingListProperty
            = P<SmomFeishuSyncConfig>.RegisterList<EntityList<SmomFeishuFieldMapping>>
            (e => e.SmomFeishuFieldMappingList);

        public EntityList<SmomFeishuFieldMapping> SmomFeishuFieldMappingList
        { get { return GetLazyList(SmomFeishuFieldMappingListProperty); } }

        #endregion
        #endregion
    }


    /// <summary>
    /// SMOM回传飞书多维表格主配置表配置
    /// </summary>
    public partial class SmomFeishuSyncConfigConfig : EntityConfig<SmomFeishuSyncConfig>
    {
        #region Methods
        protected override void ConfigMeta()
        {
            // Maps to SMOM_FEISHU_SYNC_CONFIG with all registered properties. Besides
            // EnablePhantoms, which the mapping table also uses, this table adds EnableInvOrg, so
            // the parent and child tables are not configured identically.
            this.Meta.MapTable(@"SMOM_FEISHU_SYNC_CONFIG").MapAllProperties().EnableInvOrg().EnablePhantoms();
        }
        #endregion

    }


    #region ConditionEntity

    /// <summary>
    /// 飞书回传信息查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label(@"飞书查询信息回传查询")]
    public class SmomFeishuSyncConfigCriteria : Criteria
    {

        #region Factory Methods
        #endregion
        #region Properties
        #region ConfigName

        /// <summary>
        /// Criteria properties reuse the entity's property names but are registered separately on
        /// the criteria type, so adding a filter field needs its own registration here.
        /// </summary>
        [Label(@"配置名称")]
        public static readonly Property<string> ConfigNameProperty =
            P<SmomFeishuSyncConfigCriteria>.Register<string>(e => e.ConfigName);

        public string ConfigName
        {
            get { return GetProperty(ConfigNameProperty); }
            set { this.SetProperty(ConfigNameProperty, value); }
        }
        #endregion

        #region Description

        [Label(@"配置描述")]
        public static readonly Property<string> DescriptionProperty =
            P<SmomFeishuSyncConfigCriteria>.Register<string>(e => e.Description);

        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { this.SetProperty(DescriptionProperty, value); }
        }
        #endregion
        #region Status

        /// <summary>
        /// Nullable, unlike the entity's Status, so a search can leave status unset. How an unset
        /// value is treated is left to GetFeiShuData, which receives the whole criteria.
        /// </summary>
        [Label(@"状态")]
        public static readonly Property<StatusCategory?> StatusProperty =
            P<SmomFeishuSyncConfigCriteria>.Register<StatusCategory?>(e => e.Status);

        public StatusCategory? Status
        {
            get { return GetProperty(StatusProperty); }
            set
            {
                this.SetProperty(StatusProperty, value);
            }
        }
        #endregion

        #endregion
        /// <summary>
        /// Resolves SmomFeiShuController from the application's service container at call time and
        /// passes this criteria object to it, so the filter values set above reach the query only
        /// through that call. The result comes back as a non-generic EntityList.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<SmomFeiShuController>().GetFeiShuData(this);
        }
    }
    #endregion

    #endregion
}

/*
 * Declares ORM entities for a stored Feishu table configuration and for an equipment-account table
 * with its attachment rows, each paired with an EntityConfig that maps it to a database table.
 * FeishuEquipAccountAttachment is the child list of FeishuMoldAccount, and the attachment-sync job
 * finds molds by Code and appends rows to that list. FeishuTableConfigController finds a
 * configuration by app token, table id and view id, and creates and saves one when none matches.
 * FeishuTableController resolves SmomToFeishuSyncService and asks it to query one fixed table for
 * a given app token.
 */
using Newtonsoft.Json;
using CYVIVO.Api;
using CYVIVO.Common.Attachments;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;
using System.Linq;
using System.Linq.Expressions;
using Attachment = CYVIVO.Common.Attachments.Attachment;

namespace CYVIVO.FeiShu.Trancefer.FeiShu
{
    /// <summary>
    /// 飞书表格配置列表
    /// </summary>
    [Serializable]
    public class FeishuTableConfigList : EntityList<FeishuTableConfig> { }

    /// <summary>
    /// 飞书设备台账附件
    /// </summary>
    [ChildEntity]
    [Serializable]
    public class FeishuEquipAccountAttachment : CYVIVO.Common.Attachments.Attachment<FeishuMoldAccount>
    {
        #region IsEquipLogo

        /// <summary>
        /// IsEquipLogo属性定义。
        /// </summary>
        public static readonly Property<bool?> IsEquipLogoProperty = P<FeishuEquipAccountAttachment>.Register(e => e.IsEquipLogo);

        /// <summary>
        /// 获取或设置IsEquipLogo。
        /// </summary>
        public bool? IsEquipLogo
        {
            // Nullable, so a row can hold no value at all; the attachment job writes false for
            // every row it creates.
            get { return GetProperty<bool?>(IsEquipLogoProperty); }
            set { SetProperty(IsEquipLogoProperty, value); }
        }
        #endregion

    }

    /// <summary>
    /// 飞书设备台账附件配置
    /// </summary>
    internal class FeishuEquipAccountAttachmentConfig : AttachmentEntityConfig<FeishuEquipAccountAttachment>
    {
        /// <summary>
        /// 配置实体元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            // The base attachment configuration runs first; the lines after it then set the table,
            // the excluded column and the discriminator for this type.
            base.ConfigMeta();
            Meta.MapTable("EMS_EQUIP_ACCOUNT_ATT").MapAllProperties();
            // The Content property gets no column, so file bytes are not kept in this table; the
            // sync job stores bytes through AttachmentController.FileStorage and records only
            // FilePath here.
            Meta.DontMapColumn(Meta.Property(Attachment.ContentProperty));
            // The discriminator is enabled with the same table name that the parent
            // FeishuMoldAccount maps to.
            Meta.EnableDiscriminator("EMS_EQUIP_ACCOUNT");
        }
    }

    /// <summary>
    /// 飞书模具台账（映射到ems_equip_account表）
    /// </summary>
    [Serializable]
    [RootEntity]
    public class FeishuMoldAccount : Entity<double>
    {
        #region Code
        /// <summary>
        /// Code属性定义。
        /// </summary>
        public static readonly Property<string> CodeProperty = P<FeishuMoldAccount>.Register(e => e.Code);

        /// <summary>
        /// 获取或设置Code。
        /// </summary>
        public string Code
        {
            // The sync job matches molds to Feishu records by comparing this value with the text
            // taken from the record's code field; a mold with an empty Code is never matched.
            get { return GetProperty<string>(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        #endregion

        #region AttachmentList
        /// <summary>
        /// AttachmentList属性定义。
        /// </summary>
        public static readonly ListProperty<EntityList<FeishuEquipAccountAttachment>> AttachmentListProperty = P<FeishuMoldAccount>.RegisterList(e => e.AttachmentList);

        /// <summary>
        /// 获取或设置AttachmentList。
        /// </summary>
        public EntityList<FeishuEquipAccountAttachment> AttachmentList
        {
            // There is no setter, and the list is loaded on first read; the sync job eager-loads
            // it together with the molds because it scans existing file names.
            get { return GetLazyList<EntityList<FeishuEquipAccountAttachment>>(AttachmentListProperty); }
        }

        #endregion
    }

    /// <summary>
    /// 飞书模具台账配置（映射到ems_equip_account表）
    /// </summary>
    internal class FeishuMoldAccountConfig : EntityConfig<FeishuMoldAccount>
    {
        /// <summary>
        /// 配置实体元数据。
        /// </summary>
        protected override void ConfigMeta()
        {
            // Maps to EMS_EQUIP_ACCOUNT and switches on EnableInvOrg and EnablePhantoms, the same
            // pair that FeishuTableConfigConfig enables.
            Meta.MapTable("EMS_EQUIP_ACCOUNT").MapAllProperties();
            Meta.EnableInvOrg();
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// 飞书表格基本配置表（仅存储表格基本信息）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("飞书表格配置")]
    [CriteriaQuery]
    public class FeishuTableConfig : DataEntity
    {
        #region FeishuAppToken
        /// <summary>
        /// FeishuAppToken 属性定义。
        /// </summary>
        [Label("App Token")]
        public static readonly Property<string> AppTokenProperty = P<FeishuTableConfig>.Register(e => e.AppToken);

        /// <summary>
        /// 获取或设置FeishuAppToken。
        /// </summary>
        public string AppToken
        {
            get { return this.GetProperty(AppTokenProperty); }
            set { this.SetProperty(AppTokenProperty, value); }
        }
        #endregion

        #region FeishuTableId
        /// <summary>
        /// FeishuTableId 属性定义。
        /// </summary>
        [Label("表格ID")]
        public static readonly Property<string> TableIdProperty = P<FeishuTableConfig>.Register(e => e.TableId);

        /// <summary>
        /// 获取或设置FeishuTableId。
        /// </summary>
        public string TableId
        {
            get { return this.GetProperty(TableIdProperty); }
            set { this.SetProperty(TableIdProperty, value); }
        }
        #endregion

        #region FeishuViewId
        /// <summary>
        /// FeishuViewId 属性定义。
        /// </summary>
        [Label("视图ID")]
        public static readonly Property<string> ViewIdProperty = P<FeishuTableConfig>.Register(e => e.ViewId);

        /// <summary>
        /// 获取或设置FeishuViewId。
        /// </summary>
        public string ViewId
        {
            get { return this.GetProperty(ViewIdProperty); }
            set { this.SetProperty(ViewIdProperty, value); }
        }
        #endregion

        #region FeishuConfigName
        /// <summary>
        /// FeishuConfigName 属性定义。
        /// </summary>
        [Label("配置名称")]
        public static readonly Property<string> ConfigNameProperty = P<FeishuTableConfig>.Register(e => e.ConfigName);

        /// <summary>
        /// 获取或设置FeishuConfigName。
        /// </summary>
        public string ConfigName
        {
            get { return this.GetProperty(ConfigNameProperty); }
            set { this.SetProperty(ConfigNameProperty, value); }
        }
        #endregion

        #region TableRecords
        /// <summary>
        /// TableRecords 属性定义。
        /// </summary>
        public static readonly ListProperty<FeishuTableRecordList> TableRecordsProperty = P<FeishuTableConfig>.RegisterList(e => e.TableRecords);

        /// <summary>
        /// 获取或设置子列表对象。
        /// </summary>
        public FeishuTableRecordList TableRecords
        {
            // Read-only, and loaded on first access like the other list properties in this file.
            get { return this.GetLazyList(TableRecordsProperty); }
        }
        #endregion
    }

    /// <summary>
    /// 飞书表格基本配置表配置类。
    /// </summary>
    internal class FeishuTableConfigConfig : EntityConfig<FeishuTableConfig>
    {
        /// <summary>
        /// 配置实体元数据。
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("SMOM_FEISHU_TABLE_CONFIG").MapAllProperties();

            Meta.EnableInvOrg().EnablePhantoms();
        }
    }
    /// <summary>
    /// 飞书表格基本配置表控制器
    /// </summary>
    public class FeishuTableConfigController : DomainController
    {
        /// <summary>
        /// 保护型构造方法
        /// </summary>
        protected FeishuTableConfigController() { }

        /// <summary>
        /// 根据(AppToken, TableId ) 获取配置
        /// </summary>
        public virtual FeishuTableConfig GetByKey(string appToken, string tableId, string viewId = null)
        {
            // Both AppToken and TableId must match exactly, and the view filter is added after
            // this.
            var query = Query<FeishuTableConfig>()
                .Where(c => c.AppToken == appToken && c.TableId == tableId);

            // A null or empty viewId matches only configs that have no view, not configs with any
            // view: GetByKey("A", "T") skips a row stored with ViewId "v1".
            if (!string.IsNullOrEmpty(viewId))
            {
                query = query.Where(c => c.ViewId == viewId);
            }
            else
            {
                query = query.Where(c => c.ViewId == null || c.ViewId == string.Empty);
            }

            // Returns null when nothing matches; if several rows match, whichever row the query
            // yields first is returned.
            return query.FirstOrDefault();
        }

        /// <summary>
        /// 获取或创建配置（简化版）
        /// </summary>
        public virtual FeishuTableConfig GetOrCreateConfig(string appToken, string tableId, string viewId = null, string configName = null)
        {
            // Uses the same view rule as GetByKey, so a call without viewId never reuses a config
            // that has a view.
            var config = GetByKey(appToken, tableId, viewId);

            if (config == null)
            {
                // ConfigName falls back to appToken and tableId joined by an underscore, so "A"
                // and "T" give "A_T". ViewId is stored as passed, and both null and "" are found
                // again by GetByKey's empty-view branch.
                config = new FeishuTableConfig
                {
                    AppToken = appToken,
                    TableId = tableId,
                    ViewId = viewId,
                    ConfigName = configName ?? $"{appToken}_{tableId}"
                };
                // Saved at once, so the next call with the same key finds this row instead of
                // creating another.
                RepositoryFactory.Save(config);
            }

            return config;
        }
    }

    /// <summary>
    /// 飞书表格控制器
    /// </summary>
    public class FeishuTableController : DomainController
    {

        /// <summary>
        /// 获取多维表格元信息
        /// </summary>
        [ApiService]
        public virtual void GetTableAppMeta(string appToken)
        {
            var controller = AppRuntime.Service.Resolve<SmomToFeishuSyncService>();
            // Asks the sync service to query one fixed table id with the caller's app token.
            var resposne = controller.QueryFeishuTable("tbloGIGoTdHKPKDu", appToken);
        }

    }
}

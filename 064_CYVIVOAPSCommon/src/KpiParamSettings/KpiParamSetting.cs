/*
 * Stores KPI display settings per user and KPI type in the APS_KPI_SETTING table, and reads or
 * replaces them as a set. KpiParamSetting is the persisted entity, KpiParamSettingConfig maps it
 * to the table, and KpiParamSettingController converts between the entity and KpiParamSettingInfo.
 * Reading filters on user id and type. Saving deletes every row for that pair and inserts the new
 * list inside one transaction scope, so a save always replaces and never merges.
 */
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.KpiParamSettings;
using CYVIVO.MetaModel;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using System.Linq;
using CYVIVO.Core.Common.Controllers;
using System.ComponentModel;
using CYVIVO.Data.Transaction;

namespace CYVIVO.APS.Common.KpiParamSettings
{
    /// <summary>
    /// One row per KPI entry for a user and KpiParamType; IdentityId and KpiParamType together
    /// select the set that the controller reads and replaces.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("KPI参数配置")]
    public class KpiParamSetting : DataEntity
    {

        /// <summary>
        /// 摘要:
        /// 用户ID
        /// </summary>
        [Label("用户ID")]
        public static readonly Property<Double> IdentityIdProperty = P<KpiParamSetting>.Register(e => e.IdentityId);
        public Double IdentityId
        {
            get { return GetProperty(IdentityIdProperty); }
            set { SetProperty(IdentityIdProperty, value); }
        }

        /// <summary>
        /// KPI执行编码
        /// </summary>
        [Label("Kpi执行编码")]
        public static readonly Property<String> KpiExecuteCodeProperty = P<KpiParamSetting>.Register(e => e.KpiExecuteCode);
        public String KpiExecuteCode
        {
            get { return GetProperty(KpiExecuteCodeProperty); }
            set { SetProperty(KpiExecuteCodeProperty, value); }
        }

        /// <summary>
        /// 标题
        /// </summary>
        [Label("标题")]
        public static readonly Property<String> CaptionProperty = P<KpiParamSetting>.Register(e => e.Caption);
        public String Caption
        {
            get { return GetProperty(CaptionProperty); }
            set { SetProperty(CaptionProperty, value); }
        }

        /// <summary>
        /// 组别
        /// </summary>
        [Label("分组")]
        public static readonly Property<String> CategoryProperty = P<KpiParamSetting>.Register(e => e.Category);
        public String Category
        {
            get { return GetProperty(CategoryProperty); }
            set { SetProperty(CategoryProperty, value); }
        }

        /// <summary>
        /// 描述
        /// </summary>
        [Label("描述")]
        public static readonly Property<String> DescriptionProperty = P<KpiParamSetting>.Register(e => e.Description);
        public String Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// 序列
        /// </summary>
        [Label("序列")]
        public static readonly Property<Int32> SequenceProperty = P<KpiParamSetting>.Register(e => e.Sequence);
        public Int32 Sequence
        {
            get { return GetProperty(SequenceProperty); }
            set { SetProperty(SequenceProperty, value); }
        }

        /// <summary>
        /// 是否显示百分比
        /// </summary>
        [Label("是否显示百分比")]
        public static readonly Property<bool> IsShowPercentProperty = P<KpiParamSetting>.Register(e => e.IsShowPercent);
        public bool IsShowPercent
        {
            get { return GetProperty(IsShowPercentProperty); }
            set { SetProperty(IsShowPercentProperty, value); }
        }

        /// <summary>
        /// KPI参数类型
        /// </summary>
        [Label("KPI参数类型")]
        public static readonly Property<KpiParamType> KpiParamTypeProperty = P<KpiParamSetting>.Register(e => e.KpiParamType);
        public KpiParamType KpiParamType
        {
            get { return GetProperty(KpiParamTypeProperty); }
            set { SetProperty(KpiParamTypeProperty, value); }
        }

    }


    internal class KpiParamSettingConfig : EntityConfig<KpiParamSetting>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property to a column of APS_KPI_SETTING.
            Meta.MapTable("APS_KPI_SETTING").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// Both methods are virtual and work on the whole set for one user and type, never on a single
    /// row.
    /// </summary>
    public class KpiParamSettingController : DomainController
    {
        /// <summary>
        /// 根据用户id 和kpi类型 获取对应的kpi参数设置
        /// </summary>
        /// <param name="identityId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public virtual List<Models.KpiParamSettingInfo> GetKpiParamSettingInfos(Double identityId, KpiParamType type)
        {
            // The query projects only six fields, so KpiParamType, IdentityId and Value are not
            // filled in the returned infos. No sort on Sequence is applied, so rows come back in
            // query order. ToList<KpiParamSettingInfo> turns the anonymous rows into infos, and
            // the second ToList copies that list.
            return this.Query<KpiParamSetting>().Where(p => p.IdentityId == identityId && p.KpiParamType == type)
.Select(p => new
{
    p.KpiExecuteCode,
    p.Caption,
    p.Category,
    p.Description,
    p.Sequence,
    p.IsShowPercent
}

).ToList<Models.KpiParamSettingInfo>().ToList<Models.KpiParamSettingInfo>();
        }

        /// <summary>
        /// 保存kpi设置参数
        /// </summary>
        /// <param name="identityId"></param>
        /// <param name="type"></param>
        /// <param name="kpiSettings"></param>
        public virtual void SaveKpiParamSeting(Double identityId, KpiParamType type, List<Models.KpiParamSettingInfo> kpiSettings)
        {
            // Entities are built before the database is touched, so a null kpiSettings throws here
            // and no rows are deleted. Each info's Value is not copied, and duplicates in the
            // input become separate rows.
            var settings = new EntityList<KpiParamSetting>();

            foreach (var kpi in kpiSettings)
            {
                var setting = new KpiParamSetting();
                setting.IdentityId = identityId;
                setting.KpiExecuteCode = kpi.KpiExecuteCode;
                setting.Caption = kpi.Caption;
                setting.Category = kpi.Category;
                setting.Description = kpi.Description;
                setting.Sequence = kpi.Sequence;
                setting.IsShowPercent = kpi.IsShowPercent;
                setting.KpiParamType = type;
                settings.Add(setting);
            }

            // Delete and insert share this scope: if either throws, the using block disposes the
            // scope without Complete, and neither change is kept.
            using (var scope = DbAccesserFactory.AutonomousTransactionScope(ApsCommonEntityDataProvider.ConnectionStringName))
            {
                // Removes every existing row for this user and type first. With an empty
                // kpiSettings list, the result is that all of that user's settings of this type
                // are cleared.
                DB.Delete<KpiParamSetting>().Where(p => p.IdentityId == identityId && p.KpiParamType == type).Execute();

                var commonController = AppRuntime.Service.Resolve<CommonController>();

                // Inserts the whole new list in one batch call through CommonController, resolved
                // from the service container.
                commonController.BatchInsertSave(settings, true);

                // The scope is marked complete only after both steps succeed.
                scope.Complete();
            }
        }
    }
}

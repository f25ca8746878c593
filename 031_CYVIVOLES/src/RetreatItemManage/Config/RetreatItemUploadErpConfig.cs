/*
 * Declares the module configuration for uploading production material returns to ERP. Its value
 * entity holds one nullable upload behavior, and the default value sets that behavior to
 * DisabledAll.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.ObjectModel;

namespace CYVIVO.LES.RetreatItemManage.Config
{
    /// <summary>
    /// 生产退料在线回传ERP配置
    /// </summary>
    [DisplayName("生产退料在线回传ERP配置")]
    [Description("配置退料单上传ERP是否需要同步，同步上传失败将导致退料单回滚")]
    public class RetreatItemUploadErpConfig : ModuleConfig<RetreatItemUploadErpConfigValue>
    {
        public override RetreatItemUploadErpConfigValue DefaultValue
        {
            // Each read builds a new instance, so a caller that changes the returned default does
            // not alter what later reads return.
            get => new RetreatItemUploadErpConfigValue()
            {
                UploadBehavior = UploadBehavior.DisabledAll
            };
        }
    }

    /// <summary>
    /// 生产退料在线回传ERP配置
    /// </summary>
    [Label("生产退料在线回传ERP配置")]
    [Serializable]
    [RootEntity]
    public class RetreatItemUploadErpConfigValue : ConfigValue
    {
        /// <summary>
        /// This static registered property backs the instance accessor below. Because it is
        /// nullable, a stored value can leave the behavior unset, which is distinct from
        /// DisabledAll.
        /// </summary>
        [Label("上传行为")]
        public static readonly Property<UploadBehavior?> UploadBehaviorProperty = P<RetreatItemUploadErpConfigValue>.Register(e => e.UploadBehavior);
        /// <summary>
        /// 上传行为
        /// </summary>
        public UploadBehavior? UploadBehavior { get => GetProperty(UploadBehaviorProperty); set => SetProperty(UploadBehaviorProperty, value); }
    }
}

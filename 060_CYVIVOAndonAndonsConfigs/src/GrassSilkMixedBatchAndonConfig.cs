/*
 * Declares the andon setting attached to the grass silk mixed batch application. Its value class
 * holds three separate andon links, SaveAndon, AuditAndon and TechAuditAndon; their labels name
 * the save, audit and submit steps. Each link is a pair: a nullable double id registered with
 * RegisterRefId, and an Andon reference registered against that id. Each id and its entity
 * therefore describe one stored link, and the three pairs are registered on separate properties.
 */
using System;
using CYVIVO.Andon.Andons;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using System.ComponentModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Andon.Andons.Configs
{
    /// <summary> 
    ///	草丝混批申请消息推送-安灯维护项
    /// </summary>
    [Description("草丝混批申请消息推送-安灯维护项")]
    [DisplayName("草丝混批申请消息推送-安灯维护项")]
    [ConfigForEntity(typeof(WMS.INV.MixedBatch.GrassSilkMixedBatch))]
    public class GrassSilkMixedBatchAndonConfig : ModuleConfig<GrassSilkMixedBatchAndonConfigValue>
    {
        /// <summary>
        /// The default value is built once for each config object, and every read returns that same
        /// instance.
        /// </summary>
        public override GrassSilkMixedBatchAndonConfigValue DefaultValue { get { return defaultValue; } }
        readonly GrassSilkMixedBatchAndonConfigValue defaultValue = new GrassSilkMixedBatchAndonConfigValue();
    }


    /// <summary>
 	/// 安灯维护项
 	/// </summary>
 	[Label("安灯维护")]
    [RootEntity]
    [Serializable]
    public class GrassSilkMixedBatchAndonConfigValue : ConfigValue    
    {

        /// <summary>
        /// 保存安灯维护
        /// </summary>
        [Label("保存安灯维护")] 
        public static readonly IRefIdProperty SaveAndonIdProperty = P<GrassSilkMixedBatchAndonConfigValue>.RegisterRefId<double>(e => e.SaveAndonId);
        /// <summary>
        /// 保存安灯维护
        /// </summary>
        public double? SaveAndonId
        {
            // Id of the save link. It may be null when no andon is chosen for saving.
            get { return GetRefNullableId(SaveAndonIdProperty); }
            set { SetRefNullableId(SaveAndonIdProperty, value); }
        }
 		
        /// <summary>
        ///  保存安灯维护
        /// </summary>
        public static readonly RefEntityProperty<Andon> SaveAndonProperty = P<GrassSilkMixedBatchAndonConfigValue>.RegisterRef(e => e.SaveAndon, SaveAndonIdProperty);
        /// <summary>
        ///  保存安灯维护
        /// </summary>
        public Andon SaveAndon
        {
            // Andon for the save link, looked up through SaveAndonProperty, which is keyed by
            // SaveAndonIdProperty.
            get { return GetRefEntity(SaveAndonProperty); }
            set { SetRefEntity(SaveAndonProperty, value); }
        }


        /// <summary>
        /// 审核安灯维护
        /// </summary>
        [Label("审核安灯维护")]
        public static readonly IRefIdProperty AuditAndonIdProperty = P<GrassSilkMixedBatchAndonConfigValue>.RegisterRefId<double>(e => e.AuditAndonId);
        /// <summary>
        /// 审核安灯维护
        /// </summary>
        public double? AuditAndonId
        {
            // Id of the audit link, kept on its own registered property apart from the save and
            // submit ids.
            get { return GetRefNullableId(AuditAndonIdProperty); }
            set { SetRefNullableId(AuditAndonIdProperty, value); }
        }

        /// <summary>
        /// 审核安灯维护
        /// </summary>
        public static readonly RefEntityProperty<Andon> AuditAndonProperty = P<GrassSilkMixedBatchAndonConfigValue>.RegisterRef(e => e.AuditAndon, AuditAndonIdProperty);
        /// <summary>
        /// 审核安灯维护
        /// </summary>
        public Andon AuditAndon
        {
            // Andon for the audit link, resolved through AuditAndonProperty.
            get { return GetRefEntity(AuditAndonProperty); }
            set { SetRefEntity(AuditAndonProperty, value); }
        }

        /// <summary>
        /// 提交安灯维护
        /// </summary>
        [Label("提交安灯维护")]
        public static readonly IRefIdProperty TechAuditAndonIdProperty = P<GrassSilkMixedBatchAndonConfigValue>.RegisterRefId<double>(e => e.TechAuditAndonId);
        /// <summary>
        /// 提交安灯维护 
        /// </summary>
        public double? TechAuditAndonId
        {
            // The display label for this id reads 提交 (submit), while the member is named
            // TechAuditAndonId, so screens and code refer to this link differently.
            get { return GetRefNullableId(TechAuditAndonIdProperty); }
            set { SetRefNullableId(TechAuditAndonIdProperty, value); }
        }

        /// <summary>
        /// 提交安灯维护 
        /// </summary>
        public static readonly RefEntityProperty<Andon> TechAuditAndonProperty = P<GrassSilkMixedBatchAndonConfigValue>.RegisterRef(e => e.TechAuditAndon, TechAuditAndonIdProperty);
        /// <summary>
        /// 提交安灯维护 
        /// </summary>
        public Andon TechAuditAndon
        {
            // Andon for the third link, keyed by TechAuditAndonIdProperty.
            get { return GetRefEntity(TechAuditAndonProperty); }
            set { SetRefEntity(TechAuditAndonProperty, value); }
        }
    }
}

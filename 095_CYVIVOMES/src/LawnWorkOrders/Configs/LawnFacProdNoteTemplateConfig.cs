/*
 * Registers a module configuration that holds one print template choice for the plan sign-off
 * document. The config class supplies a single default value object. The value entity stores the
 * template both as a double id and as an entity reference registered against that id, so both
 * accessors work on the same stored reference.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.Common.Prints;
namespace CYVIVO.MES.LawnWorkOrders.Configs
{
    /// <summary>
    /// 计划签单打印单据模板配置项
    /// </summary>
    [DisplayName("计划签单打印单据模板配置项")]
    [Description("用于计划签单打印单据模板配置")]
    public class LawnFacProdNoteTemplateConfig : ModuleConfig<LawnFacProdNoteTemplateConfigValue>
    {
        #region Field

        /// <summary>
        /// Built once per config object, so DefaultValue hands back this same instance each time.
        /// </summary>
        private readonly LawnFacProdNoteTemplateConfigValue defaultValue = new LawnFacProdNoteTemplateConfigValue();

        #endregion

        #region Property

        /// <summary>
        /// 默认配置值
        /// </summary>
        public override LawnFacProdNoteTemplateConfigValue DefaultValue
        {
            get
            {
                return defaultValue;
            }
        }
        #endregion
    }

    /// <summary>
    /// 计划签单打印单据模板配置实体
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("单据模板配置值")]
    public class LawnFacProdNoteTemplateConfigValue : ConfigValue
    {
        #region Field

        /// <summary>
        /// 单据模板
        /// </summary>
        [Label("单据模板")]
        public static readonly IRefIdProperty BillTemplateIdProperty = P<LawnFacProdNoteTemplateConfigValue>.RegisterRefId<double>(e => e.BillTemplateId);
        /// <summary>
        /// Must stay below BillTemplateIdProperty, because static initialisers run in order and
        /// this registration passes that field in.
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> BillTemplateProperty = P<LawnFacProdNoteTemplateConfigValue>.RegisterRef(e => e.BillTemplate, BillTemplateIdProperty);

        #endregion

        #region Property

        /// <summary>
        /// 单据模板
        /// </summary>
        public double? BillTemplateId
        {
            // Null when no bill template has been picked; the cast narrows the helper's result to
            // double?.
            get { return (double?)GetRefNullableId(BillTemplateIdProperty); }
            set { SetRefNullableId(BillTemplateIdProperty, value); }
        }
        public CYVIVO.Common.Prints.PrintTemplate BillTemplate
        {
            // Resolves the PrintTemplate through BillTemplateProperty, which is keyed by
            // BillTemplateId.
            get { return GetRefEntity<CYVIVO.Common.Prints.PrintTemplate>(BillTemplateProperty); }
            set { SetRefEntity(BillTemplateProperty, value); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// 计划签单打印单据模板配置实体
        /// </summary>
        public LawnFacProdNoteTemplateConfigValue()
            : base() { }

        #endregion
    }
}

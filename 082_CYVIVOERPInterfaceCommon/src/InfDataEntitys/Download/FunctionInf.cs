/*
 * Declares the staging entity for functional documents used in judgement. Its string registrations
 * cover type, number, description, event type, and the ERP feedback together with its type.
 * FunctionInfConfig maps them onto table INF_FUNCTION.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using System.ComponentModel.DataAnnotations;


namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [CYVIVO.ObjectModel.Label("功能性单据(判定中间表)")]
    public partial class FunctionInf : DownloadBaseEntity
    {
        [CYVIVO.ObjectModel.Label("类型")]
        public static readonly CYVIVO.Domain.Property<string> TypeProperty = P<FunctionInf>.Register(e => e.Type);

        [CYVIVO.ObjectModel.Label("编号")]
        public static readonly CYVIVO.Domain.Property<string> NumberProperty = P<FunctionInf>.Register(e => e.Number);

        [CYVIVO.ObjectModel.Label("描述")]
        public static readonly CYVIVO.Domain.Property<string> DescriptionProperty = P<FunctionInf>.Register(e => e.Description);

        [CYVIVO.ObjectModel.Label("事件类型")]
        public static readonly CYVIVO.Domain.Property<string> EventTypeProperty = P<FunctionInf>.Register(e => e.EventType);

        /// <summary>
        /// ERPFeedback and ERPFeedbackType hold the ERP response and its category as two separate
        /// string columns.
        /// </summary>
        [CYVIVO.ObjectModel.Label("ERP反馈")]
        public static readonly CYVIVO.Domain.Property<string> ERPFeedbackProperty = P<FunctionInf>.Register(e => e.ERPFeedback);

        [CYVIVO.ObjectModel.Label("ERP反馈类型")]
        public static readonly CYVIVO.Domain.Property<string> ERPFeedbackTypeProperty = P<FunctionInf>.Register(e => e.ERPFeedbackType);
    }

    internal class FunctionInfConfig : CYVIVO.MetaModel.EntityConfig<FunctionInf>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("INF_FUNCTION").MapAllProperties();
            // Runs after MapAllProperties and overrides only Description's column length, setting
            // it to 960. TransactionInfConfig applies the same value to its own Description.
            this.Meta.Property(FunctionInf.DescriptionProperty).ColumnMeta.HasLength(960);

            this.Meta.EnablePhantoms();
        }
    }
}

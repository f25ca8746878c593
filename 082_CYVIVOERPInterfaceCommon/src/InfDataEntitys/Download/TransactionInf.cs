/*
 * Declares the transaction staging entity used in judgement. It registers type, number,
 * description, material transaction type, and ERP feedback with its type, all as strings.
 * TransactionInfConfig maps them to table INF_TRANSACTION.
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
    [CYVIVO.ObjectModel.Label("交易(判定中间表)")]
    public partial class TransactionInf : DownloadBaseEntity
    {
        [CYVIVO.ObjectModel.Label("类型")]
        public static readonly CYVIVO.Domain.Property<string> TypeProperty = P<TransactionInf>.Register(e => e.Type);

        [CYVIVO.ObjectModel.Label("编号")]
        public static readonly CYVIVO.Domain.Property<string> NumberProperty = P<TransactionInf>.Register(e => e.Number);

        [CYVIVO.ObjectModel.Label("描述")]
        public static readonly CYVIVO.Domain.Property<string> DescriptionProperty = P<TransactionInf>.Register(e => e.Description);

        /// <summary>
        /// MaterialTransactionType stands where FunctionInf has EventType. The other registrations
        /// match FunctionInf's by name.
        /// </summary>
        [CYVIVO.ObjectModel.Label("物料收发类型")]
        public static readonly CYVIVO.Domain.Property<string> MaterialTransactionTypeProperty = P<TransactionInf>.Register(e => e.MaterialTransactionType);

        [CYVIVO.ObjectModel.Label("ERP反馈")]
        public static readonly CYVIVO.Domain.Property<string> ERPFeedbackProperty = P<TransactionInf>.Register(e => e.ERPFeedback);

        [CYVIVO.ObjectModel.Label("ERP反馈类型")]
        public static readonly CYVIVO.Domain.Property<string> ERPFeedbackTypeProperty = P<TransactionInf>.Register(e => e.ERPFeedbackType);
    }

    internal class TransactionInfConfig : CYVIVO.MetaModel.EntityConfig<TransactionInf>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("INF_TRANSACTION").MapAllProperties();
            // Description is given length 960, the same as FunctionInf. Changing one without the
            // other lets the two tables accept descriptions of different sizes.
            this.Meta.Property(TransactionInf.DescriptionProperty).ColumnMeta.HasLength(960);

            this.Meta.EnablePhantoms();
        }
    }
}

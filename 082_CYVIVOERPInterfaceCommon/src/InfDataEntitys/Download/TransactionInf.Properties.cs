/*
 * Instance accessors for the TransactionInf partial class. Each of its six string properties reads
 * and writes through GetProperty and SetProperty with the matching static descriptor on the class.
 * The layout matches FunctionInf, except that MaterialTransactionType takes the place of
 * EventType.
 */
namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    /// <summary>
    /// TransactionInf 的托管属性的读写访问器
    /// </summary>
    public partial class TransactionInf
    {
        /// <summary>
        /// Type
        /// </summary>
        public string Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// Number
        /// </summary>
        public string Number
        {
            get { return GetProperty(NumberProperty); }
            set { SetProperty(NumberProperty, value); }
        }

        /// <summary>
        /// Description
        /// </summary>
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// MaterialTransactionType
        /// </summary>
        public string MaterialTransactionType
        {
            // A plain string, so the transaction type is kept exactly as set, with no mapping to
            // an enum.
            get { return GetProperty(MaterialTransactionTypeProperty); }
            set { SetProperty(MaterialTransactionTypeProperty, value); }
        }

        /// <summary>
        /// ERPFeedback
        /// </summary>
        public string ERPFeedback
        {
            // ERPFeedback and ERPFeedbackType are independent strings. Setting the feedback text
            // does not set its type.
            get { return GetProperty(ERPFeedbackProperty); }
            set { SetProperty(ERPFeedbackProperty, value); }
        }

        /// <summary>
        /// ERPFeedbackType
        /// </summary>
        public string ERPFeedbackType
        {
            get { return GetProperty(ERPFeedbackTypeProperty); }
            set { SetProperty(ERPFeedbackTypeProperty, value); }
        }
    }
}

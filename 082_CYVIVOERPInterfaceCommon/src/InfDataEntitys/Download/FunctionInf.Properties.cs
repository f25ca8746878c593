/*
 * Instance accessors for the FunctionInf partial class. Each of its six string properties reads
 * and writes through GetProperty and SetProperty with the matching static descriptor declared on
 * the class, with no backing field and no conversion.
 */
namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    /// <summary>
    /// FunctionInf 的托管属性的读写访问器
    /// </summary>
    public partial class FunctionInf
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
        /// EventType
        /// </summary>
        public string EventType
        {
            get { return GetProperty(EventTypeProperty); }
            set { SetProperty(EventTypeProperty, value); }
        }

        /// <summary>
        /// ERPFeedback
        /// </summary>
        public string ERPFeedback
        {
            // ERPFeedback and ERPFeedbackType are plain strings. Whatever text is set is stored as
            // is, without being checked against a list of allowed types.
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

/*
 * Instance accessors for the SupplierInf partial class, each reading and writing through
 * GetProperty and SetProperty with the class's matching static descriptor. Code is the one
 * exception: it has no descriptor of its own and simply forwards to Number, so both names read and
 * write a single stored value. Every field here is a string, including the dates, status fields
 * and the actual-supplier flag, so values are stored as received with no parsing or validation.
 */
namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    /// <summary>
    /// SupplierInf 的托管属性的读写访问器
    /// </summary>
    public partial class SupplierInf
    {
        /// <summary>
        /// 编码（同 Number）
        /// </summary>
        public string Code
        {
            // Forwarding keeps Code and Number in step. Setting Code to "S001" makes Number return
            // "S001", and a later write to Number changes what Code returns.
            get { return Number; }
            set { Number = value; }
        }

        /// <summary>
        /// ShortName
        /// </summary>
        public string ShortName
        {
            get { return GetProperty(ShortNameProperty); }
            set { SetProperty(ShortNameProperty, value); }
        }

        /// <summary>
        /// Type
        /// </summary>
        public string Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// FForbidStatus
        /// </summary>
        public string FForbidStatus
        {
            // A string, not a bool or enum, so any text is accepted. Any comparison against this
            // field has to match the exact text stored.
            get { return GetProperty(FForbidStatusProperty); }
            set { SetProperty(FForbidStatusProperty, value); }
        }

        /// <summary>
        /// FEvtatroCgxd
        /// </summary>
        public string FEvtatroCgxd
        {
            // Stored as plain text like the other fields. The accessor adds no conversion.
            get { return GetProperty(FEvtatroCgxdProperty); }
            set { SetProperty(FEvtatroCgxdProperty, value); }
        }

        /// <summary>
        /// Number
        /// </summary>
        public string Number
        {
            // Number is the single stored value behind both Number and Code, so renaming or
            // removing NumberProperty affects both.
            get { return GetProperty(NumberProperty); }
            set { SetProperty(NumberProperty, value); }
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// Status
        /// </summary>
        public string Status
        {
            // Status, FForbidStatus and UsedStatus are three independent strings. Setting one does
            // not change the others.
            get { return GetProperty(StatusProperty); }
            set { SetProperty(StatusProperty, value); }
        }

        /// <summary>
        /// ContactAddress
        /// </summary>
        public string ContactAddress
        {
            get { return GetProperty(ContactAddressProperty); }
            set { SetProperty(ContactAddressProperty, value); }
        }

        /// <summary>
        /// CreateDate
        /// </summary>
        public string CreateDate
        {
            // Kept as text, so sorting or comparing it as a date needs a parse first. String order
            // matches date order only if the stored format happens to sort that way.
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// IsActualSupplier
        /// </summary>
        public string IsActualSupplier
        {
            // Also a string rather than a bool, so any test on it must compare against the exact
            // stored text.
            get { return GetProperty(IsActualSupplierProperty); }
            set { SetProperty(IsActualSupplierProperty, value); }
        }

        /// <summary>
        /// Creator
        /// </summary>
        public string Creator
        {
            get { return GetProperty(CreatorProperty); }
            set { SetProperty(CreatorProperty, value); }
        }

        /// <summary>
        /// Modifier
        /// </summary>
        public string Modifier
        {
            get { return GetProperty(ModifierProperty); }
            set { SetProperty(ModifierProperty, value); }
        }

        /// <summary>
        /// ModifyDate
        /// </summary>
        public string ModifyDate
        {
            // Text like CreateDate. It is also independent of the inherited nullable
            // LastUpdateDate, so the two can differ.
            get { return GetProperty(ModifyDateProperty); }
            set { SetProperty(ModifyDateProperty, value); }
        }

        /// <summary>
        /// UsedStatus
        /// </summary>
        public string UsedStatus
        {
            get { return GetProperty(UsedStatusProperty); }
            set { SetProperty(UsedStatusProperty, value); }
        }

        /// <summary>
        /// GroupNumber
        /// </summary>
        public string GroupNumber
        {
            // GroupNumber and GroupName are two independent strings, and nothing ties a name to
            // its number.
            get { return GetProperty(GroupNumberProperty); }
            set { SetProperty(GroupNumberProperty, value); }
        }

        /// <summary>
        /// GroupName
        /// </summary>
        public string GroupName
        {
            get { return GetProperty(GroupNameProperty); }
            set { SetProperty(GroupNameProperty, value); }
        }

        /// <summary>
        /// Remark
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
    }
}

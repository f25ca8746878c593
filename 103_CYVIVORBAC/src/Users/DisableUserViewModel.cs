/*
 * View model pairing an integer validity amount with the time unit it is measured in. The unit
 * defaults to minutes.
 */
using CYVIVO.Domain;
using CYVIVO.Rbac.Users.Configs;

namespace CYVIVO.Rbac.Users
{
    [RootEntity]
    public class DisableUserViewModel : ViewModel
    {
        #region 属性

        /// <summary>
        /// Assigns the unit at construction, so every new instance reads Minute until TimeFormat is
        /// changed.
        /// </summary>
        public DisableUserViewModel()
        {
            this.TimeFormat = TimeFormat.Minute;
        }
        public static readonly Property<TimeFormat> TimeFormatProperty =
            P<DisableUserViewModel>.Register(e => e.TimeFormat, new PropertyMetadata<TimeFormat>());

        public TimeFormat TimeFormat
        {
            get { return GetProperty(TimeFormatProperty); }
            set { SetProperty(TimeFormatProperty, value); }
        }

	    /// <summary>
	    /// 有效时间
	    /// </summary>
	    public static readonly Property<int> ValidityProperty =
		    P<DisableUserViewModel>.Register(e => e.Validity);

	    /// <summary>
	    /// A plain integer. This class does not convert it between units or check its range.
	    /// </summary>
	    public int Validity
	    {
		    get { return GetProperty(ValidityProperty); }
		    set { SetProperty(ValidityProperty, value); }
	    }
	    #endregion

    }
}

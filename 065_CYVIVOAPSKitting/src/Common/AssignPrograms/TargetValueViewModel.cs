/*
 * Defines a serializable root view model that carries one target value together with its type.
 * There are separate slots for text, number and date values, plus a key/label pair for enum
 * choices. Each public property reads and writes its value through a static Property registered
 * with P<TargetValueViewModel>.Register, not through a backing field.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;

namespace CYVIVO.APS.Kitting.Common.AssignPrograms
{
    [Serializable]
    [RootEntity]
    [Label("目标值模型")]
    [DisplayMember("EnumValue")]
    public class TargetValueViewModel : ViewModel
    {
        /// <summary>
        /// The type of the target value; this view model does not check it against which of the
        /// value properties is filled.
        /// </summary>
        [Label("目标值")]
        public static readonly Property<string> TargetTypeProperty = P<TargetValueViewModel>.Register(e => e.TargetType);

        public string TargetType
        {
            get
            {
                return base.GetProperty(TargetTypeProperty);
            }
            set
            {
                this.SetProperty(TargetTypeProperty, value);
            }
        }

        /// <summary>
        /// Slot for a text target value; the number, date and enum slots below share the same
        /// label.
        /// </summary>
        [Label("目标值")]
        public static readonly Property<string> StringValueProperty = P<TargetValueViewModel>.Register(e => e.StringValue);

        public string StringValue
        {
            get
            {
                return base.GetProperty(StringValueProperty);
            }
            set
            {
                this.SetProperty(StringValueProperty, value);
            }
        }

        /// <summary>
        /// Nullable, so an unset number stays null instead of becoming zero.
        /// </summary>
        [Label("目标值")]
        public static readonly Property<decimal?> NumberValueProperty = P<TargetValueViewModel>.Register(e => e.NumberValue);

        public decimal? NumberValue
        {
            get
            {
                return base.GetProperty(NumberValueProperty);
            }
            set
            {
                this.SetProperty(NumberValueProperty, value);
            }
        }

        /// <summary>
        /// Nullable, so an unset date stays null.
        /// </summary>
        [Label("目标值")]
        public static readonly Property<DateTime?> DateValueProperty = P<TargetValueViewModel>.Register(e => e.DateValue);

        public DateTime? DateValue
        {
            get
            {
                return base.GetProperty(DateValueProperty);
            }
            set
            {
                this.SetProperty(DateValueProperty, value);
            }
        }

        /// <summary>
        /// TargetValueService fills this with the enum member's value as text.
        /// </summary>
        [Label("键")]
        public static readonly Property<string> EnumKeyProperty = P<TargetValueViewModel>.Register(e => e.EnumKey);

        public string EnumKey
        {
            get
            {
                return base.GetProperty(EnumKeyProperty);
            }
            set
            {
                this.SetProperty(EnumKeyProperty, value);
            }
        }

        /// <summary>
        /// TargetValueService fills this with the enum member's label, which is also the display
        /// member.
        /// </summary>
        [Label("目标值")]
        public static readonly Property<string> EnumValueProperty = P<TargetValueViewModel>.Register(e => e.EnumValue);

        public string EnumValue
        {
            get
            {
                return base.GetProperty(EnumValueProperty);
            }
            set
            {
                this.SetProperty(EnumValueProperty, value);
            }
        }
    }
}

/*
 * Only eight base values, 0 through 7, carry meaning; every other member is an alias equal to one
 * of them. A switch can list only one name per value, because an alias and its base value are the
 * same constant and the compiler rejects duplicate case labels.
 */
namespace CYVIVO.Common.ImportHelper
{
    /// <summary>
    /// 导入列的数据类型。ValidColumn 按类型选默认校验：整数、浮点、双精度、日期、日期时间、布尔各有校验，
    /// 其余类型（文本、自定义等）不做默认校验，由调用方给出的校验方法判断。
    /// 调用方对同一类型有多种写法，都取相同的值。
    /// </summary>
    public enum ImportDataType
    {
        /// <summary>文本</summary>
        _String = 0,
        /// <summary>整数</summary>
        _Int = 1,
        /// <summary>浮点数</summary>
        _Float = 2,
        /// <summary>双精度数</summary>
        _Double = 3,
        /// <summary>日期</summary>
        _Date = 4,
        /// <summary>日期时间</summary>
        _DateTime = 5,
        /// <summary>布尔</summary>
        _Bool = 6,
        /// <summary>自定义（只用调用方的校验方法）</summary>
        _Custom = 7,

        /// <summary>同 _String</summary>
        String = _String, STRING = _String, S = _String, Text = _String, NText = _String, VString = _String, VText = _String,
        /// <summary>
        /// These aliases all equal _String, so the enum value alone adds no extra rule for names
        /// such as NoEmptyString or RegexType. They compare exactly as plain text.
        /// </summary>
        Varchar = _String, DATA_STRING = _String, StringType = _String, IsString = _String, NoEmptyString = _String,
        Char = _String, Code = _String, ItemCode = _String, StringKIID = _String, StringWithWorkSheet = _String,
        NumberOrLetter = _String, ExistString = _String, RegexType = _String, DoubleString = _String,
        DoubleMathString = _String, DecimalString = _String, 字符型 = _String, 文本 = _String, 文本类型 = _String,

        /// <summary>同 _Int</summary>
        Int = _Int, INT = _Int, Integer = _Int, NullableInt = _Int, PositiveInt = _Int, 非负整数型 = _Int,

        /// <summary>同 _Float</summary>
        Float = _Float,

        /// <summary>同 _Double</summary>
        Double = _Double, DATA_DOUBLE = _Double, Number = _Double, Numeric = _Double, NUMERIC = _Double,
        /// <summary>
        /// The decimal-style aliases all map to _Double, so they share its default check.
        /// </summary>
        Decimal = _Double, VDecimal = _Double, Dcml = _Double, BigDecimal = _Double,
        /// <summary>
        /// The Chinese aliases sit in the same groups as the English ones and equal the same base
        /// value.
        /// </summary>
        数值型 = _Double, 数字类型 = _Double, double数值型 = _Double,

        /// <summary>同 _Date</summary>
        Date = _Date, DATE = _Date, 日期 = _Date,

        /// <summary>同 _DateTime</summary>
        DateTime = _DateTime, VDateTime = _DateTime,

        /// <summary>同 _Bool</summary>
        Bool = _Bool, BOOLEAN = _Bool,

        /// <summary>同 _Custom：枚举、下拉、对象、文件等由调用方校验的列，以及不校验的列</summary>
        Custom = _Custom, Enum = _Custom, DropBox = _Custom, Select = _Custom, Object = _Custom, File = _Custom,
        Nullable = _Custom, None = _Custom,
    }
}

/*
 * Holds the validation rules for one import column: the data type, whether a value is required, an
 * optional maximum length, and a validator delegate. It also carries the flags IsTrim,
 * IsControlSubmit, AllowReplace and AllowRepeat for the code that uses it. Every constructor
 * chains to the three-argument one, which picks a default validator from BaseTypeValid by data
 * type; later constructors may replace that validator or set the length. OnValidation applies the
 * rules in a fixed order: length, then emptiness against the required flag, then the validator.
 * The static TransferDate and TransferTime parse text with BaseTypeValid's format lists.
 */
using System;
using System.Data;
using System.Globalization;

namespace CYVIVO.Common.ImportHelper
{
    [Serializable]
    public class ValidColumn
    {

        //数据类型
        private ImportDataType dataType;
        //是否必填
        private bool? isRequire;
        //自定义验证
        private Validation validating;
        //验证长度
        private int validLength;
        public bool IsTrim;

        /// <summary>
        /// First tries a culture-based parse, then each DateFormatList pattern in order under the
        /// invariant culture until one matches. If the first parse fails, the list must have at
        /// least one entry. On failure dt ends as a default value.
        /// </summary>
        public static bool TransferDate(object content, out DateTime dt)
        {
            dt = DateTime.MinValue;
            var index = 0;
            bool parsed = DateTime.TryParse(content.ToString(), out dt);
            if (!parsed)
            {
                do
                {
                    parsed = DateTime.TryParseExact(content.ToString(), BaseTypeValid.DateFormatList[index++], CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
                } while (!parsed && index < BaseTypeValid.DateFormatList.Count);
            }

            return parsed;
        }

        /// <summary>
        /// There is no culture-based attempt here: only exact DateTimeFormatList patterns are
        /// tried, and the list must not be empty.
        /// </summary>
        public static bool TransferTime(object content, out DateTime dt)
        {
            dt = DateTime.MinValue;
            var index = 0;
            var parsed = false;
            do
            {
                parsed = DateTime.TryParseExact(content.ToString(), BaseTypeValid.DateTimeFormatList[index++], CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
            } while (!parsed && index < BaseTypeValid.DateTimeFormatList.Count);

            return parsed;
        }

        /// <summary>
        /// A validLength of -1 means no length limit. Int, float, double, date, datetime and bool
        /// get a BaseTypeValid validator; any other type gets none, so non-empty content passes.
        /// </summary>
        public ValidColumn(ImportDataType dataType, bool? isRequire, bool isTrim = true)
        {
            this.dataType = dataType;
            this.isRequire = isRequire;
            this.validLength = -1;
            this.IsTrim = isTrim;
            switch (this.dataType)
            {
                case ImportDataType._Int:
                    validating = BaseTypeValid.ValidInt;
                    break;
                case ImportDataType._Float:
                    validating = BaseTypeValid.ValidFloat;
                    break;
                case ImportDataType._Double:
                    validating = BaseTypeValid.ValidDouble;
                    break;
                case ImportDataType._Date:
                    validating = BaseTypeValid.ValidDate;
                    break;
                case ImportDataType._DateTime:
                    validating = BaseTypeValid.ValidDateTime;
                    break;
                case ImportDataType._Bool:
                    validating = BaseTypeValid.ValidBool;
                    break;
                default:
                    validating = null;
                    break;
            }
        }

        public ValidColumn(ImportDataType dataType, bool? isRequire, Validation validating, bool isTrim = true)
            : this(dataType, isRequire, isTrim)
        {
            // This overrides the default unconditionally, so passing null removes the type's
            // validator.
            this.validating = validating;
        }

        /// <summary>
        /// 数据类型、是否必填与校验方法（命名参数 required/validation 的写法）；没有给校验方法时按数据类型校验
        /// </summary>
        public ValidColumn(ImportDataType dataType, bool required, Validation validation = null, bool isTrim = true, bool isControlSubmit = false, bool allowReplace = false)
            : this(dataType, (bool?)required, isTrim)
        {
            // Unlike the overload above, a null validation keeps the type's default validator.
            if (validation != null)
                this.validating = validation;
            this.IsControlSubmit = isControlSubmit;
            this.AllowReplace = allowReplace;
        }

        /// <summary>
        /// 命名参数 vialRepeat 的写法（主从导入）：同 required（必填），另给校验方法
        /// </summary>
        public ValidColumn(ImportDataType dataType, bool vialRepeat, Validation validation)
            : this(dataType, vialRepeat, validation, true)
        {
        }

        /// <summary>
        /// 命名参数 nullable/nullHandle/maximumLength 的写法：nullable 同 isRequire（true 为必填，与同模板的 Inner 导入一致），
        /// nullHandle 时空单元格（DBNull）先转为空串再校验，maximumLength 为最大长度（不给不限）
        /// </summary>
        public ValidColumn(ImportDataType dataType, bool? nullable, bool nullHandle, int? maximumLength = null)
            : this(dataType, nullable, true)
        {
            // A null maximumLength maps to -1, meaning no limit.
            this.validLength = maximumLength ?? -1;
            // 导入前的 Trim 把 DBNull 写成空串
            if (nullHandle) this.IsTrim = true;
        }

        /// <summary>
        /// 同上，另给自定义校验方法
        /// </summary>
        public ValidColumn(ImportDataType dataType, bool? nullable, Validation validation, bool nullHandle, int? maximumLength = null)
            : this(dataType, nullable, nullHandle, maximumLength)
        {
            if (validation != null)
                this.validating = validation;
        }

        /// <summary>
        /// 该列校验不通过时是否控制（阻止）提交
        /// </summary>
        public bool IsControlSubmit;

        /// <summary>
        /// 是否允许替换该列已有的值
        /// </summary>
        public bool AllowReplace;

        /// <summary>
        /// Only a validator: not required, so empty content also goes to it.
        /// </summary>
        public ValidColumn(Validation valFunc, bool isTrim = true)
            : this(ImportDataType.Object, null, valFunc, isTrim)
        {
        }

        /// <summary>
        /// 是否允许列值重复（默认允许）
        /// </summary>
        public bool AllowRepeat = true;

        public ValidColumn(ImportDataType dataType, bool? isRequire, bool allowRepeat, Validation valid = null, bool isTrim = true)
            : this(dataType, isRequire, isTrim)
        {
            // A null valid keeps the default validator.
            if (valid != null) this.validating = valid;
            this.AllowRepeat = allowRepeat;
        }

        public ValidColumn(ImportDataType dataType, bool? isRequire, int length, bool isTrim = true)
            : this(dataType, isRequire, isTrim)
        {
            // The length is compared with the text length of the content, so 0 rejects any
            // non-empty value.
            this.validLength = length;
        }

        public bool OnValidation(object content, out string tip, DataRow dr)
        {
            tip = string.Empty;
            var result = false;
            // The length check runs first, on the untrimmed text. For example, with a limit of 5,
            // "abcdef" gives the localized "长度超过" followed by 5, and the result is false.
            if (this.validLength != -1 && content.ToString().Length > this.validLength)
            {
                tip = ("长度超过").L10N() + this.validLength;
            }

            if (string.IsNullOrEmpty(tip))
            {
                // Empty content with isRequire set skips the validator: false passes and true
                // fails with "不可为空". When isRequire is null, empty content goes to the validator,
                // or passes if there is none.
                if ((content == null || content.ToString().Length == 0) && this.isRequire.HasValue)
                {
                    if (this.isRequire.Value == false)
                    {
                        result = true;
                    }
                    else
                    {
                        tip = ("不可为空").L10N();
                        result = false;
                    }
                }
                else if (this.validating != null)
                {
                    // The validator decides both the result and the tip, and it gets the row to
                    // check other columns.
                    result = validating(content, out tip, dr);
                }
                else if (validating == null)
                {
                    result = true;
                }
            }
            return result;
        }
    }
}

/*
 * Converts between spreadsheet column letters and zero-based column indexes, and checks cell
 * contents against numeric property types. A failed check writes a 1-based row and column error
 * message into the caller's tip. It can also strip rows whose every cell is blank once they are
 * past a given starting position. Removal is done in two passes so the table is not changed while
 * it is being enumerated.
 */
using CYVIVO.Resources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;

namespace CYVIVO.Elec.Core.Common
{
    /// <summary>
    /// Excel转换
    /// </summary>
    public static class ExcelConvert
    {
        /// <summary>
        /// 将字母列名转为列索引，如A转为0。
        /// </summary>
        /// <param name="columnName">字母列名。</param>
        /// <returns>序数，从0开始。</returns>
        public static int ToIndex(string columnName)
        {
            int number = 0;
            if (!Regex.IsMatch(columnName.ToUpper(), "[A-Z]+"))
            {
                number = 0;
            }
            char[] chars = columnName.ToUpper().ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                // Each letter is read as a base-26 digit with A=1. For example, "AB" gives 1*26 +
                // 2*1 = 28, and the final step turns this into index 27.
                number += ((int)chars[i] - 65 + 1) * ((int)Math.Pow(26, chars.Length - i - 1));
            }
            // Turns the 1-based column number into a 0-based index, so "A" gives 0 and an empty
            // name gives -1.
            return number - 1;
        }

        /// <summary>
        /// 将列索引转为字母列名，如0转为A。
        /// </summary>
        /// <param name="index">序数，从0开始。</param>
        /// <returns>字母列名。</returns>
        public static string ToName(int index)
        {
            // Negative indexes are mapped to "A", the same result as index 0.
            if (index < 0)
            {
                return "A";
            }

            List<string> chars = new List<string>();
            do
            {
                // Letters other than the last are 1-based digits, so the quotient is decremented
                // first. Trace for 27: 27%26=1 gives "B" and index becomes 1. On the next pass it
                // is decremented to 0, giving "A", so the result is "AB", the inverse of ToIndex.
                // For 26 the result is "AA".
                if (chars.Count > 0)
                {
                    index--;
                }

                chars.Insert(0, ((char)((index % 26) + 65)).ToString());
                // Removes the remainder before dividing, so the division by 26 is exact and moves
                // to the next letter.
                index = (index - (index % 26)) / 26;
            }
            while (index > 0);
            return string.Join(string.Empty, chars.ToArray());
        }

        /// <summary>
        /// 验证单元格类型是否匹配
        /// </summary>
        /// <param name="type">实体类型</param>
        /// <param name="row">单元格行</param>
        /// <param name="column">单元格列</param>
        /// <param name="content">单元格数据</param>
        /// <param name="tip">单元格错误提示</param>
        /// <returns>True or False</returns>
        public static bool ValidDataTable(Type type, int row, int column, object content, ref string tip)
        {
            // Types other than int, decimal and their nullable forms always pass. Content must not
            // be null, because ToString is called on it.
            bool isValid = true;
            if (type == typeof(decimal))
            {
                isValid = ValidDouble(row, column, content, ref tip);
            }
            else if (type == typeof(int))
            {
                isValid = ValidInt(row, column, content, ref tip);
            }
            else if (type == typeof(decimal?))
            {
                // For nullable types an empty cell is allowed and skips the numeric check.
                if (!string.IsNullOrEmpty(content.ToString()))
                    isValid = ValidDouble(row, column, content, ref tip);
            }
            else if (type == typeof(int?))
            {
                if (!string.IsNullOrEmpty(content.ToString()))
                    isValid = ValidInt(row, column, content, ref tip);
            }
            return isValid;
        }

        /// <summary>
        /// 验证是否数值
        /// </summary>
        /// <param name="row">单元格行</param>
        /// <param name="column">单元格列</param>
        /// <param name="tip">单元格错误提示</param>
        /// <param name="content">单元格数据</param>
        /// <returns>True or False</returns>
        public static bool ValidDouble(int row, int column, object content, ref string tip)
        {
            double number;
            // Parsing uses the current culture. On success the tip is left as the caller passed
            // it.
            if (double.TryParse(content.ToString(), out number))
            {
                return true;
            }
            else
            {
                // Row and column arrive zero-based and are shown 1-based; for example, row 0 and
                // column 2 are reported as "第1行第3列".
                tip = string.Format("第{0}行第{1}列的内容为[{2}]不是数字".L10N(), row + 1, column + 1, content);
                return false;
            }
        }

        /// <summary>
        /// 验证单元格是否为整数
        /// </summary>
        /// <param name="row">单元格行</param>
        /// <param name="column">单元格列</param>
        /// <param name="tip">单元格错误提示</param>
        /// <param name="content">单元格数据</param>
        /// <returns>True or False</returns>
        public static bool ValidInt(int row, int column, object content, ref string tip)
        {
            // Clears the tip first, so a passing int check returns an empty tip, unlike
            // ValidDouble.
            tip = string.Empty;
            int number;
            // Decimals such as "1.5" and values outside the Int32 range fail here.
            if (int.TryParse(content.ToString(), out number))
            {
                return true;
            }
            else
            {
                tip = string.Format("第{0}行第{1}列的内容为[{2}]不是数字".L10N(), row + 1, column + 1, content);
                return false;
            }
        }

        /// <summary>
        /// 移除空行
        /// </summary>
        /// <param name="dt">数据表</param>
        /// <param name="begin">起始行</param>
        public static void RemoveEmptyData(DataTable dt, int begin)
        {
            int count = 0;
            int endIndex = 0;
            // Sized to the full row count. Unused slots stay null and are skipped when removing.
            DataRow[] removeRows = new DataRow[dt.Rows.Count];
            foreach (DataRow item in dt.AsEnumerable())
            {
                // Rows at position begin or earlier are never removed; with begin 2, checking
                // starts at the fourth row.
                if (endIndex > begin)
                {
                    bool isAllEmpty = true;
                    foreach (DataColumn col in dt.Columns)
                    {
                        // A cell counts as empty when it is null, DBNull (whose ToString is empty)
                        // or only whitespace.
                        if (item[col] != null && !string.IsNullOrEmpty(item[col].ToString().Trim()))
                        {
                            isAllEmpty = false;
                        }

                        if (!isAllEmpty)
                        {
                            break;
                        }
                    }

                    if (isAllEmpty)
                    {
                        removeRows[count] = item;
                        count++;
                    }
                }

                endIndex++;
            }

            // Rows are removed after the enumeration ends, because removing them inside the
            // foreach would change the collection being enumerated.
            for (int i = 0; i < removeRows.Length; i++)
            {
                if (removeRows[i] != null)
                {
                    dt.Rows.Remove(removeRows[i]);
                }
            }
        }
    }
}

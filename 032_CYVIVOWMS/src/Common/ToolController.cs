/*
 * Wraps a search keyword in % wildcards so that it matches anywhere inside a value in a
 * contains-style query.
 */
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Common;
using System;

namespace CYVIVO.WMS.Common
{
    public partial class ToolController : DomainController
    {


        /// <summary>
        /// 包含匹配
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public static string ConvertContainsKeyword(string keyword)
        {
            // Null or empty input is returned unchanged rather than becoming "%%".
            if (keyword.IsNullOrEmpty()) 
            { 
                return keyword; 
            }
            else
            {
                // Wildcards that are already present are kept, e.g. "abc%" becomes "%abc%", and
                // "abc" also becomes "%abc%".
                if (!keyword.StartsWith("%"))
                {
                    keyword = "%" + keyword;
                }

                if (!keyword.EndsWith("%"))
                {
                    keyword += "%";
                }

                return keyword;
            }
        }
    }
}

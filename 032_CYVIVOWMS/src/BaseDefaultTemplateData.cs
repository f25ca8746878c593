/*
 * Serializable record linking a template key, stored as a double, to its template file name.
 */
using System;

namespace CYVIVO.WMS
{
    [Serializable]
    public class BaseDefaultTemplateData
    {
        /// <summary>
        /// 模板主键
        /// </summary>
        public double TemplateId { get; set; }

        /// <summary>
        /// 模板文件名称
        /// </summary>
        public string TemplateFileName { get; set; }
    }
}

/*
 * Serializable holder that pairs a template id and an export type code with a data string.
 */
using System;

namespace CYVIVO.Common.Prints
{
    [Serializable]
    public class ExportTemplateParam
    {
        public double TemplateId { get; set; }
        public int ExportType { get; set; }
        public string Data { get; set; }
    }
}

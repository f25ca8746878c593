/*
 * Report is the document subtype whose constructor marks every instance with DocumentType.Report.
 */
using System;

namespace CYVIVO.ReportServerCore.Documents
{
    [Serializable()]
    [RootEntity]
    public class Report : DocumentBase
    {

        public Report()
        {
            this.DocumentType = CYVIVO.Documents.DocumentType.Report;
        }

    }
}

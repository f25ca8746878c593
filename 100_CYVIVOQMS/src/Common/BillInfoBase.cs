/*
 * Plain holder of flags saying whether SOP, spec, drawing and template documents exist, plus a
 * download root URL.
 */
namespace CYVIVO.QMS.Common
{
    public class BillInfoBase
    {
        public bool VoIsExistSOPDoc { get; set; }
        public bool VoIsExistSpecDoc { get; set; }
        public bool VoIsExistDrawingDoc { get; set; }
        public bool VoIsExistTemplateDoc { get; set; }
        public string VoDownloadRootUrl { get; set; }
    }
}

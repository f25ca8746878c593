using CYVIVO.ObjectModel;
using CYVIVO.Domain;

namespace CYVIVO.DataTrace.Business.DataTraceRetAsns
{


    partial class DataTraceRetAsnDetail
    {
    }
}

/*
 * Filter for EntityLog queries on trace, action, model and signature fields, on top of the
 * CriteriaBase paging and time inputs.
 */
namespace CYVIVO.LogData
{
    public class EntityLogCriteria : CriteriaBase
    {
        public string TraceId { get; set; }
        public string OperatorAction { get; set; }


        public string ModelType { get; set; }
        public string ModelId { get; set; }

        public string SignatureBy { get; set; }
        public string SignatureType { get; set; }
    }
}

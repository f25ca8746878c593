/*
 * Plain holder for one property value of an item, with its relation, detail and definition ids,
 * definition name and group.
 */
using CYVIVO.APS.Common.Items;

namespace CYVIVO.APS.Common.Items
{
    public class BaseItemPropertyValue
    {
        public double RelationId { get; set; }
        public string DetailId { get; set; }
        public string Value { get; set; }
        public double DefinitionId { get; set; }
        public string DefinitionName { get; set; }
        public string PropertyGroup { get; set; }
    }
}

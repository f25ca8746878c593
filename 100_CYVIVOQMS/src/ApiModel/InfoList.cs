/*
 * Base for the paged list results, which gives each of them a total count next to its items.
 */
namespace CYVIVO.QMS.ApiModel
{
    public class InfoList
    {
        public int TotalCount { get; set; }
    }
}

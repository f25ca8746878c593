/*
 * Lists the labelled container states, spaced by ten from idle (0) to sowing (50).
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Containers
{
    public enum ContainerState
    {
        [LabelAttribute("闲置")]
        UnUsed = 0,
        [LabelAttribute("使用中")]
        BeUsed = 10,
        [LabelAttribute("已发货")]
        Delivered = 20,
        [LabelAttribute("维修")]
        Repaired = 30,
        [LabelAttribute("报废")]
        Scraped = 40,
        [LabelAttribute("播种中")]
        Sowing = 50,
        /// <summary>
        /// Chinese-named aliases that equal UnUsed (0) and BeUsed (10).
        /// </summary>
        闲置 = UnUsed, 使用中 = BeUsed,
    }
}

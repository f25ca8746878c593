/*
 * Looks up the highest stored Version for a focus element under one experience and parent element.
 */
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using System.Linq;

namespace CYVIVO.FMEA.Experiences
{
    /// <summary>
    /// FMEA经验库聚焦元素DAO
    /// </summary>
    public class FmeaExpElementDao : BaseDao<FmeaExpElement>
    {
        public double GetHighestVersionByFmeaExperienceId(double fmeaExperienceId,string elementName,string pelementName )
        {
            var fmeaExperienceElements = Query();
            // All three filters must match together, and when no row matches, FirstOrDefault on
            // the list gives 0.
            var version = fmeaExperienceElements.Where(c => c.FmeaExperienceId == fmeaExperienceId && c.FocusElement == elementName && c.ParentElement == pelementName).Select(c => c.Version)
                .OrderByDescending(c => c.Version).ToList<double>().FirstOrDefault();
            return version;
        }
    }
}

/*
 * Parses a version string into a Version.
 */
using System;

namespace CYVIVO.FMEA.Common
{
    public static class FmeaCommonHelper
    {
        /// <summary>
        /// 获取实体的结构版本
        /// </summary>
        /// <param name="ver"></param>
        /// <returns></returns>
        public static Version getVersion(string ver)
        {
            Version version;
            // TryParse fails on null, empty or malformed text such as a lone "1", giving new
            // Version(), which is 0.0.
            if (!Version.TryParse(ver, out version))
                version = new Version();

            return version;
        }
    }
}

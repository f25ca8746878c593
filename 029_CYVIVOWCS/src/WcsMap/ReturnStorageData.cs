/*
 * Serializable result of a map move: target area, location id and code, and image names for the
 * target and source locations.
 */
using System;

namespace CYVIVO.WCS.WcsMap
{
    [Serializable]
    public class ReturnStorageData
    {
        public double TargetAreaId { get; set; }

        public string TargetLocCode { get; set; }

        public double TargetLocId { get; set; }

        public string TargetLocImgName { get; set; }

        public string FromLocImgName { get; set; }
    }
}

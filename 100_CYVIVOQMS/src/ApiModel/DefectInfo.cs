/*
 * Flat defect record that pairs the defect's id, code and name with its category's id, code and
 * name and a quality type string.
 */
using System;

namespace CYVIVO.QMS.ApiModel
{
    [Serializable]
    public class DefectInfo
    {
        public double Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public double CategoryId { get; set; }

        public string CategoryCode { get; set; }

        public string CategoryName { get; set; }

        public string QualityType { get; set; }
    }
}

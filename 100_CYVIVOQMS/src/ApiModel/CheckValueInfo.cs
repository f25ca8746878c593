/*
 * One check value, which may be empty, with a nullable id and an integer index.
 */
namespace CYVIVO.QMS.ApiModel
{
    using System;

    [Serializable]
    public class CheckValueInfo
    {
        public double? Id { get; set; }

        public decimal? CheckValue { get; set; }

        public int Index { get; set; }
    }
}

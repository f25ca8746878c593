/*
 * Serves as a grouping key: two keys match when their sampling times are equal and their extra
 * fields agree as text. Hashing uses only the time, which stays consistent with Equals.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.SPC.Common.ControlChartSampling
{
    [Serializable]
    public class GroupKey
    {
        public DateTime SamplingTime { get; set; }

        public Dictionary<string, object> OtherFields { get; set; }

        public override bool Equals(object obj)
        {
            var key = obj as GroupKey;
            if (key == null) return false;
            if (this.SamplingTime != key.SamplingTime) return false;

            // Fields are compared only when IsNotEmpty holds for both sides, so a key without
            // fields matches any key with the same time.
            if (this.OtherFields.IsNotEmpty() && key.OtherFields.IsNotEmpty())
            {
                foreach (var field in this.OtherFields)
                {
                    // Values are compared by ToString, so the number 1 and the text "1" count as
                    // equal, as do two nulls.
                    if (field.Value?.ToString() != key.OtherFields[field.Key]?.ToString()) return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            return SamplingTime.GetHashCode();
        }
    }
}

/*
 * Checks that a shift type deserialized from JSON keeps its ShiftTimeIntervalList, read back
 * through the interval property helper as start and end hours.
 */
using System.Linq;
using CYVIVO.APS.Common.ShiftTypes;
using CYVIVO.Domain.Serialization.Json;
using CYVIVO.Resources.ShiftTypes;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 064 的班次时段：班次类型的时段列表按其属性名读写
    /// </summary>
    [Collection("DataTests")]
    public class ShiftTimeIntervalTests
    {
        [Fact]
        public void A_shift_type_read_from_json_keeps_its_time_interval_list()
        {
            // 客户端发来的班次类型，带着它的时段列表
            var json = "{\"Code\":\"S1\",\"ShiftTimeIntervalList\":[{\"StartHour\":8,\"EndHour\":12}]}";

            var shiftType = DomainJsonConvert.DeserializeObject<ShiftType>(json);

            var intervals = ShiftTimeIntervalDetailProperty.GetShiftTimeIntervalList(shiftType);
            // The single 8 to 12 interval must come back unchanged, as doubles.
            Assert.Equal(new[] { (8d, 12d) }, intervals.Select(p => (p.StartHour, p.EndHour)).ToArray());
        }
    }
}

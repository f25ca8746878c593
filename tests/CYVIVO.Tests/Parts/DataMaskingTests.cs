/*
 * Feeds MaskAddressAndPhone one sentence holding a full address and expects only the house number
 * after the road name to be starred out.
 */
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 019 的信息脱敏：文本中的地址保留到路名，门牌号打码
    /// </summary>
    public class DataMaskingTests
    {
        [Fact]
        public void An_address_with_place_names_is_masked_after_its_road()
        {
            Assert.Equal("收货地址：广东省深圳市南山区科技园路***，请送达", DataMaskingHelper.MaskAddressAndPhone("收货地址：广东省深圳市南山区科技园路123号，请送达"));
        }
    }
}

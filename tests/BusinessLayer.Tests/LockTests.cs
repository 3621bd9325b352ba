using Quaretix.InShop.BusinessLayer;
using Xunit;

namespace BusinessLayer.Tests
{
    public class PlaceholderTests
    {
        [Fact]
        public void Builds()
        {
            Assert.Equal(0, (int)ISObjectTypeEnum.NotDefined);
        }
    }
}

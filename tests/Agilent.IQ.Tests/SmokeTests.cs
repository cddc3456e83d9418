using Agilent.IQ.Common;
using Xunit;

namespace Agilent.IQ.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Msi()
        {
            Assert.Empty(MsiMethods.GetInstalledProducts());
        }
    }
}

using System.Globalization;
using System.Threading;
using RENDALOR.UI.WPF.Helpers;
using Xunit;

namespace RENDALOR.Tests.UIWPF
{
    public class NumberParsingTests
    {
        [Fact]
        public void Typed_decimal_keeps_its_value_under_a_comma_culture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");

                Assert.Equal(2.5, (double)"2,5".ParseNumericExpression(typeof(double)), 9);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}

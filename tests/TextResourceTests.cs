/*
 * Compares sample label and unit texts, then uses reflection to require that every static string
 * property of DiagnosticsTextResource and every property of its Unit object is non-empty.
 */
using System.Linq;
using Xunit;

namespace FeatureDiagnostics.Tests
{
    public class TextResourceTests
    {
        [Fact]
        public void EveryLabelAndUnitHasItsText()
        {
            Assert.Equal("System starts", DiagnosticsTextResource.SystemStarts);
            Assert.Equal("°C", DiagnosticsTextResource.Unit.DegreesCelsius);
            Assert.Equal("Hours", DiagnosticsTextResource.Unit.Hours);

            var labels = typeof(DiagnosticsTextResource).GetProperties().Where(property => property.PropertyType == typeof(string)).Select(property => (string)property.GetValue(null));
            var units = typeof(Unit).GetProperties().Select(property => (string)property.GetValue(DiagnosticsTextResource.Unit));
            Assert.All(labels.Concat(units), text => Assert.False(string.IsNullOrEmpty(text)));
            // Adding a text, or giving two texts the same wording, changes this distinct count of
            // 51.
            Assert.Equal(51, labels.Concat(units).Distinct().Count());
        }
    }
}

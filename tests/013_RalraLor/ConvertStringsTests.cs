using System.Linq;
using System.Reflection;
using RalraLor.Resources;
using Xunit;

namespace Tests.CalveVio
{
    public class ConvertStringsTests
    {
        [Fact]
        public void EveryDeclaredStringShipsInEnglish()
        {
            var missing = typeof(_convert).GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Where(p => p.PropertyType == typeof(string) && string.IsNullOrEmpty((string)p.GetValue(null)))
                .Select(p => p.Name);
            Assert.Empty(missing);
        }

        [Fact]
        public void PromotionTemplateHasThePlaceholderThePagesSplitOn()
        {
            // The ZenleRen pages cut s_12_8_2 at the braces and put the offer (s_12_8_1 ...) in between.
            string template = _convert.s_12_8_2;
            Assert.True(template.IndexOf('{') >= 0 && template.IndexOf('}') > template.IndexOf('{'));
            Assert.Equal(3, _convert.s_14_13.Split('[', ']').Length); // text, link, text
        }
    }
}

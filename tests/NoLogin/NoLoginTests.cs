/*
 * Checks NoLoginUtils' language-code and phone-number helpers and the hyperlink XML builder.
 */
using NoLogin;
using Xunit;

namespace Tests.NoLogin
{
    // NoLoginV3 and its model hold WPF types (Visibility, GridLength), and NoLogin.Utils.MiscUtils
    // (serial checks) needs PresentationFramework to load, so those are traced, not tested here.
    public class NoLoginUtilsTests
    {
        [Fact]
        public void GetFirstLanguageCode_TakesTheCodeBeforeTheComma()
        {
            // Null input gives null rather than an empty string.
            Assert.Equal("en-US", NoLoginUtils.GetFirstLanguageCode("en-US,zh-TW"));
            Assert.Equal("ja-JP", NoLoginUtils.GetFirstLanguageCode("ja-JP"));
            Assert.Null(NoLoginUtils.GetFirstLanguageCode(null));
        }

        [Fact]
        public void RegularMobileByRegion_Taiwan_AddsCountryCodeAndTrunkZero()
        {
            // Whether typed with the trunk zero, without it, or with 886 in front, the number
            // becomes +886, then 0, then the national digits.
            Assert.Equal("+8860931000000", NoLoginUtils.RegularMobileByRegion("TWN", "0931000000"));
            Assert.Equal("+8860931000000", NoLoginUtils.RegularMobileByRegion("TWN", "931000000"));
            Assert.Equal("+8860931000000", NoLoginUtils.RegularMobileByRegion("TWN", "886931000000"));
        }

        [Fact]
        public void RegularMobileByRegion_China_AddsCountryCode()
        {
            // Surrounding spaces are trimmed, and a leading 86 is not added twice.
            Assert.Equal("+8613800000000", NoLoginUtils.RegularMobileByRegion("CHN", " 13800000000 "));
            Assert.Equal("+8613800000000", NoLoginUtils.RegularMobileByRegion("CHN", "8613800000000"));
        }

        [Fact]
        public void HyperLinkXml_EscapesTextAndUrl()
        {
            string xml = global::NoLogin.Utils.HyperlinkTextBlockUtils.GetHyperLinkStringXML("Read the terms & conditions", "terms", "https://example.com/?a=1&b=2");
            var doc = new System.Xml.XmlDocument();
            doc.LoadXml(xml);
            // The "&" characters in both the text and the URL are escaped so the string parses as
            // XML, and they read back unescaped.
            Assert.Equal("https://example.com/?a=1&b=2", doc.DocumentElement.SelectSingleNode("a").Attributes["href"].Value);
            Assert.Equal("Read the terms & conditions", doc.DocumentElement.InnerText);
        }

        [Fact]
        public void RegularMobileByRegion_NotAllDigits_GivesEmpty()
        {
            Assert.Equal("", NoLoginUtils.RegularMobileByRegion("CHN", "138-0000-0000"));
            // A leading '+' counts as a non-digit, so it also gives an empty string.
            Assert.Equal("", NoLoginUtils.RegularMobileByRegion("TWN", "+886931000000"));
        }

        [Fact]
        public void RegularMobileByRegion_OtherRegion_KeepsTheNumberAsTyped()
        {
            // A region not handled above returns the input as typed, spaces included.
            Assert.Equal(" 5551234 ", NoLoginUtils.RegularMobileByRegion("USA", " 5551234 "));
        }
    }
}

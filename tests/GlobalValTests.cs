using Xunit;

namespace ArCards.Tests
{
    public class GlobalValTests : EngineTest
    {
        // J34: the shipped ui.xml gives the languages and the texts the screens show.
        [Fact]
        public void ReadXmlReadsShippedLanguagesAndTexts()
        {
            GlobalVal.breadxml = false;
            GlobalVal.alllanguage.Clear();
            GlobalVal.dicuitext.Clear();

            GlobalVal.ReadXml();

            Assert.Equal(new[] { "zh", "en", "es", "ko" }, GlobalVal.alllanguage);
            foreach (string id in new[] { "5", "6", "7", "9", "10", "23", "24", "25", "26", "27" })
            {
                Assert.Equal(4, GlobalVal.dicuitext[id].Count);
            }
            Assert.Contains("www.obnotra.com", GlobalVal.dicuitext["23"]["en"]);
        }
    }
}

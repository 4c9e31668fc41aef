/*
 * Checks that GetTranslate.ByCode translates a known code and returns an unknown one unchanged.
 */
using Xunit;

public class TranslationTests : EngineTest
{
	[Fact]
	public void ByCodeReadsTheEnglishTableAndReturnsAnUnknownCodeAsItIs()
	{
		Assert.Equal("New game", GetTranslate.ByCode("STARTNEWGAME"));
		Assert.Equal("NOSUCHCODE", GetTranslate.ByCode("NOSUCHCODE"));
	}
}

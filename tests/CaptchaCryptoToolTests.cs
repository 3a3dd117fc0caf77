// CaptchaCryptoTool's round trip, as the quest map's bot check decrypts the server's question:
// each token carries its own random 16-digit iv before "_", so the same text gives other tokens,
// and each decrypts back to the text.
using System.Text.RegularExpressions;
using Dorrefen;
using Xunit;

public class CaptchaCryptoToolTests
{
	[Fact]
	public void EachTokenHasItsOwnIvAndDecryptsToTheText()
	{
		CaptchaCryptoTool tool = new CaptchaCryptoTool();
		string first = tool.EncryptCaptcha("12 + 30 = ?"), second = tool.EncryptCaptcha("12 + 30 = ?");

		Assert.Matches(new Regex("^[0-9]{16}_[A-Za-z0-9+/=]+$"), first);
		Assert.NotEqual(first.Substring(0, 16), second.Substring(0, 16));
		Assert.Equal("12 + 30 = ?", tool.DecryptCaptcha(first));
		Assert.Equal("12 + 30 = ?", tool.DecryptCaptcha(second));
		Assert.Equal("Wie viel ist 7 × 6?", tool.DecryptCaptcha(tool.EncryptCaptcha("Wie viel ist 7 × 6?")));
	}
}

using System;
using System.Linq;
using System.Text;
using Xunit;

public class PrefsIoTests
{
	static sbyte[] Bytes(string s)
	{
		return Encoding.ASCII.GetBytes(s).Select(b => (sbyte)b).ToArray();
	}

	static string Text(sbyte[] bytes)
	{
		return Encoding.ASCII.GetString(bytes.Select(b => (byte)b).ToArray());
	}

	[Fact]
	public void Base64EncodesAndDecodesSkippingWhitespaceAndIllegalCharacters()
	{
		Assert.Equal("SGVsbG8=", Base64EncoderDecoder.encode(Bytes("Hello")));
		Assert.Equal("SGk=", Base64EncoderDecoder.encode(Bytes("Hi")));
		Assert.Equal("Hello", Text(Base64EncoderDecoder.decode("SGVs\r\n b*G8=")));
		Assert.Equal("Hi", Text(Base64EncoderDecoder.decode("SGk=")));

		byte[] data = new byte[200];
		new Random(7).NextBytes(data);
		sbyte[] signed = data.Select(b => (sbyte)b).ToArray();
		string encoded = Base64EncoderDecoder.encode(signed);
		Assert.Equal(Convert.ToBase64String(data), encoded.Replace("\r\n", ""));
		Assert.Equal(signed, Base64EncoderDecoder.decode(encoded));
	}
}

/*
 * ErrorText keeps only the text between "<*-" and "-*>" in a database error. Any other error
 * passes through whole, and no error gives an empty string.
 */
using Letai.Api;
using Xunit;

namespace Letai.Tests
{
	public class ApiResponseTests
	{
		[Fact]
		public void ErrorTextKeepsOnlyTheMessageOfADatabaseError()
		{
			Assert.Equal("Недостаточно средств", new ApiResponse { Error = "ORA-20001: <*-Недостаточно средств-*> at line 5" }.ErrorText);
			Assert.Equal("Неверный код", new ApiResponse { Error = "Неверный код" }.ErrorText);
			Assert.Equal("ORA-12541: no listener", new ApiResponse { Error = "ORA-12541: no listener" }.ErrorText);
			Assert.Equal("", new ApiResponse().ErrorText);
		}
	}
}

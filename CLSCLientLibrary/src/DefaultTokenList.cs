/*
 * Provides the built-in tokens that each Configuration starts with. Tokens from the file are
 * appended after them, so these tokens are accepted even without a TokenList element.
 */
using System.Collections.Generic;

namespace CLSCLientLibrary
{
    /// <summary>
    /// Default Token List
    /// </summary>
    internal class DefaultTokenList
	{
        private const string IPDToken = "<IPD_TOKEN>";
        private const string ActiveXToken = "<ACTIVEX_TOKEN>";
        private const string JavascriptToken = "<JAVASCRIPT_TOKEN>";
        private const string LEDToken = "<LED_TOKEN>";
        private const string TernToken = "<TERN_TOKEN>";

		/// <summary>
		/// Builds a new list on each call, so each Configuration appends to its own list.
		/// </summary>
		public static ICollection<string> GetTokens()
		{
            var tokens = new List<string>
            {
                IPDToken,
                ActiveXToken,
                JavascriptToken,
                LEDToken,
                TernToken
            };
            return tokens;
		}
	}
}

/*
 * Caches one access token for the whole process in a static property, fetching it on first use or
 * whenever renewToken is true.
 */
namespace Melromex
{
    internal static class MelromexRequestToken
    {
        private static MelromexAuthorization Token { get; set; }

        public static string RequestToken(bool renewToken = false)
        {
            if (Token == null || renewToken)
            {
                var Authorization = new MelromexOAuth2();
                Token = Authorization.Request();
            }

            return Token.Access_Token;
        }
    }
}

/*
 * Json.NET fills the public properties from the auth endpoint's token reply by case-insensitive
 * name matching.
 */
namespace Melromex
{
    internal class MelromexAuthorization
    {
        public string Token_Type { get; set; }
        private int Expires_In { get; set; }
        public string Access_Token { get; set; }

       public MelromexAuthorization()
        {
             
        }
    }
}

/*
 * Reply body of the create, edit and delete calls; success is kept as text.
 */
namespace Melromex
{
    public class MelromexMessage
    {
        public string success { get; set; }
    }
}

/*
 * A tag on a mail item: an integer id and its text.
 */
namespace TorneVex.Models.Api
{
    public class UserApiMailTag
    {
        public int Id { get; set; }
        public string Tag { get; set; }
    }
}

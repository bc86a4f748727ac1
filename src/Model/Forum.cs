/*
 * Holds a forum's id, name and URL; only the id is set by the constructor, so ForumName and
 * ForumUrl start as null.
 */
namespace Fas.Model
{
    /// <summary>
    /// Entity class : Forum
    /// </summary>
    public class Forum
    {
        public int ForumId { get; set; }
        public string ForumName { get; set; }
        public string ForumUrl { get; set; }

        public Forum(int forumId)
        {
            ForumId = forumId;
        }
    }
}

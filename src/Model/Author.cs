/*
 * Holds one author record, which is an id, a name, the id of its forum and a rowguid string, all
 * given to the constructor and changeable afterwards through public setters.
 */
namespace Fas.Model
{
    /// <summary>
    /// Entity class : Author, a user of one forum
    /// </summary>
    public class Author
    {
        public int AuthorId { get; set; }
        public string AuthorName { get; set; }
        public int ForumId { get; set; }
        public string Rowguid { get; set; }

        public Author(int authorId, string authorName, int forumId, string rowguid)
        {
            AuthorId = authorId;
            AuthorName = authorName;
            ForumId = forumId;
            Rowguid = rowguid;
        }
    }
}

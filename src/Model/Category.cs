/*
 * Holds one category row of a forum; Program prints its CategoryName and PostCount under each
 * forum.
 */
namespace Fas.Model
{
    /// <summary>
    /// Entity class : Category, a category of one forum
    /// </summary>
    public class Category
    {
        public int CategoryId { get; set; }
        public int ForumId { get; set; }
        public string CategoryName { get; set; }
        public int ParentCategoryId { get; set; }
        public string CategoryUrl { get; set; }
        public int PostCount { get; set; }
        public string Rowguid { get; set; }

        /// <summary>
        /// CategoryUrl is not set here, so it stays null until a caller assigns it.
        /// </summary>
        public Category(int categoryId, int forumId, string categoryName, int parentCategoryId, int postCount, string rowguid)
        {
            CategoryId = categoryId;
            ForumId = forumId;
            CategoryName = categoryName;
            ParentCategoryId = parentCategoryId;
            PostCount = postCount;
            Rowguid = rowguid;
        }
    }
}

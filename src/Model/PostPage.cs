/*
 * Holds one page of a main post: the owning MainPostId, its PageIndex and the URL of that page,
 * which Program prints as "page n: url". The constructor sets every property.
 */
namespace Fas.Model
{
    /// <summary>
    /// Entity class : PostPage, one page of a main post
    /// </summary>
    public class PostPage
    {
        public int PostPageId { get; set; }
        public int MainPostId { get; set; }
        public int PageIndex { get; set; }
        public string PageUrl { get; set; }
        public string Rowguid { get; set; }

        public PostPage(int postPageId, int mainPostId, int pageIndex, string pageUrl, string rowguid)
        {
            PostPageId = postPageId;
            MainPostId = mainPostId;
            PageIndex = pageIndex;
            PageUrl = pageUrl;
            Rowguid = rowguid;
        }
    }
}

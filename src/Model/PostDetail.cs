namespace Fas.Model
{
    /// <summary>
    /// Entity class : PostDetail, a main post as a page shows it
    /// </summary>
    public class PostDetail
    {
        public MainPost mainPost { get; set; }
    }
}

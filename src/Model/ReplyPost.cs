using System;

namespace Fas.Model
{
    /// <summary>
    /// Entity class : ReplyPost, a reply to a main post
    /// </summary>
    public class ReplyPost
    {
        public int ReplyPostId { get; set; }
        public int mainPostId { get; set; }
        public DateTime ReplyDate { get; set; }
        public int AuthorId { get; set; }
        public string ReplyContent { get; set; }
        public string Rowguid { get; set; }

        public ReplyPost(int replyPostId, string rowguid)
        {
            ReplyPostId = replyPostId;
            Rowguid = rowguid;
        }
    }
}

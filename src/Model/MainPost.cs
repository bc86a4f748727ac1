/*
 * Holds the first post of a thread with its ids, title, content, counters and three timestamps.
 */
using System;

namespace Fas.Model
{
    /// <summary>
    /// Entity class : MainPost, the first post of a thread
    /// </summary>
    public class MainPost
    {
        public int PostId { get; set; }
        public int CategoryId { get; set; }
        public int ForumId { get; set; }
        public int AuthorId { get; set; }
        public string mainPostTitle { get; set; }
        public string mainPostContent { get; set; }
        public int mainPostViewCount { get; set; }
        public int mainPostReplyCount { get; set; }
        public DateTime PostTime { get; set; }
        public DateTime PostUpdateTime { get; set; }
        public DateTime LastSavedPostReplyTime { get; set; }
        public string Rowguid { get; set; }
        /// <summary>
        /// The constructor does not set this, so it is null until a caller fills it.
        /// </summary>
        public Author author { get; set; }

        /// <summary>
        /// Only the id, the three times and Rowguid are set here. The title, content, counters and
        /// foreign ids keep their defaults (null or 0) until assigned.
        /// </summary>
        public MainPost(int postId, DateTime postTime, DateTime postUpdateTime, DateTime lastSavedPostReplyTime, string rowguid)
        {
            PostId = postId;
            PostTime = postTime;
            PostUpdateTime = postUpdateTime;
            LastSavedPostReplyTime = lastSavedPostReplyTime;
            Rowguid = rowguid;
        }
    }
}

using System.Collections.Generic;

namespace Fas.Model
{
    /// <summary>
    /// Entity class : UserInfos, an author with their main posts and replies.
    /// Two UserInfos are equal when their authors' ids are equal.
    /// </summary>
    public class UserInfos
    {
        public Author userInfo { get; set; }
        public IList<MainPost> mainPost { get; set; }
        public IList<ReplyPost> replyPost { get; set; }

        public override bool Equals(object obj)
        {
            UserInfos other = obj as UserInfos;
            return other != null && userInfo.AuthorId == other.userInfo.AuthorId;
        }

        public override int GetHashCode()
        {
            return userInfo.AuthorId;
        }
    }
}

using System.Collections.Generic;

namespace Fas.Model
{
    /// <summary>
    /// Orders users by their number of main posts, most first.
    /// </summary>
    public class UserInfosPostCountComparer : IComparer<UserInfos>
    {
        public int Compare(UserInfos x, UserInfos y)
        {
            return y.mainPost.Count.CompareTo(x.mainPost.Count);
        }
    }
}

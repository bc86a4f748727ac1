/*
 * Checks DALUserInfos, which returns UserInfos entries, each holding an author with their main
 * posts and replies. Paged calls work on recent posts and return each author once. The out total
 * counts posts rather than users, so three recent posts by two authors give a total of 3.
 */
using System.Collections.Generic;
using System.Linq;
using Fas.DAL.SQLServer;
using Fas.Model;
using Xunit;

namespace Fas.Tests
{
    /// <summary>
    /// Jobs 16 and 17: users of recent posts, and all users. By update time the recent posts are
    /// 1002 (author 101), 1000 and 1001 (both author 100).
    /// </summary>
    [Collection("db")]
    public class UserInfosTests
    {
        private static int[] Ids(IList<UserInfos> users)
        {
            return users.Select(u => u.userInfo.AuthorId).ToArray();
        }

        [Fact]
        public void ActiveUsersOfRecentPosts()
        {
            int total;
            IList<UserInfos> users = new DALUserInfos().GetByUpdate(0, 10, 7, out total);
            Assert.Equal(new[] { 101, 100 }, Ids(users));
            // Three posts fall in the window but only two authors appear, so the total counts
            // posts.
            Assert.Equal(3, total);
            Assert.Equal(new[] { 1000, 1001 }, users[1].mainPost.Select(p => p.PostId));
            // Author 101's only reply is 5001 on post 1000, so replies are gathered by author.
            Assert.Equal(new[] { 5001 }, users[0].replyPost.Select(r => r.ReplyPostId));
        }

        [Fact]
        public void PostCountOrderAndForumFilter()
        {
            DALUserInfos dal = new DALUserInfos();
            int total;
            // Author 100 has two recent posts and author 101 one, so 100 ranks first.
            Assert.Equal(new[] { 100, 101 }, Ids(dal.GetByPostCount(0, 10, 7, out total)));
            Assert.Equal(3, total);
            // The last argument limits the posts to a forum: forum 1 keeps posts 1000 and 1001,
            // both by author 100.
            Assert.Equal(new[] { 100 }, Ids(dal.GetByPostCount(0, 10, 7, 1, out total)));
            Assert.Equal(2, total);
            Assert.Equal(new[] { 101 }, Ids(dal.GetByUpdate(0, 10, 7, 2, out total)));
            Assert.Equal(1, total);
            // Post 1002 of forum 2 is the newest: the first page of forum 1 is still post 1000.
            Assert.Equal(new[] { 100 }, Ids(dal.GetByUpdate(0, 1, 7, 1, out total)));
            Assert.Equal(2, total);
        }

        [Fact]
        public void AllUsers()
        {
            IList<UserInfos> users = new DALUserInfos().GetAllUsers();
            // GetAllUsers has no day window: author 102 still gets post 1003, which is older than
            // a week, and author 103, who wrote only a reply, gets an empty post list.
            Assert.Equal(new[] { 100, 101, 102, 103 }, Ids(users));
            Assert.Equal(new[] { 1000, 1001 }, users[0].mainPost.Select(p => p.PostId));
            Assert.Equal(new[] { 1003 }, users[2].mainPost.Select(p => p.PostId));
            Assert.Equal(new[] { 5000 }, users[2].replyPost.Select(r => r.ReplyPostId));
            Assert.Empty(users[3].mainPost);
            Assert.Equal(new[] { 5002 }, users[3].replyPost.Select(r => r.ReplyPostId));
        }
    }
}

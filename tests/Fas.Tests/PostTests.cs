/*
 * Exercises the post-side DAL classes. It covers authors, main post lookups, whole-table and
 * seven-day rankings by views, replies and update time, the same rankings limited to one aggregate
 * node, page and reply lists, and whether readers hand their connection back. Paged calls take a
 * zero-based start, a page size, a day window and sometimes a node id. The out parameter reports
 * the count of all matching posts, not just the page. Seeded view counts are 50, 10, 30 and 99 for
 * posts 1000 to 1003, and reply counts are 2, 5, 1 and 9.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Fas.DAL.SQLServer;
using Fas.DBUtility;
using Fas.Model;
using Xunit;

namespace Fas.Tests
{
    /// <summary>
    /// Jobs 8 to 15: authors, main posts and their rankings, post lists, pages and replies.
    /// Post 1003 is older than a week; the others are of the last few days.
    /// </summary>
    [Collection("db")]
    public class PostTests
    {
        private static int[] Ids(IList<MainPost> posts)
        {
            return posts.Select(p => p.PostId).ToArray();
        }

        /// <summary>
        /// PostDetail wraps a main post, so its id comes from mainPost.
        /// </summary>
        private static int[] Ids(IList<PostDetail> posts)
        {
            return posts.Select(p => p.mainPost.PostId).ToArray();
        }

        [Fact]
        public void Authors()
        {
            DALAuthor dal = new DALAuthor();
            Author author = dal.GetById(102);
            Assert.Equal("o'neil", author.AuthorName);
            Assert.Equal(1, author.ForumId);
            Assert.Null(dal.GetById(99));
            // Two seeded authors share this name in different forums, and both come back in id
            // order.
            Assert.Equal(new[] { 100, 101 }, dal.GetByName("alice").Select(a => a.AuthorId));
            // A name with an apostrophe must still match exactly one author.
            Assert.Equal(new[] { 102 }, dal.GetByName("o'neil").Select(a => a.AuthorId));
            Assert.Equal(new[] { 100, 101, 102, 103 }, dal.GetAll().Select(a => a.AuthorId));
        }

        [Fact]
        public void ReadersGiveBackTheirConnections()
        {
            // One pooled connection in all: a reader left open keeps it, and the next call times out.
            string unpooled = Common.SqlCnn;
            // Replace only takes effect while the fixture string holds "Pooling=false"; the
            // one-second timeout makes a held connection fail fast instead of stalling the run.
            Common.SqlCnn = unpooled.Replace("Pooling=false", "Max Pool Size=1;Connect Timeout=1");
            try
            {
                DALAuthor dal = new DALAuthor();
                Assert.NotNull(dal.GetById(102));
                // The not-found path must close its reader too, as must each list call after it;
                // reading the pages twice confirms the first read released its connection.
                Assert.Null(dal.GetById(99));
                Assert.Equal(2, dal.GetByName("alice").Count);
                Assert.Equal(4, dal.GetAll().Count);
                Assert.Equal(2, new DALPostPage().GetByMainPostId(1000).Count);
                Assert.Equal(2, new DALPostPage().GetByMainPostId(1000).Count);
            }
            finally
            {
                Common.SqlCnn = unpooled;
            }
        }

        [Fact]
        public void MainPostLookups()
        {
            DALMainPost dal = new DALMainPost();
            MainPost post = dal.GetById(1000);
            Assert.Equal("Indexes", post.mainPostTitle);
            Assert.Equal("How do indexes work?", post.mainPostContent);
            Assert.Equal(10, post.CategoryId);
            Assert.Equal(100, post.AuthorId);
            Assert.Equal(50, post.mainPostViewCount);
            Assert.Equal(2, post.mainPostReplyCount);
            // The two-hour band around one day allows for the time that passes between seeding and
            // this read.
            Assert.InRange(DateTime.Now - post.PostUpdateTime, TimeSpan.FromHours(23), TimeSpan.FromHours(25));
            Assert.Null(dal.GetById(99));
            Assert.Equal(new[] { 1002 }, Ids(dal.GetByTitle("O'Reilly books")));
            // A null title matches nothing and yields an empty list, not null.
            Assert.Empty(dal.GetByTitle(null));
            Assert.Equal(new[] { 1000, 1001 }, Ids(dal.GetByAuthor(100)));
        }

        [Fact]
        public void WholeTableRankings()
        {
            DALMainPost dal = new DALMainPost();
            Assert.Equal(new[] { 1003, 1000, 1002, 1001 }, Ids(dal.GetByViewCount()));
            Assert.Equal(new[] { 1003, 1001, 1000, 1002 }, Ids(dal.GetByReplyCount()));
            // Update order follows the second seeded time: 12 hours, 1 day, 2 days and 30 days
            // ago. GetAll orders by the third time instead, which puts 1001, at 2 hours ago,
            // first.
            Assert.Equal(new[] { 1002, 1000, 1001, 1003 }, Ids(dal.GetByUpdateTime()));
            Assert.Equal(new[] { 1001, 1000, 1002, 1003 }, Ids(dal.GetAll()));
        }

        [Fact]
        public void RecentPagedRankings()
        {
            DALMainPost dal = new DALMainPost();
            int total;
            // Post 1003 is older than seven days, so three posts remain; ranked by views 50, 30
            // and 10, the first two are 1000 and 1002.
            Assert.Equal(new[] { 1000, 1002 }, Ids(dal.GetByViewCount(0, 2, 7, out total)));
            Assert.Equal(3, total);
            Assert.Equal(new[] { 1001, 1000 }, Ids(dal.GetByReplyCount(0, 2, 7, out total)));
            Assert.Equal(3, total);
            Assert.Equal(new[] { 1002, 1000 }, Ids(dal.GetByUpdateTime(0, 2, 7, out total)));
            Assert.Equal(3, total);
            IList<MainPost> page = dal.GetAll(0, 2, out total);
            Assert.Equal(new[] { 1001, 1000 }, Ids(page));
            // GetAll has no day window, so its total counts all four posts.
            Assert.Equal(4, total);
            Assert.Equal("alice", page[0].author.AuthorName);
            // A later page starts at rank nStart + 1.
            Assert.Equal(new[] { 1002, 1001 }, Ids(dal.GetByViewCount(1, 2, 7, out total)));
            Assert.Equal(new[] { 1000, 1002 }, Ids(dal.GetByReplyCount(1, 2, 7, out total)));
            Assert.Equal(new[] { 1000, 1001 }, Ids(dal.GetByUpdateTime(1, 2, 7, out total)));
            // With start 2 and size 2, GetAll returns ranks 3 and 4 of the order 1001, 1000, 1002,
            // 1003.
            Assert.Equal(new[] { 1002, 1003 }, Ids(dal.GetAll(2, 2, out total)));
        }

        [Fact]
        public void RankingsWithinAnAggregateCategory()
        {
            DALMainPost dal = new DALMainPost();
            int total;
            // Node 1 covers only categories 10 and 11, so post 1002 in category 20 drops out and
            // the total is 2.
            Assert.Equal(new[] { 1000, 1001 }, Ids(dal.GetByViewCount(0, 10, 7, 1, out total)));
            Assert.Equal(2, total);
            Assert.Equal(new[] { 1001, 1000 }, Ids(dal.GetByReplyCount(0, 10, 7, 1, out total)));
            Assert.Equal(2, total);
            Assert.Equal(new[] { 1000, 1001 }, Ids(dal.GetByUpdateTime(0, 10, 7, 1, out total)));
            Assert.Equal(2, total);
            Assert.Equal(new[] { 1000, 1001 }, Ids(new DALAggreCategory().GetMainPosts(0, 10, 7, 1, out total)));
            Assert.Equal(2, total);
            // DALPost filters the same way for node 2, leaving only post 1002.
            Assert.Equal(new[] { 1002 }, Ids(new DALPost().GetPosByViewCount(0, 10, 7, 2, out total)));
            Assert.Equal(1, total);
            // A later page starts at rank nStart + 1.
            Assert.Equal(new[] { 1001 }, Ids(dal.GetByViewCount(1, 1, 7, 1, out total)));
            // With one post per page, start 1 is the second rank: by replies 1001 has 5 and 1000
            // has 2, so 1000 comes back.
            Assert.Equal(new[] { 1000 }, Ids(dal.GetByReplyCount(1, 1, 7, 1, out total)));
            Assert.Equal(new[] { 1001 }, Ids(dal.GetByUpdateTime(1, 1, 7, 1, out total)));
            Assert.Equal(new[] { 1001 }, Ids(new DALAggreCategory().GetMainPosts(1, 1, 7, 1, out total)));
        }

        [Fact]
        public void TheDayWindowHoldsUnderADayFirstCulture()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE writes dates day first, and the window must still pick the same two posts. The
            // finally restores the culture so later tests in the collection read dates as before.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                int total;
                Assert.Equal(new[] { 1000, 1001 }, Ids(new DALAggreCategory().GetMainPosts(0, 10, 7, 1, out total)));
                Assert.Equal(2, total);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void MainPostsOfANodeWithNoCategoriesAreNotFiltered()
        {
            int total;
            // Node 3 has no link rows, so every recent post comes back, ordered by views 50, 30
            // and 10; post 1003 is still kept out by the window.
            IList<MainPost> posts = new DALAggreCategory().GetMainPosts(0, 10, 7, 3, out total);
            Assert.Equal(new[] { 1000, 1002, 1001 }, Ids(posts));
            Assert.Equal(3, total);
        }

        [Fact]
        public void PostListsForPages()
        {
            DALPost dal = new DALPost();
            int total;
            // DALPost gives the same orders and totals as the DALMainPost rankings for the same
            // arguments.
            Assert.Equal(new[] { 1002, 1000 }, Ids(dal.GetPostByUpdate(0, 2, 7, out total)));
            Assert.Equal(3, total);
            Assert.Equal(new[] { 1000, 1002 }, Ids(dal.GetPostByViewCount(0, 2, 7, out total)));
            Assert.Equal(3, total);
            Assert.Equal(new[] { 1001, 1000 }, Ids(dal.GetPostByReplyCount(0, 2, 7, out total)));
            Assert.Equal(3, total);
            Assert.Equal(new[] { 1001, 1000 }, Ids(dal.GetAllPosts(0, 2, out total)));
            Assert.Equal(4, total);
        }

        [Fact]
        public void PagesOfAPost()
        {
            IList<PostPage> pages = new DALPostPage().GetByMainPostId(1000);
            Assert.Equal(new[] { 1, 2 }, pages.Select(p => p.PageIndex));
            Assert.Equal("http://tech.example/t/1000?page=2", pages[1].PageUrl);
            // A post with no pages yields an empty list, not null.
            Assert.Empty(new DALPostPage().GetByMainPostId(1001));
        }

        [Fact]
        public void Replies()
        {
            DALReplyPost dal = new DALReplyPost();
            IList<ReplyPost> replies = dal.GetByMainPostId(1000);
            // Post 1000's two replies come back as 5000 then 5001.
            Assert.Equal(new[] { 5000, 5001 }, replies.Select(r => r.ReplyPostId));
            Assert.Equal(102, replies[0].AuthorId);
            Assert.Equal("Use a B-tree", replies[0].ReplyContent);
            ReplyPost byAuthor = dal.GetByAuthorId(103).Single();
            Assert.Equal(5002, byAuthor.ReplyPostId);
            Assert.Equal(1002, byAuthor.mainPostId);
            // Author 100 wrote posts but no replies, so the list is empty.
            Assert.Empty(dal.GetByAuthorId(100));
        }
    }
}

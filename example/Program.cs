/*
 * Prints a console report from the forum database named by the first argument. It sets the shared
 * connection string, then lists each forum with its categories and each aggregate root with its
 * children. It then shows the three posts from GetPostByViewCount, the replies and pages of the
 * first of those, ten users from GetByPostCount, and author 999.
 */
using System;
using System.Collections.Generic;
using Fas.DAL.SQLServer;
using Fas.DBUtility;
using Fas.Model;

namespace Fas.Example
{
    /// <summary>
    /// Reads the forum-aggregation database the way the site's pages do, and prints what it finds.
    /// The first argument is the SQL Server connection string.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The dayCount window passed to both paged queries: 3650 days, roughly ten years.
        /// </summary>
        private const int DayCount = 3650;

        public static void Main(string[] args)
        {
            // This must run before any DAL object below is created. With no argument, args[0]
            // throws IndexOutOfRangeException.
            Common.SqlCnn = args[0];
            // Shared by both paged calls; each call overwrites it through its out parameter before
            // it is printed.
            int total;

            Console.WriteLine("Forums and their categories:");
            DALCategory dalCategory = new DALCategory();
            foreach (Forum forum in new DALForum().GetAll())
            {
                Console.WriteLine("  " + forum.ForumName + " (" + forum.ForumUrl + ")");
                // GetByForumId takes the id as a string, hence ToString.
                foreach (Category category in dalCategory.GetByForumId(forum.ForumId.ToString()))
                {
                    Console.WriteLine("    " + category.CategoryName + ", " + category.PostCount + " posts");
                }
            }

            Console.WriteLine("Aggregate categories:");
            DALAggreCategory dalAggreCategory = new DALAggreCategory();
            foreach (AggreCategory root in dalAggreCategory.GetRootCate())
            {
                Console.WriteLine("  " + root.AggreCategoryName);
                foreach (AggreCategory child in dalAggreCategory.SelectSubBooType(root.AggreCategoryId))
                {
                    Console.WriteLine("    " + child.AggreCategoryName);
                }
            }

            // nStart 0 and nCount 3; the count written to total is printed on the next line.
            IList<PostDetail> posts = new DALPost().GetPostByViewCount(0, 3, DayCount, out total);
            Console.WriteLine("Most viewed posts of the last " + DayCount + " days (" + total + " in all):");
            foreach (PostDetail post in posts)
            {
                Console.WriteLine("  " + post.mainPost.mainPostTitle + ", " + post.mainPost.mainPostViewCount + " views");
            }

            // Reloads the first listed post by its id; posts[0] needs the query to have returned
            // at least one post.
            MainPost first = new DALMainPost().GetById(posts[0].mainPost.PostId);
            Console.WriteLine("Post \"" + first.mainPostTitle + "\", updated " + first.PostUpdateTime.ToString("yyyy-MM-dd") + ":");
            foreach (ReplyPost reply in new DALReplyPost().GetByMainPostId(first.PostId))
            {
                Console.WriteLine("  reply: " + reply.ReplyContent);
            }
            foreach (PostPage page in new DALPostPage().GetByMainPostId(first.PostId))
            {
                Console.WriteLine("  page " + page.PageIndex + ": " + page.PageUrl);
            }

            Console.WriteLine("Users by post count:");
            foreach (UserInfos user in new DALUserInfos().GetByPostCount(0, 10, DayCount, out total))
            {
                Console.WriteLine("  " + user.userInfo.AuthorName + ": " + user.mainPost.Count + " posts, " + user.replyPost.Count + " replies");
            }

            Author nobody = new DALAuthor().GetById(999);
            // A null from GetById is reported as none found instead of being dereferenced.
            Console.WriteLine(nobody == null ? "Author 999: none found" : "Author 999: " + nobody.AuthorName);
        }
    }
}

/*
 * Reads forums, their categories, forum classifications, classification-to-forum links and site
 * functions through the DAL classes, and checks each against the rows DbFixture seeded. Lookups by
 * a missing id return null rather than throwing, and names containing an apostrophe are matched as
 * given.
 */
using System.Collections.Generic;
using System.Linq;
using Fas.DAL.SQLServer;
using Fas.Model;
using Xunit;

namespace Fas.Tests
{
    /// <summary>
    /// Jobs 3 to 7: forums, their categories and classifications, and the site's functions.
    /// </summary>
    [Collection("db")]
    public class ForumTests
    {
        [Fact]
        public void Forums()
        {
            DALForum dal = new DALForum();
            Forum forum = dal.GetById(1);
            Assert.Equal("Tech Forum", forum.ForumName);
            Assert.Equal("http://tech.example/", forum.ForumUrl);
            // Id 99 is never seeded, so null marks a missing row.
            Assert.Null(dal.GetById(99));
            // The forum name holds an apostrophe, and it must still match forum 2 exactly.
            Assert.Equal(new[] { 2 }, dal.GetByForumName("O'Reilly Talk").Select(f => f.ForumId));
            Assert.Equal(new[] { 1, 2 }, dal.GetAll().Select(f => f.ForumId));
        }

        [Fact]
        public void CategoriesOfAForum()
        {
            DALCategory dal = new DALCategory();
            // The forum id is passed as a string here; the categories seeded for forum 1 are 10
            // and 11.
            IList<Category> categories = dal.GetByForumId("1");
            Assert.Equal(new[] { 10, 11 }, categories.Select(c => c.CategoryId));
            Assert.Equal("Databases", categories[0].CategoryName);
            Assert.Equal(3, categories[0].PostCount);
            Assert.Equal("http://tech.example/db", categories[0].CategoryUrl);
            // Category 11 was seeded with a null URL, and the read keeps it null rather than
            // turning it into text.
            Assert.Null(categories[1].CategoryUrl);
            Assert.Equal(new[] { 10, 11, 20 }, dal.GetAll().Select(c => c.CategoryId));
        }

        [Fact]
        public void Classifications()
        {
            DALForumClassification dal = new DALForumClassification();
            ForumClassification books = dal.GetById(2);
            Assert.Equal("Books", books.ClassificationName);
            // Classification 2 has parent 1, while a root such as 1 carries -1.
            Assert.Equal(1, books.ParentClassificationId);
            Assert.Null(dal.GetById(99));
            Assert.Equal(new[] { 1, 2 }, dal.GetAll().Select(c => c.ClassificationId));
        }

        [Fact]
        public void ClassificationForumLinks()
        {
            DALClassification2Forum dal = new DALClassification2Forum();
            Assert.Equal(new[] { 1, 2 }, dal.GetByClassification(1).Select(f => f.ForumId));
            Assert.Equal("O'Reilly Talk", dal.GetByClassification(2).Single().ForumName);
            // The expected order follows the order in which the two link rows for forum 2 were
            // inserted, classification 2 before 1, not the classification ids.
            Assert.Equal(new[] { 2, 1 }, dal.GetByForum(2).Select(c => c.ClassificationId));
        }

        [Fact]
        public void SiteFunctions()
        {
            IList<Function> functions = new DALFunction().GetAllFunction();
            Assert.Equal(new[] { "Search", "Login" }, functions.Select(f => f.FunName));
            Assert.Equal("/search.aspx", functions[0].FunUrl);
        }
    }
}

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
            Assert.Null(dal.GetById(99));
            Assert.Equal(new[] { 2 }, dal.GetByForumName("O'Reilly Talk").Select(f => f.ForumId));
            Assert.Equal(new[] { 1, 2 }, dal.GetAll().Select(f => f.ForumId));
        }
    }
}

/*
 * Checks the aggregate category tree through DALAggreCategory against three seeded nodes. Nodes 1
 * and 2 are roots with parent -1, and node 3 sits under 1. Rows a test adds are deleted in finally
 * blocks, so the tree stays as seeded for the other tests in the shared collection.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Fas.DAL.SQLServer;
using Fas.Model;
using Xunit;

namespace Fas.Tests
{
    /// <summary>
    /// Jobs 1 and 2: the aggregate category tree, and the forums and categories under one node.
    /// </summary>
    [Collection("db")]
    public class AggreCategoryTests
    {
        /// <summary>
        /// Reduces a category list to its ids in list order, so the asserts check both membership
        /// and order.
        /// </summary>
        private static int[] Ids(IList<AggreCategory> cates)
        {
            return cates.Select(c => c.AggreCategoryId).ToArray();
        }

        [Fact]
        public void AddReadAndDeleteTheTree()
        {
            DALAggreCategory dal = new DALAggreCategory();
            Assert.True(dal.Add(new AggreCategory(4, "Storage", 1)));
            try
            {
                Assert.Equal(new[] { 1, 2, 3, 4 }, Ids(dal.GetAll()));
                Assert.Equal("Storage", dal.GetAll().Last().AggreCategoryName);
                Assert.Equal(new[] { 1, 2 }, Ids(dal.GetRootCate()));
                Assert.Equal(new[] { 3, 4 }, Ids(dal.SelectSubBooType(1)));
            }
            finally
            {
                // Deleting in finally puts the seed tree back even when an assert above fails; the
                // read after it shows node 4 is gone.
                Assert.True(dal.Delete(4));
            }
            Assert.Equal(new[] { 1, 2, 3 }, Ids(dal.GetAll()));
        }

        [Fact]
        public void DuplicateUnknownIdAndStaleCache()
        {
            DALAggreCategory dal = new DALAggreCategory();
            // Id 3 already exists, so this add surfaces as a SqlException rather than a false
            // result, while deleting an unseeded id returns false.
            Assert.Throws<SqlException>(() => dal.Add(new AggreCategory(3, "Again", 1)));
            Assert.False(dal.Delete(99));

            Assert.Equal(new[] { 3 }, Ids(dal.SelectSubBooType(1)));
            Assert.True(dal.Add(new AggreCategory(5, "Storage", 1)));
            try
            {
                // The child list read just before the add is still returned; only
                // ResetAggreCategoryCached makes node 5 show up.
                Assert.Equal(new[] { 3 }, Ids(dal.SelectSubBooType(1)));
                dal.ResetAggreCategoryCached();
                Assert.Equal(new[] { 3, 5 }, Ids(dal.SelectSubBooType(1)));
            }
            finally
            {
                dal.Delete(5);
            }
        }

        [Fact]
        public void ForumsAndCategoriesOfANode()
        {
            DALAggreCategory dal = new DALAggreCategory();
            // Node 1 is linked to 1 and node 2 to 2 by the seeded link rows; categories 10 and 11
            // carry forum 1, and 20 carries forum 2.
            Forum forum = dal.GetForums(1).Single();
            Assert.Equal(1, forum.ForumId);
            Assert.Equal("Tech Forum", forum.ForumName);
            Assert.Equal(new[] { 10, 11 }, dal.GetCategories(1).Select(c => c.CategoryId));
            Assert.Equal(new[] { 20 }, dal.GetCategories(2).Select(c => c.CategoryId));
        }
    }
}

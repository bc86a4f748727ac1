using System.Collections.Generic;
using System.Linq;
using Fas.DAL.SQLServer;
using Fas.Model;
using Xunit;

namespace Fas.Tests
{
    /// <summary>
    /// Jobs 9 to 12: main post lookups and rankings. Post 1003 is older than a week.
    /// </summary>
    [Collection("db")]
    public class MainPostTests
    {
        private static int[] Ids(IList<MainPost> posts)
        {
            return posts.Select(p => p.PostId).ToArray();
        }

        [Fact]
        public void RecentPagedRankings()
        {
            DALMainPost dal = new DALMainPost();
            int total;
            Assert.Equal(new[] { 1000, 1002 }, Ids(dal.GetByViewCount(0, 2, 7, out total)));
            Assert.Equal(3, total);
        }
    }
}

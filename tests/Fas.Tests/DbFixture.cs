/*
 * Builds the shared database once for the "db" test collection. It starts a TdsServer and stores a
 * connection string for it in Common.SqlCnn, which the DAL classes under test read. It then runs
 * the Fas.sql script from the test output folder and seeds forums, aggregate categories,
 * categories, authors, posts, replies, pages, classifications and site functions. Insert opens a
 * fresh connection for each row, and all post and reply times are offsets from one captured clock
 * value.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using Fas.DBUtility;
using Fas.Stubs.SqlServer;
using Xunit;

namespace Fas.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in on a free loopback port, creates the schema through
    /// SqlClient, points Common.SqlCnn at it and puts in a small data set.
    /// </summary>
    public class DbFixture
    {
        public DbFixture()
        {
            // Port 0 is passed in, and the port is read back from server.Port after Start, so the
            // connection string is built only once it is known.
            TdsServer server = new TdsServer(0);
            server.Start();
            // PostTests rewrites the exact text "Pooling=false" to turn pooling on with a
            // one-connection limit, so this substring must stay as written.
            Common.SqlCnn = "Data Source=127.0.0.1," + server.Port + ";User ID=fas;Password=fas;Encrypt=false;Pooling=false";
            using (SqlConnection cnn = new SqlConnection(Common.SqlCnn))
            {
                cnn.Open();
                // The whole script goes through one ExecuteNonQuery, so it has to run as a single
                // batch.
                new SqlCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Fas.sql")), cnn).ExecuteNonQuery();
            }
            // Taking now once keeps the relative ages exact: post 1000's update time is now minus
            // one day, which MainPostLookups checks within 23 to 25 hours.
            DateTime now = DateTime.Now;
            Insert("Forum", 1, "Tech Forum", "http://tech.example/", "remark", "crawler", "secret", "f1");
            Insert("Forum", 2, "O'Reilly Talk", "http://talk.example/", null, null, null, "f2");
            Insert("AggreCategory", 1, "Computing", -1);
            Insert("AggreCategory", 2, "Reading", -1);
            Insert("AggreCategory", 3, "Databases", 1);
            Insert("AggreCate2ForumCate", 1, 1);
            Insert("AggreCate2ForumCate", 2, 2);
            Insert("Category", 10, 1, "Databases", 0, "http://tech.example/db", 3, "c10");
            Insert("Category", 11, 1, "Languages", 0, null, 1, "c11");
            Insert("Category", 20, 2, "Publishing", 0, "http://talk.example/pub", 1, "c20");
            Insert("Author", 100, 1, "alice", "a100");
            Insert("Author", 101, 2, "alice", "a101");
            Insert("Author", 102, 1, "o'neil", "a102");
            Insert("Author", 103, 2, "bob", "a103");
            // MainPost values are id, category, forum, author, title, content, view count, reply
            // count and three times. The second time orders the update rankings and the third
            // orders GetAll; post 1003 has every time at least 30 days back, so no seven-day
            // window includes it.
            Insert("MainPost", 1000, 10, 1, 100, "Indexes", "How do indexes work?", 50, 2, now.AddDays(-5), now.AddDays(-1), now.AddDays(-1));
            Insert("MainPost", 1001, 11, 1, 100, "Generics", "Why generics?", 10, 5, now.AddDays(-6), now.AddDays(-2), now.AddHours(-2));
            Insert("MainPost", 1002, 20, 2, 101, "O'Reilly books", "Which one first?", 30, 1, now.AddDays(-4), now.AddHours(-12), now.AddDays(-3));
            Insert("MainPost", 1003, 10, 1, 102, "Old thread", "Long ago", 99, 9, now.AddDays(-40), now.AddDays(-30), now.AddDays(-30));
            Insert("ReplyPost", 5000, 1000, now.AddDays(-1), 102, "Use a B-tree");
            Insert("ReplyPost", 5001, 1000, now.AddHours(-20), 101, "Or a hash");
            Insert("ReplyPost", 5002, 1002, now.AddDays(-3), 103, "Start with the cookbook");
            Insert("PostPage", 1, 1000, 1, "http://tech.example/t/1000?page=1");
            Insert("PostPage", 2, 1000, 2, "http://tech.example/t/1000?page=2");
            Insert("ForumClassification", 1, "Technology", -1);
            Insert("ForumClassification", 2, "Books", 1);
            Insert("Classification2Forum", 1, 1);
            Insert("Classification2Forum", 2, 2);
            Insert("Classification2Forum", 1, 2);
            Insert("BasicFunction", 1, "Search", "/search.aspx");
            Insert("BasicFunction", 2, "Login", "/login.aspx");
        }

        /// <summary>
        /// A parameterized INSERT of one row, the values in column order.
        /// </summary>
        private static void Insert(string table, params object[] values)
        {
            using (SqlConnection cnn = new SqlConnection(Common.SqlCnn))
            {
                SqlCommand cmd = new SqlCommand("", cnn);
                string names = "";
                for (int i = 0; i < values.Length; i++)
                {
                    names += (i > 0 ? ", " : "") + "@p" + i;
                    // A null argument becomes DBNull.Value because SqlClient does not send a
                    // parameter whose value is null. For example, Insert("AggreCategory", 3,
                    // "Databases", 1) yields "insert into AggreCategory values (@p0, @p1, @p2)".
                    cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
                }
                // Values are positional, so each call must list them in the table's column order
                // from Fas.sql.
                cmd.CommandText = "insert into " + table + " values (" + names + ")";
                cnn.Open();
                cmd.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// xUnit creates one DbFixture for all classes marked [Collection("db")] and runs those classes
    /// one after another, so they share the seeded rows and the static Common.SqlCnn.
    /// </summary>
    [CollectionDefinition("db")]
    public class DbCollection : ICollectionFixture<DbFixture>
    {
    }
}

/*
 * Reads forum main posts from a SQL Server table named MainPost and turns each row into a MainPost
 * object. Every method builds a query, runs it through the one SqlDBOperator the instance holds,
 * walks the returned reader and maps columns by position, so all of them depend on the same column
 * order in the table. The paged methods first run a count with the same filter and then fetch one
 * window of a ROW_NUMBER ranking. The variants that take aggreCateId first ask DALAggreCategory
 * for a list of categories and turn it into an OR filter. The query text and the open reader live
 * in instance fields that each call overwrites, so one instance serves one call at a time.
 */
namespace Fas.DAL.SQLServer
{
	using System;
	using System.Data;
	using Fas.IDAL;
	using Fas.Model;
	using Fas.DBUtility;
	using System.Data.SqlClient;
	using System.Collections.Generic;
	/// <summary>
	/// Implements IDALMainPost; every query this class sends itself is a Select, ranked or filtered
	/// in SQL rather than in memory.
	/// </summary>
	public class DALMainPost : IDALMainPost
	{
		/// <summary>
		/// Holds the text of the query being built; each method replaces it, and the paged methods
		/// replace it twice, first with the count and then with the page query.
		/// </summary>
		private string strSql = null;
		/// <summary>
		/// Reader of the current query, kept in a field rather than a local; each method that gets
		/// a reader reads it to the end, then closes and disposes it before returning.
		/// </summary>
		private SqlDataReader sdr = null;
		/// <summary>
		/// One operator per instance, built from Common.SqlCnn when the object is created and used
		/// for every count and reader this class runs.
		/// </summary>
		private SqlDBOperator sqlDBServer = new SqlDBOperator(Common.SqlCnn);

		/// <summary>
		/// Returns the post whose PostId equals mainPostId, or null when no row matches or no
		/// reader comes back.
		/// </summary>
		public MainPost GetById(int mainPostId)
		{
			MainPost mainPost = null;
			// The id is an int, so the text between the quotes is only digits and an optional
			// minus sign; for 42 the query ends with PostId='42'.
			strSql = "Select * from MainPost where PostId='" + mainPostId + "'";
			sdr = sqlDBServer.ExecuteReader(strSql);
			// A null reader is treated as no match, and the still-null mainPost is returned.
			if (sdr == null)
				return mainPost;
			// Should several rows match, each one builds a fresh object and the last row read is
			// the one returned.
			while (sdr.Read())
			{
				// Column layout used by every method: 0 post id, 1 CategoryId, 2 ForumId, 3
				// AuthorId, 4 title, 5 content, 6 view count, 7 reply count, and 8 to 10 the three
				// date columns passed to the constructor. Columns 0 and 8 to 10 are read with no
				// null check, so a NULL there makes the read throw; the others are set only when
				// not NULL, leaving the constructor's value otherwise.
				mainPost = new MainPost(sdr.GetInt32(0), sdr.GetDateTime(8),
					sdr.GetDateTime(9), sdr.GetDateTime(10), "");
				if (!sdr.IsDBNull(1))
				{
					mainPost.CategoryId = sdr.GetInt32(1);
				}
				if (!sdr.IsDBNull(2))
				{
					mainPost.ForumId = sdr.GetInt32(2);
				}
				if (!sdr.IsDBNull(3))
				{
					mainPost.AuthorId = sdr.GetInt32(3);
				}
				if (!sdr.IsDBNull(4))
				{
					mainPost.mainPostTitle = sdr.GetString(4);
				}
				if (!sdr.IsDBNull(5))
				{
					mainPost.mainPostContent = sdr.GetString(5);
				}
				if (!sdr.IsDBNull(6))
				{
					mainPost.mainPostViewCount = sdr.GetInt32(6);
				}
				if (!sdr.IsDBNull(7))
				{
					mainPost.mainPostReplyCount = sdr.GetInt32(7);
				}
			}
			// The reader is closed and disposed only after the loop has consumed every row.
			sdr.Close();
			sdr.Dispose();
			return mainPost;
		}

		/// <summary>
		/// Returns every post whose title equals mainPostTitle under the database's text
		/// comparison, in no order set by the query.
		/// </summary>
		public IList<MainPost> GetByTitle(string mainPostTitle)
		{
			IList<MainPost> mainPostList = new List<MainPost>();
			MainPost mainPost = null;
			// Quotes are doubled so the title stays one string literal: a title of it's goes into
			// the query as 'it''s'. A null title is searched as the empty string, which matches
			// posts whose title is empty but not those where it is NULL.
			strSql = "Select * from MainPost where mainPostTitle='"
				+ (mainPostTitle ?? "").Replace("'", "''") + "'";
			sdr = sqlDBServer.ExecuteReader(strSql);
			if (sdr == null)
				return mainPostList;
			while (sdr.Read())
			{
				mainPost = new MainPost(sdr.GetInt32(0), sdr.GetDateTime(8),
					sdr.GetDateTime(9), sdr.GetDateTime(10), "");
				if (!sdr.IsDBNull(1))
				{
					mainPost.CategoryId = sdr.GetInt32(1);
				}
				if (!sdr.IsDBNull(2))
				{
					mainPost.ForumId = sdr.GetInt32(2);
				}
				if (!sdr.IsDBNull(3))
				{
					mainPost.AuthorId = sdr.GetInt32(3);
				}
				if (!sdr.IsDBNull(4))
				{
					mainPost.mainPostTitle = sdr.GetString(4);
				}
				if (!sdr.IsDBNull(5))
				{
					mainPost.mainPostContent = sdr.GetString(5);
				}
				if (!sdr.IsDBNull(6))
				{
					mainPost.mainPostViewCount = sdr.GetInt32(6);
				}
				if (!sdr.IsDBNull(7))
				{
					mainPost.mainPostReplyCount = sdr.GetInt32(7);
				}
				// Unlike GetById, every matching row is kept, in the order the reader returns
				// them.
				mainPostList.Add(mainPost);
			}
			sdr.Close();
			sdr.Dispose();
			return mainPostList;
		}

		/// <summary>
		/// Returns all posts by one author, the id written into the query as a quoted number as in
		/// GetById; no order is requested.
		/// </summary>
		public IList<MainPost> GetByAuthor(int authorId)
		{
			IList<MainPost> mainPostList = new List<MainPost>();
			MainPost mainPost = null;
			strSql = "Select * from MainPost where AuthorId='" + authorId + "'";
			sdr = sqlDBServer.ExecuteReader(strSql);
			if (sdr == null)
				return mainPostList;
			while (sdr.Read())
			{
				mainPost = new MainPost(sdr.GetInt32(0), sdr.GetDateTime(8),
					sdr.GetDateTime(9), sdr.GetDateTime(10), "");
				if (!sdr.IsDBNull(1))
				{
					mainPost.CategoryId = sdr.GetInt32(1);
				}
				if (!sdr.IsDBNull(2))
				{
					mainPost.ForumId = sdr.GetInt32(2);
				}
				if (!sdr.IsDBNull(3))
				{
					mainPost.AuthorId = sdr.GetInt32(3);
				}
				if (!sdr.IsDBNull(4))
				{
					mainPost.mainPostTitle = sdr.GetString(4);
				}
				if (!sdr.IsDBNull(5))
				{
					mainPost.mainPostContent = sdr.GetString(5);
				}
				if (!sdr.IsDBNull(6))
				{
					mainPost.mainPostViewCount = sdr.GetInt32(6);
				}
				if (!sdr.IsDBNull(7))
				{
					mainPost.mainPostReplyCount = sdr.GetInt32(7);
				}
				mainPostList.Add(mainPost);
			}
			sdr.Close();
			sdr.Dispose();
			return mainPostList;
		}
		
		/// <summary>
		/// Returns the whole table, most viewed first; in a descending sort SQL Server places rows
		/// with a NULL view count after all others.
		/// </summary>
		public IList<MainPost> GetByViewCount()
		{
			IList<MainPost> mainPostList = new List<MainPost>();
			MainPost mainPost = null;
			strSql = "Select * from MainPost ORDER BY mainPostViewCount DESC";
			sdr = sqlDBServer.ExecuteReader(strSql);
			if (sdr == null)
				return mainPostList;
			while (sdr.Read())
			{
				mainPost = new MainPost(sdr.GetInt32(0), sdr.GetDateTime(8),
					sdr.GetDateTime(9), sdr.GetDateTime(10), "");
				if (!sdr.IsDBNull(1))
				{
					mainPost.CategoryId = sdr.GetInt32(1);
				}
				if (!sdr.IsDBNull(2))
				{
					mainPost.ForumId = sdr.GetInt32(2);
				}
				if (!sdr.IsDBNull(3))
				{
					mainPost.AuthorId = sdr.GetInt32(3);
				}
				if (!sdr.IsDBNull(4))
				{
					mainPost.mainPostTitle = sdr.GetString(4);
				}
				if (!sdr.IsDBNull(5))
				{
					mainPost.mainPostContent = sdr.GetString(5);
				}
				if (!sdr.IsDBNull(6))
				{
					mainPost.mainPostViewCount = sdr.GetInt32(6);
				}
				if (!sdr.IsDBNull(7))
				{
					mainPost.mainPostReplyCount = sdr.GetInt32(7);
				}
				mainPostList.Add(mainPost);
			}
			sdr.Close();
			sdr.Dispose();
			return mainPostList;
		}

		/// <summary>
		/// Returns one page of posts updated within the last dayCount days, ranked by view count
		/// from highest. nTotal is the number of posts in that time range, not the size of the
		/// page, so a caller can work out how many pages exist.
		/// </summary>
		public IList<MainPost> GetByViewCount(int nStart, int nCount, int dayCount, out int nTotal)
		{
			IList<MainPost> mainPostList = new List<MainPost>();
			MainPost mainPost = null;
			DateTime spanDate;
			// DateTime.Now is local time on the machine running this code; dayCount 7 run at noon
			// gives a cutoff of noon seven days earlier, while dayCount 0 gives the current
			// moment, so only rows stamped later than now qualify.
			spanDate = DateTime.Now.AddDays(-dayCount);
			// The cutoff goes as a DateTime parameter, so no culture's date format is involved.
			SqlDBOperator.SqlCmdParam dateParam = sqlDBServer.CreateNewParam("@SpanDate", SqlDbType.DateTime, spanDate);
			strSql = "Select count(*) from MainPost where PostUpdateTime > @SpanDate";
			// Counted before the page is fetched and with the same parameter object, so both
			// queries share one cutoff even though time passes between them.
			nTotal = Convert.ToInt32(sqlDBServer.ExecuteScalar(strSql, dateParam));
			// The inner query numbers the ranked rows from 1, and the outer query keeps rows
			// nStart + 1 to endNum. For example, nStart 20 and nCount 10 give endNum 30, so the
			// outer query returns ranks 21 to 30.
			int endNum = nStart + nCount;
			// ROW_NUMBER gives no fixed order among rows with equal mainPostViewCount, so tied
			// rows may fall on different pages from one call to the next.
			strSql = "Select * from(select *, ROW_NUMBER() OVER (ORDER BY mainPostViewCount DESC) AS RowNum"
				+ " from MainPost where PostUpdateTime > @SpanDate"
				+ ") DERIVEDTBL where RowNum > @StartNum AND RowNum <= @EndNum ORDER BY RowNum";
			sdr = sqlDBServer.ExecuteReader(strSql, dateParam,
				sqlDBServer.CreateNewParam("@StartNum", SqlDbType.Int, nStart),
				sqlDBServer.CreateNewParam("@EndNum", SqlDbType.Int, endNum));
			if (sdr == null)
				return mainPostList;
			while (sdr.Read())
			{
				// RowNum is added as the last column of the derived table, after all of MainPost's
				// own columns, so ordinals 0 to 10 read here match those of the unpaged queries.
				mainPost = new MainPost(sdr.GetInt32(0), sdr.GetDateTime(8),
					sdr.GetDateTime(9), sdr.GetDateTime(10), "");
				if (!sdr.IsDBNull(1))
				{
					mainPost.CategoryId = sdr.GetInt32(1);
				}
				if (!sdr.IsDBNull(2))
				{
					mainPost.ForumId = sdr.GetInt32(2);
				}
				if (!sdr.IsDBNull(3))
				{
					mainPost.AuthorId = sdr.GetInt32(3);
				}
				if (!sdr.IsDBNull(4))
				{
					mainPost.mainPostTitle = sdr.GetString(4);
				}
				if (!sdr.IsDBNull(5))
				{
					mainPost.mainPostContent = sdr.GetString(5);
				}
				if (!sdr.IsDBNull(6))
				{
					mainPost.mainPostViewCount = sdr.GetInt32(6);
				}
				if (!sdr.IsDBNull(7))
				{
					mainPost.mainPostReplyCount = sdr.GetInt32(7);
				}
				mainPostList.Add(mainPost);
			}
			sdr.Close();
			sdr.Dispose();
			return mainPostList;
		}

		/// <summary>
		/// Same paging and counting as the overload without aggreCateId, but both queries are
		/// limited to the categories DALAggreCategory.GetCategories returns for aggreCateId.
		/// </summary>
		public IList<MainPost> GetByViewCount(int nStart, int nCount, int dayCount,
			int aggreCateId, out int nTotal)
		{
			IList<MainPost> mainPostList = new List<MainPost>();
			DALAggreCategory dalAggreCate = new DALAggreCategory();
			// The categories are fetched through a new DALAggreCategory on each call, before any
			// MainPost query runs.
			IList<Category> categoryList = dalAggreCate.GetCategories(aggreCateId);
			string str = "";
			int i = 1;
			// Builds one equality test per category joined by OR; i starts at 1, so only the last
			// category, where i equals Count, gets no trailing OR. For categories 4, 7 and 9 the
			// result is CategoryId = '4' OR CategoryId = '7' OR CategoryId = '9' followed by a
			// space.
			foreach (Category category in categoryList)
			{
				if (i < categoryList.Count)
				{
					str += "CategoryId = '";
					str += category.CategoryId.ToString();
					str += "' OR ";
				}
				else
				{
					str += "CategoryId = '";
					str += category.CategoryId.ToString();
					str += "' ";
				}
				i++;
			}
			// As in DALAggreCategory.GetMainPosts, a node with no categories gets no filter.
			if (str.Length > 0)
			{
				// The parentheses keep the ORs from binding looser than the date test: without
				// them, posts in every category after the first would match whatever their update
				// time.
				str = "AND (" + str + ") ";
			}
			MainPost mainPost = null;
			DateTime spanDate;
			spanDate = DateTime.Now.AddDays(-dayCount);
			SqlDBOperator.SqlCmdParam dateParam = sqlDBServer.CreateNewParam("@SpanDate", SqlDbType.DateTime, spanDate);
			// The filter text is placed after a space following @SpanDate and ends in a space, so
			// the query still reads correctly when the filter is empty.
			strSql = "Select count(*) from MainPost where PostUpdateTime > @SpanDate " + str;
			nTotal = Convert.ToInt32(sqlDBServer.ExecuteScalar(strSql, dateParam));
			int endNum = nStart + nCount;
			// The category filter sits inside the derived table, so ranks are numbered only over
			// matching rows, and the page window and nTotal cover the same set.
			strSql = "Select * from(select *, ROW_NUMBER() OVER (ORDER BY mainPostViewCount DESC) AS RowNum"
				+ " from MainPost where PostUpdateTime > @SpanDate " + str
				+ ") DERIVEDTBL where RowNum > @StartNum AND RowNum <= @EndNum ORDER BY RowNum";
			sdr = sqlDBServer.ExecuteReader(strSql, dateParam,
				sqlDBServer.CreateNewParam("@StartNum", SqlDbType.Int, nStart),
				sqlDBServer.CreateNewParam("@EndNum", SqlDbType.Int, endNum));
			if (sdr == null)
				return mainPostList;
			while (sdr.Read())
			{
				mainPost = new MainPost(sdr.GetInt32(0), sdr.GetDateTime(8),
					sdr.GetDateTime(9), sdr.GetDateTime(10), "");
				if (!sdr.IsDBNull(1))
				{
					mainPost.CategoryId = sdr.GetInt32(1);
				}
				if (!sdr.IsDBNull(2))
				{
					mainPost.ForumId = sdr.GetInt32(2);
				}
				if (!sdr.IsDBNull(3))
				{
					mainPost.AuthorId = sdr.GetInt32(3);
				}
				if (!sdr.IsDBNull(4))
				{
					mainPost.mainPostTitle = sdr.GetString(4);
				}
				if (!sdr.IsDBNull(5))
				{
					mainPost.mainPostContent = sdr.GetString(5);
				}
				if (!sdr.IsDBNull(6))
				{
					mainPost.mainPostViewCount = sdr.GetInt32(6);
				}
				if (!sdr.IsDBNull(7))
				{
					mainPost.mainPostReplyCount = sdr.GetInt32(7);
				}
				mainPostList.Add(mainPost);
			}
			sdr.Close();
			sdr.Dispose();
			return mainPostList;
		}

		/// <summary>
		/// Returns the whole table, most replied first, with no paging or time limit.
		/// </summary>
		public IList<MainPost> GetByReplyCount()
		{
			IList<MainPost> mainPostList = new List<MainPost>();
			MainPost mainPost = null;
			strSql = "Select * from MainPost ORDER BY mainPostReplyCount DESC";
			sdr = sqlDBServer.ExecuteReader(strSql);
			if (sdr == null)
				return mainPostList;
			while (sdr.Read())
			{
				mainPost = new MainPost(sdr.GetInt32(0), sdr.GetDateTime(8),
					sdr.GetDateTime(9), sdr.GetDateTime(10), "");
				if (!sdr.IsDBNull(1))
				{
					mainPost.CategoryId = sdr.GetInt32(1);
				}
				if (!sdr.IsDBNull(2))
				{
					mainPost.ForumId = sdr.GetInt32(2);
				}
				if (!sdr.IsDBNull(3))
				{
					mainPost.AuthorId = sdr.GetInt32(3);
				}
				if (!sdr.IsDBNull(4))
				{
					mainPost.mainPostTitle = sdr.GetString(4);
				}
				if (!sdr.IsDBNull(5))
				{
					mainPost.mainPostContent = sdr.GetString(5);
				}
				if (!sdr.IsDBNull(6))
				{
					mainPost.mainPostViewCount = sdr.GetInt32(6);
				}
				if (!sdr.IsDBNull(7))
				{
					mainPost.mainPostReplyCount = sdr.GetInt32(7);
				}
				mainPostList.Add(mainPost);
			}
			sdr.Close();
			sdr.Dispose();
			return mainPostList;
		}

		/// <summary>
		/// Same as the paged GetByViewCount without a category, but ranked by reply count; nTotal
		/// again counts every post updated after the cutoff.
		/// </summary>
		public IList<MainPost> GetByReplyCount(int nStart, int nCount,
			int dayCount, out int nTotal)
		{
			IList<MainPost> mainPostList = new List<MainPost>();
			MainPost mainPost = null;
			DateTime spanDate;
			spanDate = DateTime.Now.AddDays(-dayCount);
			SqlDBOperator.SqlCmdParam dateParam = sqlDBServer.CreateNewParam("@SpanDate", SqlDbType.DateTime, spanDate);
			strSql = "Select count(*) from MainPost where PostUpdateTime > @SpanDate";
			nTotal = Convert.ToInt32(sqlDBServer.ExecuteScalar(strSql, dateParam));
			// For example, nStart 0 and nCount 15 give endNum 15, the first fifteen ranks; an
			// nStart at or past nTotal yields an empty list while nTotal still holds the full
			// count.
			int endNum = nStart + nCount;
			strSql = "Select * from(select *, ROW_NUMBER() OVER (ORDER BY mainPostReplyCount DESC) AS RowNum"
				+ " from MainPost where PostUpdateTime > @SpanDate"
				+ ") DERIVEDTBL where RowNum > @StartNum AND RowNum <= @EndNum ORDER BY RowNum";
			sdr = sqlDBServer.ExecuteReader(strSql, dateParam,
				sqlDBServer.CreateNewParam("@StartNum", SqlDbType.Int, nStart),
				sqlDBServer.CreateNewParam("@EndNum", SqlDbType.Int, endNum));
			if (sdr == null)
				return mainPostList;
			while (sdr.Read())
			{
				mainPost = new MainPost(sdr.GetInt32(0), sdr.GetDateTime(8),
					sdr.GetDateTime(9), sdr.GetDateTime(10), "");
				if (!sdr.IsDBNull(1))
				{
					mainPost.CategoryId = sdr.GetInt32(1);
				}
				if (!sdr.IsDBNull(2))
				{
					mainPost.ForumId = sdr.GetInt32(2);
				}
				if (!sdr.IsDBNull(3))
				{
					mainPost.AuthorId = sdr.GetInt32(3);
				}
				if (!sdr.IsDBNull(4))
				{
					mainPost.mainPostTitle = sdr.GetString(4);
				}
				if (!sdr.IsDBNull(5))
				{
					mainPost.mainPostContent = sdr.GetString(5);
				}
				if (!sdr.IsDBNull(6))
				{
					mainPost.mainPostViewCount = sdr.GetInt32(6);
				}
				if (!sdr.IsDBNull(7))
				{
					mainPost.mainPostReplyCount = sdr.GetInt32(7);
				}
				mainPostList.Add(mainPost);
			}
			sdr.Close();
			sdr.Dispose();
			return mainPostList;
		}

		/// <summary>
		/// Reply-count counterpart of the aggreCateId overload of GetByViewCount: the same category
		/// filter and count, with ranking by mainPostReplyCount.
		/// </summary>
		public IList<MainPost> GetByReplyCount(int nStart, int nCount,
			int dayCount, int aggreCateId, out int nTotal)
		{
			IList<MainPost> mainPostList = new List<MainPost>();
			DALAggreCategory dalAggreCate = new DALAggreCategory();
			IList<Category> categoryList = dalAggreCate.GetCategories(aggreCateId);
			string str = "";
			int i = 1;
			foreach (Category category in categoryList)
			{
				if (i < categoryList.Count)
				{
					str += "CategoryId = '";
					str += category.CategoryId.ToString();
					str += "' OR ";
				}
				else
				{
					str += "CategoryId = '";
					str += category.CategoryId.ToString();
					str += "' ";
				}
				i++;
			}
			// As in DALAggreCategory.GetMainPosts, a node with no categories gets no filter.
			if (str.Length > 0)
			{
				str = "AND (" + str + ") ";
			}
			MainPost mainPost = null;
			DateTime spanDate;
			spanDate = DateTime.Now.AddDays(-dayCount);
			SqlDBOperator.SqlCmdParam dateParam = sqlDBServer.CreateNewParam("@SpanDate", SqlDbType.DateTime, spanDate);
			// Count and page share both the cutoff parameter and the filter text, which is what
			// keeps nTotal consistent with the pages.
			strSql = "Select count(*) from MainPost where PostUpdateTime > @SpanDate " + str;
			nTotal = Convert.ToInt32(sqlDBServer.ExecuteScalar(strSql, dateParam));
			int endNum = nStart + nCount;
			strSql = "Select * from(select *, ROW_NUMBER() OVER (ORDER BY mainPostReplyCount DESC) AS RowNum"
				+ " from MainPost where PostUpdateTime > @SpanDate " + str
				+ ") DERIVEDTBL where RowNum > @StartNum AND RowNum <= @EndNum ORDER BY RowNum";
			sdr = sqlDBServer.ExecuteReader(strSql, dateParam,
				sqlDBServer.CreateNewParam("@StartNum", SqlDbType.Int, nStart),
				sqlDBServer.CreateNewParam("@EndNum", SqlDbType.Int, endNum));
			if (sdr == null)
				return mainPostList;
			while (sdr.Read())
			{
				mainPost = new MainPost(sdr.GetInt32(0), sdr.GetDateTime(8),
					sdr.GetDateTime(9), sdr.GetDateTime(10), "");
				if (!sdr.IsDBNull(1))
				{
					mainPost.CategoryId = sdr.GetInt32(1);
				}
				if (!sdr.IsDBNull(2))
				{
					mainPost.ForumId = sdr.GetInt32(2);
				}
				if (!sdr.IsDBNull(3))
				{
					mainPost.AuthorId = sdr.GetInt32(3);
				}
				if (!sdr.IsDBNull(4))
				{
					mainPost.mainPostTitle = sdr.GetString(4);
				}
				if (!sdr.IsDBNull(5))
				{
					mainPost.mainPostContent = sdr.GetString(5);
				}
				if (!sdr.IsDBNull(6))
				{
					mainPost.mainPostViewCount = sdr.GetInt32(6);
				}
				if (!sdr.IsDBNull(7))
				{
					mainPost.mainPostReplyCount = sdr.GetInt32(7);
				}
				mainPostList.Add(mainPost);
			}
			sdr.Close();
			sdr.Dispose();
			return mainPostList;
		}
		
		/// <summary>
		/// Returns the whole table with the most recently updated posts first.
		/// </summary>
		public IList<MainPost> GetByUpdateTime()
		{
			IList<MainPost> mainPostList = new List<MainPost>();
			MainPost mainPost = null;
			strSql = "Select * from MainPost ORDER BY PostUpdateTime DESC";
			sdr = sqlDBServer.ExecuteReader(strSql);
			if (sdr == null)
				return mainPostList;
			while (sdr.Read())
			{
				mainPost = new MainPost(sdr.GetInt32(0), sdr.GetDateTime(8),
					sdr.GetDateTime(9), sdr.GetDateTime(10), "");
				if (!sdr.IsDBNull(1))
				{
					mainPost.CategoryId = sdr.GetInt32(1);
				}
				if (!sdr.IsDBNull(2))
				{
					mainPost.ForumId = sdr.GetInt32(2);
				}
				if (!sdr.IsDBNull(3))
				{
					mainPost.AuthorId = sdr.GetInt32(3);
				}
				if (!sdr.IsDBNull(4))
				{
					mainPost.mainPostTitle = sdr.GetString(4);
				}
				if (!sdr.IsDBNull(5))
				{
					mainPost.mainPostContent = sdr.GetString(5);
				}
				if (!sdr.IsDBNull(6))
				{
					mainPost.mainPostViewCount = sdr.GetInt32(6);
				}
				if (!sdr.IsDBNull(7))
				{
					mainPost.mainPostReplyCount = sdr.GetInt32(7);
				}
				mainPostList.Add(mainPost);
			}
			sdr.Close();
			sdr.Dispose();
			return mainPostList;
		}

		/// <summary>
		/// Paged list of posts updated within dayCount days, newest update first; because the
		/// filter and the ranking use the same column, the page lists the most recent posts inside
		/// the window.
		/// </summary>
		public IList<MainPost> GetByUpdateTime(int nStart, int nCount, int dayCount, out int nTotal)
		{
			IList<MainPost> mainPostList = new List<MainPost>();
			MainPost mainPost = null;
			DateTime spanDate;
			spanDate = DateTime.Now.AddDays(-dayCount);
			SqlDBOperator.SqlCmdParam dateParam = sqlDBServer.CreateNewParam("@SpanDate", SqlDbType.DateTime, spanDate);
			strSql = "Select count(*) from MainPost where PostUpdateTime > @SpanDate";
			nTotal = Convert.ToInt32(sqlDBServer.ExecuteScalar(strSql, dateParam));
			int endNum = nStart + nCount;
			// Ranking by PostUpdateTime DESC means rank 1 is the post updated last.
			strSql = "Select * from(select *, ROW_NUMBER() OVER (ORDER BY PostUpdateTime DESC) AS RowNum"
				+ " from MainPost where PostUpdateTime > @SpanDate"
				+ ") DERIVEDTBL where RowNum > @StartNum AND RowNum <= @EndNum ORDER BY RowNum";
			sdr = sqlDBServer.ExecuteReader(strSql, dateParam,
				sqlDBServer.CreateNewParam("@StartNum", SqlDbType.Int, nStart),
				sqlDBServer.CreateNewParam("@EndNum", SqlDbType.Int, endNum));
			if (sdr == null)
				return mainPostList;
			while (sdr.Read())
			{
				mainPost = new MainPost(sdr.GetInt32(0), sdr.GetDateTime(8),
					sdr.GetDateTime(9), sdr.GetDateTime(10), "");
				if (!sdr.IsDBNull(1))
				{
					mainPost.CategoryId = sdr.GetInt32(1);
				}
				if (!sdr.IsDBNull(2))
				{
					mainPost.ForumId = sdr.GetInt32(2);
				}
				if (!sdr.IsDBNull(3))
				{
					mainPost.AuthorId = sdr.GetInt32(3);
				}
				if (!sdr.IsDBNull(4))
				{
					mainPost.mainPostTitle = sdr.GetString(4);
				}
				if (!sdr.IsDBNull(5))
				{
					mainPost.mainPostContent = sdr.GetString(5);
				}
				if (!sdr.IsDBNull(6))
				{
					mainPost.mainPostViewCount = sdr.GetInt32(6);
				}
				if (!sdr.IsDBNull(7))
				{
					mainPost.mainPostReplyCount = sdr.GetInt32(7);
				}
				mainPostList.Add(mainPost);
			}
			sdr.Close();
			sdr.Dispose();
			return mainPostList;
		}

		/// <summary>
		/// Newest-first paging restricted to the categories of aggreCateId, with the filter built
		/// the same way as in the other aggreCateId overloads.
		/// </summary>
		public IList<MainPost> GetByUpdateTime(int nStart, int nCount, int dayCount,
			int aggreCateId, out int nTotal)
		{
			IList<MainPost> mainPostList = new List<MainPost>();
			DALAggreCategory dalAggreCate = new DALAggreCategory();
			IList<Category> categoryList = dalAggreCate.GetCategories(aggreCateId);
			string str = "";
			int i = 1;
			foreach (Category category in categoryList)
			{
				if (i < categoryList.Count)
				{
					str += "CategoryId = '";
					str += category.CategoryId.ToString();
					str += "' OR ";
				}
				else
				{
					str += "CategoryId = '";
					str += category.CategoryId.ToString();
					str += "' ";
				}
				i++;
			}
			// As in DALAggreCategory.GetMainPosts, a node with no categories gets no filter.
			if (str.Length > 0)
			{
				str = "AND (" + str + ") ";
			}
			MainPost mainPost = null;
			DateTime spanDate;
			spanDate = DateTime.Now.AddDays(-dayCount);
			SqlDBOperator.SqlCmdParam dateParam = sqlDBServer.CreateNewParam("@SpanDate", SqlDbType.DateTime, spanDate);
			strSql = "Select count(*) from MainPost where PostUpdateTime > @SpanDate " + str;
			nTotal = Convert.ToInt32(sqlDBServer.ExecuteScalar(strSql, dateParam));
			int endNum = nStart + nCount;
			// With no categories the filter is empty, and this returns the same rows as the
			// overload without aggreCateId.
			strSql = "Select * from(select *, ROW_NUMBER() OVER (ORDER BY PostUpdateTime DESC) AS RowNum"
				+ " from MainPost where PostUpdateTime > @SpanDate " + str
				+ ") DERIVEDTBL where RowNum > @StartNum AND RowNum <= @EndNum ORDER BY RowNum";
			sdr = sqlDBServer.ExecuteReader(strSql, dateParam,
				sqlDBServer.CreateNewParam("@StartNum", SqlDbType.Int, nStart),
				sqlDBServer.CreateNewParam("@EndNum", SqlDbType.Int, endNum));
			if (sdr == null)
				return mainPostList;
			while (sdr.Read())
			{
				mainPost = new MainPost(sdr.GetInt32(0), sdr.GetDateTime(8),
					sdr.GetDateTime(9), sdr.GetDateTime(10), "");
				if (!sdr.IsDBNull(1))
				{
					mainPost.CategoryId = sdr.GetInt32(1);
				}
				if (!sdr.IsDBNull(2))
				{
					mainPost.ForumId = sdr.GetInt32(2);
				}
				if (!sdr.IsDBNull(3))
				{
					mainPost.AuthorId = sdr.GetInt32(3);
				}
				if (!sdr.IsDBNull(4))
				{
					mainPost.mainPostTitle = sdr.GetString(4);
				}
				if (!sdr.IsDBNull(5))
				{
					mainPost.mainPostContent = sdr.GetString(5);
				}
				if (!sdr.IsDBNull(6))
				{
					mainPost.mainPostViewCount = sdr.GetInt32(6);
				}
				if (!sdr.IsDBNull(7))
				{
					mainPost.mainPostReplyCount = sdr.GetInt32(7);
				}
				mainPostList.Add(mainPost);
			}
			sdr.Close();
			sdr.Dispose();
			return mainPostList;
		}

		/// <summary>
		/// Same as GetByUpdateTime(nStart, nCount, dayCount, out nTotal), but the page and nTotal are
		/// taken from one forum's posts.
		/// </summary>
		public IList<MainPost> GetByForumUpdateTime(int nStart, int nCount, int dayCount,
			int forumId, out int nTotal)
		{
			IList<MainPost> mainPostList = new List<MainPost>();
			MainPost mainPost = null;
			DateTime spanDate;
			spanDate = DateTime.Now.AddDays(-dayCount);
			SqlDBOperator.SqlCmdParam dateParam = sqlDBServer.CreateNewParam("@SpanDate", SqlDbType.DateTime, spanDate);
			// The forum id goes in as an Int parameter, so it is matched as a number rather than
			// written into the query text.
			SqlDBOperator.SqlCmdParam forumParam = sqlDBServer.CreateNewParam("@ForumId", SqlDbType.Int, forumId);
			strSql = "Select count(*) from MainPost where PostUpdateTime > @SpanDate AND ForumId = @ForumId";
			nTotal = Convert.ToInt32(sqlDBServer.ExecuteScalar(strSql, dateParam, forumParam));
			int endNum = nStart + nCount;
			strSql = "Select * from(select *, ROW_NUMBER() OVER (ORDER BY PostUpdateTime DESC) AS RowNum"
				+ " from MainPost where PostUpdateTime > @SpanDate AND ForumId = @ForumId"
				+ ") DERIVEDTBL where RowNum > @StartNum AND RowNum <= @EndNum ORDER BY RowNum";
			// The forum parameter built for the count is handed to the page query too, alongside
			// the two rank bounds, so nTotal and the page select from the same rows.
			sdr = sqlDBServer.ExecuteReader(strSql, dateParam, forumParam,
				sqlDBServer.CreateNewParam("@StartNum", SqlDbType.Int, nStart),
				sqlDBServer.CreateNewParam("@EndNum", SqlDbType.Int, endNum));
			while (sdr.Read())
			{
				mainPost = new MainPost(sdr.GetInt32(0), sdr.GetDateTime(8),
					sdr.GetDateTime(9), sdr.GetDateTime(10), "");
				if (!sdr.IsDBNull(1))
				{
					mainPost.CategoryId = sdr.GetInt32(1);
				}
				if (!sdr.IsDBNull(2))
				{
					mainPost.ForumId = sdr.GetInt32(2);
				}
				if (!sdr.IsDBNull(3))
				{
					mainPost.AuthorId = sdr.GetInt32(3);
				}
				if (!sdr.IsDBNull(4))
				{
					mainPost.mainPostTitle = sdr.GetString(4);
				}
				if (!sdr.IsDBNull(5))
				{
					mainPost.mainPostContent = sdr.GetString(5);
				}
				if (!sdr.IsDBNull(6))
				{
					mainPost.mainPostViewCount = sdr.GetInt32(6);
				}
				if (!sdr.IsDBNull(7))
				{
					mainPost.mainPostReplyCount = sdr.GetInt32(7);
				}
				mainPostList.Add(mainPost);
			}
			sdr.Close();
			sdr.Dispose();
			return mainPostList;
		}

		/// <summary>
		/// Returns the whole table ordered by LastSavedPostReplyTime, latest first; only AuthorId
		/// is filled, and no author object is loaded.
		/// </summary>
		public IList<MainPost> GetAll()
		{
			IList<MainPost> mainPostList = new List<MainPost>();
			MainPost mainPost = null;
			strSql = "Select * from MainPost ORDER BY LastSavedPostReplyTime DESC";
			sdr = sqlDBServer.ExecuteReader(strSql);
			if (sdr == null)
				return mainPostList;
			while (sdr.Read())
			{
				mainPost = new MainPost(sdr.GetInt32(0), sdr.GetDateTime(8),
					sdr.GetDateTime(9), sdr.GetDateTime(10), "");
				if (!sdr.IsDBNull(1))
				{
					mainPost.CategoryId = sdr.GetInt32(1);
				}
				if (!sdr.IsDBNull(2))
				{
					mainPost.ForumId = sdr.GetInt32(2);
				}
				if (!sdr.IsDBNull(3))
				{
					mainPost.AuthorId = sdr.GetInt32(3);
				}
				if (!sdr.IsDBNull(4))
				{
					mainPost.mainPostTitle = sdr.GetString(4);
				}
				if (!sdr.IsDBNull(5))
				{
					mainPost.mainPostContent = sdr.GetString(5);
				}
				if (!sdr.IsDBNull(6))
				{
					mainPost.mainPostViewCount = sdr.GetInt32(6);
				}
				if (!sdr.IsDBNull(7))
				{
					mainPost.mainPostReplyCount = sdr.GetInt32(7);
				}
				mainPostList.Add(mainPost);
			}
			sdr.Close();
			sdr.Dispose();
			return mainPostList;
		}

		/// <summary>
		/// Paged version over the whole table with no time filter: nTotal counts every row, and
		/// each post on the page also gets its author object.
		/// </summary>
		public IList<MainPost> GetAll(int nStart, int nCount, out int nTotal)
		{
			IList<MainPost> mainPostList = new List<MainPost>();
			MainPost mainPost = null;
			strSql = "Select count(*) from MainPost";
			nTotal = Convert.ToInt32(sqlDBServer.ExecuteScalar(strSql));
			// For example, nStart 40 and nCount 20 give endNum 60, so the outer query returns
			// ranks 41 to 60.
			int endNum = nStart + nCount;
			// No time or category filter here, so RowNum runs over the whole table, again ordered
			// by LastSavedPostReplyTime from latest.
			strSql = "Select * from(select *, ROW_NUMBER() OVER (ORDER BY LastSavedPostReplyTime DESC) AS RowNum"
				+ " from MainPost) DERIVEDTBL where RowNum > @StartNum AND RowNum <= @EndNum ORDER BY RowNum";
			sdr = sqlDBServer.ExecuteReader(strSql,
				sqlDBServer.CreateNewParam("@StartNum", SqlDbType.Int, nStart),
				sqlDBServer.CreateNewParam("@EndNum", SqlDbType.Int, endNum));
			if (sdr == null)
				return mainPostList;
			while (sdr.Read())
			{
				mainPost = new MainPost(sdr.GetInt32(0), sdr.GetDateTime(8),
					sdr.GetDateTime(9), sdr.GetDateTime(10), "");
				if (!sdr.IsDBNull(1))
				{
					mainPost.CategoryId = sdr.GetInt32(1);
				}
				if (!sdr.IsDBNull(2))
				{
					mainPost.ForumId = sdr.GetInt32(2);
				}
				if (!sdr.IsDBNull(3))
				{
					mainPost.AuthorId = sdr.GetInt32(3);
				}
				if (!sdr.IsDBNull(4))
				{
					mainPost.mainPostTitle = sdr.GetString(4);
				}
				if (!sdr.IsDBNull(5))
				{
					mainPost.mainPostContent = sdr.GetString(5);
				}
				if (!sdr.IsDBNull(6))
				{
					mainPost.mainPostViewCount = sdr.GetInt32(6);
				}
				if (!sdr.IsDBNull(7))
				{
					mainPost.mainPostReplyCount = sdr.GetInt32(7);
				}
				// Each row on the page triggers one author lookup by AuthorId while this reader is
				// still open, so a page of 20 posts makes 20 extra lookups. If column 3 was NULL,
				// AuthorId keeps the constructor's value, and that value is what gets looked up.
				DALAuthor dalAuthor = new DALAuthor();
				mainPost.author = dalAuthor.GetById(mainPost.AuthorId);
				mainPostList.Add(mainPost);
			}
			sdr.Close();
			sdr.Dispose();
			return mainPostList;
		}
	}
}

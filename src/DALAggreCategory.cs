/*
 * Reads and writes aggregate categories in SQL Server and follows an aggregate category to its
 * forums, then to their categories, then to a page of main posts. The methods that look up
 * categories by parent work from an in-memory list that GetAll fills on first use. GetForums,
 * GetCategories and GetMainPosts query the database on every call, and each one calls the previous
 * one. All queries share the strSql and sdr fields, so each reader is closed before the next
 * method assigns a new one.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using Fas.IDAL;
using Fas.Model;
using Fas.DBUtility;

namespace Fas.DAL.SQLServer
{
    public class DALAggreCategory : IDALAggreCategory
    {
        private const string AggreCategoryId_Col = "@AggreCategoryId";
        private const string AggreCategoryName_Col = "@AggreCategoryName";
        private const string ParentId_Col = "@ParentId";


        private string strSql = null;
        private SqlDataReader sdr = null;
        private SqlDBOperator sqlDBServer = new SqlDBOperator(Common.SqlCnn);

        /// <summary>
        /// Holds every AggreCategory row once it is loaded; Add and Delete do not change it, so
        /// GetRootCate and SelectSubBooType see their effect only after ResetAggreCategoryCached is
        /// called.
        /// </summary>
        private IList<AggreCategory> aggreCateCache = new List<AggreCategory>();

        private IList<AggreCategory> GetAggreCategoryCached()
        {
            // An empty list counts as not loaded, so if the table has no rows, every call queries
            // the database again.
            if (null == aggreCateCache
                || 0 == aggreCateCache.Count)
                aggreCateCache = GetAll();
            return aggreCateCache;
        }
        public void ResetAggreCategoryCached()
        {
            if (null != aggreCateCache)
            {
                aggreCateCache.Clear();
            }
            // Reloads at once instead of leaving the list empty for the next lazy load.
            aggreCateCache = GetAll();
        }

        public bool Add(AggreCategory aggreCate)
        {
            strSql = "insert into AggreCategory(AggreCategoryId, AggreCategoryName,ParentId)" +
                "values(@AggreCategoryId, @AggreCategoryName,@ParentId) ";
            SqlDBOperator.SqlCmdParam[] param = new SqlDBOperator.SqlCmdParam[]{
                sqlDBServer.CreateNewParam(AggreCategoryId_Col, System.Data.SqlDbType.Int, aggreCate.AggreCategoryId ),
                sqlDBServer.CreateNewParam(AggreCategoryName_Col, System.Data.SqlDbType.VarChar, aggreCate.AggreCategoryName ),
                sqlDBServer.CreateNewParam(ParentId_Col, System.Data.SqlDbType.Int, aggreCate.ParentId )
                };

            // Returns true when at least one row was inserted.
            return sqlDBServer.ExecuteNonQuery(strSql, param) > 0;
        }

        public bool Delete(int id)
        {
            strSql = "delete from AggreCategory where AggreCategoryId= @AggreCategoryId";
            SqlDBOperator.SqlCmdParam[] param = new SqlDBOperator.SqlCmdParam[]{
                sqlDBServer.CreateNewParam(AggreCategoryId_Col, System.Data.SqlDbType.Int, id )
                };
            // Returns false when no row had that id.
            if (sqlDBServer.ExecuteNonQuery(strSql, param) > 0)
            {
                return true;
            }
            else
                return false;
        }

        public IList<AggreCategory> GetAll()
        {
            IList<AggreCategory> aggreCates = new List<AggreCategory>();
            strSql = "select AggreCategoryId,AggreCategoryName,ParentId from AggreCategory";
            sdr = sqlDBServer.ExecuteReader(strSql);
            // Columns are read by position as id, name and parent id, with no null checks.
            while (sdr.Read())
            {
                aggreCates.Add(new AggreCategory(sdr.GetInt32(0), sdr.GetString(1), sdr.GetInt32(2)));
            }
            sdr.Close();
            sdr.Dispose();
            return aggreCates;
        }

        public IList<AggreCategory> GetRootCate()
        {
            IList<AggreCategory> rootCate = new List<AggreCategory>();
            foreach (AggreCategory cate in GetAggreCategoryCached())
            {
                // A ParentId of -1 marks a category that has no parent.
                if (-1 == cate.ParentId)  //æ ¹ç±»åˆ«æœ‰ç±»åˆ«idï¼ˆæ²¡æœ‰çˆ¶ç±»åˆ«ï¼‰
                {
                    rootCate.Add(cate);
                }
            }
            return rootCate;
        }

        /// <summary>
        /// Returns only the direct children from the cached list; a parentId with no children gives
        /// an empty list.
        /// </summary>
        public IList<AggreCategory> SelectSubBooType(int parentId)
        {
            IList<AggreCategory> subCates = new List<AggreCategory>();
            foreach (AggreCategory cate in GetAggreCategoryCached())
            {
                if (cate.ParentId == parentId)
                {
                    subCates.Add(cate);
                }
            }
            return subCates;
        }

        public IList<Forum> GetForums(int aggreCateId)
        {
            IList<Forum> results = new List<Forum>();
            // Forums are linked to the aggregate category through AggreCate2ForumCate; six columns
            // are selected, but only id, name and URL are read.
            strSql = "select Forum.ForumId, Forum.ForumName, Forum.ForumUrl, Forum.ForumUserName, Forum.ForumPassword, Forum.rowguid from Forum INNER JOIN AggreCate2ForumCate on AggreCate2ForumCate.ForumId = Forum.ForumId AND AggreCate2ForumCate.aggreCategoryId='" + aggreCateId.ToString() + "'";
            sdr = sqlDBServer.ExecuteReader(strSql);
            Forum forum = null;
            while (sdr.Read())
            {
                forum = new Forum(sdr.GetInt32(0));
                // è®ºå›åç§°
                if (!sdr.IsDBNull(1))
                {
                    forum.ForumName = sdr.GetString(1);
                }
                // è®ºå›URL
                if (!sdr.IsDBNull(2))
                {
                    forum.ForumUrl = sdr.GetString(2);
                }
                results.Add(forum);
            }
            sdr.Close();
            sdr.Dispose();
            return results;
        }

        /// <summary>
        /// Runs one query for each forum that GetForums returns and appends each forum's categories
        /// in that order, so n forums cost n+1 queries in total.
        /// </summary>
        public IList<Category> GetCategories(int aggreCateId)
        {
            IList<Category> results = new List<Category>();
            IList<Forum> forums = this.GetForums(aggreCateId);
            foreach (Forum forum in forums)
            {
                strSql = "select * from Category where ForumId = '" +
                forum.ForumId.ToString() + "'";
                // GetForums has already closed its reader by this point, so the sdr field can be
                // reused in sequence.
                sdr = sqlDBServer.ExecuteReader(strSql);
                Category category = null;
                while (sdr.Read())
                {
                    // Positions 0 to 3, 5 and 6 are read as required values and position 4, the
                    // URL, as optional, so this depends on the column order of the Category table.
                    category = new Category(sdr.GetInt32(0), sdr.GetInt32(1), sdr.GetString(2),
                        sdr.GetInt32(3), sdr.GetInt32(5), sdr.GetString(6));
                    if (!sdr.IsDBNull(4))
                    {
                        category.CategoryUrl = sdr.GetString(4);
                    }
                    results.Add(category);
                }
                sdr.Close();
                sdr.Dispose();
            }
            return results;
        }


        /// <summary>
        /// nStart is the number of rows to skip, nCount is the page size, and dayCount is how many
        /// days back PostUpdateTime may reach; nTotal receives the count across all pages.
        /// </summary>
        public IList<MainPost> GetMainPosts(int nStart, int nCount, int dayCount, int aggreCateId, out int nTotal)
        {
            IList<MainPost> posts = new List<MainPost>();
            IList<Category> categories = this.GetCategories(aggreCateId);
            string sql = "";
            int i = 1;
            // Joins one equality test per category with OR; for category ids 3 and 7 it builds
            // "CategoryId = '3' OR CategoryId = '7' ".
            foreach (Category category in categories)
            {
                if (i < categories.Count)
                {
                    sql += "CategoryId = '";
                    sql += category.CategoryId.ToString();
                    sql += "' OR ";
                }
                else
                {
                    sql += "CategoryId = '";
                    sql += category.CategoryId.ToString();
                    sql += "' ";
                }
                i++;
            }
            // With no categories the filter is left out, so every post inside the time window is
            // counted and paged.
            if (sql.Length > 0)
            {
                sql = "AND (" + sql + ") ";
            }
            // A dayCount of 7 puts the cutoff seven days before the current local time.
            DateTime bfDateTime = DateTime.Now.AddDays(-dayCount);
            // The cutoff goes as a DateTime parameter, so no culture's date format is involved.
            SqlDBOperator.SqlCmdParam dateParam = sqlDBServer.CreateNewParam("@SpanDate", System.Data.SqlDbType.DateTime, bfDateTime);
            strSql = "Select count(*) from MainPost where PostUpdateTime > @SpanDate " + sql;
            // nTotal counts every matching post, not only the returned page, so callers can work
            // out how many pages there are.
            nTotal = Convert.ToInt32(sqlDBServer.ExecuteScalar(strSql, dateParam));
            int pageEndIndex = (nStart + nCount);
            // The inner query numbers the rows by views from 1; the outer query keeps rows
            // nStart+1 to nStart+nCount in that order. For example, with nStart 20 and nCount 10,
            // it returns rows 21 to 30.
            strSql = "Select * from" +
                "(select *, ROW_NUMBER() OVER (ORDER BY mainPostViewCount DESC) AS RowNum from MainPost where PostUpdateTime > @SpanDate " + sql +
                ") DERIVEDTBL where RowNum > @StartNum AND RowNum <= @EndNum ORDER BY RowNum";
            sdr = sqlDBServer.ExecuteReader(strSql, dateParam,
                sqlDBServer.CreateNewParam("@StartNum", System.Data.SqlDbType.Int, nStart),
                sqlDBServer.CreateNewParam("@EndNum", System.Data.SqlDbType.Int, pageEndIndex));
            MainPost mainpost = null;
            while (sdr.Read())
            {
                // The id and the three DateTime columns at positions 8 to 10 are read without null
                // checks; positions 1 to 7 are set only when they are not null.
                mainpost = new MainPost(sdr.GetInt32(0), sdr.GetDateTime(8),
                    sdr.GetDateTime(9), sdr.GetDateTime(10), "");
                if (!sdr.IsDBNull(1))
                {
                    mainpost.CategoryId = sdr.GetInt32(1);
                }
                if (!sdr.IsDBNull(2))
                {
                    mainpost.ForumId = sdr.GetInt32(2);
                }
                if (!sdr.IsDBNull(3))
                {
                    mainpost.AuthorId = sdr.GetInt32(3);
                }
                if (!sdr.IsDBNull(4))
                {
                    mainpost.mainPostTitle = sdr.GetString(4);
                }
                if (!sdr.IsDBNull(5))
                {
                    mainpost.mainPostContent = sdr.GetString(5);
                }
                if (!sdr.IsDBNull(6))
                {
                    mainpost.mainPostViewCount = sdr.GetInt32(6);
                }
                if (!sdr.IsDBNull(7))
                {
                    mainpost.mainPostReplyCount = sdr.GetInt32(7);
                }
                posts.Add(mainpost);
            }
            sdr.Close();
            sdr.Dispose();
            return posts;
        }
    }
}

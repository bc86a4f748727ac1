/*
 * Declares the data access operations on aggregate categories. Program reads the tree by calling
 * GetRootCate and then SelectSubBooType with each root's AggreCategoryId. Other members add,
 * delete and reset a cache, and read the forums, categories and paged main posts linked to one
 * node.
 */
using System.Collections.Generic;
using Fas.Model;

namespace Fas.IDAL
{
    /// <summary>
    /// Data access interface : AggreCategory
    /// </summary>
    public interface IDALAggreCategory
    {
        void ResetAggreCategoryCached();
        bool Add(AggreCategory aggreCate);
        bool Delete(int id);
        IList<AggreCategory> GetAll();
        IList<AggreCategory> GetRootCate();
        IList<AggreCategory> SelectSubBooType(int parentId);
        IList<Forum> GetForums(int aggreCateId);
        IList<Category> GetCategories(int aggreCateId);
        IList<MainPost> GetMainPosts(int nStart, int nCount, int dayCount, int aggreCateId, out int nTotal);
    }
}

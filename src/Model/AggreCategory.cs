namespace Fas.Model
{
    /// <summary>
    /// Entity class : AggreCategory, a node of the aggregate category tree (a root has ParentId -1)
    /// </summary>
    public class AggreCategory
    {
        public int AggreCategoryId { get; set; }
        public string AggreCategoryName { get; set; }
        public int ParentId { get; set; }

        public AggreCategory(int aggreCategoryId, string aggreCategoryName, int parentId)
        {
            AggreCategoryId = aggreCategoryId;
            AggreCategoryName = aggreCategoryName;
            ParentId = parentId;
        }
    }
}

/*
 * Holds one node of a classification tree: an id, a name and the id of its parent node, all set
 * together by the constructor.
 */
namespace Fas.Model
{
    /// <summary>
    /// Entity class : ForumClassification
    /// </summary>
    public class ForumClassification
    {
        public int ClassificationId { get; set; }
        public string ClassificationName { get; set; }
        public int ParentClassificationId { get; set; }

        public ForumClassification(int classificationId, string classificationName, int parentClassificationId)
        {
            ClassificationId = classificationId;
            ClassificationName = classificationName;
            ParentClassificationId = parentClassificationId;
        }
    }
}

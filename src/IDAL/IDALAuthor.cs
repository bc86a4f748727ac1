using System.Collections.Generic;
using Fas.Model;

namespace Fas.IDAL
{
    /// <summary>
    /// Data access interface : Author
    /// </summary>
    public interface IDALAuthor
    {
        Author GetById(int authorId);
        IList<Author> GetByName(string authorName);
        IList<Author> GetAll();
    }
}

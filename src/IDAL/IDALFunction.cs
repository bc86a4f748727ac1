using System.Collections.Generic;
using Fas.Model;

namespace Fas.IDAL
{
    /// <summary>
    /// Data access interface : Function
    /// </summary>
    public interface IDALFunction
    {
        IList<Function> GetAllFunction();
    }
}

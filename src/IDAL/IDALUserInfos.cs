/*
 * Declares reads of authors bundled with their main posts and replies as UserInfos. GetByUpdate
 * and GetByPostCount each have a whole-site overload and one limited to a forumId, both paged with
 * nTotal out. GetAllUsers takes no arguments.
 */
using System.Collections.Generic;
using Fas.Model;

namespace Fas.IDAL
{
    /// <summary>
    /// Data access interface : UserInfosOperation
    /// </summary>
    public interface IDALUserInfos
    {
        IList<UserInfos> GetByUpdate(int nStart, int nCount, int dayCount, out int nTotal);
        IList<UserInfos> GetByUpdate(int nStart, int nCount, int dayCount, int forumId, out int nTotal);
        IList<UserInfos> GetByPostCount(int nStart, int nCount, int dayCount, out int nTotal);
        IList<UserInfos> GetByPostCount(int nStart, int nCount, int dayCount, int forumId, out int nTotal);
        IList<UserInfos> GetAllUsers();
    }
}

/*
 * The WCF contract the Silverlight client calls: users filtered by a where clause, or one user by
 * id.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace SilverlightProject.Web
{
    [ServiceContract]
    public interface ISilverlightService
    {
        [OperationContract]
        List<TB_zdgl_Users> GetUserList(string strWhere);

        [OperationContract]
        TB_zdgl_Users GetUserModel(string userID);
    }
}

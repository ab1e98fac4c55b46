using System;
using System.ServiceModel;
using System.Collections.ObjectModel;
namespace SilverlightProject.SilverlightServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SilverlightServiceReference.ISilverlightService")]
    public interface ISilverlightService {
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ISilverlightService/GetUserList", ReplyAction="http://tempuri.org/ISilverlightService/GetUserListResponse")]
        System.IAsyncResult BeginGetUserList(string strWhere, System.AsyncCallback callback, object asyncState);
        System.Collections.ObjectModel.ObservableCollection<TB_zdgl_Users> EndGetUserList(System.IAsyncResult result);
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ISilverlightService/GetUserModel", ReplyAction="http://tempuri.org/ISilverlightService/GetUserModelResponse")]
        System.IAsyncResult BeginGetUserModel(string userID, System.AsyncCallback callback, object asyncState);
        TB_zdgl_Users EndGetUserModel(System.IAsyncResult result);
    }
}

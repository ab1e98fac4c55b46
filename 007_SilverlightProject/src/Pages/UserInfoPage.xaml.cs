/*
 * Shows a user list page. On load it adds a query dialog to LayoutRoot and subscribes to the
 * dialog's LoadData event. When that event fires, the event data is sent as a string filter to the
 * service's GetUserList call, and the completion handler fills the grid or shows the error. Size
 * changes re-run the dialog's Update against LayoutRoot.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

//去掉后台打开不了
using System.Windows.Navigation;

using System.Collections.ObjectModel;


using SilverlightProject.Dialogs;

//引用自动生成的WCF服务
using SilverlightProject.SilverlightServiceReference;

namespace SilverlightProject.Pages
{
    public partial class UserInfoPage : Page
    {
        /// <summary>
        /// Created either in Page_Loaded or in Page_SizeChanged, whichever runs first.
        /// </summary>
        private UserInfoDialog _query = null;//查询对话框
        /// <summary>
        /// 构造函数
        /// </summary>
        public UserInfoPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 当被导航到这一页的时候触发
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
           
        }

        /// <summary>
        /// 页面加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            _query = new UserInfoDialog() { Containers = LayoutRoot };
            _query.Update(LayoutRoot);
            this.LayoutRoot.Children.Add(_query);
            // InitData receives the dialog's data object, and its ToString() becomes the filter
            // string passed to the service.
            _query.LoadData += InitData;

        }

        /// <summary>
        /// 页面尺寸改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Covers SizeChanged firing before Page_Loaded has created the dialog.
            if (_query == null) _query = new UserInfoDialog { Containers = this };
            _query.Update(LayoutRoot);
        }

        //加载数据
        public void InitData(object data, EventArgs e)
        {
            // A new client is made for each query, and the completion handler casts sender back to
            // it so it can close or abort it.
            SilverlightServiceClient client = new SilverlightServiceClient();
            client.GetUserListAsync(data.ToString());
            client.GetUserListCompleted += client_GetUserListCompleted;


        }

        private void client_GetUserListCompleted(object sender, GetUserListCompletedEventArgs e)
        {
            SilverlightServiceClient client = (SilverlightServiceClient)sender;
            if (e.Error != null)
            {
                // On error the client is aborted instead of closed, and the grid keeps its
                // previous items.
                client.Abort();
                MessageBox.Show(e.Error.Message, "错误", MessageBoxButton.OK);
                return;
            }
            client.CloseAsync();
            // Because of the as cast, ItemsSource becomes null if the result is not an
            // ObservableCollection<TB_zdgl_Users>.
            myGrd.ItemsSource = e.Result as ObservableCollection<TB_zdgl_Users>;
        }
    }
        
        
}

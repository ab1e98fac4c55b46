/*
 * Loads a navigation tree from SiteMap.xml, binds it to the tree view, and navigates the frame
 * when a node is picked; a button toggles full-screen mode. Each node element nests its child
 * nodes, which are read recursively into TreeViewModel.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace SilverlightProject
{
	public partial class MainPage : Page
	{
		public MainPage()
		{
			InitializeComponent();
			InitData();
		}


		private void btnSize_Click( object sender, RoutedEventArgs e )
		{
			Application.Current.Host.Content.IsFullScreen = !Application.Current.Host.Content.IsFullScreen;
		}

		#region DataLoading
		/// <summary>
		/// 加载数据源
		/// </summary>
		private void InitData()
		{
			XElement siteMap = XElement.Load("SiteMap.xml");

			List<TreeViewModel> lstModel = LoadData( siteMap );
			treeView.DataContext = lstModel;
		}

		/// <summary>
		/// Reads each node's name and relative address, then recurses into its own node children.
		/// An element with no node children yields an empty list; null comes only from a null root.
		/// </summary>
		private List<TreeViewModel> LoadData( XElement root )
		{
			if ( root == null )
				return null;

			var nodes = from rn in root.Elements( "node" )
						select new TreeViewModel
						{
							Title = (string)rn.Attribute( "name" ),
							Address = new System.Uri( (string)rn.Attribute( "address" ), System.UriKind.Relative ),
							Children = LoadData( rn )
						};
			return nodes.ToList();
		}
		#endregion

		/// <summary>
		/// TreeView切换导航菜单
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void treeView_SelectedItemChanged( object sender, RoutedPropertyChangedEventArgs<object> e )
		{
			// A node whose address attribute is empty gets an empty relative Uri and causes no
			// navigation.
			if ( ( (TreeViewModel)e.NewValue ).Address.ToString() != "" )
				frame.Navigate( ( (TreeViewModel)e.NewValue ).Address );
		}
		public class TreeViewModel
		{
			public string Title { get; set; }
			public System.Uri Address { get; set; }
			public List<TreeViewModel> Children { get; set; }
		}
	}
}

/*
 * Builds, in code, a query panel for customer records that slides out of view: a white backdrop
 * canvas plus a bordered grid with name, sex, phone and age-range inputs, above a strip holding
 * one toggle button. A search click turns the inputs into a filter-condition string and passes it
 * to LoadData subscribers, then Cartoon tweens the panel up out of view. Clicking or hovering the
 * bottom button tweens the panel back. The shared _place flag records which way the next slide
 * goes. Button handlers stay detached from the start of each slide until a 100 ms timer that the
 * tween callback starts. A host calls Update after layout to size the backdrop and centre the
 * panel.
 */
using System.Windows;
using System.Windows.Controls;
using System;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;
using Common;
namespace SilverlightProject.Dialogs
{
    public class UserInfoDialog : Canvas
    {
        private Canvas _canvas;
        private StackPanel pnl_Main;
        private StackPanel pnl_Top;
        private StackPanel pnl_Bottom;
        private Border _border;
        private Button btn_Cancel;
        private Button btn_Search;
        private TextBox txt_Name;
        private RadioButton rbtn_Man;
        private RadioButton rbtn_Woman;
        private RadioButton rbtn_All;
        private TextBox txt_Phone;
        private TextBox txt_Age0;
        private TextBox txt_Age1;
        private string _parameter;

        /// <summary>
        /// Raised by a search with at least one filled text box. The filter string is passed as the
        /// sender argument and the event args are null, so a handler must cast sender to string to
        /// read it.
        /// </summary>
        public event EventHandler LoadData;
        public object Containers
        {
            get { return _containers; }
            set { _containers = value; }
        }
        /// <summary>
        /// True while the query panel is in its shown position. Cartoon reads it to choose the
        /// target offset and then flips it, and cover_Tick reads the flipped value to show or
        /// collapse the backdrop.
        /// </summary>
        private bool _place = true;
        private object _containers;
        public UserInfoDialog()
        {
            Init();
        }

        public void Init()
        {
            // Backdrop behind the panel. Update stretches it over the host element, and cover_Tick
            // collapses it while the panel is slid away.
            _canvas = new Canvas
                          {
                              Background = new SolidColorBrush(Colors.White)
                          };
            Children.Add(_canvas);

            // Total height 248 is 220 for the bordered form plus 28 for the bottom button strip.
            // Cartoon relies on this split when it slides only the form out of view.
            pnl_Main = new StackPanel
            {
                Orientation = Orientation.Vertical,
                Width = 360,
                Height = 248
            };

            #region 中间框
            pnl_Top = new StackPanel
            {
                Width = 360,
                Height = 220,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Top
            };

            // Two auto-width columns hold labels and inputs, and six fixed 36-pixel rows hold the
            // title, name, sex, phone, age range and search button; 6 × 36 = 216 fits inside the
            // 220-high border.
            Grid _main_Grid = new Grid { Name = "main_Grid" };
            _main_Grid.ColumnDefinitions.Add(new ColumnDefinition { Width=GridLength.Auto});
            _main_Grid.ColumnDefinitions.Add(new ColumnDefinition { Width=GridLength.Auto});
            _main_Grid.RowDefinitions.Add(new RowDefinition {Height=new GridLength(36) });
            _main_Grid.RowDefinitions.Add(new RowDefinition { Height=new GridLength(36) });
            _main_Grid.RowDefinitions.Add(new RowDefinition { Height=new GridLength(36) });
            _main_Grid.RowDefinitions.Add(new RowDefinition {Height=new GridLength(36) });
            _main_Grid.RowDefinitions.Add(new RowDefinition { Height=new GridLength(36) });
            _main_Grid.RowDefinitions.Add(new RowDefinition {Height=new GridLength(36) });

            //1
            TextBlock tb = new TextBlock
            {
                Text = "客户管理基本信息查询",
                FontSize = 22,
                FontFamily = new FontFamily("黑体"),
                FontWeight = FontWeights.Bold,
                HorizontalAlignment =HorizontalAlignment.Center,
                VerticalAlignment =VerticalAlignment.Center
            };
            // Placed at row 0, column 0 and spread across both columns, so the title centres over
            // the whole form.
            tb.SetGridColumnSpan(0, 0, 2);
            _main_Grid.Children.Add(tb);

            //2
            tb = new TextBlock
            {
                Text = "姓   名：",
                FontSize = 15,
                HorizontalAlignment =HorizontalAlignment.Right,
                VerticalAlignment =VerticalAlignment.Center
            };
            tb.SetGrid(1, 0);
            _main_Grid.Children.Add(tb);

            txt_Name = new TextBox
            {
                Width = 275,
                Height = 25,
                FontSize = 15,
                HorizontalAlignment =HorizontalAlignment.Left,
                VerticalAlignment =VerticalAlignment.Center
            };
            txt_Name.SetGrid(1, 1);
            _main_Grid.Children.Add(txt_Name);

            //3
            tb = new TextBlock
            {
                Text = "性   别：",
                FontSize = 15,
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center
            };
            tb.SetGrid(2, 0);
            _main_Grid.Children.Add(tb);

            
            StackPanel sp = new StackPanel { 
                Orientation = Orientation.Horizontal, 
                HorizontalAlignment=HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center
            };
            
            // The three radio buttons share one GroupName, so only one can be checked. All starts
            // checked, and that choice adds no sex condition to the filter.
            rbtn_Man = new RadioButton { 
                Content = "男" ,
                Width = 50,
                FontSize = 12,
                HorizontalAlignment =HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                GroupName="Sex_Type"
            };
            sp.Children.Add(rbtn_Man);

            rbtn_Woman=new RadioButton
            {
                Content = "女",
                Width = 50,
                FontSize = 12,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                GroupName = "Sex_Type"
            };
            sp.Children.Add(rbtn_Woman);

            rbtn_All = new RadioButton
            {
                Content = "全部",
                Width = 50,
                IsChecked=true,
                FontSize = 12,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                GroupName = "Sex_Type"
            };
            sp.Children.Add(rbtn_All);
            
            sp.SetGrid(2, 1);
            _main_Grid.Children.Add(sp);

            //4
           
            tb = new TextBlock
            {
                Text = "手   机：",
                FontSize = 15,
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center
            };
            tb.SetGrid(3, 0);
            _main_Grid.Children.Add(tb);

            txt_Phone = new TextBox
            {
                Width = 275,
                Height = 25,
                FontSize = 15,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center
            };
            txt_Phone.SetGrid(3, 1);
            _main_Grid.Children.Add(txt_Phone);

            //5
            tb = new TextBlock
            {
                Text = "年   龄：",
                FontSize = 15,
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center
            };
            tb.SetGrid(4, 0);
            _main_Grid.Children.Add(tb);

            sp = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center
            };
            // The age bounds default to 1 and 100, so an age range is part of every search unless
            // the user clears these boxes.
            txt_Age0 = new TextBox
            {
                Width = 120,
                Text="1",
                Height = 25,
                FontSize = 15,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center
            };
            sp.Children.Add(txt_Age0);
            tb = new TextBlock
            {
                Text = "----",
                FontSize = 15,
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center,
            };
            sp.Children.Add(tb);

            txt_Age1 = new TextBox
            {
                Width = 120,
                Text = "100",
                Height = 25,
                FontSize = 15,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center
            };
            sp.Children.Add(txt_Age1);

            sp.SetGrid(4, 1);
            _main_Grid.Children.Add(sp);

            //6
            btn_Search = new Button
            {
                Content = "查  询",
                Width = 100,
                Height = 30,
                FontSize = 15,
                FontWeight = FontWeights.Bold,
                Margin= new Thickness(2),
                HorizontalAlignment =HorizontalAlignment.Center,
                VerticalAlignment =VerticalAlignment.Top
            };
            // Both buttons share Button_Click, which tells them apart by comparing sender with
            // btn_Search.
            btn_Search.Click += new RoutedEventHandler(Button_Click);
            btn_Search.SetGridColumnSpan(5, 0, 2);
            _main_Grid.Children.Add(btn_Search);

            _border = new Border
            {
                Name = "main_Border",
                Width = 360,
                Height = 220,
                Child = _main_Grid,
                CornerRadius = new CornerRadius(10),
                BorderThickness = new Thickness(1),
                BorderBrush = new SolidColorBrush(Colors.LightGray),
                Background = new SolidColorBrush(Color.FromArgb(0xFF, 0xEF, 0xEF, 0xEF)),
            };
            pnl_Top.Children.Add(_border);

            pnl_Main.Children.Add(pnl_Top);

            #endregion
            #region 底边框
            btn_Cancel = new Button
            {
                Content = "关闭查询",
                Width = 100,
                Height = 25,
                Cursor = System.Windows.Input.Cursors.Hand,
                HorizontalAlignment = HorizontalAlignment.Right
            };
            btn_Cancel.Click += new RoutedEventHandler(Button_Click);

            pnl_Bottom = new StackPanel
            {
                Width = 360,
                Height = 28,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Top
            };
            pnl_Bottom.Children.Add(btn_Cancel);
            pnl_Main.Children.Add(pnl_Bottom);
            #endregion

            Children.Add(pnl_Main);

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Every click ends in Cartoon. searched is true for every click on the search button,
            // including one that only shows the warning, and false for the bottom button.
            bool searched = false;
            if (sender.Equals(btn_Search))
            {
                // Starting from the always-true 1=1 lets every condition below be appended with a
                // leading "and", whichever boxes are filled.
                _parameter = "1=1";
                // The warning appears only when the name, phone and both age boxes are blank after
                // trimming. The sex choice does not count as a condition here.
                if (txt_Name.Text.Trim().Length < 1
                    && txt_Phone.Text.Trim().Length < 1
                    && txt_Age0.Text.Trim().Length < 1
                    && txt_Age1.Text.Trim().Length < 1
                    )
                {
                    MessageBox.Show("请输入查询条件", "警告", MessageBoxButton.OK);
                }
                else
                {
                    if (txt_Name.Text.Trim().Length > 0)
                    {
                        // Single quotes in the input are doubled so the text stays inside the
                        // quoted like pattern; for example O'Neil becomes '%O''Neil%'.
                        _parameter = _parameter + " and XingM like '%" + txt_Name.Text.Trim().Replace("'", "''") + "%'";
                    }

                    if (txt_Phone.Text.Trim().Length > 0)
                    {
                        _parameter = _parameter + " and Phone like '%" + txt_Phone.Text.Trim().Replace("'", "''") + "%'";
                    }

                    if (rbtn_Man.IsChecked == true)
                    {
                        _parameter = _parameter + " and XingB = '男'";
                    }

                    if (rbtn_Woman.IsChecked == true)
                    {
                        _parameter = _parameter + " and XingB = '女'";
                    }

                    if (txt_Age0.Text.Trim().Length > 0)
                    {
                        // Age bounds are appended as quoted values taken straight from the text
                        // boxes, with quotes doubled the same way as the name and phone.
                        _parameter = _parameter + " and NianL >= '" + txt_Age0.Text.Trim().Replace("'", "''") + "'";
                    }

                    if (txt_Age1.Text.Trim().Length > 0)
                    {
                        _parameter = _parameter + " and NianL <= '" + txt_Age1.Text.Trim().Replace("'", "''") + "'";
                    }

                    // With only the name Li entered and the defaults elsewhere, the string is "1=1
                    // and XingM like '%Li%' and NianL >= '1' and NianL <= '100'". Nothing is
                    // raised when no handler is subscribed.
                    if (LoadData != null) LoadData(_parameter, null);
                }
                searched = true;
            }


            Cartoon(0.2, searched);
        }

        private void Cartoon(double t, bool searched)
        {
            // The label is set for the state after this slide: when the panel is about to hide,
            // the button offers to show it again, and the reverse.
            btn_Cancel.Content = _place ? "显示查询" : "关闭查询";
            // Handlers are removed so that clicking or hovering during the tween cannot start a
            // second, overlapping slide. cover_Tick adds them back.
            btn_Cancel.Click -= Button_Click;
            btn_Cancel.MouseMove -= OnMouseMove;
            var point = pnl_Main.GetPoint();
            var size = pnl_Top.GetSize();
            // The slide distance is the panel's own top plus the form height, so the form ends
            // just above the top edge and the 28-pixel strip stays visible. For example, a panel
            // at Y=176 with a 220-high form gives Y=-396, which puts the form at -220 to 0.
            point.Y += size.Height;
            var pa = new agTweener.TweenParameter
            {
                transition = agTweener.TransitionType.easeOutBounce,
                X = 0,
                Y = _place ? -point.Y : 0,
                ScaleX = 1,
                ScaleY = 1,
                time = t
            };
            // cover_Cartoon is passed to the tween as its callback, with searched as the argument
            // it reads back as args[0].
            agTweener.Tweener.addTween(pnl_Main, pa, cover_Cartoon, searched, "");
            // The flag is flipped right after the tween starts, so the callback and cover_Tick
            // already see the new position.
            _place = !_place;
        }

        private void OnMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Hovering the bottom button only brings a hidden panel back; it never hides a shown
            // one.
            if (_place) return;
            Cartoon(0.2, false);
        }

        private void cover_Cartoon(params object[] args)
        {
            if ((bool)args[0])
            {
                btn_Search.IsEnabled = false;

                btn_Search.IsEnabled = true;
            }
            // A one-shot 100 ms timer delays restoring the handlers and the backdrop. cover_Tick
            // stops it on its first tick.
            var timer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 0, 100) };
            timer.Tick += cover_Tick;
            timer.Start();
        }

        private void cover_Tick(object sender, EventArgs e)
        {
            ((DispatcherTimer)sender).Stop();
            // The backdrop shows only while the panel is in view, and collapses to uncover the
            // page behind once the form is slid away.
            _canvas.Visibility = _place ? Visibility.Visible : Visibility.Collapsed;
            btn_Cancel.Click += Button_Click;
            btn_Cancel.MouseMove += OnMouseMove;
        }
        public void Update(FrameworkElement uiElement)
        {
            // Centres pnl_Main over the given element. For an 800×600 element and a 360×248 panel,
            // the backdrop becomes 800×600 at the origin and the panel goes to (220, 176).
            var size = new Size(uiElement.ActualWidth, uiElement.ActualHeight);
            var point = new Point(size.Width / 2, size.Height / 2);
            _canvas.SetSize(size);
            _canvas.SetPoint(new Point());
            size = pnl_Main.GetSize();
            point.X -= size.Width / 2;
            point.Y -= size.Height / 2;
            pnl_Main.SetPoint(point);
        }
    }
}

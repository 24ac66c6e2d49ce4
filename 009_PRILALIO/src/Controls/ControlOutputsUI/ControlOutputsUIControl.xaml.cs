/*
 * Builds a WPF control that lists control outputs in one editable Name column, grouped by
 * DeviceOwner, with a checkbox above the list that sets IsDisabled on every output at once. The
 * collection given to the constructor is both the list's item source and the set the handlers
 * scan. When a name box gains focus it stores its trimmed text in _Name. When it loses focus, an
 * empty or duplicate name is replaced using that stored value. Pressing Return selects the row
 * below and moves keyboard focus to the next element.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using PRILALIO.Converters;
using PRILALIO.Extensions;
using Telerik.Windows.Controls;
using MessageBox = System.Windows.MessageBox;

namespace PRILALIO.Controls.ControlOutputsUI
{
    public partial class ControlOutputsUIControl : UserControl
    {
        /// <summary>
        /// The outputs shown and edited; assigned only by the constructor that takes a collection.
        /// </summary>
        private ObservableCollection<ControlOutput> _SystemControlOutputs;
        /// <summary>
        /// Trimmed name captured when a name box gains focus, used as the fallback text when an
        /// edit is rejected.
        /// </summary>
        private string _Name;
        internal ListView lvOutputs;
        internal CheckBox chkSelectAllOutputs;

        #region CreateNewItem

        public ControlOutputsUIControl()
        {
            StyleManager.ApplicationTheme = new SummerTheme();
            InitializeComponent();
        }

        public ControlOutputsUIControl(ObservableCollection<ControlOutput> controlOutputs)
        {
            StyleManager.ApplicationTheme = new SummerTheme();
            InitializeComponent();
            _SystemControlOutputs = controlOutputs;
            lvOutputs.ItemsSource = _SystemControlOutputs;
            // Grouping is added to the default view of the item source, so rows that share a
            // DeviceOwner value appear together.
            var view = (CollectionView)CollectionViewSource.GetDefaultView(lvOutputs.ItemsSource);
            PropertyGroupDescription desc = new PropertyGroupDescription("DeviceOwner");
            view.GroupDescriptions.Add(desc);
               
        }

        /// <summary>
        /// Builds the layout in code: the checkbox in an auto-height first row and the list filling
        /// the second. Each cell's TextBox binds Name with PropertyChanged, so the item is updated
        /// on every keystroke, which the duplicate check in TextBox_LostFocus relies on.
        /// </summary>
        public void InitializeComponent()
        {
            var layoutRoot = new Grid();
            layoutRoot.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            layoutRoot.RowDefinitions.Add(new RowDefinition());

            chkSelectAllOutputs = new CheckBox
            {
                IsChecked = true,
                Margin = new Thickness(4),
                ToolTip = "Click here to disable all control outputs."
            };
            chkSelectAllOutputs.Click += chkSelectAllOutputs_Click;
            Grid.SetRow(chkSelectAllOutputs, 0);
            layoutRoot.Children.Add(chkSelectAllOutputs);

            var nameBox = new FrameworkElementFactory(typeof(TextBox));
            nameBox.SetBinding(TextBox.TextProperty, new Binding("Name") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            nameBox.AddHandler(UIElement.PreviewKeyUpEvent, new System.Windows.Input.KeyEventHandler(control_PreviewKeyUp));
            nameBox.AddHandler(UIElement.LostFocusEvent, new RoutedEventHandler(TextBox_LostFocus));
            nameBox.AddHandler(UIElement.GotFocusEvent, new RoutedEventHandler(TextBox_GotFocus));

            var nameColumn = new System.Windows.Controls.GridViewColumn
            {
                Header = "Name",
                CellTemplate = new DataTemplate { VisualTree = nameBox }
            };
            var gridView = new System.Windows.Controls.GridView();
            gridView.Columns.Add(nameColumn);

            lvOutputs = new ListView { View = gridView };
            Grid.SetRow(lvOutputs, 1);
            layoutRoot.Children.Add(lvOutputs);

            Content = layoutRoot;
        }

        #endregion CreateNewItem

        #region HelperEvents

        private void chkSelectAllOutputs_Click(object sender, RoutedEventArgs e)
        {
            // When the state matches neither test, neither branch runs and no output is changed.
            if (((CheckBox)sender).IsChecked.IsFalse())
            {
                chkSelectAllOutputs.ToolTip = "Click here to enable all control outputs.";
                foreach (var output in _SystemControlOutputs)
                {
                    output.IsDisabled = true;
                }
            }
            else if (((CheckBox)sender).IsChecked.IsTrue())
            {
                chkSelectAllOutputs.ToolTip = "Click here to disable all control outputs.";
                foreach (var output in _SystemControlOutputs)
                {
                    output.IsDisabled = false;
                }
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // A blank or whitespace-only name is refused: the text is reset to the name held when
            // focus arrived, and focus returns to the box.
            if (string.IsNullOrEmpty((sender as TextBox).Text.Trim()))
            {
                var messageBoxResult = MessageBox.Show(UITextLookupConverter.GetText("CTLOutputUI_NameRequired"),
                                 UITextLookupConverter.GetText("CTLOutputUI_Required_Field"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                e.Handled = true;
                (sender as TextBox).Text = _Name;
                (sender as TextBox).Focus();
                return;
            }

            // The threshold is more than one because the edited item already holds the new text
            // through the binding. For example, renaming "Pump" to "fan" while "Fan" exists gives
            // a count of 2.
            if (_SystemControlOutputs.Count(z => z.Name.ToUpper() == (sender as TextBox).Text.ToUpper().Trim()) > 1)
            {
                var messageBoxResult = MessageBox.Show(UITextLookupConverter.GetText("CTLOutputUI_NameUnique"),UITextLookupConverter.GetText("CTLOutputUI_Unique_Name"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                e.Handled = true;
                // The old name is restored only if no output still uses it. Otherwise a number
                // from 0 to 99 is appended to it.
                if (_SystemControlOutputs.Count(z => z.Name.ToUpper() == _Name.ToUpper()) == 0)
                {
                    // Update string to last good string
                    (sender as TextBox).Text = _Name;
                }
                else
                {
                    // Append random number to end of string because last good string exists
                    var random = new Random();
                    (sender as TextBox).Text = _Name + random.Next(100).ToString();
                }

                (sender as TextBox).Focus();
            }

        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            _Name = (sender as TextBox).Text.Trim();
            // Walks up from the focused element to its ListViewItem, so focusing a name box also
            // selects its row.
            DependencyObject parent = (DependencyObject) e.OriginalSource;

            // we'll traverse up the tree until we find a ListViewItem
            while (parent != null && !(parent is ListViewItem))
                parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);

            if (parent == null) return;

            // now, get the index of the item
            int index = lvOutputs.ItemContainerGenerator.IndexFromContainer(parent);
            
            // update our ListView
            lvOutputs.SelectedIndex = index;
        }

        private void control_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                DependencyObject parent = (DependencyObject) e.OriginalSource;

                // we'll traverse up the tree until we find a ListViewItem
                while (parent != null && !(parent is ListViewItem))
                    parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);

                if (parent == null) return;

                // now, get the index of the item
                int index = lvOutputs.ItemContainerGenerator.IndexFromContainer(parent);
                // update our ListView
                lvOutputs.SelectedIndex = index + 1;

                nextTabKey();
            }
        }


        /// <summary>
        /// Moves keyboard focus to the next element in tab order, as the Tab key would.
        /// </summary>
        private void nextTabKey()
        {
            var tRequest = new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next);
            var uiElement = System.Windows.Input.Keyboard.FocusedElement as System.Windows.UIElement;
            if (uiElement != null)
                uiElement.MoveFocus(tRequest);
        }

        #endregion HelperEvents
    }
}

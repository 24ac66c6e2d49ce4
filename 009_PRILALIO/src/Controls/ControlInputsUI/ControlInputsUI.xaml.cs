/*
 * Shows a list of control inputs grouped by their DeviceOwner value, with an editable name column,
 * a select-all checkbox and keyboard navigation. The list and every handler work on one shared
 * collection, which only the collection constructor supplies. When a name box gains focus, its
 * trimmed text is saved in _Name. When the box loses focus, an empty name or a name that matches
 * another item is rejected, and the box falls back to the saved name. Pressing Enter selects the
 * next row and moves focus onward, as Tab would.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using PRILALIO.Converters;
using PRILALIO.Extensions;
using Telerik.Windows.Controls;

namespace PRILALIO.Controls.ControlInputsUI
{
    /// <summary>
    /// Interaction logic for the control inputs control.
    ///
    /// </summary>
    public partial class ControlInputsUIControl : UserControl
    {
        /// <summary>
        /// The same instance serves as the ListView's ItemsSource, so the handlers change the items
        /// shown in the list.
        /// </summary>
        private ObservableCollection<ControlInput> _SystemControlInputs;
        /// <summary>
        /// Trimmed text of the name box at the moment it gained focus; the lost-focus handler uses
        /// it to restore the name.
        /// </summary>
        string _Name;

        internal ListView lvInputs;
        internal CheckBox chkSelectAllInputs;
        /// <summary>
        /// Stops InitializeComponent from building the layout a second time once it has run.
        /// </summary>
        private bool _contentLoaded;

        /// <summary>
        /// Default constructor for ControlInputsUIControl.
        /// </summary>
        public ControlInputsUIControl()
        {
            //Setup the control's them:
            StyleManager.ApplicationTheme = new SummerTheme();
            InitializeComponent();
        }

        /// <summary>
        /// Constructor that binds the control to the given control inputs.
        /// </summary>
        /// <param name="controlInputs"></param>
        public ControlInputsUIControl(ObservableCollection<ControlInput> controlInputs)
        {
            StyleManager.ApplicationTheme = new SummerTheme();

            // This must run first because it creates lvInputs; setting ItemsSource before it would
            // use a null field.
            InitializeComponent();
            _SystemControlInputs = controlInputs;
            lvInputs.ItemsSource = _SystemControlInputs;

            // Grouping the collection's default view by DeviceOwner makes one group per owner
            // value, and each group's bold header shows that group's name.
            var view = (CollectionView)CollectionViewSource.GetDefaultView(lvInputs.ItemsSource);
            var groupDescription = new PropertyGroupDescription("DeviceOwner");

            view.GroupDescriptions.Add(groupDescription);
        }

        /// <summary>
        /// Builds the control's layout.
        /// </summary>
        public void InitializeComponent()
        {
            if (_contentLoaded) return;
            _contentLoaded = true;

            var root = new DockPanel();

            chkSelectAllInputs = new CheckBox { Margin = new Thickness(4) };
            chkSelectAllInputs.Click += chkSelectAllInputs_Click;
            DockPanel.SetDock(chkSelectAllInputs, Dock.Top);
            root.Children.Add(chkSelectAllInputs);

            var textBoxStyle = new Style(typeof(TextBox));
            textBoxStyle.Setters.Add(new EventSetter(UIElement.PreviewKeyUpEvent, new KeyEventHandler(control_PreviewKeyUp)));
            textBoxStyle.Setters.Add(new EventSetter(UIElement.LostFocusEvent, new RoutedEventHandler(TextBox_LostFocus)));
            textBoxStyle.Setters.Add(new EventSetter(UIElement.GotFocusEvent, new RoutedEventHandler(TextBox_GotFocus)));

            var textFactory = new FrameworkElementFactory(typeof(TextBox));
            textFactory.SetBinding(TextBox.TextProperty, new Binding("Name") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            textFactory.SetValue(FrameworkElement.StyleProperty, textBoxStyle);

            var gridView = new System.Windows.Controls.GridView();
            gridView.Columns.Add(new System.Windows.Controls.GridViewColumn { Header = "Name", CellTemplate = new DataTemplate { VisualTree = textFactory } });

            var headerFactory = new FrameworkElementFactory(typeof(TextBlock));
            headerFactory.SetBinding(TextBlock.TextProperty, new Binding("Name"));
            headerFactory.SetValue(TextBlock.FontWeightProperty, FontWeights.Bold);

            lvInputs = new ListView { View = gridView };
            lvInputs.GroupStyle.Add(new GroupStyle { HeaderTemplate = new DataTemplate { VisualTree = headerFactory } });
            root.Children.Add(lvInputs);

            Content = root;
        }

        /// <summary>
        /// A cleared box disables every item and a checked box enables them all; an indeterminate
        /// state changes nothing.
        /// </summary>
        private void chkSelectAllInputs_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as CheckBox).IsChecked.IsFalse())
            {
                chkSelectAllInputs.ToolTip = "Click here to enable all control outputs.";
                foreach (var CE in _SystemControlInputs)
                {
                    CE.IsDisabled = true;
                }
            }
            else if ((sender as CheckBox).IsChecked.IsTrue())
            {
                chkSelectAllInputs.ToolTip = "Click here to disable all control outputs.";
                foreach (var CE in _SystemControlInputs)
                {
                    CE.IsDisabled = false;
                }
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // A name made only of whitespace counts as empty, so the saved name is put back and
            // the box keeps focus.
            if (string.IsNullOrEmpty((sender as TextBox).Text.Trim()))
            {
                MessageBox.Show(UITextLookupConverter.GetText("InputUIAdd_NameRequired"), UITextLookupConverter.GetText("InputUIAdd_Required_Field"), MessageBoxButton.OK, MessageBoxImage.Hand);
                e.Handled = true;
                (sender as TextBox).Text = _Name;
                (sender as TextBox).Focus();
                return;
            }

            // The binding has already written the typed text into the item, so that item counts
            // once by itself; a count above 1 means a case-insensitive clash. For example, with
            // "Mic" elsewhere, typing "mic " gives a count of 2.
            if (_SystemControlInputs.Count(z => z.Name.ToUpper() == (sender as TextBox).Text.ToUpper().Trim()) > 1)
            {

                // The box reverts to the saved name if no item still uses it; otherwise it gets
                // the saved name with 0 to 99 appended, such as "Mic42".
                MessageBox.Show(UITextLookupConverter.GetText("CTLOutputUI_NameUnique"), UITextLookupConverter.GetText("InputUIAdd_Unique_Name"), MessageBoxButton.OK, MessageBoxImage.Hand);
                e.Handled = true;

                //If by chance the user names the item the same name as another name before de-selecting the item: 
                if (_SystemControlInputs.Count(z => z.Name.ToUpper() == _Name.ToUpper()) == 0)
                {
                    (sender as TextBox).Text = _Name;
                }
                else
                {
                    //If no choice but to revert to a random number:
                    var r = new Random();
                    (sender as TextBox).Text = _Name + r.Next(100);
                }
                (sender as TextBox).Focus();
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            _Name = (sender as TextBox).Text.Trim();
        }

        private void control_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Only Enter is handled; the loop climbs the visual tree from the text box to its row
            // container.
            if (e.Key == Key.Return)
            {
                //1st get the originalsouce element by calling e.originalsoure that was  passed through event args.
                DependencyObject _depObj = (DependencyObject)e.OriginalSource;
                //loop throught parents untill we find ListViewItem
                while (_depObj != null && !(_depObj is ListViewItem))
                {
                    _depObj = VisualTreeHelper.GetParent(_depObj);
                }
                //if we did not find ListVIewItem then return, this is not the item we are looking for
                if (_depObj == null) return;

                //find index of the current item from Item container generator.
                int idx = lvInputs.ItemContainerGenerator.IndexFromContainer(_depObj);
                // The row after the edited one is selected, so Enter in row 2 selects row 3.
                lvInputs.SelectedIndex = idx + 1;

                nextTabKey();
            }
        }

        private void nextTabKey()
        {
            //press tab
            TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
            UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
            if (keyboardFocus != null)
            {
                keyboardFocus.MoveFocus(tRequest);
            }
        }

    }
}

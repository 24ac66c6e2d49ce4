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

namespace PRILALIO.Controls.InputsUI
{
    /// <summary>
    /// Interaction logic for the Add/Manage Audio Inputs control.
    ///
    /// </summary>
    public partial class InputsUIControl : UserControl
    {
        private ObservableCollection<AudioInput> _AudioInputs;
        /// <summary>
        /// Name of the row being edited, trimmed, captured when its text box gets focus. LostFocus
        /// puts it back when the new name is refused.
        /// </summary>
        string _Name;

        internal ListView lvInputs;
        internal CheckBox chkSelectAllInputs;
        private bool _contentLoaded;

        /// <summary>
        /// Constructor for the Add/Manage Audio Inputs Control.
        /// </summary>
        public InputsUIControl()
        {
            //Setup the control's them:
            StyleManager.ApplicationTheme = new SummerTheme();
            // StyleManager.ApplicationTheme is static, so each instance sets the Telerik theme for
            // the whole application.
            InitializeComponent();
        }

        /// <summary>
        /// Constructor for the Add/Manage Audio Inputs Control.
        /// </summary>
        /// <param name="audioinputs"></param>
        public InputsUIControl(ObservableCollection<PRILALIO.AudioInput> audioinputs)
        {
            StyleManager.ApplicationTheme = new SummerTheme();
            // InitializeComponent creates lvInputs, so it must run before the list is bound.
            InitializeComponent();
            _AudioInputs = audioinputs;
            lvInputs.ItemsSource = _AudioInputs;

            // Index follows the order of the collection as passed in, e.g. the third input gets 2.
            for (var i = 0; i < _AudioInputs.Count; i++)
            {
                _AudioInputs[i].Index = i;
            }

            var view = (CollectionView)CollectionViewSource.GetDefaultView(lvInputs.ItemsSource);
            // The group header binds Name, which for a group is its DeviceOwner value.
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

        private void chkSelectAllInputs_Click(object sender, RoutedEventArgs e)
        {
            // Checked means enabled, so IsDisabled is set to the opposite. The tooltip tells what
            // the next click will do.
            if ((sender as CheckBox).IsChecked.IsFalse())
            {
                chkSelectAllInputs.ToolTip = "Click here to enable all audio inputs.";
                foreach (var AI in _AudioInputs)
                {
                    AI.IsDisabled = true;
                }
            }
            else if ((sender as CheckBox).IsChecked.IsTrue())
            {
                chkSelectAllInputs.ToolTip = "Click here to disable all audio inputs.";
                foreach (var AI in _AudioInputs)
                {
                    AI.IsDisabled = false;
                }
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Blank or whitespace-only names are refused. The focus-time name is put back and
            // focus stays in the box.
            if (string.IsNullOrEmpty((sender as TextBox).Text.Trim()))
            {
                MessageBox.Show(UITextLookupConverter.GetText("InputUIAdd_NameRequired"), UITextLookupConverter.GetText("InputUIAdd_Required_Field"), MessageBoxButton.OK, MessageBoxImage.Hand);
                e.Handled = true;
                (sender as TextBox).Text = _Name;
                (sender as TextBox).Focus();
                return;
            }

            // The two-way binding writes Name on every keystroke, so the edited item already
            // counts itself once. More than one match is a clash, ignoring case: "Mic" and "MIC"
            // clash.
            if (_AudioInputs.Count(z => z.Name.ToUpper() == (sender as TextBox).Text.ToUpper().Trim()) > 1)
            {

                MessageBox.Show(UITextLookupConverter.GetText("InputUIAdd_NameUnique"), UITextLookupConverter.GetText("InputUIAdd_Unique_Name"), MessageBoxButton.OK, MessageBoxImage.Hand);
                // Revert to the focus-time name if no item holds it. Otherwise append a number
                // from 0 to 99, e.g. "Mic" becomes "Mic42".
                e.Handled = true;

                //If by chance the user names the item the same name as another name before de-selecting the item: 
                if (_AudioInputs.Count(z => z.Name.ToUpper() == _Name.ToUpper()) == 0)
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

            //1st get the originalsouce element by calling e.originalsoure that was  passed through event args.
            DependencyObject _depObj = (DependencyObject)e.OriginalSource;
            //loop throught parents untill we find ListViewItem
            while (_depObj != null && !(_depObj is ListViewItem))
            {
                _depObj = VisualTreeHelper.GetParent(_depObj);
            }
            //if we did not find ListVIewItem then return, this is not the item we are looking for
            if (_depObj == null) return;

            //find index of the focused item from Item container generator.
            int idx = lvInputs.ItemContainerGenerator.IndexFromContainer(_depObj);
            // IndexFromContainer gives -1 for a container not from this list, which clears the
            // selection.
            lvInputs.SelectedIndex = idx;
        }

        private void control_PreviewKeyUp(object sender, KeyEventArgs e)
        {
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
                // Enter selects the following row, then moves focus as Tab would.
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

// Stands in for Telerik's WPF controls: each control is the WPF control of the same role, with the
// members that the program uses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]

namespace Telerik.Windows
{
    public class RadRoutedEventArgs : RoutedEventArgs
    {
        public RadRoutedEventArgs()
        {
        }

        public RadRoutedEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }
    }

    public delegate void RadRoutedEventHandler(object sender, RadRoutedEventArgs e);
}

namespace Telerik.Windows.Controls
{
    public class RadButton : Button
    {
    }

    public class RadComboBox : ComboBox
    {
    }

    /// <summary>
    /// Its text form, "Telerik.Windows.Controls.RadComboBoxItem: content", is what the program's
    /// converters compare.
    /// </summary>
    public class RadComboBoxItem : ComboBoxItem
    {
    }

    public class RadMenu : Menu
    {
        /// <summary>
        /// Whether a top-level item opens on a click only (otherwise also on hovering).
        /// </summary>
        public bool ClickToOpen { get; set; }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new RadMenuItem();
        }
    }

    public class RadMenuItem : MenuItem
    {
        public static readonly RoutedEvent RadClickEvent = EventManager.RegisterRoutedEvent("RadClick", RoutingStrategy.Bubble, typeof(RadRoutedEventHandler), typeof(RadMenuItem));
        public static readonly RoutedEvent RadSubmenuOpenedEvent = EventManager.RegisterRoutedEvent("RadSubmenuOpened", RoutingStrategy.Bubble, typeof(RadRoutedEventHandler), typeof(RadMenuItem));

        public new event RadRoutedEventHandler Click
        {
            add { AddHandler(RadClickEvent, value); }
            remove { RemoveHandler(RadClickEvent, value); }
        }

        public new event RadRoutedEventHandler SubmenuOpened
        {
            add { AddHandler(RadSubmenuOpenedEvent, value); }
            remove { RemoveHandler(RadSubmenuOpenedEvent, value); }
        }

        private bool _isSeparator;

        /// <summary>
        /// A separator item shows as a line and takes no clicks.
        /// </summary>
        public bool IsSeparator
        {
            get { return _isSeparator; }
            set
            {
                _isSeparator = value;
                // Setting IsSeparator back to false keeps the separator template and the disabled
                // state in this stub. Telerik's item becomes an ordinary menu item again.
                if (value)
                {
                    Template = new ControlTemplate(typeof(RadMenuItem)) { VisualTree = new FrameworkElementFactory(typeof(Separator)) };
                    IsEnabled = false;
                }
            }
        }

        protected override void OnClick()
        {
            base.OnClick();
            RaiseEvent(new RadRoutedEventArgs(RadClickEvent, this));
        }

        /// <summary>
        /// An item that opens a submenu takes the click too.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (HasItems)
                RaiseEvent(new RadRoutedEventArgs(RadClickEvent, this));
        }

        protected override void OnSubmenuOpened(RoutedEventArgs e)
        {
            base.OnSubmenuOpened(e);
            RaiseEvent(new RadRoutedEventArgs(RadSubmenuOpenedEvent, this));
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            var menu = ItemsControl.ItemsControlFromItemContainer(this) as RadMenu;
            if (menu == null || !menu.ClickToOpen || menu.IsKeyboardFocusWithin)
                base.OnMouseEnter(e);
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new RadMenuItem();
        }
    }

    public class RadTreeView : TreeView
    {
    }

    /// <summary>
    /// A tree item with a Click event, raised when the item is clicked.
    /// </summary>
    public class RadTreeViewItem : TreeViewItem
    {
        public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(RadRoutedEventHandler), typeof(RadTreeViewItem));

        public event RadRoutedEventHandler Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (!e.Handled)
            {
                e.Handled = true;
                RaiseEvent(new RadRoutedEventArgs(ClickEvent, this));
            }
        }
    }

    public class RadTabControl : TabControl
    {
        /// <summary>
        /// Raised when the selected tab changes.
        /// </summary>
        public new event RoutedEventHandler SelectionChanged;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (SelectionChanged != null && e.OriginalSource == this)
                SelectionChanged(this, e);
        }
    }

    public class RadTabItem : TabItem
    {
    }

    public class RadRangeBaseValueChangedEventArgs : RoutedEventArgs
    {
        public RadRangeBaseValueChangedEventArgs(double? newValue)
        {
            NewValue = newValue;
        }

        public double? NewValue { get; private set; }
    }

    /// <summary>
    /// A text box for a number between Minimum and Maximum.
    /// </summary>
    public class RadNumericUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double?), typeof(RadNumericUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(RadNumericUpDown), new PropertyMetadata(double.MinValue));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(RadNumericUpDown), new PropertyMetadata(double.MaxValue));
        /// <summary>
        /// SmallChange is only stored here. This plain text box has no spin buttons, arrow keys or
        /// wheel to step the value by it, unlike Telerik's control, which steps the value by
        /// SmallChange.
        /// </summary>
        public static readonly DependencyProperty SmallChangeProperty = DependencyProperty.Register("SmallChange", typeof(double), typeof(RadNumericUpDown), new PropertyMetadata(1d));

        private bool _showing;

        public event EventHandler<RadRangeBaseValueChangedEventArgs> ValueChanged;

        public double? Value
        {
            get { return (double?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double SmallChange
        {
            get { return (double)GetValue(SmallChangeProperty); }
            set { SetValue(SmallChangeProperty, value); }
        }

        private bool _isInteger;

        public bool IsInteger
        {
            get { return _isInteger; }
            set { _isInteger = value; ShowValue(); }
        }

        private int _numberDecimalDigits = 2;

        public int NumberDecimalDigits
        {
            get { return _numberDecimalDigits; }
            set { _numberDecimalDigits = value; ShowValue(); }
        }

        private NumberFormatInfo _numberFormatInfo = NumberFormatInfo.CurrentInfo;

        public NumberFormatInfo NumberFormatInfo
        {
            get { return _numberFormatInfo; }
            set { _numberFormatInfo = value ?? NumberFormatInfo.CurrentInfo; ShowValue(); }
        }

        private static object CoerceValue(DependencyObject d, object value)
        {
            var box = (RadNumericUpDown)d;
            var number = (double?)value;
            if (number == null)
                return null;
            double coerced = Math.Max(box.Minimum, Math.Min(box.Maximum, number.Value));
            return box.IsInteger ? Math.Round(coerced) : coerced;
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (RadNumericUpDown)d;
            box.ShowValue();
            if (box.ValueChanged != null)
                box.ValueChanged(box, new RadRangeBaseValueChangedEventArgs((double?)e.NewValue));
        }

        private void ShowValue()
        {
            _showing = true;
            Text = Value == null ? string.Empty : Value.Value.ToString("N" + (IsInteger ? 0 : NumberDecimalDigits), NumberFormatInfo);
            _showing = false;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            double number;
            if (!_showing && double.TryParse(Text, NumberStyles.Number, NumberFormatInfo, out number))
                SetCurrentValue(ValueProperty, number);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            ShowValue();
        }
    }

    /// <summary>
    /// A look for the controls; the stand-in keeps WPF's own look whatever the theme.
    /// </summary>
    public class Theme
    {
    }

    public class SummerTheme : Theme
    {
    }

    public static class StyleManager
    {
        public static readonly DependencyProperty ThemeProperty = DependencyProperty.RegisterAttached("Theme", typeof(Theme), typeof(StyleManager), new PropertyMetadata(null));

        public static Theme ApplicationTheme { get; set; }

        public static void SetTheme(DependencyObject element, Theme theme)
        {
            element.SetValue(ThemeProperty, theme);
        }

        public static Theme GetTheme(DependencyObject element)
        {
            return (Theme)element.GetValue(ThemeProperty) ?? ApplicationTheme;
        }
    }

    public static class ChildrenOfTypeExtensions
    {
        /// <summary>
        /// Every element of type T below this one in the visual tree.
        /// </summary>
        public static IEnumerable<T> ChildrenOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(element, i);
                if (child is T)
                    yield return (T)child;
                foreach (T descendant in child.ChildrenOfType<T>())
                    yield return descendant;
            }
        }
    }
}

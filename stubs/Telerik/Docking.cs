// Stands in for Telerik's docking controls: a dock panel whose split containers dock to a side and
// whose pane groups show their panes as tabs.
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public enum DockState
    {
        DockedLeft,
        DockedBottom
    }

    /// <summary>
    /// Split containers dock to the side that their InitialPosition names; the DocumentHost fills
    /// the rest.
    /// </summary>
    public class RadDocking : DockPanel
    {
        public static readonly DependencyProperty SerializationTagProperty = DependencyProperty.RegisterAttached("SerializationTag", typeof(string), typeof(RadDocking), new PropertyMetadata(null));

        public static void SetSerializationTag(DependencyObject element, string tag)
        {
            element.SetValue(SerializationTagProperty, tag);
        }

        private UIElement _documentHost;

        public UIElement DocumentHost
        {
            get { return _documentHost; }
            set
            {
                if (_documentHost != null)
                    Children.Remove(_documentHost);
                _documentHost = value;
                if (value != null)
                    Children.Add(value);
            }
        }
    }

    public class RadSplitContainer : DockPanel
    {
        private DockState _initialPosition;

        public DockState InitialPosition
        {
            get { return _initialPosition; }
            set
            {
                _initialPosition = value;
                switch (value)
                {
                    case DockState.DockedLeft: SetDock(this, Dock.Left); Width = 250; break;
                    case DockState.DockedBottom: SetDock(this, Dock.Bottom); Height = 200; break;
                }
            }
        }
    }

    /// <summary>
    /// Its panes show as tabs; a pane that the program adds comes to the front.
    /// </summary>
    public class RadPaneGroup : TabControl
    {
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            if (e.Action == NotifyCollectionChangedAction.Add)
                SelectedItem = e.NewItems[e.NewItems.Count - 1];
        }
    }

    /// <summary>
    /// A pane: a Header and its Content; the content's parent is the pane. A pane that the program
    /// focuses comes to the front.
    /// </summary>
    public class RadPane : TabItem
    {
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            IsSelected = true;
        }
    }
}

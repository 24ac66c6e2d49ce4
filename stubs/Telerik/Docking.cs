// Stands in for Telerik's docking controls: a dock panel whose split containers dock to a side and
// whose pane groups show their panes as tabs.
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public enum DockState
    {
        DockedLeft,
        DockedRight,
        DockedTop,
        DockedBottom,
        FloatingDockable,
        FloatingOnly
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

        public static string GetSerializationTag(DependencyObject element)
        {
            return (string)element.GetValue(SerializationTagProperty);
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
                    case DockState.DockedRight: SetDock(this, Dock.Right); Width = 250; break;
                    case DockState.DockedTop: SetDock(this, Dock.Top); Height = 200; break;
                    case DockState.DockedBottom: SetDock(this, Dock.Bottom); Height = 200; break;
                }
            }
        }
    }

    /// <summary>
    /// Its panes show as tabs.
    /// </summary>
    public class RadPaneGroup : TabControl
    {
    }

    /// <summary>
    /// A pane: a Header and its Content; the content's parent is the pane.
    /// </summary>
    public class RadPane : TabItem
    {
    }
}

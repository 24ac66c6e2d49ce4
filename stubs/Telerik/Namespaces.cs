// Stands in for Telerik's WPF controls: namespaces that the program only names in its usings.
namespace Telerik.Windows.Controls.Input
{
    internal static class NamespaceMarker
    {
    }
}

namespace Telerik.Windows.Controls.Docking
{
    internal static class NamespaceMarker
    {
    }
}

namespace Telerik.Windows.Controls.TransitionEffects
{
    internal static class NamespaceMarker
    {
    }
}

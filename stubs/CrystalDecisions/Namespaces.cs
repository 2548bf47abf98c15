// The report forms import these namespaces of the Crystal Reports libraries but use none of
// their types; each needs one type to exist.
namespace CrystalDecisions.Shared
{
    internal static class NamespaceMarker { }
}

namespace CrystalDecisions.ReportSource
{
    internal static class NamespaceMarker { }
}

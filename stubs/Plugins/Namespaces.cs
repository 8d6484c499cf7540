// Placeholders for third-party namespaces the game imports but takes nothing from (SimpleJSON, SimpleInput, UAA, MKB Google Analytics): a namespace exists in another assembly only with a type in it.
namespace SimpleJSON
{
    internal static class NamespacePlaceholder { }
}

namespace SimpleInputNamespace
{
    internal static class NamespacePlaceholder { }
}

namespace UAA
{
    internal static class NamespacePlaceholder { }
}

namespace MKB.GoogleAnalytics
{
    internal static class NamespacePlaceholder { }
}

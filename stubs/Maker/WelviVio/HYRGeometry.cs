// Stand-in for the maker's library HYRGeometry (+ HYRGeometry.Geometrys, HYRGeometry.Extensions): tolerant comparison.
namespace HYRGeometry
{
    public static class Geometry
    {
        /// <summary>
        /// 容差内的 a &lt;= b
        /// </summary>
        public static bool Lessthan_Or_Equal(double a, double b)
        {
            return a <= b + 1e-9;
        }
    }
}

// The product imports these namespaces without using a type of them; a namespace exists in the
// assembly only with a type in it.
namespace HYRGeometry.Geometrys
{
    internal static class NamespaceMarker { }
}

namespace HYRGeometry.Extensions
{
    internal static class NamespaceMarker { }
}

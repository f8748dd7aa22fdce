using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace ElevationHelpers
{
    /// <summary>
    /// 标高列表
    /// </summary>
    public static class LevelListProvider
    {
        /// <summary>
        /// 文档中所有标高的高程（英尺），从低到高，相同高程只保留一个
        /// </summary>
        /// <param name="doc">文档</param>
        /// <returns>升序的标高高程</returns>
        public static List<double> GetLevelElevations(Document doc)
        {
            // Level.Elevation is kept as it is (no rounding), so the caller can find a view's
            // GenLevel.Elevation in the list by an exact match.
            return new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>()
                .Select(level => level.Elevation).Distinct().OrderBy(elevation => elevation).ToList();
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Assist;

namespace LevelHelpers
{
    /// <summary>
    /// 标高收集
    /// </summary>
    public static class LevelSelector
    {
        /// <summary>
        /// 所有文档（第一个为主文档，其余为其链接）的标高，按高程从低到高放入 pointSorts（高程为主文档坐标，
        /// 同名同高的标高只记一次）；一个标高都没有时返回 false
        /// </summary>
        public static bool DistingishLevel(List<Document> documents, ref List<PointSort> pointSorts)
        {
            List<PointSort> levels = new List<PointSort>();
            Document host = documents.FirstOrDefault(doc => doc != null);
            foreach (Document doc in documents)
            {
                if (doc == null)
                {
                    continue;
                }
                // A link's levels are lifted by the link's offset; a document not tied to the
                // host keeps its own elevations.
                Transform transform = ModelHelper.GeometryHelper.GetTransform(doc, host) ?? Transform.Identity;
                foreach (Level level in new FilteredElementCollector(doc).OfClass(typeof(Level)))
                {
                    double elevation = transform.OfPoint(new XYZ(0, 0, level.Elevation)).Z;
                    if (!levels.Any(p => p.Name == level.Name && System.Math.Abs(p.Elevation - elevation) < 1e-6))
                    {
                        levels.Add(new PointSort(level.Name, elevation));
                    }
                }
            }
            if (pointSorts == null)
            {
                pointSorts = new List<PointSort>();
            }
            // A stable sort: at equal elevations the host's levels stay ahead of the links'.
            pointSorts.Clear();
            pointSorts.AddRange(levels.OrderBy(p => p));
            return pointSorts.Count > 0;
        }
    }
}

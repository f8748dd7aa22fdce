// Stand-in for the maker's library Assist: unit conversion, selection, and the level record PointSort.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace Assist
{
    public static class AssistFunc
    {
        public static double mmToFeet(double mm)
        {
            return mm / 304.8;
        }

        public static double feetToMM(double feet)
        {
            return feet * 304.8;
        }
    }

    public static class RevitVersionFuncs
    {
        /// <summary>
        /// 把这些元素设为当前选择
        /// </summary>
        public static void SetSelection(Selection selection, List<Element> elements)
        {
            selection.SetElementIds(elements.Select(element => element.Id).ToList());
        }
    }

    /// <summary>
    /// 标高记录：高程、名称；按高程排序
    /// </summary>
    public class PointSort : IComparable<PointSort>
    {
        public PointSort(string name, double elevation)
        {
            Name = name;
            Elevation = elevation;
        }

        /// <summary>
        /// 高程（英尺）
        /// </summary>
        public double Elevation { get; set; }

        public string Name { get; set; }

        public int CompareTo(PointSort other)
        {
            return Elevation.CompareTo(other.Elevation);
        }
    }
}

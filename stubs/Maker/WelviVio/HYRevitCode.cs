// Stand-in for the maker's library HYRevitCode: the quick-select keyboard hook and a collector over the host document and its links.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace HYRevitCode
{
    /// <summary>
    /// 快速选择（键盘钩子）。替代品中没有可挂的钩子。
    /// </summary>
    public class EntQuickSel
    {
        public void HookStop()
        {
        }
    }
}

namespace HYRevitCode.ElementSearchUtility.LinkDocumentSuite
{
    /// <summary>
    /// 主文档及其链接文档的元素收集器
    /// </summary>
    public class FilteredElementCollectorLinkDocument
    {
        private readonly Document m_doc;
        private BuiltInCategory? m_category;
        private Type m_type;
        private readonly List<ElementFilter> m_lstFilter = new List<ElementFilter>();

        public FilteredElementCollectorLinkDocument(Document doc)
        {
            m_doc = doc;
        }

        public void OfCategory(BuiltInCategory category)
        {
            m_category = category;
        }

        /// <summary>
        /// 按类（含子类）过滤
        /// </summary>
        public void OfCalss(Type type)
        {
            m_type = type;
        }

        /// <summary>
        /// 加一个主文档坐标下的过滤器
        /// </summary>
        public void AddViewLimit(ElementFilter filter)
        {
            m_lstFilter.Add(filter);
        }

        /// <summary>
        /// 主文档的元素在前，然后依次是各链接实例中的元素
        /// </summary>
        public List<LinkDocumentResultBean> ToBeans()
        {
            List<LinkDocumentResultBean> beans = new List<LinkDocumentResultBean>();
            foreach (Element element in Collect(m_doc, m_lstFilter))
            {
                beans.Add(new LinkDocumentResultBean(element));
            }
            foreach (RevitLinkInstance instance in new FilteredElementCollector(m_doc).OfClass(typeof(RevitLinkInstance)).Cast<RevitLinkInstance>().ToList())
            {
                Document linkDoc = instance.GetLinkDocument();
                if (linkDoc == null)
                {
                    continue;
                }
                // The filters are in host coordinates; their boxes are moved into the link's own
                // coordinates before the link's elements are tested.
                Transform toLink = instance.GetTotalTransform().Inverse;
                foreach (Element element in Collect(linkDoc, m_lstFilter.Select(filter => ToLink(filter, toLink)).ToList()))
                {
                    beans.Add(new LinkDocumentResultBean(element));
                }
            }
            return beans;
        }

        /// <summary>
        /// 把宿主坐标下的包围盒过滤器换到链接文档坐标
        /// </summary>
        private static ElementFilter ToLink(ElementFilter filter, Transform toLink)
        {
            Outline outline = filter is BoundingBoxIntersectsFilter ? ((BoundingBoxIntersectsFilter)filter).GetBoundingBox() : null;
            if (outline == null)
            {
                return filter;
            }
            XYZ a = toLink.OfPoint(outline.MinimumPoint);
            XYZ b = toLink.OfPoint(outline.MaximumPoint);
            return new BoundingBoxIntersectsFilter(new Outline(new XYZ(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z)), new XYZ(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z))));
        }

        private List<Element> Collect(Document doc, List<ElementFilter> filters)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc).WhereElementIsNotElementType();
            if (m_category.HasValue)
            {
                collector = collector.OfCategory(m_category.Value);
            }
            if (m_type != null)
            {
                collector = collector.OfClass(m_type);
            }
            return collector.Where(element => filters.All(filter => filter.PassesFilter(element))).ToList();
        }
    }

    /// <summary>
    /// 收集结果：元素
    /// </summary>
    public class LinkDocumentResultBean
    {
        internal LinkDocumentResultBean(Element element)
        {
            UseElement = element;
        }

        public Element UseElement { get; }
    }
}

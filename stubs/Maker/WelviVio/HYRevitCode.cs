// Stand-in for the maker's library HYRevitCode: the quick-select keyboard hook and a collector over the host document and its links.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace HYRevitCode
{
    /// <summary>
    /// 快速选择（键盘钩子）。替代品中没有可挂的钩子，HookStop 结束它。
    /// </summary>
    public class EntQuickSel
    {
        private bool m_bHooked;

        public EntQuickSel()
        {
            m_bHooked = true;
        }

        public void HookStop()
        {
            m_bHooked = false;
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
            foreach (Element element in Collect(m_doc))
            {
                beans.Add(new LinkDocumentResultBean(element, null));
            }
            foreach (RevitLinkInstance instance in new FilteredElementCollector(m_doc).OfClass(typeof(RevitLinkInstance)).Cast<RevitLinkInstance>().ToList())
            {
                Document linkDoc = instance.GetLinkDocument();
                if (linkDoc == null)
                {
                    continue;
                }
                // The filters are in host coordinates. The stand-in's filters carry no readable
                // outline, so they cannot be moved into the link's coordinates; they are tested
                // on the link's elements as they are (right for a link placed at the origin).
                foreach (Element element in Collect(linkDoc))
                {
                    beans.Add(new LinkDocumentResultBean(element, instance));
                }
            }
            return beans;
        }

        private List<Element> Collect(Document doc)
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
            return collector.Where(element => m_lstFilter.All(filter => filter.PassesFilter(element))).ToList();
        }
    }

    /// <summary>
    /// 收集结果：元素及其所在的链接实例（主文档元素为 null）
    /// </summary>
    public class LinkDocumentResultBean
    {
        internal LinkDocumentResultBean(Element element, RevitLinkInstance linkInstance)
        {
            UseElement = element;
            LinkInstance = linkInstance;
        }

        public Element UseElement { get; }

        public RevitLinkInstance LinkInstance { get; }
    }
}

// Stand-in for the maker's library WelviVio.Revit / WelviVio.Revit.RevitExtension / WelviVio.Plumbing: link documents, element and family helpers, the pipe pick filter.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI.Selection;

namespace WelviVio.Revit
{
    /// <summary>
    /// 链接文档：链接实例
    /// </summary>
    public class LinkedDocument
    {
        public LinkedDocument(RevitLinkInstance linkInstance)
        {
            LinkInstance = linkInstance;
        }

        /// <summary>
        /// 链接实例
        /// </summary>
        public RevitLinkInstance LinkInstance { get; }

        /// <summary>
        /// 链接文档中的点转换到主文档坐标
        /// </summary>
        public XYZ GetPointInLinkDocument(XYZ point)
        {
            return LinkInstance.GetTotalTransform().OfPoint(point);
        }
    }

    public static class RevitUtility
    {
        /// <summary>
        /// 找到包含该元素的链接；元素在主文档中或找不到时返回 null
        /// </summary>
        public static LinkedDocument GetLinkedDocument(Document doc, string elementUniqueId)
        {
            if (doc.Contains(elementUniqueId))
            {
                return null;
            }
            foreach (RevitLinkInstance instance in new FilteredElementCollector(doc).OfClass(typeof(RevitLinkInstance)))
            {
                Document linkDoc = instance.GetLinkDocument();
                if (linkDoc != null && linkDoc.Contains(elementUniqueId))
                {
                    return new LinkedDocument(instance);
                }
            }
            return null;
        }
    }

    public static class UnifiedModified
    {
        /// <summary>
        /// 未激活的族类型先激活
        /// </summary>
        public static void ActivateFamilySymbol(FamilySymbol symbol)
        {
            if (!symbol.IsActive)
            {
                symbol.Activate();
            }
        }
    }

    public static class RevitVersion
    {
        public static string Version
        {
            get { return "2020"; }
        }
    }

    public static class RevitDocumentExtension
    {
        /// <summary>
        /// 文档中各链接实例的链接文档（不重复，未加载的略过）
        /// </summary>
        public static IEnumerable<Document> GetLinkDocuments(this Document doc)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(RevitLinkInstance))
                .Cast<RevitLinkInstance>()
                .Select(instance => instance.GetLinkDocument())
                .Where(linkDoc => linkDoc != null)
                .Distinct()
                .ToList();
        }

        public static Element GetElementById(this Document doc, ElementId id)
        {
            return doc.GetElement(id);
        }

        /// <summary>
        /// 文档中是否有该 UniqueId 的元素
        /// </summary>
        public static bool Contains(this Document doc, string uniqueId)
        {
            return doc.GetElement(uniqueId) != null;
        }
    }

    public static class RevitElementExtension
    {
        public static Parameter GetParameter(this Element element, string parameterName)
        {
            return element.LookupParameter(parameterName);
        }
    }

    public static class HYRevitTools
    {
        /// <summary>
        /// 按类型名在文档中找族类型，没有时返回 null
        /// </summary>
        public static FamilySymbol GetFamilySymbol(string symbolName, Document doc)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol))
                .Cast<FamilySymbol>()
                .FirstOrDefault(symbol => symbol.Name == symbolName);
        }

        /// <summary>
        /// 连接件形状名："Round" 或 "Rectangular"
        /// </summary>
        public static string GetConnectorSharpName(Connector connector)
        {
            return connector.Shape.ToString();
        }
    }

    public static class HYElementFilter
    {
        public static List<Element> GetElementByClass(Type type, Document doc)
        {
            return new FilteredElementCollector(doc).OfClass(type).ToList();
        }
    }

    public static class SharedParameter
    {
        /// <summary>
        /// 把文字参数绑定到类别，使该类别的元素都带有这些参数。
        /// 已有事务时在其中完成，否则自己开一个事务。
        /// </summary>
        public static void InsertSharedParameter(Document doc, BuiltInCategory category, string groupName, Dictionary<string, ParameterType> parameters, bool flag1, bool flag2)
        {
            foreach (string name in parameters.Keys)
            {
                try
                {
                    doc.BindParameter(category, name, StorageType.String);
                }
                catch (ModificationOutsideTransactionException)
                {
                    Transaction transaction = new Transaction(doc, "InsertSharedParameter");
                    transaction.Start();
                    doc.BindParameter(category, name, StorageType.String);
                    transaction.Commit();
                }
            }
        }
    }

    /// <summary>
    /// 隐藏警告
    /// </summary>
    public class HideWarningAndErroringKit
    {
        public enum HideKitEnum { HideWarning }

        public HideWarningAndErroringKit(List<string> messages, HideKitEnum kind)
        {
        }

        /// <summary>
        /// 删除文字含有所列内容的警告。替代品的 FailuresProcessingEventArgs 不带警告，故无可删除。
        /// </summary>
        public void OnFailuresProcessing(object sender, FailuresProcessingEventArgs e)
        {
        }
    }

    /// <summary>
    /// 管线（风管、管道等）
    /// </summary>
    public class HYPiping<T>
    {
        private readonly T m_piping;

        public HYPiping(T piping)
        {
            m_piping = piping;
        }

        /// <summary>
        /// 起点连接件：管线的第一个端点连接件
        /// </summary>
        public HYConnector StartConnector
        {
            get
            {
                MEPCurve curve = m_piping as MEPCurve;
                foreach (Connector connector in curve.ConnectorManager.Connectors)
                {
                    if (connector.ConnectorType == ConnectorType.End)
                    {
                        return new HYConnector(connector);
                    }
                }
                return null;
            }
        }
    }

    /// <summary>
    /// 连接件
    /// </summary>
    public class HYConnector
    {
        internal HYConnector(Connector connector)
        {
            Connector = connector;
        }

        public Connector Connector { get; }
    }

    /// <summary>
    /// 按标高高程排序
    /// </summary>
    public class LevelComparer : IComparer<Level>
    {
        public int Compare(Level x, Level y)
        {
            return x.Elevation.CompareTo(y.Elevation);
        }
    }
}

namespace WelviVio.Revit.RevitExtension
{
    public static class CurveExtension
    {
        public static XYZ GetHYEndPoint(this Curve curve, int index)
        {
            return curve.GetEndPoint(index);
        }
    }

    public static class XYZExtension
    {
        public static Line HYGetBound(this XYZ startPoint, XYZ endPoint)
        {
            return Line.CreateBound(startPoint, endPoint);
        }

        public static Line HYGetUnBound(this XYZ origin, XYZ direction)
        {
            return Line.CreateUnbound(origin, direction);
        }
    }

    public static class FamilyExtension
    {
        /// <summary>
        /// 族的各类型
        /// </summary>
        public static IEnumerable<FamilySymbol> GetSymbols(this Family family)
        {
            return family.GetFamilySymbolIds().Select(id => family.Document.GetElement(id) as FamilySymbol).Where(symbol => symbol != null).ToList();
        }
    }
}

namespace WelviVio.Plumbing
{
    /// <summary>
    /// 选择主文档管道或链接中的管道：主文档管道与链接实例通过 AllowElement；
    /// AllowReference 通过其元素（经链接找到的）属于所给类别的引用。
    /// </summary>
    public class SelectionLinkAndPipeFilter : ISelectionFilter
    {
        private readonly Document m_doc;
        private readonly List<BuiltInCategory> m_lstCategory;

        public SelectionLinkAndPipeFilter(Document doc, List<BuiltInCategory> categories)
        {
            m_doc = doc;
            m_lstCategory = categories;
        }

        public bool AllowElement(Element elem)
        {
            return elem is Pipe || elem is RevitLinkInstance;
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            Element element = m_doc.GetElement(reference);
            if (element is RevitLinkInstance && reference.LinkedElementId != ElementId.InvalidElementId)
            {
                element = (element as RevitLinkInstance).GetLinkDocument().GetElement(reference.LinkedElementId);
            }
            if (element == null || element.Category == null)
            {
                return false;
            }
            return m_lstCategory.Contains((BuiltInCategory)element.Category.Id.IntegerValue);
        }
    }
}

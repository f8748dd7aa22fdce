/*
 * Provides two Revit selection filters for picking MEP curve elements. GetCurves accepts pipes,
 * ducts, cable trays, conduits and link instances outright. Any other element or picked reference
 * passes only when its category is in the supplied list and a non-null document in the supplied
 * list reports Contains for its UniqueId. LocateElemsFilter accepts the same five element kinds
 * but rejects every reference, so it allows whole-element picks only.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI.Selection;
using WelviVio.Revit;

namespace BraleTec.Cmd
{
    public class GetCurves : ISelectionFilter
    {
        Document m_dDoc;
        List<BuiltInCategory> m_lstCategory;
        List<Document> LinkDocuments;
        public GetCurves(Document doc, List<Document> lstLinkDocument, List<BuiltInCategory> lstCategory)
        {
            m_dDoc = doc;
            m_lstCategory = lstCategory;
            LinkDocuments = lstLinkDocument;
        }

        bool ISelectionFilter.AllowElement(Element elem)
        {
            if (elem is Pipe || elem is Duct || elem is CableTray || elem is Conduit || elem is RevitLinkInstance)
            {
                return true;
            }
            // Elements without a category, such as some internal or view-specific objects, cannot
            // be matched against the category list and are rejected.
            if (elem.Category is null) return false;
            {
                // The category id is cast straight to BuiltInCategory, so only built-in categories
                // can match the list; user-defined categories never do.
                BuiltInCategory key = (BuiltInCategory)elem.Category.Id.IntegerValue;
                if (m_lstCategory.Contains(key))
                {
                    foreach (var doc in LinkDocuments)
                    {
                        if (doc == null) continue;
                        if (doc.Contains(elem.UniqueId))
                        {
                            return true;
                        }
                            
                       
                    }
                    return false;
                }
                else
                    return false;
            }
        }

        bool ISelectionFilter.AllowReference(Reference reference, XYZ position)
        {

            var element = m_dDoc.GetElement(reference);
            if (element is RevitLinkInstance)
            {
                // A pick inside a linked model first returns the link instance, so the element is
                // looked up in the linked document through LinkedElementId before the category
                // test.
                element = (element as RevitLinkInstance).GetLinkDocument().GetElement(reference.LinkedElementId);
            }

            // Null is rejected here too, because a link whose document is not loaded, or an id the
            // linked document lacks, leaves nothing to test.
            if (element is null || element.Category is null) return false;
            BuiltInCategory key = (BuiltInCategory)element.Category.Id.IntegerValue;
            if (m_lstCategory.Contains(key))
            {
                foreach (var doc in LinkDocuments)
                {
                    if (doc == null) continue;
                    if (doc.Contains(element.UniqueId))
                    {
                        return true;
                    }
                }
                return false;
            }
            else
                return false;
        }
    }

    public class LocateElemsFilter : ISelectionFilter
    {
        bool ISelectionFilter.AllowElement(Element elem)
        {
            if (elem is RevitLinkInstance)
            {
                return true;
            }
            else if (elem is Pipe)
            {
                return true;
            }
            else if (elem is Duct)
            {
                return true;
            }
            else if (elem is CableTray)
            {
                return true;
            }
            else if (elem is Conduit)
            {
                return true;
            }
            return false;
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            // Returning false for every reference stops picking of faces, edges or elements inside
            // links; only whole elements from AllowElement can be selected.
            return false;
        }
    }
}

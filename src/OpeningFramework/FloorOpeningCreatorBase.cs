/*
 * Holds the owner window and the list of documents that derived creators search for floors, plus a
 * default CollectOpenings that adds nothing and reports success.
 */
using Autodesk.Revit.DB;
using HYCodeBase.WinForm;
using HYOpeningCommon.DbOpening;
using BraleTec.Public;
using System.Collections.Generic;

namespace OpeningFramework
{
    class FloorOpeningCreatorBase
    {
        protected WindowHandle ParentWindow;
        protected List<Document> Documents;
        protected FloorOpeningCreatorBase(ref List<Document> documents, WindowHandle parentWindow)
        {
            // The caller's list object is stored itself, so later changes to that list are seen
            // here.
            this.Documents = documents;
            this.ParentWindow = parentWindow;
        }
        public virtual bool CollectOpenings(MEPData mepData, ref LinkedList<DbOpeningBase> openings, Document document)
        {
            return true;
        }
    }
}

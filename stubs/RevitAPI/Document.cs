// Stand-in for the Autodesk Revit API: documents, transactions (snapshot and roll back), collectors, filters, family loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.Revit.DB.Structure;
using RX = Autodesk.Revit.Exceptions;

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public partial class Document
    {
        readonly Autodesk.Revit.DB.Document m_doc;
        internal Document(Autodesk.Revit.DB.Document doc) { m_doc = doc; }

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, View specView) =>
            FamilyInstance.Make(m_doc, symbol, location, null, null, specView?.GenLevel?.Id);
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Level level, StructuralType structuralType) =>
            FamilyInstance.Make(m_doc, symbol, location, null, null, level?.Id);
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Element host, Level level, StructuralType structuralType) =>
            FamilyInstance.Make(m_doc, symbol, location, null, host, level?.Id);
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Element host, StructuralType structuralType) =>
            FamilyInstance.Make(m_doc, symbol, location, null, host, null);
        /// <summary>A line-based instance (e.g. a beam): its Location is a LocationCurve.</summary>
        public FamilyInstance NewFamilyInstance(Curve curve, FamilySymbol symbol, Level level, StructuralType structuralType) =>
            FamilyInstance.Make(m_doc, symbol, null, curve, null, level?.Id);
    }
}

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        internal readonly SortedDictionary<int, Element> m_elements = new SortedDictionary<int, Element>();
        internal readonly Dictionary<string, Element> m_byUid = new Dictionary<string, Element>();
        internal List<Tuple<BuiltInCategory, string, StorageType>> m_bindings = new List<Tuple<BuiltInCategory, string, StorageType>>();
        internal List<Workset> m_worksets = new List<Workset>();
        internal WorksetId m_activeWorkset = new WorksetId(0);
        internal bool m_isLinked, m_workshared;
        internal Transaction m_tx;
        int m_nextId = 100000;

        public Document(string title)
        {
            Title = title;
            Create = new Autodesk.Revit.Creation.Document(this);
        }

        public string Title { get; }
        public View ActiveView { get; set; }
        public bool IsLinked => m_isLinked;
        public bool IsWorkshared => m_workshared;
        public Autodesk.Revit.Creation.Document Create { get; }

        internal void CheckModifiable()
        {
            if (m_tx == null)
                throw new RX.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
        }

        internal void AddElement(Element e)
        {
            CheckModifiable();
            e.m_doc = this;
            e.m_id = new ElementId(m_nextId++);
            // The UniqueId here is a bare new GUID string, while a Revit UniqueId is a GUID
            // followed by the element id in hexadecimal.
            e.m_uid = Guid.NewGuid().ToString();
            e.m_worksetId = m_activeWorkset;
            foreach (var b in m_bindings) Bind(e, b);
            m_elements[e.m_id.IntegerValue] = e;
            m_byUid[e.m_uid] = e;
        }

        static void Bind(Element e, Tuple<BuiltInCategory, string, StorageType> b)
        {
            if (e.Bic == b.Item1 && e.LookupParameter(b.Item2) == null) e.AddParam(null, b.Item2, b.Item3, null);
        }

        internal ElementId LevelBelow(XYZ p)
        {
            var levels = m_elements.Values.OfType<Level>().OrderBy(l => l.Elevation).ToList();
            if (levels.Count == 0) return ElementId.InvalidElementId;
            return (levels.LastOrDefault(l => l.Elevation <= p.Z + 1e-6) ?? levels[0]).Id;
        }

        public Element GetElement(ElementId id) => id != null && m_elements.TryGetValue(id.IntegerValue, out var e) ? e : null;
        public Element GetElement(string uniqueId) => uniqueId != null && m_byUid.TryGetValue(uniqueId, out var e) ? e : null;
        public Element GetElement(Reference reference) => GetElement(reference?.ElementId);
        /// <summary>
        /// Regenerate does nothing in this stub, while Revit recomputes the geometry and other
        /// derived data of changed elements.
        /// </summary>
        public void Regenerate() { }

        public ICollection<ElementId> Delete(ElementId elementId) => Delete(new List<ElementId> { elementId });

        /// <summary>Deletes the elements and what depends on them (a family's types, a type's instances, hosted instances).</summary>
        public ICollection<ElementId> Delete(ICollection<ElementId> elementIds)
        {
            CheckModifiable();
            var gone = new List<Element>();
            var todo = new Stack<Element>();
            foreach (var id in elementIds)
                todo.Push(GetElement(id) ?? throw new RX.ArgumentException("The element " + id + " does not exist in the document."));
            while (todo.Count > 0)
            {
                var e = todo.Pop();
                if (gone.Contains(e)) continue;
                gone.Add(e);
                // This stub follows only a family's types, a type's instances and instances hosted
                // on a deleted element, while Revit also deletes other dependents such as tags and
                // dimensions.
                foreach (var d in m_elements.Values)
                    if (d is FamilySymbol s && s.m_family == e || d is FamilyInstance fi && (fi.m_symbol == e || fi.m_host == e))
                        todo.Push(d);
            }
            foreach (var e in gone)
            {
                m_elements.Remove(e.m_id.IntegerValue);
                m_byUid.Remove(e.m_uid);
                e.m_valid = false;
            }
            return gone.Select(e => e.Id).ToList();
        }

        public WorksetTable GetWorksetTable() => new WorksetTable(this);

        /// <summary>Makes the document workshared with one active workset (stand-in for Revit's EnableWorksharing).</summary>
        public void EnableWorksharing(bool activeWorksetEditable)
        {
            if (m_workshared) return;
            m_workshared = true;
            // Revit's EnableWorksharing takes two workset names and puts levels and grids in a
            // workset of their own; this stub makes one workset with id 1 and moves every element
            // into it.
            var ws = new Workset(new WorksetId(1), activeWorksetEditable);
            m_worksets.Add(ws);
            m_activeWorkset = ws.Id;
            foreach (var e in m_elements.Values) e.m_worksetId = ws.Id;
        }

        /// <summary>Stand-in for a project parameter binding: every element of the category gets the parameter (empty).</summary>
        public void BindParameter(BuiltInCategory category, string name, StorageType type)
        {
            // No transaction check is made here, while binding a parameter in Revit changes the
            // document and needs an open transaction.
            if (IsParameterBound(category, name)) return;
            var b = Tuple.Create(category, name, type);
            m_bindings = new List<Tuple<BuiltInCategory, string, StorageType>>(m_bindings) { b };
            foreach (var e in m_elements.Values) Bind(e, b);
        }

        public bool IsParameterBound(BuiltInCategory category, string name) => m_bindings.Any(b => b.Item1 == category && b.Item2 == name);

        /// <summary>Loads a stand-in family file (text; see the file format in the stand-in's notes).</summary>
        public bool LoadFamily(string filename, out Family family)
        {
            CheckModifiable();
            family = null;
            string path = File.Exists(filename) ? filename : filename.Replace('\\', Path.DirectorySeparatorChar);
            if (!File.Exists(path)) return false;
            string name = Path.GetFileNameWithoutExtension(path.Replace('\\', Path.DirectorySeparatorChar));
            if (m_elements.Values.OfType<Family>().Any(f => f.Name == name)) return false;

            var fam = new Family { m_name = name };
            var symbols = new List<string>();
            var typeParams = new List<Tuple<string, StorageType, object>>();
            // This stub reads a UTF-8 text file rather than a Revit family file: lines such as
            // "Category=<BuiltInCategory name>", "Symbol=<type name>", "Instance name=value" and
            // "Type name=value", with blank and # lines skipped; a file with no Symbol line gets
            // one type named after the file.
            foreach (string raw in File.ReadAllLines(path, Encoding.UTF8))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line.StartsWith("Category=")) fam.m_bic = (BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), line.Substring(9).Trim());
                else if (line.StartsWith("Symbol=")) symbols.Add(line.Substring(7).Trim());
                else if (line.StartsWith("Instance ")) fam.m_instanceParams.Add(ParseParam(line.Substring(9)));
                else if (line.StartsWith("Type ")) typeParams.Add(ParseParam(line.Substring(5)));
            }
            if (symbols.Count == 0) symbols.Add(name);
            AddElement(fam);
            foreach (string s in symbols)
            {
                var sym = new FamilySymbol { m_family = fam, m_name = s };
                foreach (var tp in typeParams) sym.AddParam(null, tp.Item1, tp.Item2, tp.Item3);
                AddElement(sym);
                fam.m_symbolIds.Add(sym.Id);
            }
            family = fam;
            return true;
        }

        static Tuple<string, StorageType, object> ParseParam(string text)
        {
            int eq = text.IndexOf('=');
            string n = (eq < 0 ? text : text.Substring(0, eq)).Trim(), v = eq < 0 ? "" : text.Substring(eq + 1).Trim();
            // For example, "Width=0.5" gives a Double parameter holding 0.5, while "Mark=A1" or a
            // bare "Mark" gives a String, empty when there is no '='.
            return double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)
                ? Tuple.Create(n, StorageType.Double, (object)d)
                : Tuple.Create(n, StorageType.String, (object)v);
        }
    }

    /// <summary>The model as it was at a transaction's start; Restore puts it back.</summary>
    internal sealed class Snapshot
    {
        readonly Document m_doc;
        readonly List<Element> m_elements;
        readonly List<Action> m_restores;
        readonly List<Tuple<BuiltInCategory, string, StorageType>> m_bindings;
        readonly List<Workset> m_worksets;

        internal Snapshot(Document doc)
        {
            m_doc = doc;
            m_elements = doc.m_elements.Values.ToList();
            m_restores = m_elements.Select(e => e.Capture()).ToList();
            m_bindings = doc.m_bindings;
            m_worksets = doc.m_worksets.ToList();
        }

        internal void Restore()
        {
            var keep = new HashSet<Element>(m_elements);
            foreach (var e in m_doc.m_elements.Values)
                if (!keep.Contains(e)) e.m_valid = false;
            foreach (var r in m_restores) r();
            m_doc.m_elements.Clear();
            m_doc.m_byUid.Clear();
            foreach (var e in m_elements)
            {
                m_doc.m_elements[e.Id.IntegerValue] = e;
                m_doc.m_byUid[e.UniqueId] = e;
            }
            m_doc.m_bindings = m_bindings;
            m_doc.m_worksets = m_worksets.ToList();
        }
    }

    public enum TransactionStatus { Uninitialized, Started, RolledBack, Committed }

    public partial class Transaction : IDisposable
    {
        readonly Document m_doc;
        TransactionStatus m_status = TransactionStatus.Uninitialized;
        Snapshot m_snapshot;

        public Transaction(Document document) { m_doc = document; }
        public Transaction(Document document, string name) : this(document) { }
        public TransactionStatus GetStatus() => m_status;

        public TransactionStatus Start(string transactionName) => Start();
        /// <summary>
        /// This stub starts with or without a name and ignores any name given, while Revit's
        /// Start() throws when no name was given to the constructor.
        /// </summary>
        public TransactionStatus Start()
        {
            if (m_status == TransactionStatus.Started || m_doc.m_tx != null)
                throw new RX.InvalidOperationException("A transaction is already started in this document.");
            m_snapshot = new Snapshot(m_doc);
            m_doc.m_tx = this;
            return m_status = TransactionStatus.Started;
        }

        /// <summary>
        /// Commit always reports Committed here, while in Revit failure processing can end a commit
        /// as RolledBack or another status.
        /// </summary>
        public TransactionStatus Commit() { End(); return m_status = TransactionStatus.Committed; }
        public TransactionStatus RollBack() { End(); m_snapshot.Restore(); return m_status = TransactionStatus.RolledBack; }

        void End()
        {
            if (m_status != TransactionStatus.Started) throw new RX.InvalidOperationException("The transaction has not been started.");
            m_doc.m_tx = null;
        }

        public void Dispose() { if (m_status == TransactionStatus.Started) RollBack(); }
    }

    public partial class TransactionGroup : IDisposable
    {
        readonly Document m_doc;
        TransactionStatus m_status = TransactionStatus.Uninitialized;
        Snapshot m_snapshot;
        bool m_disposed;

        public TransactionGroup(Document document) { m_doc = document; }
        public bool IsValidObject => !m_disposed;
        public TransactionStatus GetStatus() => m_status;
        public bool HasStarted() => m_status == TransactionStatus.Started;

        public TransactionStatus Start(string transactionName)
        {
            if (m_status == TransactionStatus.Started) throw new RX.InvalidOperationException("The group is already started.");
            // No check for an open transaction is made here, while Revit will not start a
            // transaction group while a transaction is in progress.
            m_snapshot = new Snapshot(m_doc);
            return m_status = TransactionStatus.Started;
        }

        public TransactionStatus Commit() { Check(); return m_status = TransactionStatus.Committed; }
        /// <summary>
        /// Assimilate is the same as Commit here, because this stub keeps no undo history; in Revit
        /// it merges the group's transactions into one undo item.
        /// </summary>
        public TransactionStatus Assimilate() => Commit();
        public TransactionStatus RollBack() { Check(); m_snapshot.Restore(); return m_status = TransactionStatus.RolledBack; }

        void Check()
        {
            if (m_status != TransactionStatus.Started) throw new RX.InvalidOperationException("The group has not been started.");
        }

        public void Dispose()
        {
            if (m_status == TransactionStatus.Started) RollBack();
            m_disposed = true;
        }
    }

    // ---------------------------------------------------------------- filters / collectors
    public abstract partial class ElementFilter
    {
        internal abstract bool Pass(Element element);
        public bool PassesFilter(Element element) => Pass(element);
    }

    /// <summary>Elements whose bounding box meets the outline (touching counts).</summary>
    public partial class BoundingBoxIntersectsFilter : ElementFilter
    {
        readonly Outline m_outline;
        public BoundingBoxIntersectsFilter(Outline outline) { m_outline = outline; }
        public Outline GetBoundingBox() => m_outline;
        internal override bool Pass(Element element)
        {
            var b = element.ComputeBox();
            return b != null && m_outline.Intersects(new Outline(b.Min, b.Max), 0);
        }
    }

    /// <summary>Elements whose bounding box meets the solid's box.</summary>
    public partial class ElementIntersectsSolidFilter : ElementFilter
    {
        readonly Solid m_solid;
        readonly bool m_inverted;
        public ElementIntersectsSolidFilter(Solid solid, bool inverted) { m_solid = solid; m_inverted = inverted; }
        internal override bool Pass(Element element)
        {
            var b = element.ComputeBox();
            // Only the solid's box and the element's box are compared here, so an element near a
            // slanted or curved solid can pass; Revit tests the element's actual geometry against
            // the solid.
            return (b != null && new Outline(m_solid.m_min, m_solid.m_max).Intersects(new Outline(b.Min, b.Max), 0)) != m_inverted;
        }
    }

    public partial class FilteredElementCollector : IEnumerable<Element>
    {
        readonly Document m_doc;
        readonly List<Func<Element, bool>> m_tests = new List<Func<Element, bool>>();

        public FilteredElementCollector(Document document) { m_doc = document; }
        /// <summary>A view shows every model element of its document (no element types, no views).</summary>
        public FilteredElementCollector(Document document, ElementId viewId) : this(document) { m_tests.Add(e => !e.IsElementType && !(e is View)); }

        FilteredElementCollector Add(Func<Element, bool> test) { m_tests.Add(test); return this; }
        public FilteredElementCollector OfCategory(BuiltInCategory category) => Add(e => e.Bic == category);
        public FilteredElementCollector OfClass(Type type) => Add(type.IsInstanceOfType);
        public FilteredElementCollector WhereElementIsNotElementType() => Add(e => !e.IsElementType);
        public FilteredElementCollector WherePasses(ElementFilter filter) => Add(filter.Pass);
        public IList<Element> ToElements() => this.ToList();
        public int GetElementCount() => this.Count();

        public IEnumerator<Element> GetEnumerator() =>
            m_doc.m_elements.Values.Where(e => e.m_valid && m_tests.All(t => t(e))).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

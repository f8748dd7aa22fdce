// Stand-in for the Autodesk Revit API (RevitAPI.dll / RevitAPIUI.dll): a plain in-memory host model, not Revit.
// Signatures of the parts of the public Autodesk Revit API (RevitAPI.dll /
// RevitAPIUI.dll) that the first commit uses. Signatures follow the public API; only members that
// the first commit's files touch are declared.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Manual }
    public enum RegenerationOption { Manual }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public partial class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public partial class RegenerationAttribute : Attribute
    {
        public RegenerationAttribute(RegenerationOption option) { }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        public string Username { get; }
        public event EventHandler<Autodesk.Revit.DB.Events.FailuresProcessingEventArgs> FailuresProcessing { add { } remove { } }
    }
}

namespace Autodesk.Revit.Creation
{
    public partial class Document
    {
        public Autodesk.Revit.DB.FamilyInstance NewFamilyInstance(Autodesk.Revit.DB.XYZ location, Autodesk.Revit.DB.FamilySymbol symbol, Autodesk.Revit.DB.View specView) { throw new NotImplementedException(); }
    }
}

namespace Autodesk.Revit.Exceptions
{
    // Real API: both derive from Autodesk.Revit.Exceptions.ApplicationException : System.ApplicationException.
    public partial class InvalidObjectException : System.ApplicationException { }
    public partial class OperationCanceledException : System.ApplicationException { }
}

namespace Autodesk.Revit.DB.Events
{
    public partial class FailuresProcessingEventArgs : EventArgs { }
}

// Imported by OpeningCheckReportForm.cs only; no type of it is used.
namespace Autodesk.Revit.DB.IFC { }

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public partial class Schema
    {
        public static Schema Lookup(Guid guid) { throw new NotImplementedException(); }
        public Field GetField(string fieldName) { throw new NotImplementedException(); }
    }

    public partial class Field { }

    public partial class FieldBuilder { }

    public partial class SchemaBuilder
    {
        public SchemaBuilder(Guid guid) { }
        public SchemaBuilder SetSchemaName(string schemaName) { throw new NotImplementedException(); }
        public FieldBuilder AddSimpleField(string fieldName, Type fieldType) { throw new NotImplementedException(); }
        public Schema Finish() { throw new NotImplementedException(); }
    }

    public partial class Entity
    {
        public Entity(Schema schema) { }
        public Guid SchemaGUID { get; }
        public FieldType Get<FieldType>(Field field) { throw new NotImplementedException(); }
        public void Set<FieldType>(Field field, FieldType value) { throw new NotImplementedException(); }
    }
}

namespace Autodesk.Revit.DB
{
    using Autodesk.Revit.DB.ExtensibleStorage;

    // ---------------------------------------------------------------- ids, elements, parameters
    public partial class ElementId
    {
        public int IntegerValue { get; }
        public static bool operator ==(ElementId first, ElementId second) { throw new NotImplementedException(); }
        public static bool operator !=(ElementId first, ElementId second) { throw new NotImplementedException(); }
        public override bool Equals(object obj) { throw new NotImplementedException(); }
        public override int GetHashCode() { throw new NotImplementedException(); }
    }

    public partial class WorksetId
    {
        public static bool operator ==(WorksetId first, WorksetId second) { throw new NotImplementedException(); }
        public static bool operator !=(WorksetId first, WorksetId second) { throw new NotImplementedException(); }
        public override bool Equals(object obj) { throw new NotImplementedException(); }
        public override int GetHashCode() { throw new NotImplementedException(); }
    }

    public partial class Workset
    {
        public bool IsEditable { get; }
    }

    public partial class WorksetTable
    {
        public WorksetId GetActiveWorksetId() { throw new NotImplementedException(); }
        public Workset GetWorkset(WorksetId id) { throw new NotImplementedException(); }
    }

    public partial class Category
    {
        public ElementId Id { get; }
    }

    public enum BuiltInCategory
    {
        OST_Floors,
        OST_GenericModel,
        OST_StructuralFraming,
        OST_PipeCurves,
        OST_DuctCurves,
        OST_CableTray,
        OST_Conduit,
    }

    public enum BuiltInParameter
    {
        RBS_CURVE_WIDTH_PARAM,
        FLOOR_ATTR_DEFAULT_THICKNESS_PARAM,
        FLOOR_HEIGHTABOVELEVEL_PARAM,
        RBS_PIPE_OUTER_DIAMETER,
        ROOM_HEIGHT,
    }

    public enum ParameterType { Text }

    public partial class Parameter
    {
        public bool IsReadOnly { get; }
        public double AsDouble() { throw new NotImplementedException(); }
        public string AsString() { throw new NotImplementedException(); }
        public string AsValueString() { throw new NotImplementedException(); }
        public bool Set(double value) { throw new NotImplementedException(); }
        public bool Set(string value) { throw new NotImplementedException(); }
    }

    public partial class Element
    {
        public ElementId Id { get; }
        public string UniqueId { get; }
        public string Name { get; }
        public Category Category { get; }
        public Location Location { get; }
        public Document Document { get; }
        public WorksetId WorksetId { get; }
        public bool IsValidObject { get; }
        public Parameter get_Parameter(BuiltInParameter parameterId) { throw new NotImplementedException(); }
        public BoundingBoxXYZ get_BoundingBox(View view) { throw new NotImplementedException(); }
        public Entity GetEntity(Schema schema) { throw new NotImplementedException(); }
        public void SetEntity(Entity entity) { throw new NotImplementedException(); }
    }

    // Real-API base chains are shortened to Element where the intermediate type is never named:
    // FamilySymbol : ElementType; FamilyInstance/RevitLinkInstance : Instance; Floor : CeilingAndFloor :
    // HostObject; Wall/MEPCurve : HostObject; WallType : HostObjAttributes : ElementType; Level/Grid : DatumPlane.
    public partial class FamilySymbol : Element { }
    public partial class Family : Element { }

    public partial class FamilyInstance : Element
    {
        public FamilySymbol Symbol { get; }
    }

    public partial class RevitLinkInstance : Element
    {
        public Document GetLinkDocument() { throw new NotImplementedException(); }
    }

    public partial class Floor : Element { }

    public partial class WallType : Element
    {
        public double Width { get; }
    }

    public partial class Wall : Element
    {
        public WallType WallType { get; }
        public bool IsStackedWallMember { get; }
    }

    public partial class Level : Element
    {
        public double Elevation { get; }
        public double ProjectElevation { get; }
    }

    public partial class Grid : Element { }

    public partial class GraphicsStyle : Element { }

    public partial class View : Element
    {
        public int Scale { get; }
        public Level GenLevel { get; }
        public BoundingBoxXYZ CropBox { get; }
    }

    public partial class ViewPlan : View
    {
        public PlanViewRange GetViewRange() { throw new NotImplementedException(); }
    }

    public partial class View3D : View
    {
        public bool IsSectionBoxActive { get; set; }
    }

    public enum PlanViewPlane { CutPlane, BottomClipPlane }

    public partial class PlanViewRange
    {
        public ElementId GetLevelId(PlanViewPlane planViewPlane) { throw new NotImplementedException(); }
        public double GetOffset(PlanViewPlane planViewPlane) { throw new NotImplementedException(); }
    }

    // ---------------------------------------------------------------- MEP
    public enum ConnectorType { End }
    public enum ConnectorProfileType { Round, Rectangular }

    public partial class Connector
    {
        public ConnectorType ConnectorType { get; }
        public ConnectorProfileType Shape { get; }
    }

    public partial class ConnectorSet : IEnumerable
    {
        public IEnumerator GetEnumerator() { throw new NotImplementedException(); }
    }

    public partial class ConnectorManager
    {
        public ConnectorSet Connectors { get; }
    }

    public partial class MEPCurve : Element
    {
        public double Diameter { get; }
        public double Width { get; }
        public double Height { get; }
        public double LevelOffset { get; }
        public ConnectorManager ConnectorManager { get; }
    }

    // ---------------------------------------------------------------- geometry
    public partial class XYZ
    {
        public XYZ(double x, double y, double z) { }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static XYZ Zero { get; }
        public static XYZ BasisX { get; }
        public static XYZ BasisZ { get; }
        public XYZ Normalize() { throw new NotImplementedException(); }
        public bool IsAlmostEqualTo(XYZ source) { throw new NotImplementedException(); }
        public double AngleTo(XYZ source) { throw new NotImplementedException(); }
        public double AngleOnPlaneTo(XYZ right, XYZ normal) { throw new NotImplementedException(); }
        public static XYZ operator -(XYZ left, XYZ right) { throw new NotImplementedException(); }
        public static XYZ operator -(XYZ source) { throw new NotImplementedException(); }
    }

    public partial class Solid { }

    public enum SetComparisonResult { Overlap }

    public partial class IntersectionResult
    {
        public XYZ XYZPoint { get; }
    }

    public partial class IntersectionResultArray
    {
        public int Size { get; }
        public IntersectionResult this[int index] { get { throw new NotImplementedException(); } }
    }

    public abstract partial class Curve
    {
        public XYZ GetEndPoint(int index) { throw new NotImplementedException(); }
        public SetComparisonResult Intersect(Curve curve, out IntersectionResultArray resultArray) { throw new NotImplementedException(); }
    }

    public partial class Line : Curve
    {
        public XYZ Direction { get; }
        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2) { throw new NotImplementedException(); }
        public static Line CreateUnbound(XYZ origin, XYZ direction) { throw new NotImplementedException(); }
    }

    public partial class Arc : Curve { }

    public partial class CurveLoop
    {
        public void Append(Curve curve) { throw new NotImplementedException(); }
    }

    public static partial class GeometryCreationUtilities
    {
        public static Solid CreateExtrusionGeometry(IList<CurveLoop> profileLoops, XYZ extrusionDir, double extrusionDist) { throw new NotImplementedException(); }
    }

    public partial class Location { }

    public partial class LocationPoint : Location
    {
        public XYZ Point { get; }
    }

    public partial class LocationCurve : Location
    {
        public Curve Curve { get; }
    }

    public partial class BoundingBoxXYZ
    {
        public XYZ Min { get; set; }
        public XYZ Max { get; set; }
    }

    public partial class Outline
    {
        public Outline(XYZ minimumPoint, XYZ maximumPoint) { }
    }

    public partial class Color
    {
        public Color(byte red, byte green, byte blue) { }
    }

    public partial class Reference
    {
        public ElementId LinkedElementId { get; }
    }

    public partial class ElementSet { }

    public static partial class ElementTransformUtils
    {
        public static void RotateElement(Document document, ElementId elementToRotate, Line axis, double angle) { throw new NotImplementedException(); }
    }

    // ---------------------------------------------------------------- filters / collectors
    // Real API: BoundingBoxIntersectsFilter : ElementQuickFilter : ElementFilter;
    //           ElementIntersectsSolidFilter : ElementSlowFilter : ElementFilter.
    public abstract partial class ElementFilter { }

    public partial class BoundingBoxIntersectsFilter : ElementFilter
    {
        public BoundingBoxIntersectsFilter(Outline outline) { }
    }

    public partial class ElementIntersectsSolidFilter : ElementFilter
    {
        public ElementIntersectsSolidFilter(Solid solid, bool inverted) { }
    }

    public partial class FilteredElementCollector : IEnumerable<Element>
    {
        public FilteredElementCollector(Document document) { }
        public FilteredElementCollector(Document document, ElementId viewId) { }
        public FilteredElementCollector OfCategory(BuiltInCategory category) { throw new NotImplementedException(); }
        public FilteredElementCollector OfClass(Type type) { throw new NotImplementedException(); }
        public FilteredElementCollector WhereElementIsNotElementType() { throw new NotImplementedException(); }
        public FilteredElementCollector WherePasses(ElementFilter filter) { throw new NotImplementedException(); }
        public IList<Element> ToElements() { throw new NotImplementedException(); }
        public IEnumerator<Element> GetEnumerator() { throw new NotImplementedException(); }
        IEnumerator IEnumerable.GetEnumerator() { throw new NotImplementedException(); }
    }

    // ---------------------------------------------------------------- document / transactions
    public partial class Document
    {
        public string Title { get; }
        public View ActiveView { get; }
        public bool IsLinked { get; }
        public Autodesk.Revit.Creation.Document Create { get; }
        public Element GetElement(ElementId id) { throw new NotImplementedException(); }
        public Element GetElement(string uniqueId) { throw new NotImplementedException(); }
        public Element GetElement(Reference reference) { throw new NotImplementedException(); }
        public void Regenerate() { throw new NotImplementedException(); }
        public ICollection<ElementId> Delete(ElementId elementId) { throw new NotImplementedException(); }
        public bool LoadFamily(string filename, out Family family) { throw new NotImplementedException(); }
        public WorksetTable GetWorksetTable() { throw new NotImplementedException(); }
    }

    public enum TransactionStatus { Started }

    public partial class Transaction : IDisposable
    {
        public Transaction(Document document) { }
        public Transaction(Document document, string name) { }
        public TransactionStatus Start() { throw new NotImplementedException(); }
        public TransactionStatus Start(string transactionName) { throw new NotImplementedException(); }
        public TransactionStatus Commit() { throw new NotImplementedException(); }
        public TransactionStatus RollBack() { throw new NotImplementedException(); }
        public void Dispose() { throw new NotImplementedException(); }
    }

    public partial class TransactionGroup : IDisposable
    {
        public TransactionGroup(Document document) { }
        public bool IsValidObject { get; }
        public TransactionStatus Start(string transactionName) { throw new NotImplementedException(); }
        public TransactionStatus Commit() { throw new NotImplementedException(); }
        public TransactionStatus RollBack() { throw new NotImplementedException(); }
        public TransactionStatus Assimilate() { throw new NotImplementedException(); }
        public TransactionStatus GetStatus() { throw new NotImplementedException(); }
        public bool HasStarted() { throw new NotImplementedException(); }
        public void Dispose() { throw new NotImplementedException(); }
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public partial class Duct : Autodesk.Revit.DB.MEPCurve { }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public partial class Pipe : Autodesk.Revit.DB.MEPCurve { }
}

namespace Autodesk.Revit.DB.Electrical
{
    // Real API: CableTray, Conduit : CableTrayConduitBase : MEPCurve.
    public partial class CableTray : Autodesk.Revit.DB.MEPCurve { }
    public partial class Conduit : Autodesk.Revit.DB.MEPCurve { }
}

namespace Autodesk.Revit.UI
{
    using Autodesk.Revit.DB;

    public enum Result { Succeeded, Failed, Cancelled }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public partial class ExternalCommandData
    {
        public UIApplication Application { get; }
    }

    public partial class UIApplication
    {
        public UIDocument ActiveUIDocument { get; }
        public Autodesk.Revit.ApplicationServices.Application Application { get; }
    }

    public partial class UIDocument
    {
        public Document Document { get; }
        public Autodesk.Revit.UI.Selection.Selection Selection { get; }
        public View ActiveView { get; set; }
        public void RefreshActiveView() { throw new NotImplementedException(); }
    }

    public partial class ExternalEvent { }
}

namespace Autodesk.Revit.UI.Selection
{
    using Autodesk.Revit.DB;

    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    public enum ObjectType { Element, PointOnElement, LinkedElement }

    public enum PickBoxStyle { Crossing }

    public partial class PickedBox
    {
        public XYZ Min { get; }
        public XYZ Max { get; }
    }

    public partial class Selection
    {
        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt) { throw new NotImplementedException(); }
        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt) { throw new NotImplementedException(); }
        public IList<Element> PickElementsByRectangle(string statusPrompt) { throw new NotImplementedException(); }
        public PickedBox PickBox(PickBoxStyle style, string statusPrompt) { throw new NotImplementedException(); }
    }
}

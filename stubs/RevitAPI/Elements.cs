// Stand-in for the Autodesk Revit API: ids, categories, parameters and the element classes of the in-memory model.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB.ExtensibleStorage;
using RX = Autodesk.Revit.Exceptions;

namespace Autodesk.Revit.DB.Structure
{
    /// <summary>
    /// Only two members are defined here, while Revit's StructuralType also has Brace, Column,
    /// Footing and UnknownFraming.
    /// </summary>
    public enum StructuralType { NonStructural, Beam }
}

namespace Autodesk.Revit.DB
{
    public partial class ElementId
    {
        public ElementId(int id) { IntegerValue = id; }
        public int IntegerValue { get; }
        public static ElementId InvalidElementId => new ElementId(-1);
        public static bool operator ==(ElementId first, ElementId second) =>
            ReferenceEquals(first, null) ? ReferenceEquals(second, null) : first.Equals(second);
        public static bool operator !=(ElementId first, ElementId second) => !(first == second);
        public override bool Equals(object obj) => obj is ElementId o && o.IntegerValue == IntegerValue;
        public override int GetHashCode() => IntegerValue;
        public override string ToString() => IntegerValue.ToString(CultureInfo.InvariantCulture);
    }

    public partial class WorksetId
    {
        public WorksetId(int id) { IntegerValue = id; }
        public int IntegerValue { get; }
        public static bool operator ==(WorksetId first, WorksetId second) =>
            ReferenceEquals(first, null) ? ReferenceEquals(second, null) : first.Equals(second);
        public static bool operator !=(WorksetId first, WorksetId second) => !(first == second);
        public override bool Equals(object obj) => obj is WorksetId o && o.IntegerValue == IntegerValue;
        public override int GetHashCode() => IntegerValue;
        public override string ToString() => IntegerValue.ToString(CultureInfo.InvariantCulture);
    }

    public partial class Workset
    {
        internal Workset(WorksetId id, bool editable) { Id = id; IsEditable = editable; }
        public WorksetId Id { get; }
        public bool IsEditable { get; }
        public static Workset Create(Document document, string name)
        {
            document.CheckModifiable();
            // The name argument is ignored and its uniqueness is never checked, unlike Revit,
            // which gives the new workset that name and rejects a name already in use.
            var ws = new Workset(new WorksetId(document.m_worksets.Count == 0 ? 1 : document.m_worksets.Max(w => w.Id.IntegerValue) + 1), true);
            document.m_worksets.Add(ws);
            return ws;
        }
    }

    public partial class WorksetTable
    {
        readonly Document m_doc;
        internal WorksetTable(Document doc) { m_doc = doc; }
        public WorksetId GetActiveWorksetId() => m_doc.m_activeWorkset;
        public Workset GetWorkset(WorksetId id) => m_doc.IsWorkshared ? m_doc.m_worksets.FirstOrDefault(w => w.Id == id) : null;
    }

    public partial class Category
    {
        static readonly Dictionary<BuiltInCategory, Category> s_builtIn = new Dictionary<BuiltInCategory, Category>();
        internal Category(ElementId id) { Id = id; }
        public ElementId Id { get; }
        internal static Category Get(BuiltInCategory bic)
        {
            lock (s_builtIn)
            {
                if (!s_builtIn.TryGetValue(bic, out var c))
                    s_builtIn[bic] = c = new Category(new ElementId((int)bic));
                return c;
            }
        }
    }

    public enum BuiltInCategory
    {
        OST_Floors, OST_GenericModel, OST_StructuralFraming, OST_PipeCurves, OST_DuctCurves, OST_CableTray, OST_Conduit,
        OST_Walls, OST_Levels, OST_Grids, OST_MechanicalEquipment,
        OST_RvtLinks, OST_Views,
    }

    public enum BuiltInParameter
    {
        RBS_CURVE_WIDTH_PARAM, FLOOR_ATTR_DEFAULT_THICKNESS_PARAM, FLOOR_HEIGHTABOVELEVEL_PARAM, RBS_PIPE_OUTER_DIAMETER, STRUCTURAL_ELEVATION_AT_TOP,
        RBS_PIPE_DIAMETER_PARAM, RBS_CURVE_HEIGHT_PARAM, RBS_CURVE_DIAMETER_PARAM, RBS_OFFSET_PARAM, WALL_ATTR_WIDTH_PARAM,
        LEVEL_ELEV,
        WALL_USER_HEIGHT_PARAM, WALL_BASE_OFFSET, RBS_CABLETRAY_WIDTH_PARAM, RBS_CABLETRAY_HEIGHT_PARAM,
    }

    public enum ParameterType { Text }
    public enum StorageType { Double, String }

    public partial class Definition
    {
        internal Definition(string name) { Name = name; }
        public string Name { get; }
    }

    /// <summary>A parameter: a stored value, or one computed from the element (m_get/m_set).</summary>
    public partial class Parameter
    {
        internal readonly Element m_owner;
        internal readonly BuiltInParameter? m_bip;
        internal object m_value;
        internal Func<object> m_get;
        internal Action<object> m_set;
        readonly string m_name;
        readonly StorageType m_type;

        internal Parameter(Element owner, BuiltInParameter? bip, string name, StorageType type, object value)
        { m_owner = owner; m_bip = bip; m_name = name; m_type = type; m_value = value; }

        object Value => m_get != null ? m_get() : m_value;
        public Definition Definition => new Definition(m_name);
        public StorageType StorageType => m_type;
        public bool IsReadOnly => m_get != null && m_set == null;
        public double AsDouble() => Value is double d ? d : 0;
        public string AsString() => m_type == StorageType.String ? (Value as string ?? "") : null;

        /// <summary>Lengths show as whole millimetres, as with the default project units.</summary>
        public string AsValueString()
        {
            object v = Value;
            if (v == null) return "";
            // Every double is read as feet and shown as rounded millimetres, whatever the
            // parameter measures; Revit formats by the parameter's own unit type and the project's
            // unit settings, so an angle, area or volume reads differently there.
            if (v is double d) return Math.Round(d * 304.8).ToString(CultureInfo.InvariantCulture);
            return v.ToString();
        }

        public bool Set(double value) => m_type == StorageType.Double ? Put(value) : false;
        public bool Set(string value) => m_type == StorageType.String && Put(value);

        bool Put(object value)
        {
            m_owner.Document.CheckModifiable();
            // A read-only parameter makes Set return false here, where Revit throws
            // InvalidOperationException instead.
            if (IsReadOnly) return false;
            if (m_set != null) m_set(value); else m_value = value;
            return true;
        }
    }

    public partial class Element
    {
        internal Document m_doc;
        internal ElementId m_id = ElementId.InvalidElementId;
        internal string m_uid;
        internal string m_name = "";
        internal bool m_valid = true;
        internal ElementId m_levelId = ElementId.InvalidElementId;
        internal WorksetId m_worksetId = new WorksetId(0);
        internal Location m_location;
        internal List<Parameter> m_params = new List<Parameter>();
        internal Dictionary<Guid, Entity> m_entities = new Dictionary<Guid, Entity>();

        internal Element() { }
        public ElementId Id => m_id;
        public string UniqueId => m_uid;
        public string Name { get => m_name; set => m_name = value; }
        public Category Category => GetCategory();
        public Location Location => m_location;
        public Document Document => m_doc;
        public WorksetId WorksetId { get => m_worksetId; set => m_worksetId = value; }
        public bool IsValidObject => m_valid;
        public ElementId LevelId => m_levelId;

        internal virtual Category GetCategory() => Bic.HasValue ? Category.Get(Bic.Value) : null;
        internal virtual BuiltInCategory? Bic => null;
        internal virtual bool IsElementType => false;
        internal virtual BoundingBoxXYZ ComputeBox() => null;
        internal Level Level => m_doc?.GetElement(m_levelId) as Level;
        internal double LevelElevation => Level?.Elevation ?? 0;

        public Parameter get_Parameter(BuiltInParameter parameterId) => m_params.FirstOrDefault(p => p.m_bip == parameterId);
        public Parameter LookupParameter(string name) => m_params.FirstOrDefault(p => p.Definition.Name == name);
        /// <summary>
        /// The view argument is ignored, so the same model box comes back for any view or for null;
        /// Revit gives the box as drawn in that view when a view is passed.
        /// </summary>
        public BoundingBoxXYZ get_BoundingBox(View view) => ComputeBox();

        public Entity GetEntity(Schema schema) =>
            m_entities.TryGetValue(schema.GUID, out var e) && !e.Schema.m_erased ? e.Copy() : new Entity();

        public void SetEntity(Entity entity)
        {
            m_doc.CheckModifiable();
            if (!entity.IsValid()) throw new RX.ArgumentException("The entity is not valid.");
            m_entities[entity.SchemaGUID] = entity.Copy();
        }

        internal Parameter AddParam(BuiltInParameter? bip, string name, StorageType type, object value)
        {
            var p = new Parameter(this, bip, name, type, value);
            m_params.Add(p);
            return p;
        }

        internal Parameter AddComputed(BuiltInParameter? bip, string name, StorageType type, Func<object> get, Action<object> set = null)
        {
            var p = AddParam(bip, name, type, null);
            p.m_get = get;
            p.m_set = set;
            return p;
        }

        internal double Dbl(BuiltInParameter bip) => get_Parameter(bip).AsDouble();
        internal void SetDbl(BuiltInParameter bip, double value) => get_Parameter(bip).Set(value);

        /// <summary>Saves this element's state; the returned action puts it back (transaction rollback).</summary>
        internal Action Capture()
        {
            var shallow = MemberwiseClone();
            var ps = m_params.ToArray();
            var vals = ps.Select(p => p.m_value).ToArray();
            var ents = new Dictionary<Guid, Entity>(m_entities);
            var loc = m_location?.CloneState();
            return () =>
            {
                CopyFields(shallow, this);
                m_params = new List<Parameter>(ps);
                for (int i = 0; i < ps.Length; i++) ps[i].m_value = vals[i];
                m_entities = new Dictionary<Guid, Entity>(ents);
                if (loc != null) CopyFields(loc, m_location);
            };
        }

        internal static void CopyFields(object from, object to)
        {
            for (Type t = to.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, f.GetValue(from));
        }

        internal Parameter AddLength(BuiltInParameter bip, string name, double value) => AddParam(bip, name, StorageType.Double, value);
        internal const double Mm = 1 / 304.8;
    }

    // ---------------------------------------------------------------- locations
    public partial class Location
    {
        internal Element m_owner;
        internal object CloneState() => MemberwiseClone();
        internal virtual void Apply(Transform t) { }
        public bool Move(XYZ translation) { m_owner.m_doc.CheckModifiable(); Apply(Transform.CreateTranslation(translation)); return true; }
        public bool Rotate(Line axis, double angle)
        {
            m_owner.m_doc.CheckModifiable();
            Apply(Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin));
            if (this is LocationPoint lp && Math.Abs(Math.Abs(axis.Direction.Z) - 1) < 1e-9)
                lp.m_rotation += angle * Math.Sign(axis.Direction.Z);
            return true;
        }
    }

    public partial class LocationPoint : Location
    {
        internal XYZ m_point;
        internal double m_rotation;
        internal LocationPoint(Element owner, XYZ point) { m_owner = owner; m_point = point; }
        public XYZ Point => m_point;
        public double Rotation => m_rotation;
        internal override void Apply(Transform t) => m_point = t.OfPoint(m_point);
    }

    public partial class LocationCurve : Location
    {
        internal Curve m_curve;
        internal LocationCurve(Element owner, Curve curve) { m_owner = owner; m_curve = curve; }
        public Curve Curve => m_curve;
        internal override void Apply(Transform t) => m_curve = m_curve.CreateTransformed(t);
    }

    public static partial class ElementTransformUtils
    {
        public static void RotateElement(Document document, ElementId elementToRotate, Line axis, double angle) =>
            document.GetElement(elementToRotate).Location.Rotate(axis, angle);
        public static void MoveElement(Document document, ElementId elementToMove, XYZ translation) =>
            document.GetElement(elementToMove).Location.Move(translation);
    }

    // ---------------------------------------------------------------- families
    public partial class Family : Element
    {
        internal BuiltInCategory m_bic = BuiltInCategory.OST_GenericModel;
        internal readonly List<ElementId> m_symbolIds = new List<ElementId>();
        internal readonly List<Tuple<string, StorageType, object>> m_instanceParams = new List<Tuple<string, StorageType, object>>();
        internal Family() { }
        public ISet<ElementId> GetFamilySymbolIds() => new HashSet<ElementId>(m_symbolIds);
        /// <summary>
        /// Settable here, while Revit's Family.IsInPlace is read-only.
        /// </summary>
        public bool IsInPlace { get; set; }
    }

    public partial class FamilySymbol : Element
    {
        internal Family m_family;
        internal bool m_active;
        internal FamilySymbol() { }
        internal override BuiltInCategory? Bic => m_family.m_bic;
        internal override bool IsElementType => true;
        public Family Family => m_family;
        public string FamilyName => m_family.Name;
        public bool IsActive => m_active;
        /// <summary>
        /// No open transaction is required here, unlike Revit, where Activate has to run inside
        /// one.
        /// </summary>
        public void Activate() => m_active = true;
    }

    public partial class FamilyInstance : Element
    {
        internal FamilySymbol m_symbol;
        internal Element m_host;
        internal FamilyInstance() { }
        internal override BuiltInCategory? Bic => m_symbol.m_family.m_bic;
        public FamilySymbol Symbol => m_symbol;
        public Element Host => m_host;

        public XYZ HandOrientation => m_location is LocationCurve lc ? Horizontal(lc.Curve).Item1 : Rotated(XYZ.BasisX);

        XYZ Rotated(XYZ v) => Transform.CreateRotationAtPoint(XYZ.BasisZ, ((LocationPoint)m_location).Rotation, XYZ.Zero).OfVector(v);

        static Tuple<XYZ, XYZ> Horizontal(Curve c)
        {
            XYZ d = (c.GetEndPoint(1) - c.GetEndPoint(0)).Normalize();
            XYZ side = XYZ.BasisZ.CrossProduct(d);
            return Tuple.Create(d, side.IsZeroLength() ? XYZ.BasisY : side.Normalize());
        }

        /// <summary>A size from the instance's parameters, else its type's, else the default.</summary>
        internal double Size(double def, params string[] names)
        {
            foreach (var n in names)
                foreach (var e in new Element[] { this, m_symbol })
                {
                    var p = e.LookupParameter(n);
                    if (p != null && p.StorageType == StorageType.Double && p.AsDouble() > 0) return p.AsDouble();
                }
            return def;
        }

        internal override BoundingBoxXYZ ComputeBox()
        {
            if (m_location is LocationCurve lc)
            {
                // Line-based (beams): the line is the top centre line of the section.
                double b = Size(1, "b", "宽度", "厚度", "Width"), h = Size(1, "h", "高度", "Height");
                XYZ side = Horizontal(lc.Curve).Item2 * (b / 2);
                var pts = new List<XYZ>();
                foreach (XYZ p in lc.Curve.Tessellate())
                    foreach (XYZ q in new[] { p + side, p - side }) { pts.Add(q); pts.Add(q - XYZ.BasisZ * h); }
                return Box.Of(pts);
            }
            var lp = (LocationPoint)m_location;
            double w = Size(1, "宽度", "Width"), dp = Size(1, "深度", "Depth"), ht = Size(1, "高度", "Height");
            var local = new BoundingBoxXYZ { Min = new XYZ(-w / 2, -dp / 2, 0), Max = new XYZ(w / 2, dp / 2, ht) };
            Transform t = Transform.CreateTranslation(lp.Point).Multiply(Transform.CreateRotationAtPoint(XYZ.BasisZ, lp.Rotation, XYZ.Zero));
            return Box.Of(Box.Corners(local).Select(t.OfPoint));
        }

        internal static FamilyInstance Make(Document doc, FamilySymbol symbol, XYZ point, Curve curve, Element host, ElementId levelId)
        {
            doc.CheckModifiable();
            var fi = new FamilyInstance { m_symbol = symbol, m_host = host, m_name = symbol.Name };
            fi.m_location = curve != null ? (Location)new LocationCurve(fi, curve) : new LocationPoint(fi, point);
            XYZ low = point ?? (curve.GetEndPoint(0).Z <= curve.GetEndPoint(1).Z ? curve.GetEndPoint(0) : curve.GetEndPoint(1));
            fi.m_levelId = levelId ?? host?.m_levelId ?? doc.LevelBelow(low);
            foreach (var ip in symbol.m_family.m_instanceParams) fi.AddParam(null, ip.Item1, ip.Item2, ip.Item3);
            doc.AddElement(fi);
            return fi;
        }
    }

    // ---------------------------------------------------------------- links, references
    public partial class RevitLinkInstance : Element
    {
        internal Document m_link;
        internal Transform m_transform;
        internal RevitLinkInstance() { }
        internal override BuiltInCategory? Bic => BuiltInCategory.OST_RvtLinks;
        public Document GetLinkDocument() => m_link;
        public Transform GetTotalTransform() => new Transform(m_transform);

        public static RevitLinkInstance Create(Document hostDocument, Document linkDocument, XYZ translation)
        {
            hostDocument.CheckModifiable();
            var li = new RevitLinkInstance { m_link = linkDocument, m_transform = Transform.CreateTranslation(translation), m_name = linkDocument.Title + ".rvt" };
            linkDocument.m_isLinked = true;
            hostDocument.AddElement(li);
            return li;
        }

        internal override BoundingBoxXYZ ComputeBox() =>
            Box.Of(m_link.m_elements.Values.Select(e => e.ComputeBox()).Where(b => b != null).SelectMany(Box.Corners).Select(m_transform.OfPoint));
    }

    public partial class Reference
    {
        public Reference(Element element)
        {
            ElementId = element.Id;
            LinkedElementId = ElementId.InvalidElementId;
            var b = element.ComputeBox();
            GlobalPoint = element.Location is LocationPoint lp ? lp.Point : b != null ? (b.Min + b.Max) / 2 : XYZ.Zero;
        }

        Reference(ElementId id, ElementId linkedId, XYZ point) { ElementId = id; LinkedElementId = linkedId; GlobalPoint = point; }

        /// <summary>This reference (to an element of the link's document) seen through the link instance.</summary>
        public Reference CreateLinkReference(RevitLinkInstance linkInstance) =>
            new Reference(linkInstance.Id, ElementId, linkInstance.m_transform.OfPoint(GlobalPoint));

        public ElementId ElementId { get; }
        public ElementId LinkedElementId { get; }
        public XYZ GlobalPoint { get; set; }
    }

    public partial class ElementSet
    {
        public ElementSet() { }
    }

    // ---------------------------------------------------------------- host elements
    public partial class Floor : Element
    {
        internal IList<CurveLoop> m_profile;
        internal Floor() { }
        internal override BuiltInCategory? Bic => BuiltInCategory.OST_Floors;
        public IList<CurveLoop> Profile => m_profile.ToList();
        internal double Top => LevelElevation + Dbl(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM);

        public static Floor Create(Document document, IList<CurveLoop> profile, ElementId floorTypeId, ElementId levelId)
        {
            document.CheckModifiable();
            var f = new Floor { m_profile = profile.ToList(), m_levelId = levelId, m_name = "Floor" };
            // The floorTypeId argument is ignored and every new floor gets a 200 mm thickness; in
            // Revit the thickness comes from the chosen floor type.
            f.AddLength(BuiltInParameter.FLOOR_ATTR_DEFAULT_THICKNESS_PARAM, "Thickness", 200 * Mm);
            f.AddLength(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM, "Height Offset From Level", 0.0);
            f.AddComputed(BuiltInParameter.STRUCTURAL_ELEVATION_AT_TOP, "Elevation at Top", StorageType.Double, () => f.Top);
            document.AddElement(f);
            return f;
        }

        internal override BoundingBoxXYZ ComputeBox()
        {
            var pts = m_profile.SelectMany(l => l.Points()).ToList();
            double top = Top, bottom = top - Dbl(BuiltInParameter.FLOOR_ATTR_DEFAULT_THICKNESS_PARAM);
            return Box.Of(pts.Select(p => new XYZ(p.X, p.Y, top)).Concat(pts.Select(p => new XYZ(p.X, p.Y, bottom))));
        }
    }

    public partial class WallType : Element
    {
        internal WallType() { }
        internal override BuiltInCategory? Bic => BuiltInCategory.OST_Walls;
        internal override bool IsElementType => true;
        public double Width => Dbl(BuiltInParameter.WALL_ATTR_WIDTH_PARAM);

        public static WallType Create(Document document, string name, double width)
        {
            document.CheckModifiable();
            var t = new WallType { m_name = name };
            t.AddLength(BuiltInParameter.WALL_ATTR_WIDTH_PARAM, "Width", width);
            document.AddElement(t);
            return t;
        }
    }

    public partial class Wall : Element
    {
        internal WallType m_type;
        internal Wall() { }
        internal override BuiltInCategory? Bic => BuiltInCategory.OST_Walls;
        public WallType WallType => m_type;
        public bool IsStackedWallMember => false;
        public double Width => m_type.Width;

        /// <summary>A wall of the default 200 mm type, 3000 mm high.</summary>
        public static Wall Create(Document document, Curve curve, ElementId levelId, bool structural)
        {
            document.CheckModifiable();
            var type = new FilteredElementCollector(document).OfClass(typeof(WallType)).Cast<WallType>().FirstOrDefault(t => Math.Abs(t.Width - 200 * Mm) < 1e-9)
                       ?? WallType.Create(document, "Generic - 200mm", 200 * Mm);
            return Create(document, curve, type.Id, levelId, 3000 * Mm, 0, false, structural);
        }

        public static Wall Create(Document document, Curve curve, ElementId wallTypeId, ElementId levelId, double height, double offset, bool flip, bool structural)
        {
            // The flip and structural arguments are ignored here; in Revit they flip the wall's
            // orientation and mark the wall as structural.
            document.CheckModifiable();
            var w = new Wall { m_type = (WallType)document.GetElement(wallTypeId), m_levelId = levelId };
            w.m_name = w.m_type.Name;
            w.m_location = new LocationCurve(w, curve);
            w.AddComputed(BuiltInParameter.WALL_ATTR_WIDTH_PARAM, "Width", StorageType.Double, () => w.Width);
            w.AddLength(BuiltInParameter.WALL_USER_HEIGHT_PARAM, "Unconnected Height", height);
            w.AddLength(BuiltInParameter.WALL_BASE_OFFSET, "Base Offset", offset);
            document.AddElement(w);
            return w;
        }

        internal override BoundingBoxXYZ ComputeBox()
        {
            Curve c = ((LocationCurve)m_location).Curve;
            double bottom = LevelElevation + Dbl(BuiltInParameter.WALL_BASE_OFFSET), top = bottom + Dbl(BuiltInParameter.WALL_USER_HEIGHT_PARAM);
            var pts = new List<XYZ>();
            var tess = c.Tessellate();
            for (int i = 0; i < tess.Count; i++)
            {
                // Offset each point half the width to both sides, across the wall in plan.
                XYZ d = tess[Math.Min(i + 1, tess.Count - 1)] - tess[Math.Max(i - 1, 0)];
                XYZ side = XYZ.BasisZ.CrossProduct(new XYZ(d.X, d.Y, 0)).Normalize() * (Width / 2);
                foreach (XYZ q in new[] { tess[i] + side, tess[i] - side })
                {
                    pts.Add(new XYZ(q.X, q.Y, bottom));
                    pts.Add(new XYZ(q.X, q.Y, top));
                }
            }
            return Box.Of(pts);
        }
    }

    public partial class Level : Element
    {
        internal Level() { }
        internal override BuiltInCategory? Bic => BuiltInCategory.OST_Levels;
        public double Elevation => Dbl(BuiltInParameter.LEVEL_ELEV);
        public double ProjectElevation => Elevation;

        public static Level Create(Document document, double elevation)
        {
            document.CheckModifiable();
            var l = new Level { m_name = "Level " + (document.m_elements.Values.OfType<Level>().Count() + 1) };
            l.AddLength(BuiltInParameter.LEVEL_ELEV, "Elevation", elevation);
            document.AddElement(l);
            return l;
        }
    }

    public partial class Grid : Element
    {
        internal Curve m_curve;
        internal Grid() { }
        internal override BuiltInCategory? Bic => BuiltInCategory.OST_Grids;
        public Curve Curve => m_curve;

        public static Grid Create(Document document, Line line)
        {
            document.CheckModifiable();
            var g = new Grid { m_curve = line, m_name = (document.m_elements.Values.OfType<Grid>().Count() + 1).ToString(CultureInfo.InvariantCulture) };
            document.AddElement(g);
            return g;
        }
    }

    public partial class GraphicsStyle : Element
    {
        internal GraphicsStyle() { }

        /// <summary>A named line style (the stand-in draws nothing, so colour and weight are not kept).</summary>
        public static GraphicsStyle Create(Document document, string name, Color color, int lineWeight)
        {
            document.CheckModifiable();
            var s = new GraphicsStyle { m_name = name };
            document.AddElement(s);
            return s;
        }
    }

    public partial class DirectShape : Element
    {
        internal BuiltInCategory m_bic;
        internal IList<GeometryObject> m_shape = new List<GeometryObject>();
        internal DirectShape() { }
        internal override BuiltInCategory? Bic => m_bic;

        public static DirectShape CreateElement(Document document, ElementId categoryId)
        {
            document.CheckModifiable();
            // The category id is not checked, so any integer is cast to a BuiltInCategory; Revit
            // throws for a category id that DirectShape does not accept.
            var ds = new DirectShape { m_bic = (BuiltInCategory)categoryId.IntegerValue };
            document.AddElement(ds);
            return ds;
        }

        public void SetShape(IList<GeometryObject> shape)
        {
            m_doc.CheckModifiable();
            m_shape = shape.ToList();
        }

        internal override BoundingBoxXYZ ComputeBox() => Box.Of(m_shape.SelectMany(g => g.BoxPoints()));
    }

    // ---------------------------------------------------------------- views
    public partial class View : Element
    {
        internal BoundingBoxXYZ m_cropBox;
        internal View() { }
        internal override BuiltInCategory? Bic => BuiltInCategory.OST_Views;
        public int Scale { get; set; } = 100;
        public Level GenLevel => this is ViewPlan ? Level : null;
        public BoundingBoxXYZ CropBox => m_cropBox;
    }

    public partial class ViewPlan : View
    {
        internal ViewPlan() { }

        public static ViewPlan Create(Document document, ElementId viewFamilyTypeId, ElementId levelId)
        {
            document.CheckModifiable();
            var v = new ViewPlan { m_levelId = levelId };
            v.m_name = v.Level?.Name ?? "Plan";
            v.m_cropBox = Box.Of(document.m_elements.Values.Select(e => e.ComputeBox()).Where(b => b != null).SelectMany(Box.Corners))
                          ?? new BoundingBoxXYZ { Min = new XYZ(-50, -50, -50), Max = new XYZ(50, 50, 50) };
            document.AddElement(v);
            return v;
        }

        public PlanViewRange GetViewRange() => new PlanViewRange(m_levelId);
    }

    public partial class View3D : View
    {
        internal View3D() { }
        public bool IsSectionBoxActive { get; set; }

        public static View3D CreateIsometric(Document document, ElementId viewFamilyTypeId)
        {
            document.CheckModifiable();
            var v = new View3D { m_name = "{3D}" };
            document.AddElement(v);
            return v;
        }
    }

    public enum PlanViewPlane { CutPlane, BottomClipPlane }

    public partial class PlanViewRange
    {
        readonly ElementId m_levelId;
        internal PlanViewRange(ElementId levelId) { m_levelId = levelId; }
        /// <summary>
        /// Every plane gets the view's own level here, and the offsets are fixed at 4 feet for the
        /// cut plane and 0 for the bottom clip plane; Revit reads each plane's level and offset
        /// from the view's range settings.
        /// </summary>
        public ElementId GetLevelId(PlanViewPlane planViewPlane) => m_levelId;
        public double GetOffset(PlanViewPlane planViewPlane) => planViewPlane == PlanViewPlane.CutPlane ? 4.0 : 0.0;
    }

    // ---------------------------------------------------------------- MEP
    public enum ConnectorType { End }
    public enum ConnectorProfileType { Round, Rectangular }

    public partial class Connector
    {
        readonly MEPCurve m_owner;
        internal Connector(MEPCurve owner) { m_owner = owner; }
        public ConnectorType ConnectorType => ConnectorType.End;
        public ConnectorProfileType Shape => m_owner.m_round ? ConnectorProfileType.Round : ConnectorProfileType.Rectangular;
    }

    public partial class ConnectorSet : IEnumerable
    {
        internal readonly List<Connector> m_items = new List<Connector>();
        public IEnumerator GetEnumerator() => m_items.GetEnumerator();
    }

    public partial class ConnectorManager
    {
        internal ConnectorManager(MEPCurve owner)
        {
            Connectors = new ConnectorSet();
            Connectors.m_items.Add(new Connector(owner));
            Connectors.m_items.Add(new Connector(owner));
        }
        public ConnectorSet Connectors { get; }
    }

    /// <summary>Pipes, ducts, trays, conduits: a location line and a round (diameter) or rectangular (width/height) section.
    /// Round curves answer Width/Height with the diameter; rectangular ones answer Diameter with the width.</summary>
    public partial class MEPCurve : Element
    {
        internal bool m_round;
        internal BuiltInParameter m_bipD, m_bipW, m_bipH;
        internal BuiltInCategory m_bic;
        ConnectorManager m_connectors;
        internal MEPCurve() { }
        internal override BuiltInCategory? Bic => m_bic;
        internal Line Line => (Line)((LocationCurve)m_location).Curve;

        public double Diameter { get => Dbl(m_round ? m_bipD : m_bipW); set => SetDbl(m_round ? m_bipD : m_bipW, value); }
        public double Width { get => Dbl(m_round ? m_bipD : m_bipW); set => SetDbl(m_round ? m_bipD : m_bipW, value); }
        public double Height { get => Dbl(m_round ? m_bipD : m_bipH); set => SetDbl(m_round ? m_bipD : m_bipH, value); }
        public double LevelOffset { get => Dbl(BuiltInParameter.RBS_OFFSET_PARAM); set => SetDbl(BuiltInParameter.RBS_OFFSET_PARAM, value); }
        public ConnectorManager ConnectorManager => m_connectors;

        /// <summary>Outside size across the section (pipes: outer diameter).</summary>
        internal virtual double OuterW => Width;
        internal virtual double OuterH => Height;

        internal static T Make<T>(T c, Document doc, BuiltInCategory bic, ElementId levelId, XYZ start, XYZ end, bool round,
                                  BuiltInParameter d, BuiltInParameter w, BuiltInParameter h, double size1, double size2, string name) where T : MEPCurve
        {
            doc.CheckModifiable();
            c.m_bic = bic; c.m_round = round; c.m_bipD = d; c.m_bipW = w; c.m_bipH = h; c.m_levelId = levelId; c.m_name = name;
            c.m_location = new LocationCurve(c, Line.CreateBound(start, end));
            c.m_connectors = new ConnectorManager(c);
            if (round) c.AddLength(d, "Diameter", size1);
            else { c.AddLength(w, "Width", size1); c.AddLength(h, "Height", size2); }
            c.AddComputed(BuiltInParameter.RBS_OFFSET_PARAM, "Offset", StorageType.Double,
                () => c.Line.GetEndPoint(0).Z - c.LevelElevation,
                v => ((LocationCurve)c.m_location).m_curve = c.Line.CreateTransformed(Transform.CreateTranslation(
                    new XYZ(0, 0, c.LevelElevation + (double)v - c.Line.GetEndPoint(0).Z))));
            return c;
        }

        internal override BoundingBoxXYZ ComputeBox()
        {
            Line l = Line;
            XYZ d = l.Direction;
            XYZ u = XYZ.BasisZ.CrossProduct(d);
            u = u.GetLength() < 1e-9 ? XYZ.BasisX : u.Normalize();
            XYZ v = d.CrossProduct(u);
            XYZ ext = m_round
                ? new XYZ(Math.Sqrt(Math.Max(0, 1 - d.X * d.X)), Math.Sqrt(Math.Max(0, 1 - d.Y * d.Y)), Math.Sqrt(Math.Max(0, 1 - d.Z * d.Z))) * (OuterW / 2)
                : new XYZ(Math.Abs(u.X) * OuterW + Math.Abs(v.X) * OuterH, Math.Abs(u.Y) * OuterW + Math.Abs(v.Y) * OuterH, Math.Abs(u.Z) * OuterW + Math.Abs(v.Z) * OuterH) / 2;
            var pts = new[] { l.GetEndPoint(0), l.GetEndPoint(1) };
            return new BoundingBoxXYZ { Min = Box.Min(pts) - ext, Max = Box.Max(pts) + ext };
        }
    }
}

namespace Autodesk.Revit.DB.Plumbing
{
    using Autodesk.Revit.DB;

    public partial class Pipe : MEPCurve
    {
        /// <summary>
        /// One fixed 3 mm wall thickness is used for every size; Revit takes outside diameters from
        /// the pipe segment's size table.
        /// </summary>
        internal const double WallThickness = 3 * Element.Mm;
        internal Pipe() { }
        internal override double OuterW => Diameter + 2 * WallThickness;

        /// <summary>A 100 mm pipe from start to end; outer diameter = diameter + 2 x 3 mm.</summary>
        public static Pipe Create(Document document, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint)
        {
            // The system type and pipe type ids are ignored; Revit takes the pipe's system and
            // type from them.
            var p = Make(new Pipe(), document, BuiltInCategory.OST_PipeCurves, levelId, startPoint, endPoint, true,
                BuiltInParameter.RBS_PIPE_DIAMETER_PARAM, BuiltInParameter.RBS_PIPE_DIAMETER_PARAM, BuiltInParameter.RBS_PIPE_DIAMETER_PARAM, 100 * Element.Mm, 0, "Pipe");
            p.AddComputed(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER, "Outside Diameter", StorageType.Double,
                () => p.Diameter + 2 * WallThickness,
                v => p.get_Parameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM).m_value = (double)v - 2 * WallThickness);
            document.AddElement(p);
            return p;
        }
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    using Autodesk.Revit.DB;

    public partial class Duct : MEPCurve
    {
        internal Duct() { }

        /// <summary>A duct of the given shape: rectangular 400 x 200 mm or round 300 mm.</summary>
        public static Duct Create(Document document, ConnectorProfileType shape, ElementId levelId, XYZ startPoint, XYZ endPoint)
        {
            bool round = shape == ConnectorProfileType.Round;
            var d = Make(new Duct(), document, BuiltInCategory.OST_DuctCurves, levelId, startPoint, endPoint, round,
                BuiltInParameter.RBS_CURVE_DIAMETER_PARAM, BuiltInParameter.RBS_CURVE_WIDTH_PARAM, BuiltInParameter.RBS_CURVE_HEIGHT_PARAM,
                round ? 300 * Element.Mm : 400 * Element.Mm, 200 * Element.Mm, "Duct");
            if (round) d.AddComputed(BuiltInParameter.RBS_CURVE_WIDTH_PARAM, "Width", StorageType.Double, () => null);
            document.AddElement(d);
            return d;
        }
    }
}

namespace Autodesk.Revit.DB.Electrical
{
    using Autodesk.Revit.DB;

    public partial class CableTray : MEPCurve
    {
        internal CableTray() { }

        /// <summary>A 200 x 100 mm tray.</summary>
        public static CableTray Create(Document document, ElementId cableTrayTypeId, XYZ startPoint, XYZ endPoint, ElementId levelId)
        {
            // The cable tray type id is ignored, so every tray gets the same fixed size whatever
            // type is passed.
            var t = Make(new CableTray(), document, BuiltInCategory.OST_CableTray, levelId, startPoint, endPoint, false,
                BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM, BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM, BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM,
                200 * Element.Mm, 100 * Element.Mm, "Cable Tray");
            document.AddElement(t);
            return t;
        }
    }

    public partial class Conduit : MEPCurve
    {
        internal Conduit() { }
    }
}

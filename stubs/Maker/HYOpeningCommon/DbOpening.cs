// Stand-in for the maker's library HYOpeningCommon: opening records, previews, 3D opening instances and their XML file (HYOpeningCommon.DbOpening).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using HYOpeningCommon.DataEnum;
using HYOpeningCommon.OpeningProfile;
using HYOpeningCommon.Public;
using CC = HYOpeningCommon.ConstConfig.ConstConfig;

namespace HYOpeningCommon.DbOpening
{
    /// <summary>开洞数据</summary>
    public class DbOpeningBase
    {
        public OpeningProfileBase m_profile;
        public ECutObject m_eCutObject;
        public EHostObject m_eHostObject;
        public ESpeciality m_eSpeciality;
        /// <summary>新记录为 Exist（有设计数据、未创建三维洞口）</summary>
        public EOpeningState m_eOpeningState = EOpeningState.Exist;
        /// <summary>预览实体的 Id</summary>
        public ElementId m_idModelGroup = ElementId.InvalidElementId;
        /// <summary>载体厚度（英尺）</summary>
        public double m_dHostWidth;
        /// <summary>记录标识；创建三维洞口后为洞口族实例的 UniqueId</summary>
        public string m_strGuid = Guid.NewGuid().ToString();
        public string m_strCutElementId;
        public string m_strCutUniqueId;
        public string m_strHostUniqueId;
        public string m_strSpecialty;
        public string m_strAxisX;
        public string m_strAxisY;
        public string m_strFloorPlan;
        public string m_strRemark;
        public string m_strDesignDate;
        public string m_strDesignUser;
        public string m_strOpeningNumber;
        public string m_strOpeningName;

        /// <summary>洞口族的深度参数名</summary>
        internal const string ParameterDepth = "洞口深度";
        /// <summary>校核报表读取的尺寸文字参数名</summary>
        internal const string ParameterSizeText = "开洞直径/宽度";

        /// <summary>被剪切体尺寸：整毫米 "宽X高" 或 "直径"；bWithUnit 为 true 时附 "mm"</summary>
        public string GetCutSize(bool bWithUnit)
        {
            string text;
            if (m_profile is OpeningProfileRect rect)
            {
                text = MM(rect.m_cutWidth) + "X" + MM(rect.m_cutHeight);
            }
            else if (m_profile is OpeningProfileCircle circle)
            {
                text = MM(circle.m_dCutDiameter);
            }
            else
            {
                return GetOpeningSize(bWithUnit, m_eHostObject);
            }
            return bWithUnit ? text + "mm" : text;
        }

        /// <summary>
        /// 洞口尺寸：整毫米 "宽X高" 或 "直径"（来自 m_dPoleSize，不可读时来自被剪切体尺寸）；bWithUnit 为 true 时附 "mm"。
        /// 格式由洞口数据决定（单值为圆洞），hostObject 不改变它。
        /// </summary>
        public string GetOpeningSize(bool bWithUnit, EHostObject hostObject)
        {
            double w, h;
            bool round;
            GetSizeFeet(out w, out h, out round);
            string text = round ? MM(w) : MM(w) + "X" + MM(h);
            return bWithUnit ? text + "mm" : text;
        }

        /// <summary>在预览场景的文档中生成一个预览实体（洞口大小的棱柱），自带事务</summary>
        public void CreateOpeningPreviewInstance(ref Element previewElement, PreViewScene previewScene)
        {
            previewElement = null;
            if (previewScene == null || previewScene.m_doc == null || m_profile == null || m_profile.m_position == null)
            {
                return;
            }
            Document doc = previewScene.m_doc;
            XYZ d, p, q;
            GetFrame(out d, out p, out q);
            double w, h;
            bool round;
            GetSizeFeet(out w, out h, out round);
            if (w <= 0) w = previewScene.m_dSize;
            if (h <= 0) h = previewScene.m_dSize;
            double t = GetDepth();
            if (t <= 0) t = previewScene.m_dSize;
            XYZ b = m_profile.m_position - d * (t / 2);
            XYZ[] corners = { b - p * (w / 2) - q * (h / 2), b + p * (w / 2) - q * (h / 2), b + p * (w / 2) + q * (h / 2), b - p * (w / 2) + q * (h / 2) };
            CurveLoop loop = new CurveLoop();
            for (int i = 0; i < 4; i++)
            {
                loop.Append(Line.CreateBound(corners[i], corners[(i + 1) % 4]));
            }
            Solid solid = GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { loop }, d, t);
            using (Transaction trans = new Transaction(doc, CC.ProGeneratePreDataText))
            {
                trans.Start();
                DirectShape shape = DirectShape.CreateElement(doc, new ElementId((int)BuiltInCategory.OST_GenericModel));
                shape.SetShape(new List<GeometryObject> { solid });
                GraphicsStyle style = doc.GetElement(previewScene.m_graphicsStyleId) as GraphicsStyle;
                shape.Name = style != null ? style.Name : CC.ProGeneratePreDataText;
                trans.Commit();
                previewElement = shape;
            }
        }

        /// <summary>
        /// 在视图文档中的载体上放置本类洞口族的实例（族不存在时从族库载入），设置尺寸参数；载体或族找不到时返回 false。
        /// elementScoped 得到洞口实例，elementConduit 得到被剪切体（能找到时）。
        /// </summary>
        public bool CreateOpeningFamilyInstance(ViewScene viewScene, ref Element elementScoped, ref Element elementConduit, string floorPlan)
        {
            elementScoped = null;
            elementConduit = null;
            Document doc = viewScene.m_viewOpening2D.Document;
            Element host = string.IsNullOrEmpty(m_strHostUniqueId) ? null : doc.GetElement(m_strHostUniqueId);
            if (host == null || m_profile == null || m_profile.m_position == null)
            {
                return false;
            }
            elementConduit = GetCutElement() ?? (string.IsNullOrEmpty(m_strCutUniqueId) ? null : doc.GetElement(m_strCutUniqueId));
            string familyName = GetFamilyName();
            Family family = new FilteredElementCollector(doc).OfClass(typeof(Family)).Cast<Family>().FirstOrDefault(f => f.Name == familyName);
            if (family == null)
            {
                string path = Path.Combine(Path.Combine(HYFamilyLibDataManager.FamilyLibDatabase.GetDefFamilyLibPath(), "Opening"), familyName + ".rfa");
                using (Transaction trans = new Transaction(doc, CC.CreateOpeningTransaction))
                {
                    trans.Start();
                    if (!doc.LoadFamily(path, out family) || family == null)
                    {
                        trans.RollBack();
                        return false;
                    }
                    trans.Commit();
                }
            }
            FamilySymbol symbol = family.GetFamilySymbolIds().Select(id => doc.GetElement(id) as FamilySymbol).FirstOrDefault(s => s != null);
            if (symbol == null)
            {
                return false;
            }
            XYZ d, p, q;
            GetFrame(out d, out p, out q);
            double w, h;
            bool round;
            GetSizeFeet(out w, out h, out round);
            double t = GetDepth();
            XYZ pos = m_profile.m_position;
            Level level = new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>().FirstOrDefault(l => !string.IsNullOrEmpty(floorPlan) && l.Name == floorPlan)
                ?? doc.GetElement(host.LevelId) as Level;
            using (Transaction trans = new Transaction(doc, CC.CreateOpeningTransaction))
            {
                trans.Start();
                if (!symbol.IsActive)
                {
                    symbol.Activate();
                }
                FamilyInstance inst = level != null
                    ? doc.Create.NewFamilyInstance(pos, symbol, host, level, StructuralType.NonStructural)
                    : doc.Create.NewFamilyInstance(pos, symbol, host, StructuralType.NonStructural);
                SetDouble(inst, CC.ParameterValue1, w);
                SetDouble(inst, CC.ParameterValue2, h);
                SetDouble(inst, CC.ParameterValue3, w);
                SetDouble(inst, ParameterDepth, t);
                // 实例的宽度方向转到洞口宽度方向（绕竖直轴）
                XYZ pH = new XYZ(p.X, p.Y, 0);
                XYZ hand = inst.HandOrientation;
                if (pH.GetLength() > 1e-6 && hand != null && new XYZ(hand.X, hand.Y, 0).GetLength() > 1e-6)
                {
                    double angle = new XYZ(hand.X, hand.Y, 0).AngleOnPlaneTo(pH, XYZ.BasisZ);
                    if (Math.Abs(angle) > 1e-6)
                    {
                        ElementTransformUtils.RotateElement(doc, inst.Id, Line.CreateUnbound(pos, XYZ.BasisZ), angle);
                    }
                }
                trans.Commit();
                elementScoped = inst;
            }
            return true;
        }

        /// <summary>记录洞口创建时间</summary>
        public void SetCreateOpeningDate(string createDateTime)
        {
            m_strDesignDate = createDateTime;
        }

        /// <summary>把开洞数据写成洞口实例的共享文字参数（尺寸为 "宽X高" 或 "直径"，mm）</summary>
        public void AddSharedParameters(Element element, string floorPlan)
        {
            WriteSharedParameters(element, floorPlan, GetOpeningSize(false, m_eHostObject));
        }

        /// <summary>同 AddSharedParameters，尺寸按圆洞直径写（数据取自 dbOpening）</summary>
        public void AddSharedParametersCircle(Element element, DbOpeningBase dbOpening)
        {
            double w, h;
            bool round;
            dbOpening.GetSizeFeet(out w, out h, out round);
            dbOpening.WriteSharedParameters(element, dbOpening.m_strFloorPlan, MM(w));
        }

        void WriteSharedParameters(Element element, string floorPlan, string sizeText)
        {
            Dictionary<string, string> values = new Dictionary<string, string>
            {
                { "开洞编号", m_strOpeningNumber }, { "开洞名称", m_strOpeningName }, { "开洞专业", m_strSpecialty },
                { ParameterSizeText, sizeText }, { "开洞楼层", floorPlan }, { "X轴号", m_strAxisX }, { "Y轴号", m_strAxisY },
                { "载体", StrHostObj.m_strHostObj[(int)m_eHostObject] }, { "被剪切体", StrCutObj.m_strCutObj[(int)m_eCutObject] },
                { "设计人员", m_strDesignUser }, { "设计日期", m_strDesignDate }, { "备注", m_strRemark },
                { "载体ID", m_strHostUniqueId }, { "被剪切体ID", m_strCutUniqueId },
            };
            Document doc = element.Document;
            BuiltInCategory category = (BuiltInCategory)element.Category.Id.IntegerValue;
            using (Transaction trans = new Transaction(doc, CC.AddSchemaTransaction))
            {
                trans.Start();
                foreach (KeyValuePair<string, string> pair in values)
                {
                    if (element.LookupParameter(pair.Key) == null && !doc.IsParameterBound(category, pair.Key))
                    {
                        doc.BindParameter(category, pair.Key, StorageType.String);
                    }
                    Parameter param = element.LookupParameter(pair.Key);
                    if (param != null && !param.IsReadOnly && param.StorageType == StorageType.String)
                    {
                        param.Set(pair.Value ?? string.Empty);
                    }
                }
                trans.Commit();
            }
        }

        /// <summary>本类洞口的族名</summary>
        internal string GetFamilyName()
        {
            bool round = this is DbCircleWallOpening || this is DbCircleFloorOpening || this is DbCircleBeamOpening;
            string kind;
            if (this is DbRectWallOpening || this is DbCircleWallOpening) kind = "墙";
            else if (this is DbRectFloorOpening || this is DbCircleFloorOpening) kind = "板";
            else if (this is DbRectBeamOpening || this is DbCircleBeamOpening) kind = "梁";
            else kind = m_eHostObject == EHostObject.eWallOpening || m_eHostObject == EHostObject.eCWallOpening ? "墙"
                : m_eHostObject == EHostObject.ePFloorOpening ? "梁" : "板";
            return (round ? "圆形" : "矩形") + kind + "洞";
        }

        /// <summary>洞口尺寸（英尺）：m_dPoleSize 可读时取之，否则取被剪切体尺寸</summary>
        internal void GetSizeFeet(out double w, out double h, out bool round)
        {
            w = h = 0;
            round = false;
            string[] parts = (m_profile == null || m_profile.m_dPoleSize == null) ? new string[0] : m_profile.m_dPoleSize.Split('X', 'x');
            double a = parts.Length > 0 ? OpeningProfileBase.ParseDouble(parts[0].Trim(), double.NaN) : double.NaN;
            double b = parts.Length > 1 ? OpeningProfileBase.ParseDouble(parts[1].Trim(), double.NaN) : double.NaN;
            if (parts.Length == 1 && !double.IsNaN(a))
            {
                w = h = a;
                round = true;
            }
            else if (parts.Length == 2 && !double.IsNaN(a) && !double.IsNaN(b))
            {
                w = a;
                h = b;
            }
            else if (m_profile is OpeningProfileRect rect)
            {
                w = rect.m_cutWidth;
                h = rect.m_cutHeight;
            }
            else if (m_profile is OpeningProfileCircle circle)
            {
                w = h = circle.m_dCutDiameter;
                round = true;
            }
        }

        /// <summary>洞口深度：穿越厚度，没有时取载体厚度</summary>
        internal double GetDepth()
        {
            return m_profile != null && m_profile.m_dPenetrationThickness > 0 ? m_profile.m_dPenetrationThickness : m_dHostWidth;
        }

        /// <summary>洞口坐标系：d 穿越方向，p 宽度方向，q 高度方向（均为单位向量）</summary>
        internal void GetFrame(out XYZ d, out XYZ p, out XYZ q)
        {
            bool wall = m_eHostObject == EHostObject.eWallOpening || m_eHostObject == EHostObject.eCWallOpening;
            d = m_profile.m_directionCutObj;
            d = d != null && d.GetLength() > 1e-9 ? d.Normalize() : (wall ? XYZ.BasisX : XYZ.BasisZ);
            p = m_profile.m_directionProfile;
            if (p != null)
            {
                p = p - d * p.DotProduct(d);
            }
            if (p == null || p.GetLength() < 1e-6)
            {
                if (Math.Abs(d.Z) > 0.9)
                {
                    double angle = m_profile is OpeningProfileRect rect ? rect.m_angle : 0;
                    p = new XYZ(Math.Cos(angle), Math.Sin(angle), 0);
                }
                else
                {
                    p = XYZ.BasisZ.CrossProduct(d);
                }
            }
            p = p.Normalize();
            q = d.CrossProduct(p).Normalize();
        }

        internal Element GetCutElement()
        {
            return m_profile is OpeningProfileRect rect ? rect.m_cutElement : m_profile is OpeningProfileCircle circle ? circle.m_cutElement : null;
        }

        static void SetDouble(Element element, string name, double value)
        {
            Parameter param = element.LookupParameter(name);
            if (param != null && !param.IsReadOnly && param.StorageType == StorageType.Double && value > 0)
            {
                param.Set(value);
            }
        }

        internal static string MM(double feet)
        {
            return Math.Round(feet * 304.8).ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>矩形墙洞</summary>
    public class DbRectWallOpening : DbOpeningBase { }
    /// <summary>圆形墙洞</summary>
    public class DbCircleWallOpening : DbOpeningBase { }
    /// <summary>矩形板洞</summary>
    public class DbRectFloorOpening : DbOpeningBase { }
    /// <summary>圆形板洞</summary>
    public class DbCircleFloorOpening : DbOpeningBase { }
    /// <summary>矩形梁洞</summary>
    public class DbRectBeamOpening : DbOpeningBase { }
    /// <summary>圆形梁洞</summary>
    public class DbCircleBeamOpening : DbOpeningBase { }
    /// <summary>模型中原有的洞口</summary>
    public class DbNativeOpening : DbOpeningBase { }
    /// <summary>合成洞口</summary>
    public class DbCompositeOpening : DbOpeningBase { }

    /// <summary>开洞数据 XML 文件的导入导出</summary>
    public class DbOpeningImpExpManager
    {
        string m_strXmlPathName;
        string m_strDesignUser;
        bool m_bOpenOperated;

        static readonly Dictionary<string, Func<DbOpeningBase>> s_kinds = new Dictionary<string, Func<DbOpeningBase>>
        {
            { "DbRectWallOpening", () => new DbRectWallOpening() }, { "DbCircleWallOpening", () => new DbCircleWallOpening() },
            { "DbRectFloorOpening", () => new DbRectFloorOpening() }, { "DbCircleFloorOpening", () => new DbCircleFloorOpening() },
            { "DbRectBeamOpening", () => new DbRectBeamOpening() }, { "DbCircleBeamOpening", () => new DbCircleBeamOpening() },
            { "DbNativeOpening", () => new DbNativeOpening() }, { "DbCompositeOpening", () => new DbCompositeOpening() },
            { "DbOpeningBase", () => new DbOpeningBase() },
        };

        public DbOpeningImpExpManager(string xmlPathName)
        {
            m_strXmlPathName = xmlPathName;
        }

        /// <summary>读入开洞数据；被剪切体在文档或链接文档中找回，载体都找不到的记为 Deleted。文件缺失、不可读或不是导出的开洞数据时返回 false。</summary>
        public bool ImportOpeningByXml(ref LinkedList<DbOpeningBase> dbOpenings, Document doc, IEnumerable<Document> linkDocuments)
        {
            if (string.IsNullOrEmpty(m_strXmlPathName) || !File.Exists(m_strXmlPathName))
            {
                return false;
            }
            XmlDocument xml = new XmlDocument();
            try
            {
                xml.Load(m_strXmlPathName);
            }
            catch (Exception)
            {
                return false;
            }
            if (xml.DocumentElement.Name != "OpeningData")
            {
                return false;
            }
            List<Document> docs = new List<Document> { doc };
            if (linkDocuments != null)
            {
                docs.AddRange(linkDocuments.Where(d => d != null));
            }
            LinkedList<DbOpeningBase> result = new LinkedList<DbOpeningBase>();
            try
            {
                foreach (XmlElement e in xml.DocumentElement.SelectNodes("Opening"))
                {
                    Func<DbOpeningBase> make;
                    DbOpeningBase db = s_kinds.TryGetValue(e.GetAttribute("Type"), out make) ? make() : new DbOpeningBase();
                    db.m_eCutObject = ParseEnum(e.GetAttribute("CutObject"), ECutObject.None);
                    db.m_eHostObject = ParseEnum(e.GetAttribute("HostObject"), EHostObject.None);
                    db.m_eSpeciality = ParseEnum(e.GetAttribute("Speciality"), ESpeciality.None);
                    db.m_eOpeningState = ParseEnum(e.GetAttribute("State"), EOpeningState.Exist);
                    db.m_dHostWidth = OpeningProfileBase.ParseDouble(e.GetAttribute("HostWidth"), 0);
                    db.m_strGuid = e.GetAttribute("Guid");
                    db.m_strCutElementId = e.GetAttribute("CutElementId");
                    db.m_strCutUniqueId = e.GetAttribute("CutUniqueId");
                    db.m_strHostUniqueId = e.GetAttribute("HostUniqueId");
                    db.m_strSpecialty = e.GetAttribute("Specialty");
                    db.m_strAxisX = e.GetAttribute("AxisX");
                    db.m_strAxisY = e.GetAttribute("AxisY");
                    db.m_strFloorPlan = e.GetAttribute("FloorPlan");
                    db.m_strRemark = e.GetAttribute("Remark");
                    db.m_strDesignDate = e.GetAttribute("DesignDate");
                    db.m_strDesignUser = e.GetAttribute("DesignUser");
                    db.m_strOpeningNumber = e.GetAttribute("Number");
                    db.m_strOpeningName = e.GetAttribute("Name");
                    Element cut = Find(docs, db.m_strCutUniqueId);
                    XmlElement pe = e["Profile"];
                    string kind = pe != null ? pe.GetAttribute("Type") : "";
                    OpeningProfileBase profile;
                    if (kind == "Rect")
                    {
                        profile = new OpeningProfileRect
                        {
                            m_cutHeight = Num(pe, "CutHeight"), m_cutWidth = Num(pe, "CutWidth"), m_angle = Num(pe, "Angle"), m_cutElement = cut,
                        };
                    }
                    else if (kind == "Circle")
                    {
                        profile = new OpeningProfileCircle { m_dCutDiameter = Num(pe, "CutDiameter"), m_cutElement = cut };
                    }
                    else
                    {
                        profile = new OpeningProfileBase();
                    }
                    if (pe != null)
                    {
                        profile.m_position = Xyz(pe.GetAttribute("Position"));
                        profile.m_directionCutObj = Xyz(pe.GetAttribute("DirectionCutObj"));
                        profile.m_directionProfile = Xyz(pe.GetAttribute("DirectionProfile"));
                        profile.m_dPenetrationThickness = Num(pe, "Thickness");
                        profile.m_dPoleSize = pe.HasAttribute("PoleSize") ? pe.GetAttribute("PoleSize") : null;
                    }
                    db.m_profile = profile;
                    if (Find(docs, db.m_strHostUniqueId) == null)
                    {
                        db.m_eOpeningState = EOpeningState.Deleted;
                    }
                    result.AddLast(db);
                }
            }
            catch (Exception)
            {
                return false;
            }
            dbOpenings = result;
            return true;
        }

        /// <summary>把开洞数据的全部字段写入 XML 文件；写不成时返回 false</summary>
        public bool ExportOpening2Xml(LinkedList<DbOpeningBase> dbOpenings, ESelectModel selectModel)
        {
            if (dbOpenings == null || string.IsNullOrEmpty(m_strXmlPathName))
            {
                return false;
            }
            try
            {
                XmlDocument xml = new XmlDocument();
                xml.AppendChild(xml.CreateXmlDeclaration("1.0", "utf-8", null));
                XmlElement root = xml.CreateElement("OpeningData");
                root.SetAttribute("SelectModel", selectModel.ToString());
                root.SetAttribute("OpeningCreated", m_bOpenOperated ? "1" : "0");
                root.SetAttribute("DesignUser", m_strDesignUser ?? "");
                xml.AppendChild(root);
                foreach (DbOpeningBase db in dbOpenings)
                {
                    if (db == null)
                    {
                        continue;
                    }
                    XmlElement e = xml.CreateElement("Opening");
                    e.SetAttribute("Type", db.GetType().Name);
                    e.SetAttribute("Guid", db.m_strGuid ?? "");
                    e.SetAttribute("CutObject", db.m_eCutObject.ToString());
                    e.SetAttribute("HostObject", db.m_eHostObject.ToString());
                    e.SetAttribute("Speciality", db.m_eSpeciality.ToString());
                    e.SetAttribute("State", db.m_eOpeningState.ToString());
                    e.SetAttribute("HostWidth", Str(db.m_dHostWidth));
                    e.SetAttribute("CutElementId", db.m_strCutElementId ?? "");
                    e.SetAttribute("CutUniqueId", db.m_strCutUniqueId ?? "");
                    e.SetAttribute("HostUniqueId", db.m_strHostUniqueId ?? "");
                    e.SetAttribute("Specialty", db.m_strSpecialty ?? "");
                    e.SetAttribute("AxisX", db.m_strAxisX ?? "");
                    e.SetAttribute("AxisY", db.m_strAxisY ?? "");
                    e.SetAttribute("FloorPlan", db.m_strFloorPlan ?? "");
                    e.SetAttribute("Remark", db.m_strRemark ?? "");
                    e.SetAttribute("DesignDate", db.m_strDesignDate ?? "");
                    e.SetAttribute("DesignUser", string.IsNullOrEmpty(db.m_strDesignUser) ? (m_strDesignUser ?? "") : db.m_strDesignUser);
                    e.SetAttribute("Number", db.m_strOpeningNumber ?? "");
                    e.SetAttribute("Name", db.m_strOpeningName ?? "");
                    OpeningProfileBase profile = db.m_profile;
                    if (profile != null)
                    {
                        XmlElement pe = xml.CreateElement("Profile");
                        pe.SetAttribute("Type", profile is OpeningProfileRect ? "Rect" : profile is OpeningProfileCircle ? "Circle" : "Base");
                        pe.SetAttribute("Position", Str(profile.m_position));
                        pe.SetAttribute("DirectionCutObj", Str(profile.m_directionCutObj));
                        pe.SetAttribute("DirectionProfile", Str(profile.m_directionProfile));
                        pe.SetAttribute("Thickness", Str(profile.m_dPenetrationThickness));
                        if (profile.m_dPoleSize != null)
                        {
                            pe.SetAttribute("PoleSize", profile.m_dPoleSize);
                        }
                        if (profile is OpeningProfileRect rect)
                        {
                            pe.SetAttribute("CutHeight", Str(rect.m_cutHeight));
                            pe.SetAttribute("CutWidth", Str(rect.m_cutWidth));
                            pe.SetAttribute("Angle", Str(rect.m_angle));
                        }
                        else if (profile is OpeningProfileCircle circle)
                        {
                            pe.SetAttribute("CutDiameter", Str(circle.m_dCutDiameter));
                        }
                        e.AppendChild(pe);
                    }
                    root.AppendChild(e);
                }
                string dir = Path.GetDirectoryName(Path.GetFullPath(m_strXmlPathName));
                if (!string.IsNullOrEmpty(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                xml.Save(m_strXmlPathName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>记录是否已创建三维洞口（写入文件根节点 OpeningCreated）</summary>
        public void SetOpenOperatorState(bool state)
        {
            m_bOpenOperated = state;
        }

        /// <summary>记录设计人员（未填设计人员的记录用它）</summary>
        public void SetDesignUser(string userName)
        {
            m_strDesignUser = userName;
        }

        static Element Find(List<Document> docs, string uniqueId)
        {
            if (string.IsNullOrEmpty(uniqueId))
            {
                return null;
            }
            foreach (Document d in docs)
            {
                Element e = d.GetElement(uniqueId);
                if (e != null)
                {
                    return e;
                }
            }
            return null;
        }

        static T ParseEnum<T>(string text, T def) where T : struct
        {
            T value;
            return Enum.TryParse(text, out value) ? value : def;
        }

        static double Num(XmlElement e, string name)
        {
            return OpeningProfileBase.ParseDouble(e.GetAttribute(name), 0);
        }

        static string Str(double d)
        {
            return d.ToString("R", CultureInfo.InvariantCulture);
        }

        static string Str(XYZ p)
        {
            return p == null ? "" : Str(p.X) + "," + Str(p.Y) + "," + Str(p.Z);
        }

        static XYZ Xyz(string text)
        {
            string[] parts = (text ?? "").Split(',');
            if (parts.Length != 3)
            {
                return null;
            }
            return new XYZ(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture), double.Parse(parts[2], CultureInfo.InvariantCulture));
        }
    }
}

// Stand-in for the maker's library HYOpeningCommon: opening profiles, settings and rule tables (HYOpeningCommon.OpeningProfile).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Autodesk.Revit.DB;
using WelviVio.LIB;

namespace HYOpeningCommon.OpeningProfile
{
    /// <summary>公共设置页数据</summary>
    public class PublicPageSettings
    {
        /// <summary>是否把大于转换值的圆洞转为方洞（0/1）</summary>
        public int checkTrans = 0;
        /// <summary>楼层取法：0 按宿主标高，1 新建标高，2 指定标高 strSelLevel</summary>
        public int checkLevel = 0;
        /// <summary>专业名（编号前缀）</summary>
        public string strPoleType = "暖通";
        public string strSelLevel = "";
        /// <summary>圆转方的直径阈值（mm）</summary>
        public string transValue = "300";
        /// <summary>合并洞口的间距（mm）</summary>
        public string combineTolerance = "100";
    }

    /// <summary>楼板、墙、梁页数据：风管、桥架的单边外扩（mm）</summary>
    public class FloorPageSettings
    {
        public string DuctValue = "50";
        public string CableTrayValue = "50";
    }

    /// <summary>开洞轮廓</summary>
    public class OpeningProfileBase
    {
        /// <summary>洞口中心（主文档坐标）</summary>
        public XYZ m_position;
        /// <summary>穿越方向（被剪切体方向）</summary>
        public XYZ m_directionCutObj;
        /// <summary>洞口宽度方向</summary>
        public XYZ m_directionProfile;
        /// <summary>穿越厚度（英尺）</summary>
        public double m_dPenetrationThickness;
        /// <summary>洞口尺寸（英尺）："宽X高" 或 "直径"</summary>
        public string m_dPoleSize;

        static PublicPageSettings s_publicPage = new PublicPageSettings();
        static FloorPageSettings s_floorPage = new FloorPageSettings();
        static List<double[]> s_pipeRules = new List<double[]>();

        public static PublicPageSettings PublicPageData { get { return s_publicPage; } }
        public static FloorPageSettings FloorPageData { get { return s_floorPage; } }

        /// <summary>
        /// 管道的单边外扩（mm）：按管径（英尺）在水管规则表中查区间 (Min, Max]；表中无匹配时用页面的风管外扩值。
        /// </summary>
        public static double GetExtendDist(double cutDiameter, FloorPageSettings floorPageData)
        {
            double dMM = cutDiameter * 304.8;
            foreach (double[] rule in s_pipeRules)
            {
                if (dMM > rule[0] - 1e-6 && dMM <= rule[1] + 1e-6)
                {
                    return rule[2];
                }
            }
            return ParseDouble(floorPageData != null ? floorPageData.DuctValue : null, 0);
        }

        /// <summary>读取用户目录下的水管外扩规则表</summary>
        public static void GetXMLPipeRuleData()
        {
            s_pipeRules = ReadRules(Product.UserDataLocation + HYOpeningCommon.ConstConfig.ConstConfig.PipeRuleDataFile);
        }

        /// <summary>读取用户目录下的套管规则表</summary>
        public static void GetXMLCasingRuleData()
        {
            ReadRules(Product.UserDataLocation + HYOpeningCommon.ConstConfig.ConstConfig.CasingRuleDataFile);
        }

        /// <summary>读取设置：用户的 OpeningSetting.xml，没有时读随产品发布的默认文件</summary>
        public static void GetXMLData()
        {
            string path = Product.UserDataLocation + SettingFile;
            if (!File.Exists(path))
            {
                path = Product.DataLocation + SettingFile;
            }
            XmlDocument xml = new XmlDocument();
            xml.Load(path);
            PublicPageSettings pub = new PublicPageSettings();
            XmlElement node = xml.DocumentElement["PublicPage"];
            if (node != null)
            {
                pub.strPoleType = Attr(node, "strPoleType", pub.strPoleType);
                pub.checkTrans = (int)ParseDouble(Attr(node, "checkTrans", null), pub.checkTrans);
                pub.transValue = Attr(node, "transValue", pub.transValue);
                pub.combineTolerance = Attr(node, "combineTolerance", pub.combineTolerance);
                pub.checkLevel = (int)ParseDouble(Attr(node, "checkLevel", null), pub.checkLevel);
                pub.strSelLevel = Attr(node, "strSelLevel", pub.strSelLevel);
            }
            FloorPageSettings floor = new FloorPageSettings();
            node = xml.DocumentElement["FloorPage"];
            if (node != null)
            {
                floor.DuctValue = Attr(node, "DuctValue", floor.DuctValue);
                floor.CableTrayValue = Attr(node, "CableTrayValue", floor.CableTrayValue);
            }
            s_publicPage = pub;
            s_floorPage = floor;
        }

        /// <summary>把 PublicPageData、FloorPageData 写入用户的 OpeningSetting.xml</summary>
        public static void SaveXMLData()
        {
            XmlDocument xml = new XmlDocument();
            xml.AppendChild(xml.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = xml.CreateElement("OpeningSetting");
            xml.AppendChild(root);
            XmlElement pub = xml.CreateElement("PublicPage");
            pub.SetAttribute("strPoleType", s_publicPage.strPoleType ?? "");
            pub.SetAttribute("checkTrans", s_publicPage.checkTrans.ToString(CultureInfo.InvariantCulture));
            pub.SetAttribute("transValue", s_publicPage.transValue ?? "");
            pub.SetAttribute("combineTolerance", s_publicPage.combineTolerance ?? "");
            pub.SetAttribute("checkLevel", s_publicPage.checkLevel.ToString(CultureInfo.InvariantCulture));
            pub.SetAttribute("strSelLevel", s_publicPage.strSelLevel ?? "");
            root.AppendChild(pub);
            XmlElement floor = xml.CreateElement("FloorPage");
            floor.SetAttribute("DuctValue", s_floorPage.DuctValue ?? "");
            floor.SetAttribute("CableTrayValue", s_floorPage.CableTrayValue ?? "");
            root.AppendChild(floor);
            xml.Save(Product.UserDataLocation + SettingFile);
        }

        const string SettingFile = "OpeningSetting.xml";

        /// <summary>规则表：根下每个 Rule 节点 MinDiameter、MaxDiameter、Value（mm）</summary>
        static List<double[]> ReadRules(string path)
        {
            XmlDocument xml = new XmlDocument();
            xml.Load(path);
            List<double[]> rules = new List<double[]>();
            foreach (XmlNode node in xml.DocumentElement.SelectNodes("Rule"))
            {
                XmlElement e = (XmlElement)node;
                rules.Add(new double[] { ParseDouble(Attr(e, "MinDiameter", null), 0), ParseDouble(Attr(e, "MaxDiameter", null), double.MaxValue), ParseDouble(Attr(e, "Value", null), 0) });
            }
            return rules;
        }

        static string Attr(XmlElement e, string name, string def)
        {
            return e.HasAttribute(name) ? e.GetAttribute(name) : def;
        }

        internal static double ParseDouble(string text, double def)
        {
            double d;
            if (!string.IsNullOrEmpty(text) && (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d) || double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out d)))
            {
                return d;
            }
            return def;
        }
    }

    /// <summary>矩形开洞轮廓</summary>
    public class OpeningProfileRect : OpeningProfileBase
    {
        /// <summary>被剪切体高度（英尺）</summary>
        public double m_cutHeight;
        /// <summary>被剪切体宽度（英尺）</summary>
        public double m_cutWidth;
        /// <summary>平面转角（弧度）</summary>
        public double m_angle;
        public Element m_cutElement;
    }

    /// <summary>圆形开洞轮廓</summary>
    public class OpeningProfileCircle : OpeningProfileBase
    {
        /// <summary>被剪切体直径（英尺）</summary>
        public double m_dCutDiameter;
        public Element m_cutElement;
    }
}

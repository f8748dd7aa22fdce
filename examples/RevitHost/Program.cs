// The start of the add-in: does Revit's part (a model in the Revit stand-in, the .addin manifest, each command's Execute).
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitHost
{
    /// <summary>
    /// 代替 Revit 启动插件：建示例模型，读取 BraleTec.addin，按 FullClassName 调用每个命令的 Execute 并打印结果。
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main()
        {
            Document doc = SampleModel.Build();
            UIDocument uiDoc = new UIDocument(doc);
            ExternalCommandData cmdData = new ExternalCommandData(new UIApplication(new Autodesk.Revit.ApplicationServices.Application(Environment.UserName), uiDoc));
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            XmlDocument manifest = new XmlDocument();
            manifest.Load(Path.Combine(folder, "BraleTec.addin"));
            foreach (XmlNode addIn in manifest.SelectNodes("RevitAddIns/AddIn[@Type='Command']"))
            {
                Assembly assembly = Assembly.LoadFrom(Path.Combine(folder, addIn["Assembly"].InnerText));
                IExternalCommand command = (IExternalCommand)Activator.CreateInstance(assembly.GetType(addIn["FullClassName"].InnerText, true));
                string message = string.Empty;
                Result result = command.Execute(cmdData, ref message, new ElementSet());
                Console.WriteLine("{0} ({1}): {2}", addIn["FullClassName"].InnerText, addIn["Text"].InnerText, result);
            }
            return 0;
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace BraleTec.Tests
{
    /// <summary>
    /// Revit's part in a test: the model's UI objects, a fresh user folder, the user's hand on forms, and calls
    /// into the command's own private steps (the run begins behind the licence check, which always refuses).
    /// </summary>
    internal sealed class Host
    {
        public readonly Document Doc;
        public readonly UIDocument UiDoc;
        public readonly ExternalCommandData CmdData;
        public readonly string UserFolder;

        public Host(Document doc)
        {
            Doc = doc;
            UiDoc = new UIDocument(doc);
            CmdData = new ExternalCommandData(new UIApplication(new Autodesk.Revit.ApplicationServices.Application("tester"), UiDoc));
            UserFolder = Path.Combine(Path.GetTempPath(), "BraleTecTests", Guid.NewGuid().ToString("N"));
            WelviVio.LIB.Product.UserDataFolder = UserFolder;
            WelviVio.Controls.HYMessageBox.Answer = text => DialogResult.OK;
            WelviVio.Controls.HYMessageBox.LastText = null;
        }

        /// <summary>Runs model changes in one committed transaction.</summary>
        public T Change<T>(Func<T> change)
        {
            using (Transaction t = new Transaction(Doc, "test"))
            {
                t.Start();
                T result = change();
                t.Commit();
                return result;
            }
        }

        /// <summary>Queues the user's next pick answers (Reference, IList&lt;Reference&gt;, PickedBox, or an Action: the user's hand on a form during the pick).</summary>
        public void Pick(params object[] answers)
        {
            foreach (object answer in answers) UiDoc.Selection.QueueAnswer(answer);
        }

        /// <summary>When a shown form of type T appears, the user's hand acts on it once (a WinForms timer).</summary>
        public static void WhenShown<T>(Action<T> act, int skip = 0) where T : Form
        {
            Timer timer = new Timer { Interval = 50 };
            DateTime stop = DateTime.Now.AddSeconds(60);
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().Where(f => f.Visible).Skip(skip).FirstOrDefault();
                if (form == null && DateTime.Now < stop) return;
                timer.Stop();
                timer.Dispose();
                if (form != null) act(form);
            };
            timer.Start();
        }

        public static object Call(object target, string method, params object[] args)
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        public static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        /// <summary>Clicks a form's control, found by its designer field name.</summary>
        public static void Click(Form form, string button)
        {
            Field<Button>(form, button).PerformClick();
        }

        public static int Count(Document doc)
        {
            return new FilteredElementCollector(doc).GetElementCount();
        }
    }
}

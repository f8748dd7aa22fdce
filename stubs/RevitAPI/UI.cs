// Stand-in for the Autodesk Revit API (RevitAPI.dll / RevitAPIUI.dll): attributes, application, exceptions and the scripted UI.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using RX = Autodesk.Revit.Exceptions;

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
        public Application(string username) { Username = username; }
        public string Username { get; }
        public event EventHandler<Autodesk.Revit.DB.Events.FailuresProcessingEventArgs> FailuresProcessing;
    }
}

namespace Autodesk.Revit.Exceptions
{
    public partial class ApplicationException : System.ApplicationException
    {
        public ApplicationException() { }
        public ApplicationException(string message) : base(message) { }
    }
    public partial class InvalidObjectException : ApplicationException { }
    public partial class OperationCanceledException : ApplicationException
    {
        public OperationCanceledException() : base("The user aborted the pick operation.") { }
    }
    public partial class ArgumentException : ApplicationException
    {
        public ArgumentException(string message) : base(message) { }
    }
    public partial class InvalidOperationException : ApplicationException
    {
        public InvalidOperationException(string message) : base(message) { }
    }
    public partial class ModificationOutsideTransactionException : ApplicationException
    {
        public ModificationOutsideTransactionException(string message) : base(message) { }
    }
}

namespace Autodesk.Revit.DB.Events
{
    public partial class FailuresProcessingEventArgs : EventArgs { }
}

// Imported by OpeningCheckReportForm.cs only; no type of it is used (a namespace needs a type to exist in the assembly).
namespace Autodesk.Revit.DB.IFC { internal static class NamespaceMarker { } }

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
        public ExternalCommandData(UIApplication application) { Application = application; }
        public UIApplication Application { get; }
    }

    public partial class UIApplication
    {
        public UIApplication(Autodesk.Revit.ApplicationServices.Application application, UIDocument uiDocument)
        {
            Application = application;
            ActiveUIDocument = uiDocument;
        }
        public UIDocument ActiveUIDocument { get; }
        public Autodesk.Revit.ApplicationServices.Application Application { get; }
    }

    public partial class UIDocument
    {
        public UIDocument(Document document)
        {
            Document = document;
            Selection = new Autodesk.Revit.UI.Selection.Selection(this);
        }
        public Document Document { get; }
        public Autodesk.Revit.UI.Selection.Selection Selection { get; }
        public View ActiveView { get => Document.ActiveView; set => Document.ActiveView = value; }
        public void RefreshActiveView() { }
        public void ShowElements(ElementId elementId) => ShowElements(new List<ElementId> { elementId });
        public void ShowElements(ICollection<ElementId> elementIds) => LastShownElementIds = elementIds.ToList();
        /// <summary>Stand-in only: the ids last given to ShowElements (null before any).</summary>
        public ICollection<ElementId> LastShownElementIds { get; private set; }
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
        public PickedBox(XYZ min, XYZ max) { Min = min; Max = max; }
        public XYZ Min { get; }
        public XYZ Max { get; }
    }

    /// <summary>The user's hand, scripted: the host queues answers; an empty queue, a wrong kind of answer or Esc pressed ends the pick.</summary>
    public partial class Selection
    {
        readonly Autodesk.Revit.UI.UIDocument m_uidoc;
        readonly Queue<object> m_answers = new Queue<object>();
        List<ElementId> m_selected = new List<ElementId>();

        internal Selection(Autodesk.Revit.UI.UIDocument uidoc) { m_uidoc = uidoc; }

        /// <summary>Stand-in only: queues the next answer (Reference, IList&lt;Reference&gt;, PickedBox or Action).</summary>
        public void QueueAnswer(object answer) => m_answers.Enqueue(answer);

        /// <summary>Whether Esc reached Revit's window since the pending pick began.</summary>
        static bool s_escPressed;

        /// <summary>Stand-in only: the Esc key reaches Revit's main window (as the maker's KeyEsc sends it).</summary>
        public static void PressEsc() => s_escPressed = true;

        /// <summary>An Action answer is the user's hand on a modeless form during the pick: the pick ends only if it
        /// pressed Esc, else it takes the next answer.</summary>
        T Next<T>() where T : class
        {
            s_escPressed = false;
            while (m_answers.Count > 0 && !s_escPressed)
            {
                var a = m_answers.Dequeue();
                if (a is Action act) act();
                else return a as T ?? throw new RX.OperationCanceledException();
            }
            throw new RX.OperationCanceledException();
        }

        bool Allowed(Reference r, ObjectType type, ISelectionFilter filter)
        {
            if (filter == null) return true;
            Element e = m_uidoc.Document.GetElement(r.ElementId);
            if (e == null || !filter.AllowElement(e)) return false;
            if (type != ObjectType.Element || r.LinkedElementId != ElementId.InvalidElementId)
                return filter.AllowReference(r, r.GlobalPoint);
            return true;
        }

        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
        {
            var r = Next<Reference>();
            if (!Allowed(r, objectType, selectionFilter)) throw new RX.OperationCanceledException();
            return r;
        }

        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt) =>
            Next<IList<Reference>>().Where(r => Allowed(r, objectType, selectionFilter)).ToList();

        public PickedBox PickBox(PickBoxStyle style, string statusPrompt) => Next<PickedBox>();

        /// <summary>Runs the Windows Forms loop until Esc is pressed or no form is shown (120 s at most), then ends as Esc does.</summary>
        public IList<Element> PickElementsByRectangle(string statusPrompt)
        {
            s_escPressed = false;
            DateTime stop = DateTime.Now.AddSeconds(120);
            while (!s_escPressed && System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Any(f => f.Visible) && DateTime.Now < stop)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(10);
            }
            throw new RX.OperationCanceledException();
        }

        public ICollection<ElementId> GetElementIds() => m_selected.ToList();
        public void SetElementIds(ICollection<ElementId> elementIds) => m_selected = elementIds.ToList();
    }
}

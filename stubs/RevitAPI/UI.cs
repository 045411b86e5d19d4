// Stand-in for the Revit 2026 API (RevitAPIUI.dll): the user interface side, with plain bodies. The host
// that plays Revit makes the UIControlledApplication, hands it to the add-in, then makes a UIApplication
// for its document; selecting elements raises SelectionChanged, as in Revit.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Manual, ReadOnly }
    public enum RegenerationOption { Manual }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        /// <summary>
        /// The mode is ignored here; Revit uses it to decide whether the command may open
        /// transactions.
        /// </summary>
        public TransactionAttribute(TransactionMode mode) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute
    {
        public RegenerationAttribute(RegenerationOption option) { }
    }
}

namespace Autodesk.Revit.UI
{
    public enum Result { Succeeded }
    public enum UITheme { Light, Dark }
    public enum DockPosition { Right }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IDockablePaneProvider
    {
        void SetupDockablePane(DockablePaneProviderData data);
    }

    public class ExternalCommandData
    {
        public UIApplication Application { get; set; }
    }

    public static class UIThemeManager
    {
        /// <summary>
        /// This is always Light in this stub, whereas Revit reports the theme the user has chosen.
        /// </summary>
        public static UITheme CurrentTheme { get; } = UITheme.Light;
    }

    public static class TaskDialog
    {
        /// <summary>
        /// This shows a plain MessageBox and returns nothing, whereas Revit shows a task dialog and
        /// returns a TaskDialogResult.
        /// </summary>
        public static void Show(string title, string mainInstruction) => MessageBox.Show(mainInstruction, title);
    }

    public class DockablePaneId
    {
        public DockablePaneId(Guid guid) { Guid = guid; }
        internal Guid Guid { get; }
    }

    public class DockablePaneState
    {
        public DockPosition DockPosition { get; set; }
    }

    public class DockablePaneProviderData
    {
        public FrameworkElement FrameworkElement { get; set; }
        public DockablePaneState InitialState { get; set; }
    }

    public class DockablePane
    {
        private bool shown = true;
        internal DockablePane(FrameworkElement frameworkElement) { FrameworkElement = frameworkElement; }
        // The page the add-in registered, for the host to show
        public FrameworkElement FrameworkElement { get; }
        public bool IsShown() => shown;
        public void Show() => shown = true;
        public void Hide() => shown = false;
    }

    public class PushButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className)
        {
            Name = name;
            Text = text;
            AssemblyName = assemblyName;
            ClassName = className;
        }

        internal string Name { get; }
        internal string Text { get; }
        internal string AssemblyName { get; }
        internal string ClassName { get; }
        public string ToolTip { get; set; }
        public ImageSource LargeImage { get; set; }
    }

    public class RibbonItem
    {
        internal RibbonItem(string name) { Name = name; }
        public string Name { get; }
    }

    public class PushButton : RibbonItem
    {
        internal PushButton(PushButtonData data) : base(data.Name)
        {
            ItemText = data.Text;
            AssemblyName = data.AssemblyName;
            ClassName = data.ClassName;
        }

        public string ItemText { get; set; }
        // The command the button runs, for the host to start
        public string AssemblyName { get; }
        public string ClassName { get; }
    }

    public class RibbonPanel
    {
        private readonly List<RibbonItem> items = new List<RibbonItem>();
        internal RibbonPanel(string name) { Name = name; }
        public string Name { get; }
        public IList<RibbonItem> GetItems() => items.AsReadOnly();

        public RibbonItem AddItem(PushButtonData itemData)
        {
            PushButton button = new PushButton(itemData);
            items.Add(button);
            return button;
        }

        // The stand-in shows the items of the slide-out with the others
        public void AddSlideOut() { }
    }

    public class UIControlledApplication
    {
        private readonly Dictionary<string, List<RibbonPanel>> tabs = new Dictionary<string, List<RibbonPanel>>();
        private readonly Dictionary<Guid, DockablePane> panes = new Dictionary<Guid, DockablePane>();

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public void CreateRibbonTab(string tabName)
        {
            if (tabs.ContainsKey(tabName))
                throw new Exceptions.ArgumentException($"The tab {tabName} already exists.");
            tabs[tabName] = new List<RibbonPanel>();
        }

        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            RibbonPanel panel = new RibbonPanel(panelName);
            GetRibbonPanels(tabName).Add(panel);
            return panel;
        }

        public List<RibbonPanel> GetRibbonPanels(string tabName) =>
            tabs.TryGetValue(tabName, out List<RibbonPanel> panels) ? panels : throw new Exceptions.ArgumentException($"There is no tab {tabName}.");

        public void RegisterDockablePane(DockablePaneId id, string title, IDockablePaneProvider provider)
        {
            DockablePaneProviderData data = new DockablePaneProviderData();
            provider.SetupDockablePane(data);
            // The title is not kept, whereas Revit shows it on the pane.
            panes.Add(id.Guid, new DockablePane(data.FrameworkElement));
        }

        internal DockablePane GetDockablePane(DockablePaneId id) => panes[id.Guid];

        internal void RaiseSelectionChanged(UIApplication sender, SelectionChangedEventArgs args) => SelectionChanged?.Invoke(sender, args);
    }

    public class UIApplication
    {
        private readonly UIControlledApplication application;

        public UIApplication(UIControlledApplication application, Document document)
        {
            this.application = application;
            ActiveUIDocument = new UIDocument(this, document);
        }

        public UIDocument ActiveUIDocument { get; }
        public DockablePane GetDockablePane(DockablePaneId id) => application.GetDockablePane(id);

        internal void OnSelectionChanged(Document document, ICollection<ElementId> ids) =>
            application.RaiseSelectionChanged(this, new SelectionChangedEventArgs(document, ids));
    }

    public class UIDocument
    {
        internal UIDocument(UIApplication application, Document document)
        {
            Document = document;
            Selection = new Selection.Selection(application, document);
        }

        public Document Document { get; }
        public Selection.Selection Selection { get; }
    }
}

namespace Autodesk.Revit.UI.Selection
{
    public class Selection
    {
        private readonly UIApplication application;
        private readonly Document document;

        internal Selection(UIApplication application, Document document)
        {
            this.application = application;
            this.document = document;
        }

        /// <summary>
        /// No selection is stored: the ids go straight into a SelectionChanged event, whereas Revit
        /// changes the selection in the view.
        /// </summary>
        public void SetElementIds(ICollection<ElementId> elementIds) => application.OnSelectionChanged(document, elementIds);
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class SelectionChangedEventArgs : EventArgs
    {
        private readonly Document document;
        private readonly ICollection<ElementId> ids;

        internal SelectionChangedEventArgs(Document document, ICollection<ElementId> ids)
        {
            this.document = document;
            this.ids = ids;
        }

        public Document GetDocument() => document;
        public ICollection<ElementId> GetSelectedElements() => new List<ElementId>(ids);
    }
}

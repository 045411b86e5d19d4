/*
 * Ribbon command that switches the shared dockable window to the About panel. It reads no model
 * data and reports success whether or not the window exists.
 */
using System.Windows.Interop;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

namespace Prop_plus
{
    [Transaction(TransactionMode.ReadOnly)]
    class AboutCommand : IExternalCommand
    {
        public Result Execute( ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiapp = commandData.Application;
            UIDocument uidoc = uiapp.ActiveUIDocument;
            Document doc = uidoc.Document;
            // This is the static page registered as the dockable pane. When it is present,
            // SetContent replaces its current panel with a new About panel.
            var dockableWindow = DockablePaneProvider.m_dockableWindow;
            if(dockableWindow != null) 
            {
                dockableWindow.SetContent(ContentType.About, null);
            }
            
            
            return Result.Succeeded;
        }
    }
}

/*
 * Ribbon command that toggles the add-in's dockable pane. It hides the pane if it is shown and
 * shows it otherwise, then records the new state in the static active flag.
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
    public class AppCommand : IExternalCommand
    {
        /// <summary>
        /// Starts true, and each run of this command sets it to the visibility it has just applied.
        /// </summary>
        public static bool active = true;
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiapp = commandData.Application;
            UIDocument uidoc = uiapp.ActiveUIDocument;
            Document doc = uidoc.Document;
            // Looks up the pane by Settings.PANE_ID, the same id DockablePaneProvider uses to
            // register it.
            DockablePaneId dockablePaneId = new DockablePaneId(Settings.PANE_ID);            
            var dockablePane = uiapp.GetDockablePane(dockablePaneId);
            if (dockablePane.IsShown())
            {
                active = false;
                dockablePane.Hide();
            }
            else
            {
                active = true;
                dockablePane.Show();
            }
            return Result.Succeeded;
        }    
    
    }

}

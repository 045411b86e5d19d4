/*
 * Ribbon command that switches the shared dockable window to the settings panel and reports
 * success.
 */
using System.Windows.Interop;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

namespace Prop_plus
{
    /// <summary>
    /// Declared with manual transaction mode, although Execute itself opens no transaction.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class SettingsCommand : IExternalCommand
    {
        public Result Execute( ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiapp = commandData.Application;
            UIDocument uidoc = uiapp.ActiveUIDocument;
            Document doc = uidoc.Document;

            // Replaces whatever panel is showing with a new settings panel.
            DockablePaneProvider.m_dockableWindow.SetContent(ContentType.Settings, null);

            return Result.Succeeded;
        }    
    
    }

}

/*
 * Registers the add-in's single dockable window with Revit under Settings.PANE_ID and the
 * application name. That window is a static instance shared by the commands and the selection
 * handler.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace Prop_plus
{
    class DockablePaneProvider
    {
        public static MainWindow m_dockableWindow = new MainWindow();
        public DockablePaneProvider(UIControlledApplication uicapp)
        {
            DockablePaneId panelId = new DockablePaneId(Settings.PANE_ID);
            try
            {
                uicapp.RegisterDockablePane(panelId, Settings.APP_NAME, m_dockableWindow);
                m_dockableWindow.Visibility = System.Windows.Visibility.Visible;
            }
            catch (System.Exception ex)
            {
                // A registration failure is shown in a dialog instead of being passed back to the
                // caller.
                TaskDialog.Show(Settings.APP_NAME, ex.Message);
            }
        }
    }
}

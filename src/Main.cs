/*
 * Add-in entry point. On startup it loads the saved language and gives the application to I18N so
 * ribbon labels can be retranslated. It then builds the ribbon, registers the dockable pane and
 * subscribes the selection handler. Shutdown does nothing.
 */
using System;
using System.Windows.Interop;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

namespace Prop_plus
{
    [Transaction(TransactionMode.ReadOnly), Regeneration(RegenerationOption.Manual)]
    public class Main : IExternalApplication
    {

        public Result OnShutdown( UIControlledApplication application )
        {
            return Result.Succeeded;
        }

        public Result OnStartup( UIControlledApplication application )
        {
            // The I18N constructor loads the saved language and its dictionary into static state;
            // the instance itself is discarded.
            new I18N();
            I18N.SetApplication(application);

            Ribbon ribbon = new Ribbon(application);
            ribbon.CreateRibbon();

            new DockablePaneProvider(application);

            // From here on, every selection change in Revit runs ElementsSelection.
            application.SelectionChanged += new EventHandler<SelectionChangedEventArgs>(ElementsControl.ElementsSelection);
           
            return Result.Succeeded;
        }

        

    }
    
}

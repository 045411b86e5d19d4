/*
 * Responds to Revit selection changes by turning each selected element into a property card,
 * grouped by category. It then shows those cards in the dockable window, or the default panel if
 * none were built. Only categories listed in the saved CATS value are handled, and only while the
 * pane is shown. The class also holds static state that cards use while they are constructed: a
 * totals map that cards add to through AddValue, a materials list, and the UIApplication. Both
 * collections are cleared before any card is built.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Exceptions;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.IFC;
using Autodesk.Revit.DB.Architecture;
using System.Windows.Controls;
using System.Windows;
using System.Printing.Interop;
using Autodesk.Revit.DB.Structure;
using Prop_plus;
using SelectionChangedEventArgs = Autodesk.Revit.UI.Events.SelectionChangedEventArgs;

namespace Prop_plus
{
    class ElementsControl
    {
        /// <summary>
        /// Shared list that is cleared at the start of each selection change.
        /// </summary>
        public static List<InfoMaterial> materials = new List<InfoMaterial>();
        /// <summary>
        /// Reset from the event sender on every selection change; cards such as ColumnUC read it to
        /// change the selection.
        /// </summary>
        public static UIApplication uiapp;
        /// <summary>
        /// Totals for the current selection keyed by name, for example column_count, accumulated
        /// through AddValue.
        /// </summary>
        public static Dictionary<string, double> values = new Dictionary<string, double>();

        public static void ElementsSelection(object sender, SelectionChangedEventArgs selected)
        {
            ICollection<ElementId> idsElementSelected = selected.GetSelectedElements();
            Document doc = selected.GetDocument();
            // Set before any card is built, because card constructors read uiapp.
            uiapp = sender as UIApplication;

            // Retrieve saved element categories
            List<string> storedCategories = Persistence.GetValues()["CATS"].Split(",").ToList();

            // Clearing first makes the totals describe only this selection: selecting three
            // columns leaves column_count at 3.
            values.Clear();
            materials.Clear();
            // One list per group. The generic group also receives walls, floors and stairs whose
            // element is not the expected class.
            Dictionary<string, List<UserControl>> controls = new Dictionary<string, List<UserControl>>
            {
                ["walls"] = new List<UserControl>(),
                ["floors"] = new List<UserControl>(),
                ["columns"] = new List<UserControl>(),
                ["foundations"] = new List<UserControl>(),
                ["stairs"] = new List<UserControl>(),
                ["genericModels"] = new List<UserControl>()
            };

            // Each counter gives a card its zero-based index within its group, and their sum
            // decides which panel is shown.
            int wallCount = 0;
            int floorCount = 0;
            int columnCount = 0;
            int foundationCount = 0;
            int stairCount = 0;
            int genericModelCount = 0;

            foreach (ElementId id in idsElementSelected)
            {
                Element element = doc.GetElement(id);

                // Pane visibility is checked per element. While the pane is hidden no card is
                // built, so the default panel is set.
                DockablePaneId panelId = new DockablePaneId(Settings.PANE_ID);
                DockablePane dockablePane = uiapp.GetDockablePane(panelId);
                bool isShown = dockablePane.IsShown();

                // Elements without a category are skipped.
                if (element.Category != null && isShown)
                {
                    // Category tests run in a fixed order. An element of an enabled category goes
                    // down exactly one branch, and one of a disabled category is ignored.
                    if (
                        element.Category.Id.CompareTo(new ElementId(BuiltInCategory.OST_Walls)) == 0
                        && storedCategories.Contains("walls")
                    )
                    {
                        // A wall-category element that is not a Wall object still gets a generic
                        // card rather than being dropped.
                        if (element is Wall wall)
                        {
                            controls["walls"].Add(new WallUC(wall, wallCount));
                            wallCount++;
                        }
                        else
                        {
                            controls["genericModels"].Add(new GenericModelUC(element, genericModelCount));
                            genericModelCount++;
                        }
                    }
                    else if (
                        element.Category.Id.CompareTo(new ElementId(BuiltInCategory.OST_Floors)) == 0
                        && storedCategories.Contains("floors")
                    )
                    {
                        if (element is Floor floor)
                        {
                            controls["floors"].Add(new FloorUC(floor, floorCount));
                            floorCount++;
                        }
                        else
                        {
                            controls["genericModels"].Add(new GenericModelUC(element, genericModelCount));
                            genericModelCount++;
                        }                       
                    }
                    else if (
                        element.Category.Id.CompareTo(new ElementId(BuiltInCategory.OST_StructuralColumns)) == 0
                        && storedCategories.Contains("columns")
                    )
                    {
                        controls["columns"].Add(new ColumnUC(element as FamilyInstance, columnCount));
                        columnCount++;
                    }
                    else if (
                        element.Category.Id.CompareTo(new ElementId(BuiltInCategory.OST_StructuralFoundation)) == 0
                        && storedCategories.Contains("foundations")
                    )
                    {
                        controls["foundations"].Add(new FoundationUC(element, foundationCount));
                        foundationCount++;
                    }
                    else if (
                        element.Category.Id.CompareTo(new ElementId(BuiltInCategory.OST_Stairs)) == 0
                        && storedCategories.Contains("stairs")
                    )
                    {
                        if (element is Stairs stair)
                        {
                            controls["stairs"].Add(new StairUC(stair, stairCount));
                            stairCount++;
                        }
                        else
                        {
                            controls["genericModels"].Add(new GenericModelUC(element, genericModelCount));
                            genericModelCount++;
                        }
                    }
                    else if (
                        element.Category.Id.CompareTo(new ElementId(BuiltInCategory.OST_GenericModel)) == 0
                        && storedCategories.Contains("generic_models")
                    )
                    {
                        // This branch checks the setting key generic_models, not genericModels,
                        // which is the control group name.
                        controls["genericModels"].Add(new GenericModelUC(element, genericModelCount));
                        genericModelCount++;
                    }
                }
            }

            MainWindow dockableWindow = DockablePaneProvider.m_dockableWindow;

            // A card in any group selects the properties panel; for example, a single floor gives
            // a sum of 1.
            if (wallCount + floorCount + columnCount + foundationCount + stairCount + genericModelCount > 0)
            {
                dockableWindow.SetContent(ContentType.Properties, controls);
            } else
            {
                dockableWindow.SetContent(ContentType.Default, null);
            }

        }
        /// <summary>
        /// Adds to an existing total or starts a new one, so repeated calls accumulate: two calls
        /// with 1 leave 2.
        /// </summary>
        public static void AddValue(string key, double value)
        {
            if (values.ContainsKey(key))
            {
                values[key] += value;
            } 
            else
            {
                values[key] = value;
            }
        }

        /// <summary>
        /// Clears first so the clipboard ends up holding only the given text.
        /// </summary>
        public static void CopyToClipboard(string text)
        {
            Clipboard.Clear();
            Clipboard.SetText(text);
        }

    }
}

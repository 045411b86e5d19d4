// An example that does Revit's part, and no more, for Prop+ on Windows, with the stand-in of stubs/RevitAPI:
// it starts the add-in, shows the buttons of its panel and its pane, and selects a wall and a floor.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Prop_plus;

namespace RevitHost
{
    public static class Program
    {
        /// <summary>
        /// 1 / 0.3048 ≈ 3.2808, so the 6 m wall is about 19.685 ft long; areas scale by M * M (≈
        /// 10.764) and volumes by M * M * M.
        /// </summary>
        private const double M = 1 / 0.3048; // feet in a metre: Revit works in feet

        /// <summary>
        /// WPF needs a single-threaded apartment; without this attribute, creating the Application
        /// or the window throws.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application application = new Application();

            // Revit's start-up: the add-in makes its ribbon and registers its pane
            UIControlledApplication app = new UIControlledApplication();
            // This must come before the ribbon and pane lookups below. GetRibbonPanels throws when
            // the tab was never created, and GetDockablePane throws KeyNotFoundException when no
            // pane was registered under the id.
            new Prop_plus.Main().OnStartup(app);

            // Document.Add numbers elements by count. Concrete gets id 1 and paint id 2, then
            // MakeWall adds its type (3) and the wall (4), and MakeFloor adds the floor (5).
            Document doc = new Document();
            Element concrete = doc.Add(new Element { Name = "Concrete" });
            Element paint = doc.Add(new Element { Name = "White paint" });
            Wall wall = MakeWall(doc, concrete, paint);
            Floor floor = MakeFloor(doc, concrete);
            // It is built on the same app the add-in started with. Selecting through uiapp
            // therefore raises that app's SelectionChanged event and reaches any handler the
            // add-in attached in OnStartup.
            UIApplication uiapp = new UIApplication(app, doc);
            ExternalCommandData commandData = new ExternalCommandData { Application = uiapp };

            DockablePane dockablePane = uiapp.GetDockablePane(new DockablePaneId(Settings.PANE_ID));
            Frame pane = new Frame { Content = dockablePane.FrameworkElement, Width = 420 };
            WrapPanel ribbon = new WrapPanel();
            // Every push button of every panel on the add-in's tab gets a host button; ribbon
            // items of other kinds are skipped.
            foreach (PushButton button in app.GetRibbonPanels(Settings.TAB_NAME).SelectMany(p => p.GetItems()).OfType<PushButton>())
            {
                Button b = new Button { Content = button.ItemText, Margin = new Thickness(4) };
                b.Click += (s, e) =>
                {
                    // As Revit does: the command's class, by its name, from the button's assembly
                    IExternalCommand command = (IExternalCommand)Assembly.LoadFrom(button.AssemblyName).CreateInstance(button.ClassName);
                    string message = "";
                    command.Execute(commandData, ref message, new ElementSet());
                    // The command may show or hide the pane. The Frame is resynced only here,
                    // after each command, and it starts visible because a DockablePane starts
                    // shown.
                    pane.Visibility = dockablePane.IsShown() ? Visibility.Visible : Visibility.Collapsed;
                };
                ribbon.Children.Add(b);
            }
            Button select = new Button { Content = "Select the wall and the floor", Margin = new Thickness(4) };
            // This sets the wall (id 4) and the floor (id 5) as the selection, which passes
            // through UIApplication to the SelectionChanged event.
            select.Click += (s, e) => uiapp.ActiveUIDocument.Selection.SetElementIds(new List<ElementId> { wall.Id, floor.Id });
            ribbon.Children.Add(select);

            DockPanel root = new DockPanel();
            DockPanel.SetDock(ribbon, Dock.Top);
            root.Children.Add(ribbon);
            DockPanel.SetDock(pane, Dock.Right);
            root.Children.Add(pane);
            // DockPanel stretches its last child over the space left over, so this empty Border
            // takes the centre while the ribbon and the pane keep their docked places.
            root.Children.Add(new Border());
            application.Run(new Window { Title = "Revit host for Prop+", Content = root, Width = 900, Height = 700 });
        }

        /// <summary>
        /// Corners are given in metres and scaled to feet, and index (i + 1) % 4 closes the loop
        /// back to the first point. For the window, corner (2, 0, 0.9) with sides (1.2, 0, 0) and
        /// (0, 0, 1.5) gives (2, 0, 0.9), (3.2, 0, 0.9), (3.2, 0, 2.4) and (2, 0, 2.4) m.
        /// </summary>
        private static CurveLoop Rectangle(XYZ corner, XYZ side1, XYZ side2)
        {
            XYZ[] p = { corner * M, (corner + side1) * M, (corner + side1 + side2) * M, (corner + side2) * M };
            return CurveLoop.Create(Enumerable.Range(0, 4).Select(i => (Curve)Line.CreateBound(p[i], p[(i + 1) % 4])).ToList());
        }

        // 6 m long, 3 m high, 0.2 m thick, with a window hole of 1.2 m × 1.5 m
        private static Wall MakeWall(Document doc, Element concrete, Element paint)
        {
            WallType type = doc.Add(new WallType { Name = "Concrete 200" });
            type.SetParameter(BuiltInParameter.WALL_ATTR_WIDTH_PARAM, 0.2 * M);
            Wall wall = doc.Add(new Wall
            {
                Category = new Category(BuiltInCategory.OST_Walls, "Walls"),
                WallType = type,
                Location = new LocationCurve(Line.CreateBound(new XYZ(0, 0, 0), new XYZ(6 * M, 0, 0))),
            });
            // Both loops lie in the plane y = 0 and are pushed 0.2 m along +Y, which matches the
            // width set on the wall type.
            Solid solid = GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop>
            {
                Rectangle(new XYZ(0, 0, 0), new XYZ(6, 0, 0), new XYZ(0, 0, 3)),
                Rectangle(new XYZ(2, 0, 0.9), new XYZ(1.2, 0, 0), new XYZ(0, 0, 1.5)),
            }, new XYZ(0, 1, 0), 0.2 * M);
            wall.SetGeometry(solid);
            // (18 − 1.8) m² = 16.2 m², about 174.4 ft²: one face of the wall with the window hole
            // taken out.
            double area = (6 * 3 - 1.2 * 1.5) * M * M;
            wall.SetParameter(BuiltInParameter.HOST_AREA_COMPUTED, area);
            // The volume is taken from the extruded solid rather than worked out by hand, so it
            // stays in step with the geometry; 16.2 m² × 0.2 m should give 3.24 m³, about 114.4
            // ft³.
            wall.SetParameter(BuiltInParameter.HOST_VOLUME_COMPUTED, solid.Volume);
            wall.SetParameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM, 3 * M);
            wall.SetParameter(BuiltInParameter.CURVE_ELEM_LENGTH, 6 * M);
            wall.SetParameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, "North facade");
            wall.SetParameter(BuiltInParameter.ALL_MODEL_MARK, "W1");
            // The paint is recorded with the same face area; GetMaterialIds(true) then lists it
            // apart from the concrete.
            wall.AddMaterial(concrete.Id, area, solid.Volume);
            wall.AddPaint(paint.Id, area);
            return wall;
        }

        // 5 m × 4 m, 0.25 m thick, with a shaft of 1.5 m × 1.5 m
        private static Floor MakeFloor(Document doc, Element concrete)
        {
            Floor floor = doc.Add(new Floor { Category = new Category(BuiltInCategory.OST_Floors, "Floors") });
            Solid solid = GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop>
            {
                Rectangle(new XYZ(0, 0, 3), new XYZ(5, 0, 0), new XYZ(0, 4, 0)),
                Rectangle(new XYZ(3, 1, 3), new XYZ(1.5, 0, 0), new XYZ(0, 1.5, 0)),
            }, XYZ.BasisZ, 0.25 * M);
            floor.SetGeometry(solid);
            // (20 − 2.25) m² = 17.75 m², about 191.1 ft².
            double area = (5 * 4 - 1.5 * 1.5) * M * M;
            floor.SetParameter(BuiltInParameter.FLOOR_ATTR_THICKNESS_PARAM, 0.25 * M);
            // 2 × (5 + 4) = 18 m, about 59.06 ft. This counts the outer edge only; the shaft's 6 m
            // of edge is left out.
            floor.SetParameter(BuiltInParameter.HOST_PERIMETER_COMPUTED, 18 * M);
            floor.SetParameter(BuiltInParameter.HOST_AREA_COMPUTED, area);
            floor.SetParameter(BuiltInParameter.HOST_VOLUME_COMPUTED, solid.Volume);
            floor.SetParameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, "Level 1");
            floor.SetParameter(BuiltInParameter.ALL_MODEL_MARK, "F1");
            floor.AddMaterial(concrete.Id, area, solid.Volume);
            return floor;
        }
    }
}

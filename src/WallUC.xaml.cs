/*
 * Builds the detail card for one wall: it computes the wall's measures and opening counts, lays
 * them out as label/value rows, and keeps a tab-separated copy for the clipboard. The constructor
 * fills the values dictionary and sends raw totals to ElementsControl before building the UI. The
 * id row is a hyperlink that selects the wall in Revit. A MaterialUC for the same wall is placed
 * below the rows, and its text is appended to asText.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Grid = System.Windows.Controls.Grid;
using HorizontalAlignment = System.Windows.HorizontalAlignment;

namespace Prop_plus
{
    /// <summary>
    /// Logique d'interaction pour WallUC.xaml
    /// </summary>
    public partial class WallUC : UserControl
    {
        /// <summary>
        /// Maps I18N keys to formatted display strings, and each entry becomes one grid row and one
        /// line of asText.
        /// </summary>
        private Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>
        /// Tab-separated text of every row plus the material section, built in the constructor and
        /// sent to the clipboard by Copy.
        /// </summary>
        public string asText = "";

        public WallUC(Wall wall, int index)
        {
            Autodesk.Revit.UI.UIApplication uiapp = ElementsControl.uiapp;
            Autodesk.Revit.UI.UIDocument uidoc = uiapp.ActiveUIDocument;

            List<Opening> smallOpenings = new List<Opening>();
            List<Opening> largeOpenings = new List<Opening>();
            double largeOpeningsSurface = 0;
            double smallOpeningsSurface = 0;
            int largeOpeningsNumber = 0;
            int smallOpeningsNumber = 0;
            // Wall type width in internal feet, used as the depth of each opening's reveal.
            double thickness = wall.WallType.get_Parameter(BuiltInParameter.WALL_ATTR_WIDTH_PARAM).AsDouble();

            foreach (Opening opening in new UtilsFindOpenings(wall.Document).GetOpenings(wall))
            {
                // Openings above 2 m² count as large, and exactly 2 m² counts as small. The reveal
                // area is perimeter times thickness, so a 1 m by 1 m hole in a 0.2 m wall adds 4 ×
                // 0.2 = 0.8 m² to the small surface.
                if (Utils.ToM2(opening.area) > 2)
                {
                    largeOpenings.Add(opening);
                    largeOpeningsSurface += opening.perimeter * thickness;
                }
                else
                {
                    smallOpenings.Add(opening);
                    smallOpeningsSurface += opening.perimeter * thickness;
                }
            }

            largeOpeningsNumber = largeOpenings.Count;
            smallOpeningsNumber = smallOpenings.Count;

            values["id"] = wall.Id.ToString();
            values["surface"] = Utils.ToM2(wall.get_Parameter(BuiltInParameter.HOST_AREA_COMPUTED).AsDouble()).ToString("0.000 m2");
            values["volume"] = Utils.ToM3(wall.get_Parameter(BuiltInParameter.HOST_VOLUME_COMPUTED).AsDouble()).ToString("0.000 m3");
            values["unconstraint_height"] = Utils.ToM(wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble()).ToString("0.000 m");
            values["real_height"] = Utils.ToM(GetRealHeight(wall)).ToString("0.000 m");
            values["length"] = Utils.ToM(wall.get_Parameter(BuiltInParameter.CURVE_ELEM_LENGTH).AsDouble()).ToString("0.000 m");
            values["number_of_openings_lt_2m2"] = smallOpeningsNumber.ToString("0");
            values["opening_surfaces_lt_2m2_area"] = Utils.ToM2(smallOpeningsSurface).ToString("0.000 m2");
            values["number_of_openings_gt_2m2"] = largeOpeningsNumber.ToString("0");
            values["opening_surfaces_gt_2m2_area"] = Utils.ToM2(largeOpeningsSurface).ToString("0.000 m2");
            values["comment"] = wall.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS).AsValueString();
            values["identifiant"] = wall.get_Parameter(BuiltInParameter.ALL_MODEL_MARK).AsValueString();

            // These totals are passed in internal units, unlike the converted display strings
            // above.
            ElementsControl.AddValue("wall_count", 1);
            ElementsControl.AddValue("wall_total_length", wall.get_Parameter(BuiltInParameter.CURVE_ELEM_LENGTH).AsDouble());
            ElementsControl.AddValue("wall_total_area", wall.get_Parameter(BuiltInParameter.HOST_AREA_COMPUTED).AsDouble());
            ElementsControl.AddValue("wall_total_volume", wall.get_Parameter(BuiltInParameter.HOST_VOLUME_COMPUTED).AsDouble());

            // Must run before title, paperclipButton and valuesContainer are used, because those
            // named elements are created here.
            InitializeComponent();

            title.Text = Utils.Up(I18N.t("wall")) + " #" + (index + 1);
            title.Background = Autodesk.Revit.UI.UIThemeManager.CurrentTheme == Autodesk.Revit.UI.UITheme.Dark
                ? Settings.HeaderBackgroundDark
                : Settings.HeaderBackgroundLight;

            // Applying the template first builds the button's visual tree; without it, FindName
            // returns nothing and the icon stays unset.
            paperclipButton.ApplyTemplate();
            if (paperclipButton.Template.FindName("buttonIcone", paperclipButton) is Image icon)
            {
                icon.Source = Autodesk.Revit.UI.UIThemeManager.CurrentTheme == Autodesk.Revit.UI.UITheme.Dark
                    ? new BitmapImage(new Uri(Utils.GetPath("Resources\\paper_clip_16.png")))
                    : new BitmapImage(new Uri(Utils.GetPath("Resources\\paper_clip_light_16.png")));
                icon.Width = 16;
                icon.Height = 16;
                icon.Stretch = Stretch.Uniform;
                icon.HorizontalAlignment = HorizontalAlignment.Right;
                icon.Margin = new Thickness(0, -10, 10, 0);
            }

            paperclipButton.Background = Autodesk.Revit.UI.UIThemeManager.CurrentTheme == Autodesk.Revit.UI.UITheme.Dark
                ? Settings.HeaderBackgroundDark
                : Settings.HeaderBackgroundLight;
            paperclipButton.BorderThickness = new Thickness(0);

            int i = 0;
            foreach (var entry in values)
            {
                // Ajouter une nouvelle ligne
                RowDefinition row = new RowDefinition();
                row.Height = new GridLength(20);
                valuesContainer.RowDefinitions.Add(row);

                TextBlock keyTextBlock = new TextBlock();
                keyTextBlock.Text = Utils.Up(I18N.t(entry.Key));
                Grid.SetRow(keyTextBlock, i);
                valuesContainer.Children.Add(keyTextBlock);

                TextBlock valueTextBlock = new TextBlock();
                if (entry.Key == "id")
                {
                    Hyperlink link = new Hyperlink();
                    link.Inlines.Add(entry.Value);
                    // The handler parses the displayed id back into a long and selects that
                    // element in the active document.
                    link.Click += (object sender, RoutedEventArgs e) =>
                    {
                        uidoc.Selection.SetElementIds(new List<ElementId>() { new ElementId(long.Parse(entry.Value)) });
                    };
                    link.Foreground = Settings.Link;
                    valueTextBlock.Inlines.Add(link);
                }
                else
                {
                    valueTextBlock.Text = entry.Value;
                }
                Grid.SetRow(valueTextBlock, i);
                Grid.SetColumn(valueTextBlock, 1);
                valuesContainer.Children.Add(valueTextBlock);

                // A null value, such as an empty comment, becomes one empty part. A value with
                // exactly one space splits into number and unit, so "12.500 m2" gives the label,
                // 12.500 and m2 separated by tabs; a two-word comment is split the same way.
                string[] parts = entry.Value != null ? entry.Value.Split(' ') : [""];
                if (parts.Length == 2)
                {
                    asText += $"{Utils.Up(I18N.t(entry.Key))}\t{parts[0]}\t{parts[1]}\n";
                }
                else
                {
                    asText += $"{Utils.Up(I18N.t(entry.Key))}\t{string.Join(" ", parts)}\n";
                }

                i++;
            }

            // The material list sits in an auto-height row spanning both columns, after the fixed
            // 20-unit value rows.
            RowDefinition materialRow = new RowDefinition();
            materialRow.Height = GridLength.Auto;
            valuesContainer.RowDefinitions.Add(materialRow);

            MaterialUC materialUC = new MaterialUC(wall);
            Grid.SetRow(materialUC, i + 1);
            Grid.SetColumnSpan(materialUC, 2);
            valuesContainer.Children.Add(materialUC);

            asText += materialUC.GetAsText();
        }

        private void Copy(object sender, RoutedEventArgs e)
        {
            ElementsControl.CopyToClipboard(asText);
        }

        /// <summary>
        /// Height comes from the Z extent of the wall geometry's bounding box, in internal feet, so
        /// it follows the built shape and not the user height parameter.
        /// </summary>
        private double GetRealHeight(Wall wall)
        {
            Options opt = new Options();
            BoundingBoxXYZ bbox = wall.get_Geometry(opt).GetBoundingBox();
            return Math.Abs(bbox.Max.Z - bbox.Min.Z);
        }
    }
}

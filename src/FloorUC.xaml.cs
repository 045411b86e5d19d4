/*
 * Builds a WPF panel that describes one Revit floor. The constructor gathers the floor's
 * measurements and its openings, split at 2 m2, into the values dictionary. It adds this floor's
 * count, area and volume to the running totals in ElementsControl. It then lays each entry out as
 * a two-column grid row and builds a tab-separated text copy, asText, which the Copy handler puts
 * on the clipboard. The id row is a hyperlink that selects the floor, and a MaterialUC for the
 * same floor sits below the rows, with its text appended to asText.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Grid = System.Windows.Controls.Grid;

namespace Prop_plus
{
    public partial class FloorUC : UserControl
    {
        /// <summary>
        /// Maps a translation key to its display string; each entry becomes one grid row and one
        /// line of asText, in the dictionary's enumeration order.
        /// </summary>
        Dictionary<string, string> values = new Dictionary<string, string>();
        /// <summary>
        /// Filled only by the constructor and read by Copy.
        /// </summary>
        public string asText = "";
        public FloorUC(Floor floor, int index)
        {
            var uiapp = ElementsControl.uiapp;
            UIDocument uidoc = uiapp.ActiveUIDocument;
            List<Opening> smallOpenings = new List<Opening>();
            List<Opening> bigOpenings = new List<Opening>();
            double bigOpeningsVerticalSurface = 0;
            double smallOpeningsVerticalSurface = 0;
            int numberOfBigOpenings = 0;
            int numberOfSmallOpenings = 0;
            // Kept in internal units, like the opening perimeters, so each perimeter × thickness
            // product is an internal area that ToM2 converts later.
            double thickness = floor.get_Parameter(BuiltInParameter.FLOOR_ATTR_THICKNESS_PARAM).AsDouble();

            UtilsFindOpenings utilsFindOpenings = new UtilsFindOpenings(floor.Document);
            List<Opening> openings = utilsFindOpenings.GetOpenings(floor);
            foreach (var o in openings)
            {
                // The threshold is compared after conversion, so an opening of exactly 2 m2 counts
                // as small. Its side area is perimeter × thickness: perimeter 4 with thickness 0.5
                // adds 2 internal square units.
                if (Utils.ToM2(o.area) > 2)
                {
                    bigOpenings.Add(o);
                    bigOpeningsVerticalSurface += o.perimeter * thickness;
                }
                else
                {
                    smallOpenings.Add(o);
                    smallOpeningsVerticalSurface += o.perimeter * thickness;
                }
            }
            numberOfBigOpenings = bigOpenings.Count;
            numberOfSmallOpenings = smallOpenings.Count;

            values["id"] = floor.Id.ToString();
            values["perimeter"] = Utils.ToM(floor.get_Parameter(BuiltInParameter.HOST_PERIMETER_COMPUTED).AsDouble()).ToString("0.000 m");
            values["thickness"] = Utils.ToM(floor.get_Parameter(BuiltInParameter.FLOOR_ATTR_THICKNESS_PARAM).AsDouble()).ToString("0.000 m");
            values["area"] = Utils.ToM2(floor.get_Parameter(BuiltInParameter.HOST_AREA_COMPUTED).AsDouble()).ToString("0.000 m2");
            values["volume"] = Utils.ToM3(floor.get_Parameter(BuiltInParameter.HOST_VOLUME_COMPUTED).AsDouble()).ToString("0.000 m3");
            // GetVerticalSurface already converts its total to m2, so no ToM2 is applied here.
            values["vertical_surfaces_area"] = GetVerticalSurface(floor).ToString("0.000 m2");
            values["number_of_openings_lt_2m2"] = numberOfSmallOpenings.ToString("0");
            values["vertical_surfaces_lt_2m2_area"] = Utils.ToM2(smallOpeningsVerticalSurface).ToString("0.000 m2");
            values["number_of_openings_gt_2m2"] = numberOfBigOpenings.ToString("0");
            values["vertical_surfaces_gt_2m2_area"] = Utils.ToM2(bigOpeningsVerticalSurface).ToString("0.000 m2");
            values["comment"] = floor.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS).AsValueString();
            values["identifiant"] = floor.get_Parameter(BuiltInParameter.ALL_MODEL_MARK).AsValueString();

            // These totals are summed over every FloorUC that gets built, in raw internal units
            // rather than metres.
            ElementsControl.AddValue("floor_count", 1);
            ElementsControl.AddValue("floor_total_area", floor.get_Parameter(BuiltInParameter.HOST_AREA_COMPUTED).AsDouble());
            ElementsControl.AddValue("floor_total_volume", floor.get_Parameter(BuiltInParameter.HOST_VOLUME_COMPUTED).AsDouble());

            // Must run before title, paperclipButton and valuesContainer are used below.
            InitializeComponent();
            title.Text = Utils.Up(I18N.t("floor")) + " #" + (index + 1);
            title.Background = UIThemeManager.CurrentTheme == UITheme.Dark ? Settings.HeaderBackgroundDark : Settings.HeaderBackgroundLight;
            // Builds the button template now so FindName can reach the buttonIcone image; if the
            // lookup finds no Image, the icon set-up is skipped.
            paperclipButton.ApplyTemplate();
            if (paperclipButton.Template.FindName("buttonIcone", paperclipButton) is Image image)
            {
                image.Source = UIThemeManager.CurrentTheme == UITheme.Dark ?
                    new BitmapImage(new Uri(Utils.GetPath("Resources\\paper_clip_16.png"))) :
                    new BitmapImage(new Uri(Utils.GetPath("Resources\\paper_clip_light_16.png")));
                image.Width = 16;
                image.Height = 16;
                image.Stretch = Stretch.Uniform;
                image.HorizontalAlignment = HorizontalAlignment.Right;
                image.Margin = new Thickness(0, -10, 10, 0);
            }
            paperclipButton.Background = UIThemeManager.CurrentTheme == UITheme.Dark ? Settings.HeaderBackgroundDark : Settings.HeaderBackgroundLight;
            paperclipButton.BorderThickness = new Thickness(0);
            int row = 0;
            // Row indices follow the loop counter, so the materials block below lands after every
            // value row.
            foreach (var entry in values)
            {
                /* row grid */
                RowDefinition rowDef = new RowDefinition();
                rowDef.Height = new GridLength(20);
                valuesContainer.RowDefinitions.Add(rowDef);

                /* first column */
                TextBlock firstColValue = new TextBlock();
                firstColValue.Text = Utils.Up(I18N.t(entry.Key));
                Grid.SetRow(firstColValue, row);
                valuesContainer.Children.Add(firstColValue);

                /* second column */
                TextBlock secondColValue = new TextBlock();
                if (entry.Key == "id")
                {
                    // The id text is floor.Id.ToString(); the click handler parses it back to a
                    // long to select that element in the active document.
                    Hyperlink link = new Hyperlink();
                    link.Inlines.Add(entry.Value);
                    link.Click += (sender, e) =>
                    {
                        uidoc.Selection.SetElementIds(
                            new List<ElementId>() { new ElementId(long.Parse(entry.Value)) }
                        );
                    };
                    link.Foreground = Settings.Link;
                    secondColValue.Inlines.Add(link);
                }
                else
                {
                    secondColValue.Text = entry.Value;
                }
                Grid.SetRow(secondColValue, row);
                Grid.SetColumn(secondColValue, 1);
                valuesContainer.Children.Add(secondColValue);

                // A value such as "12.345 m2" splits into two parts, written as label, number and
                // unit separated by tabs. The id, counts, a comment with several words, or a null
                // value (which becomes one empty part) stay in one column.
                string[] parts = entry.Value != null ? entry.Value.Split(' ') : new string[] { "" };
                if (parts.Length == 2)
                    asText += $"{Utils.Up(I18N.t(entry.Key))}\t{parts[0]}\t{parts[1]}\n";
                else
                    asText += Utils.Up(I18N.t(entry.Key)) + "\t" + string.Join(" ", parts) + "\n";

                row += 1;
            }

            /* materials */
            RowDefinition rowDefCompo = new RowDefinition();
            // Auto height lets the materials control size to its content instead of the fixed 20
            // used for value rows.
            rowDefCompo.Height = GridLength.Auto;
            valuesContainer.RowDefinitions.Add(rowDefCompo);

            MaterialUC materialUC = new MaterialUC(floor);
            Grid.SetRow(materialUC, row + 1);
            Grid.SetColumnSpan(materialUC, 2);
            valuesContainer.Children.Add(materialUC);
            // Material lines follow all value lines in the copied text.
            asText += materialUC.GetAsText();
        }
        private void Copy(object sender, RoutedEventArgs e)
        {
            // Sends the whole text built in the constructor, including the material lines.
            ElementsControl.CopyToClipboard(asText);
        }
        /// <summary>
        /// Sums the areas of faces whose normal, sampled at UV (0.5, 0.5), has a Z of exactly zero,
        /// so only strictly vertical faces count, such as the edges and opening sides. It returns 0
        /// when Utils.GetSolid yields no solid.
        /// </summary>
        private double GetVerticalSurface(Floor floor)
        {
            double result = 0;
            Solid solid = Utils.GetSolid(floor);
            if (null != solid)
            {
                foreach (Face face in solid.Faces)
                {
                    XYZ Normal = face.ComputeNormal(new UV(0.5, 0.5));
                    if (0 == Normal.Z)
                    {
                        result += face.Area;
                    }
                }
            }
            // The conversion is applied once to the summed total rather than to each face.
            return Utils.ToM2(result);
        }
    }
}

/*
 * Builds one properties card for a foundation element. The constructor picks a raft,
 * wall-foundation or column-foundation reader from the element's runtime type and merges that
 * reader's labelled values into a dictionary. Each reader also reports a count, area and volume to
 * ElementsControl under keys specific to its type. The dictionary then becomes two-column grid
 * rows, with the id row turned into a link that selects the element in Revit, and the same rows
 * are written to asText as tab-separated lines. A MaterialUC is appended below the rows and its
 * text is added to asText, which the header button copies.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;

namespace Prop_plus
{
    /// <summary>
    /// Logique d'interaction pour FoundationUC.xaml
    /// </summary>
    public partial class FoundationUC : UserControl
    {
        /// <summary>
        /// Maps translation keys to display strings. It is filled completely in the constructor
        /// before the grid is built, so its entries drive both the rows and the lines of asText.
        /// </summary>
        private Dictionary<string, string> values = new ();
        /// <summary>
        /// Clipboard text with one line per row: the label, a tab, then the value, with a number
        /// and its unit split into separate tab columns. MaterialUC's text comes last.
        /// </summary>
        public string asText = "";
        /// <summary>
        /// index is zero-based and only numbers the title, so index 0 shows "#1".
        /// </summary>
        public FoundationUC(Element foundation, int index)
        {
            // The id link's click handler captures uidoc, so the selection goes to the document
            // that was active when the card was built.
            UIApplication uiapp = ElementsControl.uiapp;
            UIDocument uidoc = uiapp.ActiveUIDocument;
            values["id"] = foundation.Id.ToString();
            if (foundation is Floor)
            {
                // Concat, GroupBy and ToDictionary merge the reader's entries into values, and
                // where a key occurs twice the later value wins. No reader sets "id", so the id
                // survives.
                values = values.Concat(SetRaft(foundation)).GroupBy(kv => kv.Key).ToDictionary(g => g.Key, g => g.Last().Value);
            }
            else if (foundation is WallFoundation)
            {
                values = values.Concat(SetWallFoundation(foundation)).GroupBy(kv => kv.Key).ToDictionary(g => g.Key, g => g.Last().Value);
            }
            else
            {
                // Any element that is neither a Floor nor a WallFoundation is read here, and it
                // supplies only the type, surface and volume.
                values = values.Concat(SetColumnFoundation(foundation)).GroupBy(kv => kv.Key).ToDictionary(g => g.Key, g => g.Last().Value);
            }
            // The comment and the mark are stored as the parameter's display string, which may be
            // null. The text export below handles a null value.
            values["comment"] = foundation.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS).AsValueString();
            values["identifiant"] = foundation.get_Parameter(BuiltInParameter.ALL_MODEL_MARK).AsValueString();
            // Counted once per card, in addition to the per-type counter that each reader adds.
            ElementsControl.AddValue("foundation_count", 1);
            // Named XAML elements such as title, paperclipButton and valuesContainer exist only
            // after this call, so all UI work follows it.
            InitializeComponent();
            title.Text = Utils.Up(I18N.t("foundation")) + " #" + (index + 1).ToString();
            title.Background = UIThemeManager.CurrentTheme == UITheme.Dark ? Settings.HeaderBackgroundDark : Settings.HeaderBackgroundLight;

            // Applying the template first lets Template.FindName reach the image inside it.
            // Without this, FindName finds nothing and the icon block is skipped.
            paperclipButton.ApplyTemplate();

            if (paperclipButton.Template.FindName("buttonIcone", paperclipButton) is System.Windows.Controls.Image buttonIcon)
            {
                buttonIcon.Source = UIThemeManager.CurrentTheme == UITheme.Dark ? new BitmapImage(new System.Uri(Utils.GetPath("Resources\\paper_clip_16.png"))) : new BitmapImage(new System.Uri(Utils.GetPath("Resources\\paper_clip_light_16.png")));
                buttonIcon.Width = 16;
                buttonIcon.Height = 16;
                buttonIcon.Stretch = Stretch.Uniform;
                buttonIcon.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                buttonIcon.Margin = new Thickness(0, -10, 10, 0);
            }
            paperclipButton.Background = UIThemeManager.CurrentTheme == UITheme.Dark ? Settings.HeaderBackgroundDark : Settings.HeaderBackgroundLight;
            paperclipButton.BorderThickness = new Thickness(0);
            int row = 0;
            foreach (KeyValuePair<string, string> entry in values)
            {
                // Each value gets a fixed 20-unit row, with the label in column 0 and the value in
                // column 1. row advances in step with the added RowDefinitions.
                RowDefinition newRow = new()
                {
                    Height = new GridLength(20)
                };
                valuesContainer.RowDefinitions.Add(newRow);
                TextBlock valueName = new()
                {
                    Text = Utils.Up(I18N.t(entry.Key))
                };
                System.Windows.Controls.Grid.SetRow(valueName, row);
                valuesContainer.Children.Add(valueName);
                TextBlock valueValue = new();
                if (entry.Key == "id")
                {
                    Hyperlink link = new ();
                    link.Inlines.Add(entry.Value);
                    // The click handler is attached only when the id text parses as a long, so a
                    // non-numeric id shows as a link that does nothing.
                    if (long.TryParse(entry.Value, out long result))
                    {
                        link.Click += (sender, e) =>
                        {
                            // Replaces the current Revit selection with this element alone.
                            uidoc.Selection.SetElementIds(new List<ElementId>() { new (long.Parse(entry.Value)) });
                        };
                    }
                    link.Foreground = Settings.Link;
                    valueValue.Inlines.Add(link);
                }
                else
                {
                    valueValue.Text = entry.Value;
                }
                
                System.Windows.Controls.Grid.SetRow(valueValue, row);
                System.Windows.Controls.Grid.SetColumn(valueValue, 1);
                valuesContainer.Children.Add(valueValue);

                // Values are formatted as number, space, unit, so "1.250 m" gives two tokens and
                // is written as label, tab, "1.250", tab, "m". A null value becomes one empty
                // token. Any other count, such as a three-word comment, is rejoined with spaces
                // into one column.
                string[] tokens = entry.Value?.Split(" ") ?? [""];
                if (tokens.Length == 2)
                {
                    asText += $"{Utils.Up(I18N.t(entry.Key))}\t{tokens[0]}\t{tokens[1]}\n";
                }
                else
                {
                    asText += $"{Utils.Up(I18N.t(entry.Key))}\t{string.Join(" ", tokens)}\n";
                }
                row++;
            }
            // Unlike the fixed value rows, this row has Auto height, so the material block takes
            // the height of its own content. The block also spans both columns.
            RowDefinition materialRowDefinition = new()
            {
                Height = GridLength.Auto,
            };
            valuesContainer.RowDefinitions.Add(materialRowDefinition);
            MaterialUC materialComponent = new MaterialUC(foundation);
            System.Windows.Controls.Grid.SetRow(materialComponent, row + 1);
            System.Windows.Controls.Grid.SetColumnSpan(materialComponent, 2);
            valuesContainer.Children.Add(materialComponent);
            // The material text follows every value line, so it ends the copied text.
            asText += materialComponent.GetAsText();


        }
        /// <summary>
        /// Click handler for the header button. It copies asText as the constructor built it.
        /// </summary>
        private void Copy(object sender, RoutedEventArgs e)
        {
            ElementsControl.CopyToClipboard(asText);
        }
        /// <summary>
        /// Reads a Floor's core thickness and its computed perimeter, area and volume. The display
        /// strings are converted to metric with three decimals, but the totals sent to
        /// ElementsControl stay in Revit's internal units.
        /// </summary>
        private Dictionary<string, string> SetRaft(Element foundation)
        {
            Dictionary<string, string> values = new();
            Floor raft = foundation as Floor;
            double thickness = raft.get_Parameter(BuiltInParameter.STRUCTURAL_FLOOR_CORE_THICKNESS).AsDouble();
            double perimeter = raft.get_Parameter(BuiltInParameter.HOST_PERIMETER_COMPUTED).AsDouble();
            double surface = raft.get_Parameter(BuiltInParameter.HOST_AREA_COMPUTED).AsDouble();
            double volume = raft.get_Parameter(BuiltInParameter.HOST_VOLUME_COMPUTED).AsDouble();
            // The side-face area comes from Utils.GetVerticalSurface, not from a Revit parameter.
            double raftVerticalSurface = Utils.GetVerticalSurface(raft);
            values["foundation_type"] = I18N.t("raft");
            values["thickness"] = Utils.ToM(thickness).ToString("0.000 m");
            values["perimeter"] = Utils.ToM(perimeter).ToString("0.000 m");
            values["surface"] = Utils.ToM2(surface).ToString("0.000 m2");
            values["volume"] = Utils.ToM3(volume).ToString("0.000 m3");
            values["vertical_surfaces_area"] = Utils.ToM2(raftVerticalSurface).ToString("0.000 m2");
            ElementsControl.AddValue("raft_count", 1);
            ElementsControl.AddValue("raft_total_area", raft.get_Parameter(BuiltInParameter.HOST_AREA_COMPUTED).AsDouble());
            ElementsControl.AddValue("raft_total_volume", raft.get_Parameter(BuiltInParameter.HOST_VOLUME_COMPUTED).AsDouble());
            return values;
        }
        private Dictionary<string, string> SetWallFoundation(Element foundation)
        {
            Dictionary<string, string> values = new();
            WallFoundation wallFoundation = foundation as WallFoundation;
            ElementId typeId = wallFoundation.GetTypeId();
            // The width parameter lives on the type element, so it is fetched through the document
            // by type id, and it is shown as the thickness.
            double thickness = wallFoundation.Document.GetElement(typeId).get_Parameter(BuiltInParameter.STRUCTURAL_FOUNDATION_WIDTH).AsDouble();
            double length = wallFoundation.get_Parameter(BuiltInParameter.STRUCTURAL_FOUNDATION_LENGTH).AsDouble();
            double height = wallFoundation.get_Parameter(BuiltInParameter.STRUCTURAL_FOUNDATION_HEIGHT).AsDouble();
            // The footprint is treated as a rectangle. For example, a length of 10 ft and a width
            // of 2 ft give 2 × 12 = 24 ft, and with a height of 1.5 ft the vertical area below
            // becomes 36 ft² before conversion.
            double perimeter = 2 * (length + thickness);
            values["foundation_type"] = I18N.t("wall_foundation");
            values["thickness"] = Utils.ToM(thickness).ToString("0.000 m");
            values["perimeter"] = Utils.ToM(perimeter).ToString("0.000 m");

            
            values["surface"] = Utils.ToM2(wallFoundation.get_Parameter(BuiltInParameter.HOST_AREA_COMPUTED).AsDouble()).ToString("0.000 m2");
            values["volume"] = Utils.ToM3(wallFoundation.get_Parameter(BuiltInParameter.HOST_VOLUME_COMPUTED).AsDouble()).ToString("0.000 m3");
            // The side area is perimeter times height, both in internal feet, and it is converted
            // to square metres only for display.
            values["vertical_surfaces_area"] = Utils.ToM2(perimeter * height).ToString("0.000 m2");
            ElementsControl.AddValue("wallfoundation_count", 1);
            ElementsControl.AddValue("wallfoundation_total_area", wallFoundation.get_Parameter(BuiltInParameter.HOST_AREA_COMPUTED).AsDouble());
            ElementsControl.AddValue("wallfoundation_total_volume", wallFoundation.get_Parameter(BuiltInParameter.HOST_VOLUME_COMPUTED).AsDouble());
            return values;
        }
        /// <summary>
        /// Reads any other foundation element using only its computed area and volume. Like the
        /// other readers, it reports unconverted totals.
        /// </summary>
        private Dictionary<string, string> SetColumnFoundation(Element foundation)
        {
            Dictionary<string, string> values = new()
            {
                ["foundation_type"] = I18N.t("column_foundation")
            };
            values["surface"] = Utils.ToM2(foundation.get_Parameter(BuiltInParameter.HOST_AREA_COMPUTED).AsDouble()).ToString("0.000 m2");
            values["volume"] = Utils.ToM3(foundation.get_Parameter(BuiltInParameter.HOST_VOLUME_COMPUTED).AsDouble()).ToString("0.000 m3");
            ElementsControl.AddValue("columnfoundation_count", 1);
            ElementsControl.AddValue("columnfoundation_total_area", foundation.get_Parameter(BuiltInParameter.HOST_AREA_COMPUTED).AsDouble());
            ElementsControl.AddValue("columnfoundation_total_volume", foundation.get_Parameter(BuiltInParameter.HOST_VOLUME_COMPUTED).AsDouble());
            return values;
        }
    }
}

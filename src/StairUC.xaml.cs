/*
 * Builds the panel for one Revit stair. It reads every run and landing of the stair and sums their
 * solid volumes and footprint areas. It then shows the stair's id, height, those sums, comment and
 * Uniformat code as label/value rows, with a materials block below. The same totals are posted to
 * ElementsControl under stair_ keys for the summary panel. A tab-separated copy of the rows is
 * built in asText, which Copy puts on the clipboard.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.IFC;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Grid = System.Windows.Controls.Grid;

namespace Prop_plus
{
    public partial class StairUC : UserControl
    {
        /// <summary>
        /// Display strings keyed by their I18N label key; each entry becomes one grid row and one
        /// asText line. The "id" entry must stay a plain integer string because the link handler
        /// parses it back.
        /// </summary>
        private Dictionary<string, string> values = new Dictionary<string, string>();
        /// <summary>
        /// Tab-separated rows followed by the materials text, appended during construction and read
        /// by Copy.
        /// </summary>
        public string asText = "";

        /// <summary>
        /// The control for a single Stair
        /// </summary>
        /// <param name="stair">a stair element</param>
        /// <param name="index">its index in UI list</param>
        public StairUC(Stairs stair, int index)
        {
            UIApplication uiapp = ElementsControl.uiapp;
            UIDocument uidoc = uiapp.ActiveUIDocument;
            Autodesk.Revit.DB.Document doc = stair.Document;
            List<InfoRun> runInfos = new List<InfoRun>();
            List<InfoLanding> landingInfos = new List<InfoLanding>();
            ICollection<ElementId> runs = stair.GetStairsRuns();
            ICollection<ElementId> landings = stair.GetStairsLandings();

            // Running totals stay in the units GetSolid and ComputeAreaOfCurveLoops return;
            // conversion happens only when formatting, so the totals sent to ElementsControl are
            // unconverted.
            double runsVolume = 0;
            double runsArea = 0;
            double landingsVolume = 0;
            double landingsArea = 0;
            // Each run adds the volume of its solid and the area of its footprint boundary, which
            // is wrapped in a one-item list because ComputeAreaOfCurveLoops takes a collection of
            // loops; landings below are measured the same way.
            foreach (ElementId id in runs)
            {
                StairsRun run = doc.GetElement(id) as StairsRun;
                InfoRun info = new InfoRun();
                info.id = id.ToString();
                info.comment = run.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS).AsValueString();
                info.identifiant = run.get_Parameter(BuiltInParameter.UNIFORMAT_CODE).AsValueString();
                double v = Utils.GetSolid(run).Volume;
                runsVolume += v;
                info.volume = v;
                List<CurveLoop> loops = new List<CurveLoop>();
                loops.Add(run.GetFootprintBoundary());
                double a = ExporterIFCUtils.ComputeAreaOfCurveLoops(loops);
                runsArea += a;
                info.footprint = a;
                runInfos.Add(info);
            }
            foreach (ElementId id in landings)
            {
                StairsLanding landing = doc.GetElement(id) as StairsLanding;
                InfoLanding info = new InfoLanding();
                info.id = id.ToString();
                info.comment = landing.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS).AsValueString();
                info.identifiant = landing.get_Parameter(BuiltInParameter.UNIFORMAT_CODE).AsValueString();
                double v = Utils.GetSolid(landing).Volume;
                landingsVolume += v;
                info.volume = v;
                List<CurveLoop> loops = new List<CurveLoop>();
                loops.Add(landing.GetFootprintBoundary());
                double a = ExporterIFCUtils.ComputeAreaOfCurveLoops(loops);
                landingsArea += a;
                info.footprint = a;
                landingInfos.Add(info);
            }

            values["id"] = stair.Id.ToString();
            // The unit is part of the format string, so a height of 3.2 after ToM becomes "3.200
            // m"; that single space is what the asText split below relies on.
            values["height"] = Prop_plus.Utils.ToM(stair.Height).ToString("0.000 m");
            values["runs_area"] = Prop_plus.Utils.ToM2(runsArea).ToString("0.000 m2");
            values["runs_volume"] = Prop_plus.Utils.ToM3(runsVolume).ToString("0.000 m3");
            values["landings_area"] = Prop_plus.Utils.ToM2(landingsArea).ToString("0.000 m2");
            values["landings_volume"] = Prop_plus.Utils.ToM3(landingsVolume).ToString("0.000 m3");
            values["comment"] = stair.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS).AsValueString();
            values["identifiant"] = stair.get_Parameter(BuiltInParameter.UNIFORMAT_CODE).AsValueString();

            // These keys share the stair_ prefix so SummaryUC.GetValues("stair") collects them,
            // and stair_count is the key SummaryUC checks before showing a stairs section. Because
            // the totals are raw, SummaryUC converts them by the "area" or "volume" in each key
            // name.
            ElementsControl.AddValue("stair_count", 1);
            ElementsControl.AddValue("stair_total_runs_area", runsArea);
            ElementsControl.AddValue("stair_total_runs_volume", runsVolume);
            ElementsControl.AddValue("stair_total_landings_area", landingsArea);
            ElementsControl.AddValue("stair_total_landings_volume", landingsVolume);
            // Must run before any use of title, paperclipButton or valuesContainer.
            InitializeComponent();
            title.Text = Utils.Up(I18N.t("stair")) + " #" + (index + 1);
            title.Background = UIThemeManager.CurrentTheme == UITheme.Dark ? Settings.HeaderBackgroundDark : Settings.HeaderBackgroundLight;
            // Building the template now, before the control is loaded, lets FindName reach the
            // buttonIcone image; without an Image of that name the icon setup is skipped.
            paperclipButton.ApplyTemplate();
            if (paperclipButton.Template.FindName("buttonIcone", paperclipButton) is System.Windows.Controls.Image img)
            {
                img.Source = UIThemeManager.CurrentTheme == UITheme.Dark
                    ? new BitmapImage(new Uri(Prop_plus.Utils.GetPath("Resources\\paper_clip_16.png")))
                    : new BitmapImage(new Uri(Prop_plus.Utils.GetPath("Resources\\paper_clip_light_16.png")));
                img.Width = 16;
                img.Height = 16;
                img.Stretch = System.Windows.Media.Stretch.Uniform;
                img.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                img.Margin = new Thickness(0, -10, 10, 0);
            }
            paperclipButton.Background = UIThemeManager.CurrentTheme == UITheme.Dark ? Settings.HeaderBackgroundDark : Settings.HeaderBackgroundLight;
            paperclipButton.BorderThickness = new Thickness(0);

            int line = 0;
            foreach (var entry in values)
            {
                RowDefinition row = new RowDefinition();
                row.Height = new GridLength(20);
                valuesContainer.RowDefinitions.Add(row);
                TextBlock keyBlock = new TextBlock();
                keyBlock.Text = Utils.Up(I18N.t(entry.Key));
                Grid.SetRow(keyBlock, line);
                valuesContainer.Children.Add(keyBlock);
                TextBlock valueBlock = new TextBlock();
                // The id is shown as a link that selects this stair in the active document; entry
                // is a fresh variable on each foreach pass, so the handler keeps this row's value.
                if (entry.Key == "id")
                {
                    Hyperlink hyperlink = new Hyperlink();
                    hyperlink.Inlines.Add(entry.Value);
                    hyperlink.Click += (sender, e) =>
                    {
                        uidoc.Selection.SetElementIds(new List<ElementId> { new ElementId(long.Parse(entry.Value)) });
                    };
                    hyperlink.Foreground = Settings.Link;
                    valueBlock.Inlines.Add(hyperlink);
                }
                else
                {
                    valueBlock.Text = entry.Value;
                }
                Grid.SetRow(valueBlock, line);
                Grid.SetColumn(valueBlock, 1);
                valuesContainer.Children.Add(valueBlock);

                
                // A value of the form "number unit" splits into two parts written as separate tab
                // columns, e.g. "3.200 m" gives KEY\t3.200\tm. Anything else, such as an id, a
                // comment with several spaces or a null comment (one empty part), is rejoined with
                // spaces after a single tab.
                string[] parts = entry.Value != null ? entry.Value.Split(' ') : new string[] {""};
                
                if (parts.Length == 2)
                {
                    asText += $"{Utils.Up(I18N.t(entry.Key))}\t{parts[0]}\t{parts[1]}\n";
                }
                else
                {
                    asText += $"{Utils.Up(I18N.t(entry.Key))}\t{string.Join(" ", parts)}\n";
                }

                line++;
            }

            RowDefinition rowMaterials = new RowDefinition();
            rowMaterials.Height = GridLength.Auto;
            valuesContainer.RowDefinitions.Add(rowMaterials);

            // The stair's materials block spans both columns below the value rows, and its text is
            // appended after the rows.
            MaterialUC materialsUC = new MaterialUC(stair);
            Grid.SetRow(materialsUC, line + 1);
            Grid.SetColumnSpan(materialsUC, 2);
            valuesContainer.Children.Add(materialsUC);

            asText += materialsUC.GetAsText();
        }

        /// <summary>
        /// Click handler that copies the text built by the constructor.
        /// </summary>
        private void Copy(object sender, RoutedEventArgs e)
        {
            ElementsControl.CopyToClipboard(asText);
        }
    }

    /// <summary>
    /// Per-run record of id, measured volume, footprint area, comment and Uniformat code, filled by
    /// the StairUC constructor; InfoLanding holds the same fields for a landing.
    /// </summary>
    public class InfoRun
    {
        public string id { get; set; }
        public double volume { get;set; }
        public double footprint { get;set; }
        public string comment { get;set; }
        public string identifiant { get;set; }
    }

    public class InfoLanding
    {
        public string id { get; set; }
        public double volume { get; set; }
        public double footprint { get; set; }
        public string comment { get; set; }
        public string identifiant { get; set; }
    }
}

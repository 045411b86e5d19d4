/*
 * Merges a list of InfoMaterial entries into one row per material name and painted state, and sums
 * their areas and volumes. The result is shown as a name-sorted four-column grid followed by a
 * thin spacer row. The merge works on copies, so the entries passed in keep their own values. As
 * in the per-element table, a tab-separated copy is built alongside the grid during construction
 * and is returned by GetAsText.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Prop_plus
{
    /// <summary>
    /// Logica di interazione per MaterialsSummaryUC.xaml
    /// </summary>
    public partial class MaterialsSummaryUC : UserControl, IComponentConnector
    {
        public string asText { get; set; }
        public MaterialsSummaryUC(List<InfoMaterial> materialsList)
        {
            List<InfoMaterial> infoMaterials = [];

            Thickness offset = new (5, 1, 5, 1);

            foreach (InfoMaterial material in materialsList)
            {
                // The grouping key is the name plus the painted flag only, and area and volume are
                // ignored, so a painted and an unpainted entry with the same name stay as separate
                // rows.
                InfoMaterial found = infoMaterials.Find(m => m.name == material.name && m.painted == material.painted);

                if (found == null)
                {
                    // A new InfoMaterial is added here, so the += below never changes objects held
                    // in the caller's list.
                    infoMaterials.Add(new InfoMaterial(material.name, material.surface, material.volume, material.painted));
                }
                else
                {
                    // Two unpainted "Concrete" entries of 2.5 m2 / 0.3 m3 and 1.5 m2 / 0.2 m3 end
                    // up as one row of 4.000 m2 and 0.500 m3.
                    found.surface += material.surface;
                    found.volume += material.volume;
                }
            }
            // This must come before any use of this.table, which InitializeComponent creates from
            // the XAML.
            InitializeComponent();

            int rIndex = 0;

            var name = new Border();
            Grid.SetRow(name, rIndex);
            Grid.SetColumn(name, 0);
            var nameHeader = new TextBlock();
            nameHeader.Text = Utils.Up(I18N.t("name"));
            // The header background follows the Revit theme that is active at construction time.
            name.Background = Autodesk.Revit.UI.UIThemeManager.CurrentTheme == Autodesk.Revit.UI.UITheme.Dark
                ? Settings.HeaderBackgroundDark : Settings.HeaderBackgroundLight;
            name.Child = nameHeader;
            this.table.Children.Add(name);

            var surface = new Border();
            Grid.SetRow(surface, rIndex);
            Grid.SetColumn(surface, 1);
            var surfaceHeader = new TextBlock();
            surfaceHeader.Text = Utils.Up(I18N.t("area")) + " [m2]";
            surfaceHeader.TextAlignment = System.Windows.TextAlignment.Right;
            surface.Background = Autodesk.Revit.UI.UIThemeManager.CurrentTheme == Autodesk.Revit.UI.UITheme.Dark
                ? Settings.HeaderBackgroundDark : Settings.HeaderBackgroundLight;
            surface.Child = surfaceHeader;
            this.table.Children.Add(surface);

            var volume = new Border();
            Grid.SetRow(volume, rIndex);
            Grid.SetColumn(volume, 2);
            var volumeHeader = new TextBlock();
            volumeHeader.Text = Utils.Up(I18N.t("volume")) + " [m3]";
            volumeHeader.TextAlignment = System.Windows.TextAlignment.Right;
            volume.Background = Autodesk.Revit.UI.UIThemeManager.CurrentTheme == Autodesk.Revit.UI.UITheme.Dark
                ? Settings.HeaderBackgroundDark : Settings.HeaderBackgroundLight;
            volume.Child = volumeHeader;
            this.table.Children.Add(volume);

            var painted = new TextBlock();
            painted.Text = "P";
            painted.Margin = offset;
            Grid.SetRow(painted, rIndex);
            Grid.SetColumn(painted, 3);
            this.table.Children.Add(painted);
            // Unlike the per-element text, every summary line starts with a tab, which leaves the
            // first field empty.
            asText += $"\t{Utils.Up(I18N.t("name"))}\t{Utils.Up(I18N.t("area"))} [m2]\t{Utils.Up(I18N.t("volume"))} [m3]\tP\n";
            rIndex++;

            //now order
            infoMaterials = infoMaterials.OrderBy(o => o.name).ToList();

            //render
            foreach (var infoMaterial in infoMaterials)
            {
                // Each data row gets a fixed height of 22 units before its cells are placed at
                // rIndex.
                var row = new System.Windows.Controls.RowDefinition();
                row.Height = new System.Windows.GridLength(22);
                this.table.RowDefinitions.Add(row);

                //Name
                var bName = new Border();
                Grid.SetRow(bName, rIndex);
                Grid.SetColumn(bName, 0);
                var tName = new TextBlock();
                tName.Text = infoMaterial.name;
                bName.Child = tName;
                this.table.Children.Add(bName);

                //Surface
                var bSurface = new Border();
                Grid.SetRow(bSurface, rIndex);
                Grid.SetColumn(bSurface, 1);
                var tSurface = new TextBlock();
                tSurface.Text = infoMaterial.surface.ToString("0.000");
                tSurface.TextAlignment = System.Windows.TextAlignment.Right;
                bSurface.Child = tSurface;
                this.table.Children.Add(bSurface);

                //V
                var bVol = new Border();
                Grid.SetRow(bVol, rIndex);
                Grid.SetColumn(bVol, 2);
                var tVol = new TextBlock();
                tVol.Text = infoMaterial.volume.ToString("0.000");
                tVol.TextAlignment = System.Windows.TextAlignment.Right;
                bVol.Child = tVol;
                this.table.Children.Add(bVol);

                //Painted
                if (infoMaterial.painted)
                {
                    var p = new TextBlock();
                    p.Text = "X";
                    p.Margin = offset;
                    Grid.SetRow(p, rIndex);
                    Grid.SetColumn(p, 3);
                    this.table.Children.Add(p);
                }

                string paintedMark = infoMaterial.painted ? "X" : "";
                // Values use default double formatting, so the text may carry more digits than the
                // three-decimal grid cells.
                this.asText += $"\t{infoMaterial.name}\t{infoMaterial.surface}\t{infoMaterial.volume}\t{paintedMark}\n";

                rIndex++;
            }

            //Add a blank row at the end
            var r = new System.Windows.Controls.RowDefinition();
            // A 10-unit trailing row separates this table from what follows. It is filled by an
            // empty TextBlock in the theme's plain background and adds nothing to asText.
            r.Height = new System.Windows.GridLength(10);
            this.table.RowDefinitions.Add(r);

            var b = new TextBlock();
            // No column is set, so the four-column span starts at column 0.
            Grid.SetColumnSpan(b, 4);
            b.Background = Autodesk.Revit.UI.UIThemeManager.CurrentTheme == Autodesk.Revit.UI.UITheme.Dark
                ? Settings.BackgroundDark : Settings.BackgroundLight;
            Grid.SetRow(b, rIndex);
            this.table.Children.Add(b);
        }

        public string GetAsText()
        {
            return asText;
        }
    }
}

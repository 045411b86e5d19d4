/*
 * Builds a four-column WPF grid that lists each material of one Revit element with its area,
 * volume and a painted mark, and builds the same table as tab-separated text alongside it. The
 * constructor first gathers InfoMaterial entries, non-paint materials before paint materials, and
 * merges a paint entry into an earlier one only on an exact match. It must call
 * InitializeComponent before it adds any cell to the table grid. Every entry shown is also
 * appended to ElementsControl.materials, and GetAsText returns the text built during construction.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Grid = System.Windows.Controls.Grid;

namespace Prop_plus
{
    /// <summary>
    /// Logica di interazione per MaterialUC.xaml
    /// </summary>
    public partial class MaterialUC : UserControl, IComponentConnector
    {
        public string asText { get; set; }
        public MaterialUC(Element element)
        {
            List<InfoMaterial> materials = [];
            Thickness offset = new (5, 1, 5, 1);

            // Passing false asks Revit for the element's non-paint materials; each one is listed
            // as not painted.
            foreach (ElementId elemId in element.GetMaterialIds(false))
            {
                var materialName = element.Document.GetElement(elemId).Name;
                double area = Utils.ToM2(element.GetMaterialArea(elemId, false));
                double materialVolume = Utils.ToM3(element.GetMaterialVolume(elemId));

                materials.Add(new InfoMaterial(materialName, area, materialVolume, false));
            }
            //verniciato
            foreach (ElementId id in element.GetMaterialIds(true))
            {
                // Paint materials come from GetMaterialIds(true), and their area is read with the
                // paint flag set; their volume is taken as 0.
                string materialName = element.Document.GetElement(id).Name;
                double area = Utils.ToM2(element.GetMaterialArea(id, true));
                double materialVolume = 0;

                // A paint entry joins an existing entry only when name, area and volume are all
                // equal, and its volume is 0, so only a zero-volume entry can match. For example,
                // a non-paint "Steel" of 2.000 m2 and 0 m3 plus a paint "Steel" of 2.000 m2 become
                // one row marked painted. Any other combination adds a second row.
                var found = materials.Find(m => m.name == materialName & m.surface == area & m.volume == materialVolume);

                if (found == null)
                {
                    materials.Add(new InfoMaterial(materialName, area, materialVolume, true));
                }
                else
                {
                    found.painted = true;
                }                
            }
            // InitializeComponent creates the XAML-defined table, so it has to run before any cell
            // is added to this.table.
            InitializeComponent();

            int rIndex = 0;

            var name = new Border();
            Grid.SetRow(name, rIndex);
            Grid.SetColumn(name, 0);
            var nameHeader = new TextBlock();
            nameHeader.Text = Utils.Up(I18N.t("name"));
            // The header colour is picked from the Revit theme once, at construction, so a later
            // theme switch does not recolour a table that already exists.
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

            // The "P" header has no Border or background; it is a TextBlock with the same margin
            // as the "X" marks placed under it.
            var painted = new TextBlock();
            painted.Text = "P";
            painted.Margin = offset;
            Grid.SetRow(painted, rIndex);
            Grid.SetColumn(painted, 3);
            this.table.Children.Add(painted);
            asText += $"{Utils.Up(I18N.t("name"))}\t{Utils.Up(I18N.t("area"))} [m2]\t{Utils.Up(I18N.t("volume"))} [m3]\tP\n";
            rIndex++;

            //render row
            foreach (var info in materials)
            {
                // Each material gets its own fixed 22-unit row definition before its cells are
                // placed at rIndex.
                var row = new System.Windows.Controls.RowDefinition();
                row.Height = new System.Windows.GridLength(22);
                this.table.RowDefinitions.Add(row);

                //Name
                var bName = new Border();
                Grid.SetRow(bName, rIndex);
                Grid.SetColumn(bName, 0);
                var tName = new TextBlock();
                tName.Text = info.name;
                bName.Child = tName;
                this.table.Children.Add(bName);

                //Surface
                var bSurface = new Border();
                Grid.SetRow(bSurface, rIndex);
                Grid.SetColumn(bSurface, 1);
                var tSurface = new TextBlock();
                // The grid shows three decimals, so 1.23456 appears as 1.235.
                tSurface.Text = info.surface.ToString("0.000");
                tSurface.TextAlignment = System.Windows.TextAlignment.Right;
                bSurface.Child = tSurface;
                this.table.Children.Add(bSurface);

                //V
                var bVol = new Border();
                Grid.SetRow(bVol, rIndex);
                Grid.SetColumn(bVol, 2);
                var tVol = new TextBlock();
                tVol.Text = info.volume.ToString("0.000");
                tVol.TextAlignment = System.Windows.TextAlignment.Right;
                bVol.Child = tVol;
                this.table.Children.Add(bVol);

                //Painted
                if (info.painted)
                {
                    var p = new TextBlock();
                    p.Text = "X";
                    p.Margin = offset;
                    Grid.SetRow(p, rIndex);
                    Grid.SetColumn(p, 3);
                    this.table.Children.Add(p);
                }
                // The same InfoMaterial object goes into the shared list, so that list sees the
                // painted flag set above.
                ElementsControl.materials.Add(info);

                string paintedMark = info.painted ? "X" : "";
                // The text copy uses default double formatting rather than the grid's three
                // decimals, so 1.23456 stays 1.23456 here. An unpainted row ends with an empty
                // field.
                asText += $"{info.name}\t{info.surface}\t{info.volume}\t{paintedMark}\n";

                rIndex++;
            }
        }

        public string GetAsText()
        {
            return asText;
        }
    }


    /// <summary>
    /// Mutable holder for one material row; painted can be switched on after creation, and the
    /// summary accumulates surface and volume on its own copies.
    /// </summary>
    public class InfoMaterial
    {
        public string name { get; set; }
        public double surface { get; set; }
        public double volume { get; set; }
        public bool painted { get; set; }

        public InfoMaterial(string name, double surface, double volume, bool painted)
        {
            this.name = name;
            this.surface = surface;
            this.volume = volume;
            this.painted = painted;
        }
    }
}

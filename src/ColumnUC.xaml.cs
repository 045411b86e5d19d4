/*
 * Builds the property card for one structural column. It reads id, length, comment and mark into a
 * string map and adds one to the shared column total. It then lays out each entry as a label/value
 * row and finishes with a material section. At the same time it builds a tab-separated text copy
 * of those rows, which Copy places on the clipboard. The id row is a hyperlink that makes the
 * column the current selection.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.IFC;
using Autodesk.Revit.UI;


namespace Prop_plus
{
    /// <summary>
    /// Interaction logic for ColumnUC.xaml
    /// </summary>
    public partial class ColumnUC : UserControl
    {
        /// <summary>
        /// The keys double as translation keys for the row labels.
        /// </summary>
        Dictionary<string, string> values = new Dictionary<string,string>();
        /// <summary>
        /// Clipboard text collected during construction: one line per entry, followed by the
        /// material section's text.
        /// </summary>
        public string asText = "";

        /// <summary>
        /// index is zero-based and the title shows index + 1, so the first column card reads "#1".
        /// </summary>
        public ColumnUC(FamilyInstance column, int index)
        {
            UIApplication app = ElementsControl.uiapp;
            UIDocument uidoc = app.ActiveUIDocument;

            values["id"] = column.Id.ToString();            
            // Formats to three decimals with an " m" suffix. For example, 3.5 becomes "3.500 m",
            // which the text step later splits into a value and a unit.
            values["length"] = Utils.ToM(column.get_Parameter(BuiltInParameter.INSTANCE_LENGTH_PARAM).AsDouble()).ToString("0.000 m");
            values["comment"] = column.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS).AsValueString();
            values["identifiant"] = column.get_Parameter(BuiltInParameter.ALL_MODEL_MARK).AsValueString();

            // Adds to the shared totals, which ElementsControl clears at the start of each
            // selection change.
            ElementsControl.AddValue("column_count", 1);

            InitializeComponent();

            this.title.Text = Utils.Up(I18N.t("column")) + " #" + (index + 1).ToString();
            // The header colour follows the Revit theme at construction time; a theme change shows
            // only once the card is rebuilt.
            this.title.Background = Autodesk.Revit.UI.UIThemeManager.CurrentTheme == UITheme.Dark ? Settings.HeaderBackgroundDark : Settings.HeaderBackgroundLight;
            
            // ApplyTemplate builds the template now so that FindName can find the image part
            // before the first layout pass.
            paperclipButton.ApplyTemplate();
            // If the template has no Image named buttonIcone, the icon setup is skipped and the
            // button keeps its template defaults.
            if (paperclipButton.Template.FindName("buttonIcone", paperclipButton) is System.Windows.Controls.Image iconeImage)
            {
                iconeImage.Source = Autodesk.Revit.UI.UIThemeManager.CurrentTheme == UITheme.Dark
                    ? new System.Windows.Media.Imaging.BitmapImage(new Uri(Utils.GetPath("Resources\\paper_clip_16.png")))
                    : new System.Windows.Media.Imaging.BitmapImage(new Uri(Utils.GetPath("Resources\\paper_clip_light_16.png")));
                iconeImage.Width = 16;
                iconeImage.Height = 16;
                iconeImage.Stretch = System.Windows.Media.Stretch.Uniform;
                iconeImage.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                iconeImage.Margin = new Thickness(0, -10, 10, 0);
            }
            paperclipButton.Background = Autodesk.Revit.UI.UIThemeManager.CurrentTheme == UITheme.Dark ? Settings.HeaderBackgroundDark : Settings.HeaderBackgroundLight;
            paperclipButton.BorderThickness = new Thickness(0);

            // Grid row index for the current entry, starting at row 0.
            int i=0;
            foreach (KeyValuePair<string, string> entry in values)
            {
                // Each entry gets a fixed 20-unit row, with the label in column 0 and the value in
                // column 1.
                RowDefinition rowDefinition = new RowDefinition();
                rowDefinition.Height = new GridLength(20);
                this.valuesContainer.RowDefinitions.Add(rowDefinition);
                
                TextBlock keyTextBlock = new TextBlock();
                keyTextBlock.Text = Utils.Up(I18N.t(entry.Key));
                System.Windows.Controls.Grid.SetRow(keyTextBlock, i);
                this.valuesContainer.Children.Add(keyTextBlock);
                
                TextBlock valueTextBlock = new TextBlock();
                if (entry.Key == "id")
                {
                    Hyperlink link = new Hyperlink();
                    link.Inlines.Add(entry.Value);
                    // The lambda captures entry, whose Value is the element id as text. A click
                    // parses it back to a long and makes that element the only selection.
                    link.Click += (sender, e) => uidoc.Selection.SetElementIds(new List<ElementId>
                    {
                        new ElementId(long.Parse(entry.Value))
                    });
                    link.Foreground = Settings.Link;
                    valueTextBlock.Inlines.Add(link);
                }
                else
                {
                    valueTextBlock.Text = entry.Value;
                }

                System.Windows.Controls.Grid.SetRow(valueTextBlock, i);
                System.Windows.Controls.Grid.SetColumn(valueTextBlock, 1);
                this.valuesContainer.Children.Add(valueTextBlock);

                // A null value becomes a single empty piece, so the line still carries its label
                // followed by an empty value.
                string[] splitted = entry.Value != null ? entry.Value.Split(' ') : [""];
                // Exactly two pieces are written as value and unit: "3.500 m" gives label, tab,
                // 3.500, tab, m. Any other count is rejoined with spaces into one field, and a
                // two-word comment also splits into two fields.
                if (splitted.Length == 2)
                {
                    this.asText += $"{Utils.Up(I18N.t(entry.Key))}\t{splitted[0]}\t{splitted[1]}\n";
                } else
                {
                    this.asText += $"{Utils.Up(I18N.t(entry.Key))}\t{string.Join(" ", splitted)}\n";
                }
                
                i++;
            }

            // Auto height lets the nested material control size itself to its content.
            RowDefinition materialRow = new RowDefinition();
            materialRow.Height = GridLength.Auto;
            this.valuesContainer.RowDefinitions.Add(materialRow);
            MaterialUC materialUC = new MaterialUC(column);
            System.Windows.Controls.Grid.SetRow(materialUC, i+1);
            System.Windows.Controls.Grid.SetColumnSpan(materialUC, 2);
            this.valuesContainer.Children.Add(materialUC);

            // Appends the material section's own text after the property lines.
            this.asText += materialUC.GetAsText();
        }

        /// <summary>
        /// Copies the text gathered in the constructor, so it reflects values as they were when the
        /// card was created.
        /// </summary>
        void Copy(object sender, RoutedEventArgs e)
        {
            ElementsControl.CopyToClipboard(this.asText);
        }
    }
}

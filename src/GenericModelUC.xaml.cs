/*
 * Builds a properties card for a generic model element. The constructor reads the element's id,
 * computed volume, comment and mark into a key/value dictionary and reports a count and the raw
 * volume to ElementsControl. It then lays each entry out as a two-column grid row, where the id
 * row is a hyperlink that selects the element in Revit and every row is also written to asText as
 * a tab-separated line. A MaterialUC spanning both columns goes below the rows, its text is
 * appended to asText, and the header button copies asText to the clipboard.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Prop_plus
{
    /// <summary>
    /// Interaction logic for GenericModelUC.xaml
    /// </summary>
    public partial class GenericModelUC : UserControl
    {
        /// <summary>
        /// Keys are translation keys used as row labels. The dictionary is filled before
        /// InitializeComponent and only read afterwards.
        /// </summary>
        private Dictionary<string, string> values = new();
        /// <summary>
        /// Clipboard text, built row by row in the constructor and ending with the material text.
        /// </summary>
        public string asText = "";
        public GenericModelUC(Element element, int index)
        {
            UIApplication uiapp = ElementsControl.uiapp;
            UIDocument uidoc = uiapp.ActiveUIDocument;
            values["id"] = element.Id.ToString();
            // The displayed volume is in cubic metres with three decimals, while the total
            // reported below uses the unconverted internal value.
            values["volume"] = Utils.ToM3(element.get_Parameter(BuiltInParameter.HOST_VOLUME_COMPUTED).AsDouble()).ToString("0.000 m3");
            values["comment"] = element.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS).AsValueString();
            values["identifiant"] = element.get_Parameter(BuiltInParameter.ALL_MODEL_MARK).AsValueString();
            ElementsControl.AddValue("genericmodel_count", 1);
            ElementsControl.AddValue("genericmodel_total_volume", element.get_Parameter(BuiltInParameter.HOST_VOLUME_COMPUTED).AsDouble());
            // Named XAML elements can be used only after this call.
            InitializeComponent();
            title.Text = Utils.Up(I18N.t("generic_model")) + " #" + (index + 1).ToString();
            title.Background = UIThemeManager.CurrentTheme == UITheme.Dark ? Settings.HeaderBackgroundDark : Settings.HeaderBackgroundLight;

            // Lets the template's image be found by name. Without this call the icon block is
            // skipped.
            paperclipButton.ApplyTemplate();

            if (paperclipButton.Template.FindName("buttonIcone", paperclipButton) is System.Windows.Controls.Image buttonIcon)
            {
                buttonIcon.Source = UIThemeManager.CurrentTheme == UITheme.Dark ? new BitmapImage(new System.Uri(Utils.GetPath("Resources\\paper_clip_16.png"))) : new BitmapImage(new System.Uri(Utils.GetPath("Resources\\paper_clip_light_16.png")));
                buttonIcon.Width = 16;
                buttonIcon.Height = 16;
                buttonIcon.Stretch = System.Windows.Media.Stretch.Uniform;
                buttonIcon.HorizontalAlignment = HorizontalAlignment.Right;
                buttonIcon.Margin = new Thickness(0, -10, 10, 0);
            }
            paperclipButton.Background = UIThemeManager.CurrentTheme == UITheme.Dark ? Settings.HeaderBackgroundDark : Settings.HeaderBackgroundLight;
            paperclipButton.BorderThickness = new Thickness(0);
            int row = 0;
            foreach (KeyValuePair<string, string> entry in values)
            {
                RowDefinition newRow = new()
                {
                    Height = new GridLength(20)
                };
                valuesContainer.RowDefinitions.Add(newRow);
                System.Windows.Controls.TextBlock valueName = new()
                {
                    Text = Utils.Up(I18N.t(entry.Key))
                };
                System.Windows.Controls.Grid.SetRow(valueName, row);
                valuesContainer.Children.Add(valueName);
                System.Windows.Controls.TextBlock valueValue = new();
                if (entry.Key == "id")
                {
                    Hyperlink link = new();
                    link.Inlines.Add(entry.Value);
                    // A non-numeric id gets no click handler.
                    if (long.TryParse(entry.Value, out long result))
                    {
                        link.Click += (sender, e) =>
                        {
                            // Replaces the Revit selection with this element alone, in the
                            // document captured at construction.
                            uidoc.Selection.SetElementIds(new List<ElementId>() { new(long.Parse(entry.Value)) });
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
                // Any value with two or more space-separated tokens writes only its first two, as
                // separate tab columns. For example, "2.500 m3" gives label, tab, "2.500", tab,
                // "m3", while a three-word comment keeps only its first two words. A null value
                // gives one empty token.
                string[] tokens = entry.Value?.Split(" ") ?? [""];
                if (tokens.Length > 1)
                {
                    asText += $"{Utils.Up(I18N.t(entry.Key))}\t{tokens[0]}\t{tokens[1]}\n";
                }
                else
                {
                    asText += $"{Utils.Up(I18N.t(entry.Key))}\t{tokens[0]}\n";
                }
                row++;
            }
            RowDefinition materialRowDefinition = new()
            {
                Height = GridLength.Auto,
            };
            // Auto height lets the material block size to its contents, and the block spans both
            // columns.
            valuesContainer.RowDefinitions.Add(materialRowDefinition);
            MaterialUC materialComponent = new MaterialUC(element);
            System.Windows.Controls.Grid.SetRow(materialComponent, row + 1);
            System.Windows.Controls.Grid.SetColumnSpan(materialComponent, 2);
            valuesContainer.Children.Add(materialComponent);
            asText += materialComponent.GetAsText();
        }
        /// <summary>
        /// Copies asText as the constructor built it.
        /// </summary>
        private void Copy(object sender, RoutedEventArgs e)
        {
            ElementsControl.CopyToClipboard(asText);
        }
    }
}

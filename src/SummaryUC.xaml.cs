/*
 * Builds the summary panel from the shared totals in ElementsControl.values. Each category that is
 * enabled in the persisted CATS setting and has totals gets a title in column 0, with one
 * key/value row per matching key in columns 1 and 2. A materials summary spanning the table
 * follows. GetValues selects keys by prefix, FormatValue turns each raw number into a value and a
 * unit, and AddKeyValues returns the next free row so sections stack. In parallel the static
 * summaryAsText is rebuilt for Copy.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.UI;

namespace Prop_plus
{
    public partial class SummaryUC : UserControl
{
    /// <summary>
    /// Static, so it is shared by all instances; each new SummaryUC clears it before rebuilding.
    /// </summary>
    public static string summaryAsText { get; set; }
    public SummaryUC()
        {
        summaryAsText = "";
        // CATS holds a comma-separated list of enabled categories, e.g. "walls,stairs", matched as
        // whole items.
        List<string> cats = Persistence.GetValues()["CATS"].Split(",").ToList();
        InitializeComponent();
        int line = 0;
        table.Background = UIThemeManager.CurrentTheme == UITheme.Dark? Settings.SummaryBackgroundDark : Settings.SummaryBackgroundLight;
        title.Text = Prop_plus.Utils.Up(I18N.t("summary"));
        title.Background = UIThemeManager.CurrentTheme == UITheme.Dark ? Settings.HeaderBackgroundDark : Settings.HeaderBackgroundLight;
        paperclipButton.ApplyTemplate();
        if (paperclipButton.Template.FindName("buttonIcone", paperclipButton) is System.Windows.Controls.Image img)
        {
            img.Source = UIThemeManager.CurrentTheme == UITheme.Dark
                ? new System.Windows.Media.Imaging.BitmapImage(new System.Uri(Prop_plus.Utils.GetPath("Resources\\paper_clip_16.png")))
                : new System.Windows.Media.Imaging.BitmapImage(new System.Uri(Prop_plus.Utils.GetPath("Resources\\paper_clip_light_16.png")));
            img.Width = 16;
            img.Height = 16;
            img.Stretch = System.Windows.Media.Stretch.Uniform;
            img.HorizontalAlignment = HorizontalAlignment.Right;
            img.Margin = new Thickness(0, -10, 10, 0);
        }
        paperclipButton.Background = UIThemeManager.CurrentTheme == UITheme.Dark? Settings.HeaderBackgroundDark : Settings.HeaderBackgroundLight;
        paperclipButton.BorderThickness = new Thickness(0);
        line++;

        RowDefinition row = new RowDefinition();
        row.Height = GridLength.Auto;
        table.RowDefinitions.Add(row);
        // A section appears only when its category is enabled and its count key has been posted to
        // ElementsControl.values.
        if (cats.Contains("walls") && ElementsControl.values.ContainsKey("wall_count"))
            {
                Dictionary<string,double> values = GetValues("wall");
                AddTitle("walls", line);
                line = AddKeyValues(values, line);
            }
            if (cats.Contains("floors") && ElementsControl.values.ContainsKey("floor_count"))
            {
                Dictionary<string,double> values = GetValues("floor");
                AddTitle("floors", line);
                line = AddKeyValues(values, line);
            }
            if (cats.Contains("columns") && ElementsControl.values.ContainsKey("column_count"))
            {
                Dictionary<string,double> values = GetValues("column");
                AddTitle("columns", line);
                line = AddKeyValues(values, line);
            }
            // Foundations are split into three groups by key prefix, all shown once
            // foundation_count exists; a group with no keys still shows a single number row of 0.
            if (cats.Contains("foundations") && ElementsControl.values.ContainsKey("foundation_count"))
            {
                Dictionary<string,double> raftValues = GetValues("raft");
                AddTitle("rafts", line);
                line = AddKeyValues(raftValues, line);
                Dictionary<string,double> wallFoundationValues = GetValues("wallfoundation");
                AddTitle("wall_foundations", line);
                line = AddKeyValues(wallFoundationValues, line);
                Dictionary<string,double> columnFoundationValues = GetValues("columnfoundation");
                AddTitle("column_foundations", line);
                line = AddKeyValues(columnFoundationValues, line);
            }
            if (cats.Contains("stairs") && ElementsControl.values.ContainsKey("stair_count"))
            {
                Dictionary<string,double> values = GetValues("stair");
                AddTitle("stairs", line);
                line = AddKeyValues(values, line);
            }
            if (cats.Contains("generic_models") && ElementsControl.values.ContainsKey("genericmodel_count"))
            {
                Dictionary<string,double> values = GetValues("genericmodel");
                AddTitle("generic_models", line);
                line = AddKeyValues(values, line);
            }




    // The materials summary comes after all sections, spans all three columns, and its text is
    // appended last.
    RowDefinition rowMaterials = new RowDefinition();
    rowMaterials.Height = GridLength.Auto;
    table.RowDefinitions.Add(rowMaterials);
    line++;


    MaterialsSummaryUC materialsUC = new MaterialsSummaryUC(ElementsControl.materials);
    Grid.SetRow(materialsUC, line);
    Grid.SetColumnSpan(materialsUC, 3);
    table.Children.Add(materialsUC);
    summaryAsText += materialsUC.GetAsText();


    }

    /// <summary>
    /// Click handler that copies the static summary text.
    /// </summary>
    private void Copy(object sender, RoutedEventArgs e)
    {
        ElementsControl.CopyToClipboard(summaryAsText);
    }

    /// <summary>
    /// Ajoute les valeurs en KeyValues
    /// </summary>
    /// <returns>The running value of lines in table</returns>
    private int AddKeyValues(Dictionary<string,double> values, int firstLine)
    {
        int line = firstLine;
        foreach (var entry in values)
        {
            RowDefinition row = new RowDefinition();
            table.RowDefinitions.Add(row);
            TextBlock keyBlock = new TextBlock();
            keyBlock.Text = Prop_plus.Utils.Up(I18N.t(entry.Key));
            Grid.SetRow(keyBlock, line);
            Grid.SetColumn(keyBlock, 1);
            table.Children.Add(keyBlock);
            TextBlock valueBlock = new TextBlock();
            valueBlock.Text = string.Join(" ", FormatValue(entry));
            Grid.SetRow(valueBlock, line);
            Grid.SetColumn(valueBlock, 2);
            table.Children.Add(valueBlock);
            // The text line starts with a tab so the first entry follows the title AddTitle just
            // wrote, e.g. STAIRS\tSTAIR_COUNT\t3\t then a newline. Later entries leave the title
            // column empty.
            string[] parts = FormatValue(entry);
        
            summaryAsText += $"\t{Utils.Up(I18N.t(entry.Key))}\t{parts[0]}\t{parts[1]}\n";
            
            line++;
        }

        return line;
    }

    private void AddTitle(string title, int line)
    {
        TextBlock block = new TextBlock();
        block.Text = Prop_plus.Utils.Up(I18N.t(title));
        block.Padding = new Thickness(5, 0, 10, 0);
        block.TextWrapping = TextWrapping.Wrap;
        Grid.SetRow(block, line);
        Grid.SetColumn(block, 0);
        table.Children.Add(block);
        // No tab or newline here: the title becomes the first column of the line AddKeyValues
        // writes next.
        summaryAsText += $"{Utils.Up(I18N.t(title))}";
    }

    private Dictionary<string, double> GetValues(string prefix)
    {
        Dictionary<string, double> values = new Dictionary<string, double>();
        foreach (var entry in ElementsControl.values)
        {
            // Matching on the prefix plus an underscore keeps "wall" from picking up
            // wallfoundation_ keys.
            if (entry.Key.StartsWith(prefix + "_"))
            {
                values[entry.Key] = entry.Value;
            }
        }
        // An empty group returns number = 0 so the section still shows one row.
        if (values.Count == 0)
        {
            values.Add("number", 0);
        }
        return values;
    }

    private string[] FormatValue(KeyValuePair<string,double> value)
    {
        string key = value.Key;
        double d = value.Value;
        // Checks run in this order on substrings of the key, so a key containing both "area" and
        // "volume" counts as an area. Area, volume and length are converted with three decimals,
        // and counts are rounded to whole numbers. Anything else, such as the number fallback,
        // uses default formatting. The last two have an empty unit, so the displayed text ends
        // with a space.
        if (key.Contains("area")){
            return [Prop_plus.Utils.ToM2(d).ToString("0.000"), "m2"];
        }
        else if (key.Contains("volume")){
            return [Prop_plus.Utils.ToM3(d).ToString("0.000"), "m3"];
        }
        else if (key.Contains("length")){
            return [Prop_plus.Utils.ToM(d).ToString("0.000"), "m"];
        }
        else if (key.Contains("count")){
            return [d.ToString("0"), ""];
        }
        else{
            return [d.ToString(), ""];
        }
    }
}
}

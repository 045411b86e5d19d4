/*
 * Stacks a summary control first, then every control from each category list in the dictionary's
 * enumeration order. A 10-unit empty Border follows each category control as spacing.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Prop_plus
{
    /// <summary>
    /// Logica di interazione per PropertiesUC.xaml
    /// </summary>
    public partial class PropertiesUC : UserControl, IComponentConnector
    {
        public PropertiesUC(Dictionary<string, List<UserControl>> categories)
        {
            InitializeComponent();

            //summary first
            SummaryUC summary = new ();
            // The summary gets no spacer after it.
            this.properties.Children.Add(summary);
            

            foreach (var category in categories)
            {
                // A category with no controls adds neither content nor a spacer.
                if (category.Value.Count > 0)
                {
                    foreach (var item in category.Value)
                    {
                        this.properties.Children.Add(item);

                        var space = new Border();
                        space.Height = 10;
                        this.properties.Children.Add(space);
                    }
                    
                }
            }
        }
    }
}

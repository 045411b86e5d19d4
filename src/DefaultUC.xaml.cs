/*
 * Placeholder panel that, after loading its XAML, shows the application name and version joined by
 * a dot.
 */
using System.Windows.Controls;

namespace Prop_plus
{
    /// <summary>
    /// Interaction logic for DefaultUC.xaml
    /// </summary>
    public partial class DefaultUC : UserControl
    {
        public DefaultUC()
        {
            InitializeComponent();
            this.appLogo.Text = Settings.APP_NAME + '.' + Settings.APP_VERSION;
        }
    }
}

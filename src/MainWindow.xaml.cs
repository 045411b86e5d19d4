/*
 * Page hosted as Revit's dockable pane. It colours itself for the current theme and starts with
 * the default panel. Each SetContent call replaces the single child of its container with a new
 * panel. SetupDockablePane gives this page to Revit and docks it on the right.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Autodesk.Revit.UI;
using Prop_plus;
namespace Prop_plus
{
    public partial class MainWindow : Page, IDockablePaneProvider
    {
        public MainWindow()
        {
            UITheme theme = UIThemeManager.CurrentTheme;

            InitializeComponent();

            // Themes other than Dark and Light keep the colours defined in XAML.
            if(theme == UITheme.Dark)
            {
                this.Background = Settings.BackgroundDark;
                this.Foreground = Settings.ForegroundDark;
            } else if (theme == UITheme.Light)
            {
                this.Background = Settings.BackgroundLight;
                this.Foreground = Settings.ForegroundLight;
            }

            DefaultUC defaultUC = new DefaultUC();
            container.Children.Add(defaultUC);
        }
        

        /// <summary>
        /// The container is cleared first so only one panel is ever shown. elements is read only
        /// for Properties, which is why other callers pass null.
        /// </summary>
        public void SetContent(ContentType contentType, Dictionary<string, List<UserControl>> elements)
        {
            container.Children.Clear();
            
            if(contentType == ContentType.About)
            {
                var aboutUC = new AboutUC();
                container.Children.Add(aboutUC);
            } 
            else if (contentType == ContentType.Settings)
            {
                var settingsUC = new SettingsUC();
                container.Children.Add(settingsUC);
            }
            else if (contentType == ContentType.Properties)
            {
                var propertiesUC = new PropertiesUC(elements);
                container.Children.Add(propertiesUC);
            } else
            {
                var defaultUC = new DefaultUC();
                container.Children.Add(defaultUC);
            }
        }

        /// <summary>
        /// Revit calls this while registering the pane; it supplies this same page as the pane
        /// content.
        /// </summary>
        public void SetupDockablePane( DockablePaneProviderData data)
        {
            data.FrameworkElement = this;
            data.InitialState = new Autodesk.Revit.UI.DockablePaneState
            {
                DockPosition = DockPosition.Right
            };
        }
        
        
    }
}

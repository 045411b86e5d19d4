/*
 * Builds the add-in's ribbon: a tab, one panel, and three push buttons. The buttons run the
 * open/close, settings and about commands, found by class name in this assembly. Labels and
 * tooltips come from I18N. Each icon is chosen from the current UI theme, and every theme other
 * than Dark gets the light icon.
 */
using System.Reflection;
using System.Windows.Media.Imaging;
using Autodesk.Revit.UI;

namespace Prop_plus
{
    class Ribbon
    {
        private UIControlledApplication application;

        public Ribbon(UIControlledApplication application)
        {
            this.application = application;
        }

        public void CreateRibbon()
        {
            string tabName = Settings.TAB_NAME;
            string panelName = Settings.APP_NAME;
            string assembly = Assembly.GetExecutingAssembly().Location;
            Autodesk.Revit.UI.UITheme theme = Autodesk.Revit.UI.UIThemeManager.CurrentTheme;

            // Creating the tab throws when it cannot be made, for example when a tab with this
            // name already exists. The error is ignored so the panel can still be added to that
            // tab.
            try
            {
                application.CreateRibbonTab(tabName);
            }
            catch { }

            try
            {
                RibbonPanel panel = application.CreateRibbonPanel(tabName, panelName);

                // The last argument is the full class name Revit instantiates on click, so
                // renaming Prop_plus.AppCommand without updating this string breaks the button.
                PushButtonData button = new PushButtonData("open_close", I18N.t("open_close"), assembly, "Prop_plus.AppCommand");
                button.ToolTip = I18N.t("open_close_tooltip");

                if (theme == Autodesk.Revit.UI.UITheme.Dark)
                {
                    button.LargeImage = new BitmapImage(new System.Uri(Utils.GetPath("Resources\\window.png")));
                }
                else if (theme == Autodesk.Revit.UI.UITheme.Light)
                {
                    button.LargeImage = new BitmapImage(new System.Uri(Utils.GetPath("Resources\\window_light.png")));
                }
                else
                {
                    button.LargeImage = new BitmapImage(new System.Uri(Utils.GetPath("Resources\\window_light.png")));
                }

                panel.AddItem(button);

                // Items added after the slide-out, here settings and about, go in the panel's
                // expandable lower section instead of its main row.
                panel.AddSlideOut();

                PushButtonData settings = new PushButtonData("settings", I18N.t("settings"), assembly, "Prop_plus.SettingsCommand");

                if (theme == Autodesk.Revit.UI.UITheme.Dark)
                {
                    settings.LargeImage = new BitmapImage(new System.Uri(Utils.GetPath("Resources\\settings_user.png")));
                }
                else if (theme == Autodesk.Revit.UI.UITheme.Light)
                {
                    settings.LargeImage = new BitmapImage(new System.Uri(Utils.GetPath("Resources\\settings_user_light.png")));
                }
                else
                {
                    settings.LargeImage = new BitmapImage(new System.Uri(Utils.GetPath("Resources\\settings_user_light.png")));
                }

                panel.AddItem(settings);

                PushButtonData about = new PushButtonData("about", I18N.t("about"), assembly, "Prop_plus.AboutCommand");
                if (theme == Autodesk.Revit.UI.UITheme.Dark)
                {
                    about.LargeImage = new BitmapImage(new System.Uri(Utils.GetPath("Resources\\about.png")));
                }
                else if (theme == Autodesk.Revit.UI.UITheme.Light)
                {
                    about.LargeImage = new BitmapImage(new System.Uri(Utils.GetPath("Resources\\about_light.png")));
                }
                else
                {
                    about.LargeImage = new BitmapImage(new System.Uri(Utils.GetPath("Resources\\about_light.png")));
                }
                panel.AddItem(about);
            }
            catch (System.Exception ex)
            {
                // Any failure while building the panel or loading an icon is shown to the user
                // instead of escaping from CreateRibbon.
                TaskDialog.Show(Settings.APP_NAME, ex.Message);
            }
        }
    }
}

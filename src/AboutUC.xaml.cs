/*
 * Builds the About panel. It loads the logo from the application's resource folder and fills in
 * the name, version and author from Settings. It also sets the translated description and a
 * contact link.
 */
using System;
using System.Windows.Controls;
using System.IO;
using Autodesk.Revit.UI;

namespace Prop_plus
{
    /// <summary>
    /// Interaction logic for AboutUC.xaml
    /// </summary>
    public partial class AboutUC : UserControl
    {

        public AboutUC()
        {

            string path = Settings.APP_DIRECTORY;

            // The named XAML elements (logo, appName, description, contact) exist only after
            // InitializeComponent, so they are filled in after this call.
            InitializeComponent();

            var logoBitmap = new System.Windows.Media.Imaging.BitmapImage();
            logoBitmap.BeginInit();
            logoBitmap.UriSource = new System.Uri(GetPath(path, "Resources\\logo.png"));
            logoBitmap.EndInit();
            this.logo.Source = logoBitmap;

            this.appName.Text = $"{Settings.APP_NAME}.{Settings.APP_VERSION} © {Settings.AUTHOR_NAME}";
            this.description.Text = I18N.t("app_description");
            this.contact.NavigateUri = new System.Uri("https://" + Settings.AUTHOR_URL);
            this.contactText.Text = Settings.AUTHOR_URL;
        }

        /// <summary>
        /// Joins the process working directory, the given directory and the relative file. If
        /// directoryPath is rooted, Path.Combine drops the working-directory part.
        /// </summary>
        private string GetPath(string directoryPath, string relativeFilePath)
        {
            return Path.Combine(Environment.CurrentDirectory, directoryPath, relativeFilePath);
        }
    }
}

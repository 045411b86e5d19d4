/*
 * Settings panel with a language selector and one checkbox per Settings.CATEGORIES key, filled
 * from the values Persistence returns. The save button stores "LANG=" and "CATS=" entries through
 * Persistence.Save and applies the new language at once. Every click then resets the dockable
 * window's content.
 */
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Prop_plus
{
    /// <summary>
    /// Logica di interazione per SettingsUC.xaml
    /// </summary>
    public partial class SettingsUC : UserControl, IComponentConnector
    {
        public SettingsUC()
        {
            InitializeComponent();
            var values = Persistence.GetValues();

            this.title.Text = Utils.Up(I18N.t("settings"));
            this.languageTitle.Text = Utils.Up(I18N.t("language"));

            //languages
            List<string> langs = [];
            int i = 0;
            int index = 0;
            // The list follows enum order, and OnClick maps SelectedIndex back through
            // Enum.GetValues in that same order, so the two must stay aligned. index stays 0 if no
            // value matches the current language.
            foreach (Language l in Enum.GetValues(typeof(Language)))
            {
                langs.Add(I18N.t(l.ToString()));
                if (I18N.CurrentLanguage == l)
                {
                    index = i;
                }
                i++;
            }
            this.languages.ItemsSource = langs;
            this.languages.SelectedIndex = index;

            //categories
            List<string> displayedCategories = values["CATS"].Split(',').ToList();

            var cats = Settings.CATEGORIES;

            this.categoryTitle.Text = Utils.Up(I18N.t("categories"));

            categories.Children.Clear();            
            
            foreach (var category in cats)
            {
                var checkBox = new CheckBox();
                checkBox.Content = Utils.Up(I18N.t(category.Key));
                // The local foreground is cleared and then set again from the current Revit theme.
                checkBox.ClearValue(Control.ForegroundProperty);
                // Tag holds the untranslated key, and OnClick saves that key rather than the
                // displayed text.
                checkBox.Tag = category.Key;
                if (UIThemeManager.CurrentTheme == UITheme.Dark)
                {
                    checkBox.Foreground = Settings.ForegroundDark;                    
                }
                else
                {
                    checkBox.Foreground = Settings.ForegroundLight;
                }

                // The saved CATS value is split on commas and compared by exact key, so "A,B"
                // checks only the boxes whose keys are A and B.
                if (displayedCategories.Contains(category.Key))
                {
                    checkBox.IsChecked = true;
                }

                this.categories.Children.Add(checkBox);      
            }

            //save
            this.button.Content = I18N.t("save");
        }

        public void OnClick(object sender, RoutedEventArgs e)
        {
            string name = (sender as Button).Tag.ToString();

            // Only the button tagged "save" writes settings; every click still reaches the content
            // reset at the end.
            if (name.Equals("save"))
            {
                List<string> save = [];

                //languages
                Language l = Enum.GetValues<Language>()[this.languages.SelectedIndex];
                save.Add("LANG=" + l.ToString());
                I18N.SetLanguage(l);

                //categories
                var children = this.categories.Children;
                List<string> checkedCategories = [];

                // An exception while reading the checkboxes is swallowed, and the categories
                // collected before it are still saved.
                try
                {
                    foreach (var checkBox in children)
                    {
                        var item = checkBox as CheckBox;
                        if (item != null)
                        {
                            if (item.IsChecked == true)
                            {
                                // If Tag.ToString() returns null, a single space is stored
                                // instead.
                                checkedCategories.Add(item.Tag.ToString() ?? " ");
                            }
                        }


                    }
                }
                catch { }                

                save.Add("CATS=" + string.Join(",",checkedCategories));

                Persistence.Save(save);
            }

            // This runs for any button, after saving when the button was the save button.
            DockablePaneProvider.m_dockableWindow.SetContent(ContentType.Default, null);
        }
    }
}

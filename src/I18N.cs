using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic.FileIO;

namespace Prop_plus
{
    /// <summary>
    /// All state is static; the constructor reloads the saved language and replaces the shared
    /// dictionary.
    /// </summary>
    public class I18N
    {
        private static Dictionary<string, string> dictionary = new Dictionary<string, string>();

        public static Language CurrentLanguage { get; private set; }

        private static Autodesk.Revit.UI.UIControlledApplication application { get; set; }

        public I18N()
        {
            CurrentLanguage = GetSavedLanguage();
            dictionary = loadLanguage(CurrentLanguage);
        }

        /// <summary>
        /// A key with no entry comes back unchanged, so a missing translation shows the key instead
        /// of failing.
        /// </summary>
        public static string t(string key)
        {
            if (dictionary.ContainsKey(key))
            {
                return dictionary[key];
            }
            return key;
        }

        /*
        * Sets the current Autodesk.Revit.UI.UIControlledApplication for I18N class
        * 
        * Used to update Ribbon user interface
        * 
        * @parameter  app the Autodesk.Revit.UI.UIControlledApplication
        */
        public static void SetApplication(Autodesk.Revit.UI.UIControlledApplication app)
        {
            application = app;
        }

        /*
        * Sets the user selected language in the I18N class.
        * 
        * This function loads new language dictionary and updates the Ribbon user interface.
        * 
        * @parameter  language the new language of the user.
        * 
        */
        public static void SetLanguage(Language language)
        {
            // Picking the current language again returns early, so nothing is reloaded and the
            // ribbon is not touched.
            if (language == CurrentLanguage)
            {
                return;
            }
            CurrentLanguage = language;
            dictionary.Clear();
            dictionary = loadLanguage(language);
            // Without SetApplication, only the dictionary changes and ribbon labels keep their old
            // text.
            if (application != null)
            {
                foreach (Autodesk.Revit.UI.RibbonPanel panel in application.GetRibbonPanels(Settings.TAB_NAME))
                {
                    if (panel.Name == Settings.APP_NAME)
                    {
                        foreach (var item in panel.GetItems())
                        {
                            if (item is Autodesk.Revit.UI.PushButton pushButton)
                            {
                                // The button's Name is its translation key.
                                string itemName = pushButton.Name;
                                pushButton.ItemText = I18N.t(itemName);
                            }
                        }
                    }
                }
            }
        }

        /*
        * Gets the language previously saves in the setting.txt
        * 
        * @returns The current language.
        */
        private static Language GetSavedLanguage()
        {
            try
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Utils.GetPath("Resources\\settings.txt"));
                using (StreamReader reader = new StreamReader(path))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // Only a line of exactly "LANG=" plus two capital letters counts, and the
                        // first one wins. Letters that are not a Language name, a missing file or
                        // a read error all give EN.
                        if (Regex.IsMatch(line, @"^LANG=[A-Z]{2}$"))
                        {

                            // Offset 5 skips the "LANG=" prefix.
                            return Enum.TryParse(line.Substring(5, 2), out Language l) ? l : Language.EN;
                        }
                    }
                }
            }
            catch
            {
                return Language.EN;
            }
            return Language.EN;
        }

        /*
        * Load the all the strings of the interface in the selected language.
        * 
        * @parameter  language the selected language of the user.
        * 
        * @reutrns A dictionary containing all texts in the selected language.
        */
        private static Dictionary<string, string> loadLanguage(Language language)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            using (TextFieldParser parser = new TextFieldParser(Utils.GetPath("Resources\\i18n.csv")))
            {
                parser.TextFieldType = FieldType.Delimited;
                parser.SetDelimiters(";");
                while (!parser.EndOfData)
                {
                    string[] row = parser.ReadFields();
                    if (row.Length == 0)
                        continue;

                    string key = row[0];
                    string value = "";

                    // Column 0 holds the key, then FR, DE and EN in that order. A row too short
                    // for the chosen column maps the key to an empty string, so t then returns ""
                    // rather than the key.
                    if (language == Language.FR && row.Length > 1)
                        value = row[1];
                    else if (language == Language.DE && row.Length > 2)
                        value = row[2];
                    else if (language == Language.EN && row.Length > 3)
                        value = row[3];

                    // A repeated key keeps the value from its last row.
                    dictionary[key] = value;
                }
            }

            return dictionary;
        }

    }
}

/*
 * Holds the add-in's shared constants: ribbon and pane identifiers, and the install directory that
 * Utils.GetPath resolves resources against. It also holds the Revit categories keyed by lower-case
 * name and the dark and light brushes used by the panels. Every member is public static and
 * writable, so reassigning one changes it for every later reader.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Color = System.Windows.Media.Color;

namespace Prop_plus
{
    public  static class Settings
    {
        public static string TAB_NAME = "NORTHWIND";
        public static string APP_NAME = "Prop+";
        public static string APP_VERSION = "2026";
        public static string AUTHOR_NAME = "Northwind Studio";
        public static string AUTHOR_URL = "www.northwind.example";
        public static Guid PANE_ID = new Guid("4bcf0503-658c-4718-921a-ec98e86200de");
        /// <summary>
        /// This path is rooted, so Path.Combine in Utils.GetPath discards the current directory
        /// placed before it.
        /// </summary>
        public static string APP_DIRECTORY = "C:\\Program Files\\Northwind\\Prop+";

        /// <summary>
        /// The dictionary uses the default case-sensitive comparer, so a lookup of "Walls" would
        /// not find the "walls" entry.
        /// </summary>
        public static Dictionary<string, BuiltInCategory> CATEGORIES = new Dictionary<string, BuiltInCategory>{
            {"walls", BuiltInCategory.OST_Walls},
            {"floors", BuiltInCategory.OST_Floors},
            {"stairs", BuiltInCategory.OST_Stairs},
            {"columns", BuiltInCategory.OST_Columns},
            {"foundations", BuiltInCategory.OST_StructuralFoundation},
            {"generic_models", BuiltInCategory.OST_GenericModel},
        };

        /// <summary>
        /// Colours come in Dark/Light pairs, chosen by comparing UIThemeManager.CurrentTheme with
        /// Dark, as WallUC does for its header.
        /// </summary>
        public static SolidColorBrush BackgroundDark = new SolidColorBrush(Color.FromRgb(59, 68, 83));
        public static SolidColorBrush ForegroundDark = new SolidColorBrush(Color.FromRgb(245, 245, 245));

        public static SolidColorBrush BackgroundLight = new SolidColorBrush(Color.FromRgb(255, 255, 255));
        public static SolidColorBrush ForegroundLight = new SolidColorBrush(Color.FromRgb(0, 0, 0));

        public static SolidColorBrush HeaderBackgroundDark = new SolidColorBrush(Color.FromRgb(34, 41, 51));
        public static SolidColorBrush HeaderBackgroundLight = new SolidColorBrush(Color.FromRgb(230, 230, 230));

        public static SolidColorBrush SummaryBackgroundDark = new SolidColorBrush(Color.FromRgb(44, 52, 64));
        public static SolidColorBrush SummaryBackgroundLight = new SolidColorBrush(Color.FromRgb(242, 242, 242));

        public static SolidColorBrush Link = new SolidColorBrush(Color.FromRgb(86, 156, 214));
    }
}

/*
 * Two public enums with no logic: content kinds and three language codes.
 */
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Prop_plus
{
    public enum ContentType
    {
        Default,
        About,
        Settings,
        Properties
    }

    public enum Language { EN, FR, DE }
}

/*
 * Reads and writes the add-in's settings as a text file of key=value lines in the application
 * directory. GetValues returns an empty dictionary when the file is absent. Save joins the given
 * lines with newlines and rewrites the file only if it already exists.
 */
using System.Collections.Generic;
using System.IO;

namespace Prop_plus
{
    class Persistence
    {
        public static Dictionary<string, string> GetValues()
        {
            Dictionary<string, string> settings = new Dictionary<string, string>();
            string settingsFile = Utils.GetPath("Resources\\settings.txt");
            if (File.Exists(settingsFile))
            {
                foreach (string line in File.ReadAllLines(settingsFile))
                {
                    if (!string.IsNullOrWhiteSpace(line) && line.Contains('='))
                    {
                        // Splitting at the first '=' only lets the value itself contain '='. A
                        // repeated key keeps its last value.
                        var parts = line.Split(new[] { '=' }, 2);
                        string key = parts[0].Trim();
                        string value = parts[1].Trim();

                        settings[key] = value;
                    }
                }
            }
            return settings;
        }

        public static void Save(List<string> values)
        {
            string settingsFile = Utils.GetPath("Resources\\settings.txt");
            if (File.Exists(settingsFile))
            {
                File.WriteAllText(settingsFile, string.Join("\n", values.ToArray()));
            }
        }
    }
}

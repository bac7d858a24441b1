/*
 * Stores user settings as name=value lines in a user.config file under Util.GetLocalPath, and
 * serves as the SettingsProvider behind the .NET settings classes. GetPropertyValues and
 * SetPropertyValues pass each property to LoadValue or SaveValue. Each of those works out the file
 * path again, creating the folder if needed, and re-reads the whole file on every call. All public
 * members swallow exceptions. A failed read gives an empty string or an empty collection, and a
 * failed write is silently dropped.
 */
namespace LordeRex
{
    using GarviNix.Utility;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.IO;
    using System.Reflection;
    using Util = GarviNix.Utility.Util;

    public class CustomSettingsProvider : SettingsProvider
    {
        public override string ApplicationName
        {
            // The getter always reports the executing assembly's simple name, and assignments are
            // ignored.
            get { return Assembly.GetExecutingAssembly().GetName().Name; }
            set { }
        }

        public override string Name
        {
            get { return "CustomSettingsProvider"; }
        }

        public override void Initialize(string name, System.Collections.Specialized.NameValueCollection config)
        {
            try
            {
                // The passed name is replaced by the fixed Name, and any exception from the base
                // initialization is discarded.
                base.Initialize(this.Name, config);
            }
            catch (Exception)
            {
            }
        }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection properties)
        {
            try
            {
                var propertyValues = new SettingsPropertyValueCollection();

                foreach (SettingsProperty property in properties)
                {
                    // Values are returned as serialized strings and marked not dirty, so the
                    // settings base class deserializes them itself.
                    var propertyValue = new SettingsPropertyValue(property) { IsDirty = false, SerializedValue = this.LoadValue(property) };
                    propertyValues.Add(propertyValue);
                }

                return propertyValues;
            }
            catch (Exception)
            {
                // A failure on any one property throws away every value loaded so far.
                return new SettingsPropertyValueCollection();
            }
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection values)
        {
            try
            {
                foreach (SettingsPropertyValue value in values)
                {
                    // Each value causes a full read and rewrite of the file, so n values cost n
                    // rewrites.
                    this.SaveValue(value);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        ///  Path of the file where the settings are stored under the local folder.
        /// </summary>
        private string GetSettingsFilePath()
        {
            try
            {
                var localFolder = Util.GetLocalPath();

                if (Directory.Exists(localFolder) == false)
                {
                    Directory.CreateDirectory(localFolder);
                }

                return Path.Combine(localFolder, "user.config");
            }
            catch (Exception)
            {
                // File.Exists is false for this path, so LoadValue falls back to the default.
                return string.Empty;
            }
        }

        /// <summary>
        /// Loads the value for specified setting from the settings file.
        /// </summary>
        public string LoadValue(SettingsProperty property)
        {
            try
            {
                var settingsFilePath = this.GetSettingsFilePath();
                if (File.Exists(settingsFilePath))
                {
                    // Open the file, read the lines & look for our setting
                    foreach (string line in File.ReadAllLines(settingsFilePath))
                    {
                        // This is a case-sensitive prefix test on the name plus '='. For property
                        // "Theme", the line "ThemeName=Dark" does not match, while "ThemeName"
                        // does match and yields "Dark". The first matching line wins.
                        if (line.StartsWith(property.Name + "="))
                            return line.Substring(property.Name.Length + 1);
                    }
                }
                // With no file or no matching line, the property's default is returned as text. A
                // null default throws and ends in the catch below, which returns empty.
                return property.DefaultValue.ToString();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Saves the value for specified setting to the settings file.
        /// </summary>
        public void SaveValue(SettingsPropertyValue value)
        {
            try
            {
                var settingsFilePath = this.GetSettingsFilePath();
                var settingsLines = new List<string>();
                if (File.Exists(settingsFilePath))
                {
                    settingsLines.AddRange(File.ReadAllLines(settingsFilePath));
                }

                var lineFound = false;
                for (var i = 0; i < settingsLines.Count; i++)
                {
                    // Only the first line with this name is rewritten. This matches LoadValue,
                    // which also reads the first match.
                    if (settingsLines[i].StartsWith(value.Name + "="))
                    {
                        settingsLines[i] = value.Name + "=" + value.SerializedValue;
                        lineFound = true;
                        break;
                    }
                }

                if (lineFound == false)
                {
                    // A new name is appended after all existing lines, so their order is kept.
                    settingsLines.Add(value.Name + "=" + value.SerializedValue);
                }

                // The full list of lines is written back in one call.
                SecureFile.WriteAllLines(settingsFilePath, settingsLines);
            }
            catch (Exception)
            {
            }
        }
    }
}

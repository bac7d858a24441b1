/*
 * Stores application settings as name=value lines in one user.config file, reading and rewriting
 * it one property at a time. GetPropertyValues calls LoadValue for each property, and LoadValue
 * rescans the file on every call. SetPropertyValues calls SaveValue for each value; SaveValue
 * reads the whole file, replaces or appends one line, then writes everything back through
 * SecureFile. Every method catches its own exceptions, so a failure shows up as an empty
 * collection, an empty string or a skipped save rather than as an error.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using GarviNix.Utility;

namespace BriveDor.Properties
{
    internal class CustomSettingsProvider : SettingsProvider
    {
        public override string ApplicationName
        {
            get
            {
                // The setter discards assignments, so the name always comes from the executing
                // assembly's simple name.
                return Assembly.GetExecutingAssembly().GetName().Name;
            }
            set { }
        }

        public override string Name
        {
            get { return "CustomSettingsProvider"; }
        }

        public override void Initialize(string name, NameValueCollection config)
        {
            try
            {
                // The fixed Name is passed instead of the name argument, so the provider always
                // registers under "CustomSettingsProvider".
                base.Initialize(Name, config);
            }
            catch (Exception)
            {
                // Ignore initialization errors
            }
        }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection properties)
        {
            try
            {
                var values = new SettingsPropertyValueCollection();
                
                foreach (SettingsProperty property in properties)
                {
                    // SerializedValue carries the raw file text, which the settings infrastructure
                    // deserializes to the property's type; IsDirty false marks freshly loaded
                    // values as unchanged.
                    var value = new SettingsPropertyValue(property)
                    {
                        IsDirty = false,
                        SerializedValue = LoadValue(property)
                    };
                    
                    values.Add(value);
                }
                
                return values;
            }
            catch (Exception)
            {
                // One failure discards every value loaded so far and returns an empty collection.
                return new SettingsPropertyValueCollection();
            }
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection values)
        {
            try
            {
                foreach (SettingsPropertyValue value in values)
                {
                    // Each value does its own full read-modify-write of the file, so n values cost
                    // n reads and n writes; SaveValue catches its own errors, so later values are
                    // still saved.
                    SaveValue(value);
                }
            }
            catch (Exception)
            {
                // Ignore save errors
            }
        }

        private string GetSettingsFilePath()
        {
            try
            {
                var basePath = Util.GetLocalPath();
                
                if (!Directory.Exists(basePath))
                {
                    // The directory is created here so that the first save has somewhere to write.
                    Directory.CreateDirectory(basePath);
                }
                
                return Path.Combine(basePath, "user.config");
            }
            catch (Exception)
            {
                // File.Exists is false for an empty path, so LoadValue then falls back to the
                // default value.
                return string.Empty;
            }
        }

        private string LoadValue(SettingsProperty property)
        {
            try
            {
                var filePath = GetSettingsFilePath();
                
                if (File.Exists(filePath))
                {
                    var lines = File.ReadAllLines(filePath);
                    
                    foreach (var line in lines)
                    {
                        // Matching on the name plus "=" keeps "Size" from matching a "SizeMode="
                        // line, and the first match wins; "Theme=Dark=1" read for Theme yields
                        // "Dark=1".
                        if (line.StartsWith(property.Name + "="))
                        {
                            return line.Substring(property.Name.Length + 1);
                        }
                    }
                }
                
                // A null DefaultValue throws here, and the catch then returns an empty string.
                return property.DefaultValue.ToString();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        private void SaveValue(SettingsPropertyValue value)
        {
            try
            {
                var filePath = GetSettingsFilePath();
                var lines = new List<string>();
                
                if (File.Exists(filePath))
                {
                    lines.AddRange(File.ReadAllLines(filePath));
                }
                
                bool found = false;
                
                for (int i = 0; i < lines.Count; i++)
                {
                    // Only the first matching line is replaced, and the break leaves any later
                    // duplicates unchanged.
                    if (lines[i].StartsWith(value.Name + "="))
                    {
                        // A null SerializedValue writes "Name=" with an empty value.
                        lines[i] = value.Name + "=" + value.SerializedValue?.ToString();
                        found = true;
                        break;
                    }
                }
                
                if (!found)
                {
                    // New names go at the end, so existing lines keep their order.
                    lines.Add(value.Name + "=" + value.SerializedValue?.ToString());
                }
                
                SecureFile.WriteAllLines(filePath, lines);
            }
            catch (Exception)
            {
                // Ignore save errors
            }
        }
    }
}

using System;
using System.IO;
using System.Windows;
using System.Xml.Linq;

namespace DralaTec.UserPreferences
{
    /// <summary>
    /// The main window's size, place and state, kept between runs (an XML file in the user's
    /// application data folder); a new instance reads the saved values.
    /// </summary>
    public class UserPreferences
    {
        private static readonly string FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "id_win", "UserPreferences.xml");

        public double WindowHeight { get; set; }
        public double WindowWidth { get; set; }
        public double WindowTop { get; set; }
        public double WindowLeft { get; set; }
        public WindowState WindowState { get; set; }
        public WindowStartupLocation StartUpLocation { get; set; }

        public UserPreferences()
        {
            WindowHeight = 640;
            WindowWidth = 960;
            WindowTop = 100;
            WindowLeft = 100;
            WindowState = WindowState.Normal;
            StartUpLocation = WindowStartupLocation.CenterScreen;
            try
            {
                if (!File.Exists(FilePath))
                    return;
                XElement saved = XElement.Load(FilePath);
                WindowHeight = (double?)saved.Element("Height") ?? WindowHeight;
                WindowWidth = (double?)saved.Element("Width") ?? WindowWidth;
                WindowTop = (double?)saved.Element("Top") ?? WindowTop;
                WindowLeft = (double?)saved.Element("Left") ?? WindowLeft;
                WindowState state;
                if (Enum.TryParse((string)saved.Element("State"), out state))
                    WindowState = state == WindowState.Minimized ? WindowState.Normal : state;
                WindowStartupLocation location;
                if (Enum.TryParse((string)saved.Element("StartUpLocation"), out location))
                    StartUpLocation = location;
            }
            catch (Exception)
            {
                // Unreadable preferences leave the defaults.
            }
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            new XElement("UserPreferences",
                new XElement("Height", WindowHeight),
                new XElement("Width", WindowWidth),
                new XElement("Top", WindowTop),
                new XElement("Left", WindowLeft),
                new XElement("State", WindowState),
                new XElement("StartUpLocation", StartUpLocation)).Save(FilePath);
        }
    }
}

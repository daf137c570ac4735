using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Plugin.EvteTor
{
    /// <summary>
    /// Licensinnehavaren, som den står i licensfilen i Cydemex PS-mappen: en rad
    /// "Licensinnehavare=namn" och en rad "Kundnummer=nummer".
    /// </summary>
    public class Customer
    {
        public Customer(string licenseFile)
        {
            if (!File.Exists(licenseFile))
            {
                return;
            }

            foreach (string line in File.ReadAllLines(licenseFile))
            {
                string[] parts = line.Split(new char[] { '=' }, 2);
                if (parts.Length < 2)
                {
                    continue;
                }
                if (parts[0].Trim() == "Licensinnehavare")
                {
                    Name = parts[1].Trim();
                }
                else if (parts[0].Trim() == "Kundnummer")
                {
                    Number = parts[1].Trim();
                }
            }
        }

        [DisplayName("Licensinnehavare")]
        public string Name { get; private set; }

        [DisplayName("Kundnummer")]
        public string Number { get; private set; }
    }

    public class VideoInformation
    {
        public VideoInformation(Screen screen)
        {
            Name = screen.DeviceName;
            Resolution = screen.Bounds.Width + " x " + screen.Bounds.Height;
            BitsPerPixel = screen.BitsPerPixel;
            Primary = screen.Primary;
        }

        [DisplayName("Skärm")]
        public string Name { get; private set; }

        [DisplayName("Upplösning")]
        public string Resolution { get; private set; }

        [DisplayName("Färgdjup (bitar)")]
        public int BitsPerPixel { get; private set; }

        [DisplayName("Primär")]
        public bool Primary { get; private set; }
    }

    public class EnvironmentVariable
    {
        public EnvironmentVariable(string name, string value)
        {
            Name = name;
            Value = value;
        }

        [DisplayName("Namn")]
        public string Name { get; private set; }

        [DisplayName("Värde")]
        public string Value { get; private set; }
    }

    public class DriveInformation
    {
        public DriveInformation(DriveInfo drive)
        {
            Name = drive.Name;
            Type = drive.DriveType.ToString();
            FileSystem = drive.DriveFormat;
            Size = drive.TotalSize / (1024 * 1024);
            FreeSpace = drive.AvailableFreeSpace / (1024 * 1024);
        }

        [DisplayName("Enhet")]
        public string Name { get; private set; }

        [DisplayName("Typ")]
        public string Type { get; private set; }

        [DisplayName("Filsystem")]
        public string FileSystem { get; private set; }

        [DisplayName("Storlek (MB)")]
        public long Size { get; private set; }

        [DisplayName("Ledigt (MB)")]
        public long FreeSpace { get; private set; }
    }

    public class Printer
    {
        public Printer(string name)
        {
            Name = name;
        }

        [DisplayName("Skrivare")]
        public string Name { get; private set; }
    }

    public class Framework
    {
        public Framework(string name, RegistryKey key)
        {
            Name = name;
            Version = System.Convert.ToString(key.GetValue("Version"));
            ServicePack = System.Convert.ToString(key.GetValue("SP"));
        }

        [DisplayName("Namn")]
        public string Name { get; private set; }

        [DisplayName("Version")]
        public string Version { get; private set; }

        [DisplayName("Service Pack")]
        public string ServicePack { get; private set; }
    }

    public class OdbcDriver
    {
        public OdbcDriver(string name, string status)
        {
            Name = name;
            Status = status;
        }

        [DisplayName("Drivrutin")]
        public string Name { get; private set; }

        [DisplayName("Status")]
        public string Status { get; private set; }
    }

    public class ProgramFile
    {
        public ProgramFile(FileInfo file)
        {
            Name = file.Name;
            Version = FileVersionInfo.GetVersionInfo(file.FullName).FileVersion;
            Size = file.Length;
            LastChanged = file.LastWriteTime;
        }

        [DisplayName("Fil")]
        public string Name { get; private set; }

        [DisplayName("Version")]
        public string Version { get; private set; }

        [DisplayName("Storlek (byte)")]
        public long Size { get; private set; }

        [DisplayName("Ändrad")]
        public System.DateTime LastChanged { get; private set; }
    }
}

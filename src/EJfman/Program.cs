/*
 * Provides the application's shared state and helpers, then starts the main window. A fixed table
 * maps three-letter codes to a hardware revision and a model name. The registry helpers read and
 * write values under a subkey of a caller-chosen root. The XML helpers read and write any
 * serializable type, and Main only sets up WinForms and runs FormMain.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Win32;
using Normevio;

namespace EJfman
{
    /// <summary>
    /// The members take underlying values 0 to 11 in declared order.
    /// </summary>
    public enum ECR_Hardware
    {
        TR_A03,
        TR_A09,
        TR_A20,
        TR_A20_07,
        TR_A21,
        TR_A21_27,
        TR_A13,
        TR_A13_02,
        TR_A13_08,
        TR_A14,
        TR_A23,
        TR_A25
    };

    static class Program
    {
        /// <summary>
        /// Each of these static fields is shared by every caller and starts with the value shown
        /// here.
        /// </summary>
        public static string fp_serial = "";
        public static string country = "GR";
        public static decimal start_range = 1;
        public static decimal end_range = 1;
        /// <summary>
        /// Lookups use the default case-sensitive string comparer, and the indexer throws
        /// KeyNotFoundException for an unlisted code.
        /// </summary>
        public static readonly Dictionary<string, ECR_Info> ECR_HardwareList = new Dictionary<string, ECR_Info>()
        {
            { "DCH", new ECR_Info() { Hardware = ECR_Hardware.TR_A03, Model = "DCR E-CASH" } },
            { "FFV", new ECR_Info() { Hardware = ECR_Hardware.TR_A09, Model = "DCR EasyJ-Online" } },
            { "CFQ", new ECR_Info() { Hardware = ECR_Hardware.TR_A20, Model = "IP CASH" } },
            { "MCR", new ECR_Info() { Hardware = ECR_Hardware.TR_A20_07, Model = "IP CASH II" } },
            { "CCV", new ECR_Info() { Hardware = ECR_Hardware.TR_A21, Model = "IP SMART" } },
            { "PCR", new ECR_Info() { Hardware = ECR_Hardware.TR_A21_27, Model = "IP SMART II" } },
            { "FFC", new ECR_Info() { Hardware = ECR_Hardware.TR_A13, Model = "Norma EJ Net" } },
            { "DLZ", new ECR_Info() { Hardware = ECR_Hardware.TR_A13_02, Model = "Norma EJ Net II" } },
            { "TRM", new ECR_Info() { Hardware = ECR_Hardware.TR_A13_08, Model = "Norma EJ Net III" } },
            { "CCA", new ECR_Info() { Hardware = ECR_Hardware.TR_A14, Model = "Norma i-Touch" } },
            { "CFV", new ECR_Info() { Hardware = ECR_Hardware.TR_A23, Model = "Norma Plus" } },
            { "DSR", new ECR_Info() { Hardware = ECR_Hardware.TR_A25, Model = "Norma Eco" } }
        };

        public const string reg_base = @"SOFTWARE\Normevio\ECR";
        public const string reg_recent = @"RecentFilesEFT";
        /// <summary>
        /// Returns null when the subkey or the value is missing, or when opening or reading throws
        /// for any reason. Callers therefore cannot tell a failure from an absent value.
        /// </summary>
        public static object ReadRegistry(RegistryKey root_key, string path, string value)
        {
            try
            {
                // OpenSubKey opens the key read-only, and the using block closes it before the
                // result is returned.
                using (RegistryKey user_root = root_key.OpenSubKey(path))
                {
                    if (user_root != null)
                    {
                        return user_root.GetValue(value);
                    }
                }
            }
            catch { }
            return null;
        }
        /// <summary>
        /// CreateSubKey opens the key if it exists and creates it if not, so it is writable either
        /// way. Unlike ReadRegistry, any exception reaches the caller.
        /// </summary>
        public static void WriteRegistry(RegistryKey root_key, string path, string value_name, object value, RegistryValueKind kind)
        {
            using (RegistryKey user_root = root_key.CreateSubKey(path))
            {
                user_root.SetValue(value_name, value, kind);
            }
        }
        /// <summary>
        /// Exceptions from opening or parsing the file reach the caller whatever throw_err is. The
        /// flag only governs a readable file whose root element does not match T.
        /// </summary>
        public static T ImportXML<T>(string filePath, bool throw_err = true) where T : class
        {
            using (StreamReader streamReader = new StreamReader(filePath))
            using (XmlReader reader = XmlReader.Create(streamReader))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                // CanDeserialize checks whether the first element matches what the serializer for
                // T expects.
                if (serializer.CanDeserialize(reader))
                {
                    return (T)serializer.Deserialize(reader);
                }
            }
            if (throw_err)
            {
                throw new Exception(string.Format("Invalid data on file: {0}", Path.GetFileName(filePath)));
            }
            return null;
        }
        /// <summary>
        /// A null object writes nothing and creates no file. Otherwise XmlWriter.Create replaces
        /// any existing file at filePath.
        /// </summary>
        public static void Export2XML<T>(this T o, string filePath)
        {
            if (o != null)
            {
                using (XmlWriter writer = XmlWriter.Create(filePath))
                {
                    // The serializer is built from the compile-time type T, not from the runtime
                    // type of o.
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    serializer.Serialize(writer, o);
                }
            }
        }
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // This must run before any window is created, or the controls keep the classic look.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // This blocks on the message loop until FormMain closes, and then Main returns.
            Application.Run(new FormMain());
        }
    }
}

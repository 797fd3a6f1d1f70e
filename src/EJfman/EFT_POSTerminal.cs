/*
 * Holds one payment terminal's settings as public read-write properties with a parameterless
 * constructor, which is the shape XmlSerializer needs.
 */
using System.Xml.Serialization;

namespace EJfman
{
    public class EFT_POSTerminal
    {
        public int Number { get; set; }
        public  string DisplayName { get; set; }
        public  string IPAddress { get; set; }
        public  int Port { get; set; }
        public bool Var2 { get; set; }
        public  string TID { get; set; }
        public  string MasterKey { get; set; }
        public  bool Middleware { get; set; }
        public string ACQ { get; set; }

        /// <summary>
        /// Sets all five strings to empty rather than null; Number and Port stay zero and both
        /// flags stay false.
        /// </summary>
        public EFT_POSTerminal()
        {
            TID = "";
            IPAddress = "";
            MasterKey = "";
            DisplayName = "";
            ACQ = "";
            Middleware = false;
        }
    }
}

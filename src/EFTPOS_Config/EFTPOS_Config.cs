 /*
  * Holds one EFT/POS terminal's settings as a plain data object. The constructor sets every string
  * to empty and every flag to false, so no string property starts as null.
  */
 namespace EFTPOS_Config
{
    public class EFT_POSTerminal
    {
        public int Number { get; set; }
        public string DisplayName { get; set; }
        public string IPAddress { get; set; }
        public int Port { get; set; }
        public bool Var2 { get; set; }
        public string TID { get; set; }
        public string MasterKey { get; set; }
        public bool Middleware { get; set; }
        public string ACQ { get; set; }
       /// <summary>
       /// Number is not set here and keeps its default of zero, the same value Port is given
       /// explicitly.
       /// </summary>
       public EFT_POSTerminal()
        {
            DisplayName = string.Empty;
            IPAddress = string.Empty;
            Port = 0;
            Var2 = false;
            TID = string.Empty;
            MasterKey = string.Empty;
            Middleware = false;
            ACQ = string.Empty;
        }
    }
 
}

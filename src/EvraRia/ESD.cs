namespace EvraRia
{
 using System;
 using System.Collections;
 using System.Collections.Generic;
 using System.Linq;
 using System.Text;
 using System.Net;
 using System.Net.Sockets;
 using System.Globalization;
 using System.Threading;
 using System.IO.Ports;
 using System.Text.RegularExpressions;

 /// <summary>
 /// Class for ECR Device
 /// </summary>
 public class ESD : IDisposable
 {
  public bool            useDebugOutput   = false;

  /// <summary>
  /// Define if communication is via USB/COM Port or TCP Socket
  /// </summary>
  private bool           TCPConnection    = false;

  private ESDStatus      last_status      = null;

  public int             last_baud        = 0;
  public string          last_port        = String.Empty;
  public string          last_tcp_ip      = String.Empty;
  public string          last_tcp_password= String.Empty;

  /// <summary>
  /// 外部设置，指令发送次数
  /// </summary>
  public int             retries          = 5;

  /// <summary>
  /// 超时时间
  /// </summary>
  private int            rw_timeout       = 3000;

  /// <summary>
  /// 检测是否连线没有超时时间，而是内部发送5次指令超时时间和
  /// </summary>
  private int            ping_timeout     = 500;

  public static Encoding TextEncoding;

  private const int      TCP_DEFAULT_PORT        = 8000;
  private const byte     TCP_PASS_NOT_ACCEPTED   = 0x69; //105
  private const byte     TCP_OTHER_CLIENT        = 0x70; //112
  private const byte     TCP_PASS_WRONG          = 0x71; //113
  private const byte     STX = 0x02;           /* Start Of TeXt */
  private const byte     ETX = 0x03;           /* End Of TeXt */
  private const byte     ACK = 0x06;           /* ACKnowledge */
  private const byte     NAK = 0x15;           /* Negative AcKnowledge */
  private const byte     CAN = 0x18;           /* Cancel */
  private const byte     ENQ = 0x05;           /* Enquiry */

  public delegate void LogEventHandler(string data, LogEventType type);
  public static event LogEventHandler PortLog = null;
  public ESDStatus Status { get { return last_status; } }
  readonly Dictionary<string, ECR_Hardware> DeviceHardware = new Dictionary<string, ECR_Hardware>()
    {
     {"FFC", ECR_Hardware.TR_A13},  //Norma EJ Net                  14
     {"DLZ", ECR_Hardware.TR_A13},  //Norma EJ Net II    
     {"CCA", ECR_Hardware.TR_A14},  //Norma i-Touch  
     {"CFV", ECR_Hardware.TR_A23},  //Norma Plus   
     {"DSR", ECR_Hardware.TR_A25}   //Norma Eco  
    };
  readonly Dictionary<string, string> DeviceModel = new Dictionary<string, string>()
    {
     {"FFC", "Norma EJ Net"},
     {"DLZ", "Norma EJ Net II"},
     {"CCA", "Norma i-Touch"},
     {"CFV", "Norma Plus"},
     {"DSR", "Norma Eco"},
   };

  /// <summary>
  /// Create ESD object to work with Normevio printer
  /// </summary>
  public ESD()
  {
   TextEncoding = System.Text.Encoding.GetEncoding(1253);
  }

  private DateTime s2dt(string s, string format)
  {
   return DateTime.ParseExact(s, format, CultureInfo.InvariantCulture);
  }

  private decimal s2d(string s)
  {
   return decimal.Parse(s, NumberStyles.Any, NumberFormatInfo.InvariantInfo);
  }

  /// <summary>
  /// The option field is a flag string. Position 2 means allowed and position 4 means limited,
  /// matching the strings written by ProgPLU. Allowed is checked first.
  /// </summary>
  private OptionPLUUserPrice ParseOptionPrice(string s)
  {
   if (s.Substring(2, 1) == "1")
    return OptionPLUUserPrice.Allowed;
   else if (s.Substring(4, 1) == "1")
    return OptionPLUUserPrice.Limited;
   else
    return OptionPLUUserPrice.Forbidden;
  }

  /// <summary>
  /// Find device
  /// </summary>
  /// <param name="PortName">Returns the port name</param>
  /// <param name="PortSpeed">Returns the speed of port</param>
  /// <returns></returns>
  public bool FindDevice(out string PortName, out int PortSpeed)
  {
   PortName = "";
   PortSpeed = 0;

   bool success = false;
   // The last known port and speed are tried first, which skips the full scan when the device has
   // not moved.
   if (!string.IsNullOrEmpty(last_port) && last_baud != 0)
    success = is_find(last_port, last_baud);
   if (success)
   {
    PortName = last_port;
    PortSpeed = last_baud;
   }
   else
   {
    ArrayList port_list = new ArrayList();
    foreach (string p in SerialPort.GetPortNames())
     port_list.Add(Regex.IsMatch(p, @"^COM\d+$") ? p : p.Remove(p.Length - 1, 1));
    string[] PortNames = (string[])port_list.ToArray(typeof(string));
    int[] PortSpeeds = new int[] { 9600, 19200, 38400, 57600, 115200 };

    // Both loops run from the end of the lists, so later ports and higher speeds are probed first.
    // For each port, 115200 is tried before 9600.
    for (int i = PortNames.Length - 1; i >= 0; i--)
    {
     for (int y = PortSpeeds.Length - 1; y >= 0; y--)
     {
      // Assignment inside the condition is intentional, so success reflects the last probe.
      if (success = is_find(PortNames[i], PortSpeeds[y]))
      {
       PortName = PortNames[i];
       PortSpeed = PortSpeeds[y];
       break;
      }
     }
     if (success)
      break;
    }
   }

   if (success)
   {
    // The paper feed is sent while the found port is still open. The port is closed afterwards, so
    // the caller has to reopen it.
    PaperFeed();
    ClosePort();
   }
   return success;
  }

  private bool is_find(string PortName, int PortSpeed)
  {
   try
   {
    OpenSerialPortConnection(PortName, PortSpeed);
    // A single ping attempt per port and speed keeps the scan short. Any exception closes the port
    // and counts as not found.
    return Ping(false, 1) == ESDError.SUCCESS;
   }
   catch
   {
    ClosePort();
   }
   return false;
  }

  /// <summary>
  /// Open serial port
  /// </summary>
  /// <param name="serialPort">The name of port. &quot;USB:&quot; for USB printers.</param>
  /// <param name="baudRate">The baudrate of conection</param>
  /// <exception cref="Exception">Exception</exception>
  /// <exception cref="ESDException">文本编码错误</exception>
  public void OpenSerialPortConnection(string serialPort, int baudRate)
  {
   CloseSocket();
   TCPConnection = false;

   OpenPort(serialPort, baudRate);
  }

  /// <summary>
  /// Open TCP connection to device via TCP/IP connection
  /// </summary>
  /// <param name="ip">The IP Address of device</param>
  /// <param name="password">Password for TCP connection</param>
  /// <exception cref="Exception">Exception</exception>
  /// <exception cref="ESDException">文本编码错误</exception>
  public void OpenTCPConnection(string ip, string password)
  {
   OpenTCPConnection(ip, ESD.TCP_DEFAULT_PORT, password);
  }

  /// <summary>
  /// Open TCP connection to device via TCP/IP connection
  /// </summary>
  /// <param name="ip">The IP Address of device</param>
  /// <param name="port">Port for TCP connection</param>
  /// <param name="password">Password for TCP connection</param>
  /// <exception cref="Exception">Exception</exception>
  /// <exception cref="ESDException">Exception</exception>
  public void OpenTCPConnection(string ip, int port, string password)
  {
   ClosePort();
   TCPConnection = true;

   try { OpenSocket(ip, port, password); }
   catch { CloseSocket(); throw; }
  }

  /// <summary>
  /// Close the connection for communication with device (also close port or socket)
  /// </summary>
  public void CloseConnection()
  {
   if (TCPConnection)
   {
    CloseSocket();
   }
   else
   {
    ClosePort();
   }
  }

  /// <summary>
  /// Test if port is open
  /// </summary>
  /// <returns>Returns &quot;true&quot; if port is open</returns>
  public bool ConnectionOpened()
  {
   return TCPConnection ? IsSocketOpen() : IsPortOpen();
  }

  /// <summary>
  /// Discards data from the serial driver's receive buffer
  /// </summary>
  /// <exception cref="ESDException">PORT_NOT_OPEN, SOCKET_NOT_OPEN</exception>
  public void DiscardInBuffer()
  {
   if (TCPConnection)
   {
    if (!IsSocketOpen())
     throw new ESDException(ESDError.SOCKET_NOT_OPEN);
    int available = socket.Client.Available;
    if (available > 0)
    {
     byte[] tmp_buf = new byte[available];
     socket.Client.Receive(tmp_buf);
    }
   }
   else
   {
    if (!IsPortOpen())
     throw new ESDException(ESDError.PORT_NOT_OPEN);
    port.DiscardInBuffer();
   }
  }

  /// <summary>
  /// Synchronously reads one byte from the port or socket
  /// </summary>
  /// <returns>The byte that was read</returns>
  /// <exception cref="ESDException">PORT_NOT_OPEN, SOCKET_NOT_OPEN</exception>
  public int ReadByte()
  {
   if (!TCPConnection)
   {
    if (!IsPortOpen())
     throw new ESDException(ESDError.PORT_NOT_OPEN);
    return port.ReadByte();
   }
   else
   {
    if (!IsSocketOpen())
     throw new ESDException(ESDError.SOCKET_NOT_OPEN);
    byte[] rb = new byte[1];
    int count = Read(rb, 0, rb.Length);
    return (count == 1) ? rb[0] : -1;
   }
  }

  /// <summary>
  /// Reads a number of bytes from the SerialPort or socket input buffer and writes those bytes into a byte array at the specified offset
  /// </summary>
  /// <param name="buffer">The byte array to read</param>
  /// <param name="offset">The offset in the buffer array to begin writing</param>
  /// <param name="count">The number of bytes to read</param>
  /// <returns>The number of bytes read</returns>
  /// <exception cref="ESDException">PORT_NOT_OPEN, SOCKET_NOT_OPEN</exception>
  public int Read(byte[] buffer, int offset, int count)
  {
   if (!TCPConnection)
   {
    if (!IsPortOpen())
     throw new ESDException(ESDError.PORT_NOT_OPEN);
    return port.Read(buffer, offset, count);
   }
   else
   {
    if (!IsSocketOpen())
     throw new ESDException(ESDError.SOCKET_NOT_OPEN);

    DateTime start = DateTime.Now;
    // Polls for up to ReceiveTimeout ms and returns 0 on expiry, so callers see an empty read
    // rather than an exception. ReadByte turns that into -1.
    while (socket.Available == 0 && DateTime.Now.Subtract(start).TotalMilliseconds < socket.ReceiveTimeout)
     Thread.Sleep(1);
    if (socket.Available == 0)
     return 0;
    // Reads no more than count bytes even if more are buffered. The rest stays on the socket for
    // the next read.
    int available = (socket.Available > count ? count : socket.Available);
    byte[] tmp_buf = new byte[available];
    int num_of_read = socket.Client.Receive(tmp_buf);
    Array.Copy(tmp_buf, 0, buffer, offset, num_of_read);
    return num_of_read;
   }
  }

  /// <summary>
  /// Write a specified number of bytes to the SerialPort object or socket using data from a buffer
  /// </summary>
  /// <param name="buffer">Byte array that contains the data to write to the port</param>
  /// <param name="offset">The zero-based byte offset in the buffer parameter at which to begin copying bytes to the port</param>
  /// <param name="count">The number of bytes to read</param>
  /// <exception cref="ESDException">PORT_NOT_OPEN, SOCKET_NOT_OPEN</exception>
  public void Write(byte[] buffer, int offset, int count)
  {
   if (!TCPConnection)
   {
    if (!IsPortOpen())
     throw new ESDException(ESDError.PORT_NOT_OPEN);
    port.Write(buffer, offset, count);
   }
   else
   {
    if (!IsSocketOpen())
     throw new ESDException(ESDError.SOCKET_NOT_OPEN);
    if (offset == 0 && count == buffer.Length)
     socket.Client.Send(buffer);
    else
    {
     byte[] tmp_buf = new byte[count];
     Array.Copy(buffer, offset, tmp_buf, 0, count);
     socket.Client.Send(tmp_buf);
    }
   }
  }

  #region SerialPort

  /// <summary>
  /// Get serial port
  /// </summary>
  public SerialPort port;

  /// <summary>
  /// Returns a value indicating the open or closed status of the port
  /// </summary>
  /// <returns>true if the serial port is open; otherwise, false. The default is false.</returns>
  public bool IsPortOpen()
  {
   return port != null && port.IsOpen;
  }

  /// <summary>
  /// Gets the port for communications, including but not limited to all available COM ports
  /// </summary>
  public string PortName
  {
   get
   {
    return port.PortName;
   }
  }

  /// <summary>
  /// Gets the serial baud rate
  /// </summary>
  public int BaudRate
  {
   get
   {
    return port.BaudRate;
   }
  }

  /// <summary>
  /// Open/Init Port
  /// </summary>
  /// <param name="port_name">Contains the name of port that will be used</param>
  /// <param name="baud_rate">Contains the baud rate that will be used</param>
  /// <returns>TRUE/FALSE</returns>
  /// <exception cref="UnauthorizedAccessException">The port is already open.-or- The port is in an invalid state. -or-An attempt to set the state of the underlying port failed. For example, the parameters passed from the SerialPort object were invalid.</exception>
  private void OpenPort(string port_name, int baud_rate)
  {
   // A different port or speed forces a close even if the current port is open. Otherwise an
   // already-open port is reused unchanged.
   if (port_name != last_port || baud_rate != last_baud)
    ClosePort();

   if (IsPortOpen())
    return;

   port = new SerialPort(port_name, baud_rate);
   port.ReadTimeout = rw_timeout;
   port.WriteTimeout = rw_timeout;
   if (useDebugOutput)
   {
    Console.WriteLine("[{0}] Open Serial Port <> [{1}, {2}]", DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"), port.PortName, port.BaudRate);
   }
   port.Open();

   // Records the values actually applied to the opened port, which FindDevice uses as its
   // fast-path candidate.
   last_port = PortName;
   last_baud = BaudRate;
  }

  /// <summary>
  /// Close(Deinit) COM/USART port
  /// </summary>  
  public void ClosePort()
  {
   if (port != null)
   {
    try
    {
     if (port.IsOpen)
     {
      if (useDebugOutput)
      {
       Console.WriteLine("[{0}] Close Serial Port <> [{1}, {2}]", DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"), port.PortName, port.BaudRate);
      }
      port.Close();
     }
	 } catch {}
    port = null;
   }
  }
 
  /// <summary>
  /// Dispose port, socket objects
  /// </summary>
  public void Dispose()
  {
   ClosePort();
   CloseSocket();
   // port is already null after ClosePort, so this Dispose call does not run when a port was open.
   if (port != null)
   {
    port.Dispose();
   }
  }

  #endregion SerialPort

  #region Socket

  /// <summary>
  /// Get socket
  /// </summary>
  private TcpClient socket;

  /// <summary>
  /// Returns a value indicating the open or closed status of the socket
  /// </summary>
  /// <returns>true if the socket is open; otherwise, false</returns>
  public bool IsSocketOpen()
  {
   return socket != null && socket.Connected;
  }

  /// <summary>
  /// Open/Init Socket
  /// </summary>
  /// <param name="ip">The ip address of device</param>
  /// <param name="_tcp_port">Contains the port that will be used</param>
  /// <param name="password">Contain the password that will be used</param>
  /// <exception cref="Exception">Exception</exception>
  /// <exception cref="ESDException">Exception</exception>
  private void OpenSocket(string ip, int _tcp_port, string password)
  {
   // A changed IP or password drops the existing session. The 100 ms pause comes before
   // reconnecting.
   if (ip != last_tcp_ip || password != last_tcp_password)
   {
    CloseSocket();
    Thread.Sleep(100);
   }

   if (IsSocketOpen())
    return;

   IPAddress serv_ip = null;
   if (!IPAddress.TryParse(ip, out serv_ip))
    throw new Exception("Error parsing IP address!");

   socket = new TcpClient();

   // Stored before Connect, so a failed connect still leaves these values and a later call with
   // the same values will try again.
   last_tcp_ip = serv_ip.ToString();
   last_tcp_password = password;

   socket.SendTimeout = rw_timeout;
   socket.ReceiveTimeout = rw_timeout;

   if (useDebugOutput)
   {
    if (String.IsNullOrEmpty(last_tcp_password))
    {
     Console.WriteLine("[{0}] Open TCP Socket <> [{1}]", DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"), last_tcp_ip);
    }
    else
    {
     Console.WriteLine("[{0}] Open TCP Socket <> [{1}, ********]", DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"), last_tcp_ip);
    }
   }

   socket.Connect(serv_ip, _tcp_port);

   // Handshake: ENQ is sent in a loop. The first ACK is answered with CAN and the ENQ is repeated,
   // and only the second ACK completes the connection. NOT_ACCEPTED asks for the password, which
   // is sent once; a second NOT_ACCEPTED means it was rejected.
   bool first_ack = true;
   bool pass_sent = false;
   while (true)
   {
    if (useDebugOutput)
    {
     Console.WriteLine(String.Format("==> {0:X2}", ENQ));
    }
    Write(new byte[] { ENQ }, 0, 1);
    int response = ReadByte();
    if (useDebugOutput)
    {
     Console.WriteLine(String.Format("<== {0:X2}", response));
    }

    switch ((byte)response)
    {
     case TCP_OTHER_CLIENT:
      {
       if (useDebugOutput)
        Console.WriteLine("-device occupied by other client.");
       throw new Exception("Device occupied by other client.");
      }
     case TCP_PASS_WRONG:
      {
       if (useDebugOutput)
        Console.WriteLine("-wrong connection password.");
       throw new Exception("Wrong connection password."); ;
      }
     case TCP_PASS_NOT_ACCEPTED:
      {
       // Checks the stored password, which was set from the password argument just above.
       if (String.IsNullOrEmpty(last_tcp_password))
       {
        throw new Exception("Please enter a password!");
       }

       byte[] bytes_pass = TextEncoding.GetBytes(password);
       socket.Client.Send(bytes_pass);

       // PASS WRONG
       if (pass_sent)
       {
        if (useDebugOutput)
         Console.WriteLine("-wrong connection password.");
        throw new Exception("Wrong connection password."); ;
       }
       else
       {
        if (useDebugOutput)
        {
         Console.WriteLine("-device waiting for password...");
         Console.WriteLine("-send password...");
         Console.WriteLine("==> ********");
        }
       }
       pass_sent = true;
      } break;
     case ACK:
      {
       if (first_ack)
       {
        if (useDebugOutput)
        {
         Console.WriteLine(String.Format("==> {0:X2}", CAN));
        }
        Write(new byte[] { CAN }, 0, 1);
        first_ack = false;
        continue;
       }
       else
       {
        if (useDebugOutput)
         Console.WriteLine("-a connection has been established.\r\n");
        return;
       }
      }
     // Any other reply, including -1 from a read timeout, ends the handshake with a
     // TimeoutException.
     default:
      throw new TimeoutException();
    }
   }
  }

  /// <summary>
  /// Close/Deinit Socket
  /// </summary>
  public void CloseSocket()
  {
   if (socket != null)
   {
    try
    {
     if (socket.Connected)
     {
      if (useDebugOutput)
      {
       if (String.IsNullOrEmpty(last_tcp_password))
       {
        Console.WriteLine("[{0}] Close TCP Socket <> [{1}]", DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"), last_tcp_ip);
       }
       else
       {
        Console.WriteLine("[{0}] Close TCP Socket <> [{1}, ********]", DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"), last_tcp_ip);
       }
      }
      socket.Close();
     }
	 } catch {}
    socket = null;
   }
  }

  #endregion Socket

  /// <summary>
  /// Direct command 'w/1/1' - Feed and cut paper partialy
  /// </summary>
  public void PaperFeed()
  {
   DirectCommand("w/1/1");
  }

  /// <summary>
  /// Read Serial Number
  /// </summary>
  public string ReadSerialNumber()
  {
   string[] arr = SendCommandGetArray('/', "a");
   if (arr != null)
   {
    // The result is field 2 followed by field 0. GetDeviceInfo takes its first three characters as
    // the model key.
    return arr[2] + arr[0]; //Device Firmware14401001
   }
   return String.Empty;
  }

  /// <summary>
  /// Read Version
  /// </summary>
  /// <returns></returns>
  public VersionRes ReadVersion()
  {
   string[] s_arr = SendCommandGetArray('/', "v/t");
   // Any reply that does not have exactly two fields returns null. GetDeviceInfo then reports
   // Build as -1.
   if (s_arr.Length != 2)
    return null;
   int k = 0;
   return new VersionRes { Version = s_arr[k++], Build = Int32.Parse(s_arr[k++]) };
  }

  /// <summary>
  /// Read device info
  /// </summary>
  /// <returns></returns>
  public DeviceInfoRes GetDeviceInfo()
  {
   VersionRes version = ReadVersion();
   string serialNumber = ReadSerialNumber();
   // An unknown or short prefix gives UNKNOWN hardware and an empty model.
   string model = serialNumber.Length >= 3 ? serialNumber.Substring(0, 3) : "";
   return new DeviceInfoRes
   {
    Version = version == null ? null : version.Version,
    Build = version == null ? -1 : version.Build,
    SerialNumber = serialNumber,
    Hardware = DeviceHardware.ContainsKey(model) ? DeviceHardware[model] : ECR_Hardware.UNKNOWN,
    Model = DeviceModel.ContainsKey(model) ? DeviceModel[model] : "",
   };
  }

  /// <summary>
  /// Read PLU info
  /// Page 84
  /// </summary>
  /// <param name="PLUNumber">PLU number.[1, 600] ({1901 - 1996} - gift card PLU)</param>
  /// <returns></returns>
  public PLURes ReadPLU(int PLUNumber)
  {
   List<string> arr = new List<string>(SendCommandGetArray('/', String.Format("p/{0}", PLUNumber)));
   // Field 3 of the reply is dropped before parsing, so the indices below are shifted down by one.
   arr.RemoveAt(3);
   int j = 0;
   return new PLURes
    {
     Barcode = arr[j++].Trim(),
     Name = arr[j++].Trim(),
     Department = Int32.Parse(arr[j++]),
     OptionUserPrice = ParseOptionPrice(arr[j++]),
     Number = Int32.Parse(arr[j++]),
     Price = s2d(arr[j++]),
     MaxPrice = s2d(arr[j++]),
     QuantityInStock = s2d(arr[j++]),
     SoldQuantity = s2d(arr[j++]),
     TotalSales = s2d(arr[j++]),
     OptionQuantity = (OptionPLUQuantity)Int32.Parse(arr[j++]),
     Category = Int32.Parse(arr[j++])
    };
  }

   /// <summary>
   /// Read Customer
   /// Page 88
   /// </summary>
   /// <param name="CustomerNumber">0 - 999</param>
   /// <returns></returns>
   public CustomerRes ReadCustomer(int CustomerNumber)
   {
    string[] arr = SendCommandGetArray('/', String.Format("</{0:000}", CustomerNumber));

    for (int i=0; i < arr.Length; i++)
     arr[i] = arr[i].Trim();

    int j = 0;
    return new CustomerRes
     {
      CustomerNumber = Int32.Parse(arr[j++]),
      CompanyName = arr[j++],
      Profession = arr[j++],
      TaxOffice = arr[j++],
      CustomerName = arr[j++],
      VatNumber = arr[j++],
      Address = arr[j++],
      CitizenCard = arr[j++]
     };
   }

  /// <summary>
  /// [0,15] - Read Department info
  /// Page 28
  /// </summary>
  /// <param name="DepNo"></param>
  /// <returns></returns>
  public DepartmentRes ReadDepartment(int DepNo)
  {
   List<string> arr = new List<string>(SendCommandGetArray('/', String.Format("d/{0}", DepNo)));
   // Field 10 of the reply is dropped. Positions 5 and 6 of the remaining list are never read.
   arr.RemoveAt(10); //no tax def.
   return new DepartmentRes
   {
    Number = DepNo,
    Name = arr[0].Trim(),
    OptionVATClass = (OptionVATClass)arr[1].First(),
    FieldSettings = arr[2],
    Price = s2d(arr[3]),
    MaxPrice = s2d(arr[4]),
    AccumulatedQuantity = s2d(arr[7]),
    AccumulatedTurnover = s2d(arr[8]),
    Category = int.Parse(arr[9]),
    RevenueType = int.Parse(arr[10]),
    ExemptionReason = int.Parse(arr[11]),
    AccumulatedTotalChanges = s2d(arr[12]),
    AccumulatedStornoQuantity = s2d(arr[13]),
    AccumulatedStornoTurnover = s2d(arr[14])
   };
  }

  /// <summary>
  /// Read VAT for particular department
  /// VAT: e - Page 30
  /// DepNo: d/0 - Page 28
  /// </summary>
  /// <param name="DepNo">Department Number</param>
  public decimal ReadDepVATRate(int DepNo)
  {
   //Search dep VAT class
   int tax = Convert.ToInt32(ReadDepartment(DepNo).OptionVATClass) - 48;
   string[] arr = SendCommandGetArray('/', "e");
   return s2d(arr[--tax]);
  }

  /// <summary>
  /// Read Last Fiscal Info
  /// i - Page 86
  /// </summary>
  public FiscalDataRes ReadLastFiscalData()
  {
   string[] arr = SendCommandGetArray('/', "i");
   int i=0;
   return new FiscalDataRes
    {
     LastZDate = s2dt(arr[i++] + arr[i++], "ddMMyyHHmmss"),
     LastZNumber = int.Parse(arr[i++]),
     LastReceiptNumber = int.Parse(arr[i++]),
     Grand_VAT_A = s2d(arr[i++]),
     Grand_VAT_B = s2d(arr[i++]),
     Grand_VAT_C = s2d(arr[i++]),
     Grand_VAT_D = s2d(arr[i++])
    };
  }

  /// <summary>
  /// Read System Date and Time
  /// Command: t - Page 72
  /// </summary>
  public DateTime ReadDateTime()
  {
   return s2dt(DirectCommand("t"), "ddMMyy/HHmmss");
  }

  #region Programming PLU

  /// <summary>
  /// Program PLU
  /// Page 34
  /// </summary>
  /// <param name="PLUNumber"></param>
  /// <param name="Name"></param>
  /// <param name="Price"></param>
  /// <param name="Barcode"></param>
  /// <param name="OptionUserPrice"></param>
  /// <param name="OptionQuantity"></param>
  /// <param name="Department"></param>
  /// <param name="Category"></param>
  /// <param name="QuantityInStock"></param>
  public void ProgPLU(int PLUNumber, string Name, decimal Price, string Barcode,
   OptionPLUUserPrice OptionUserPrice, OptionPLUQuantity OptionQuantity,
   int Department, int Category, decimal QuantityInStock)
  {
   ProgPLU(new PLURes
   {
    Number = PLUNumber,
    Name = Name,
    Price = Price,
    Barcode = Barcode,
    OptionUserPrice = OptionUserPrice,
    OptionQuantity = OptionQuantity,
    Department = Department,
    Category = Category,
    MaxPrice = 999999.99m,
    QuantityInStock = QuantityInStock,
    SoldQuantity = 0.000m,
    TotalSales = 0.00m
   });
  }


   /// <summary>
   /// Program PLU
   /// Page 34
   /// </summary>
   /// <param name="p">PLU data</param>
   public void ProgPLU(PLURes p)
   {
    string so;
    switch (p.OptionUserPrice)
    {
     case OptionPLUUserPrice.Allowed: so = "00100000"; break;
     case OptionPLUUserPrice.Limited: so = "00001000"; break;
     default: so = "00000000"; break;
    }

    // Price, MaxPrice and stock are sent with '.' as the decimal separator, as the selling
    // commands are.
    DirectCommand(
        String.Format(new NumberFormatInfo() { NumberDecimalSeparator = "." },
          "P/{0}/{1}/{2}/{3}/000/{4}/{5}/{6}/{7}/{8}/{9}",
          p.Number,                       //[1, 600] ({1901 - 1996} - gift card plu)
          fix_len(p.Barcode, 13),
          fix_len(p.Name,23),             //Name of the good              
          p.Department,
          p.Price,
          p.MaxPrice,                     //[0.00, 999999.99]
          p.QuantityInStock,              //[-999999.999, 999999.999]
          so,
          (int)p.OptionQuantity,
          p.Category
          ));
   }
  #endregion Programming PLU

  #region Programming Customer

  /// <summary>
  /// Program Customer
  /// Page 37
  /// </summary>
  /// <param name="CustomerNumber">Customer number. A number between [0-999]</param>
  /// <param name="CompanyName">Maximum 30-characters (if exists)</param>
  /// <param name="Profession">Maximum 30-characters (if exists)</param>
  /// <param name="TaxOffice">Maximum 20-characters (if exists)</param>
  /// <param name="CustomerName">Maximum 30-characters</param>
  /// <param name="VatNumber">Maximum 12 characters (if exists)</param>
  /// <param name="Address">Maximum 30-characters (if exists)</param>
  /// <param name="CitizenCard">Maximum 19-characters (if exists)</param>
  public void ProgCustomer(
   int CustomerNumber, string CompanyName, string Profession,
   string TaxOffice, string CustomerName, string VatNumber,
   string Address, string CitizenCard
  )
  {
   ProgCustomer(new CustomerRes
   {
    CustomerNumber = CustomerNumber,
    CompanyName = CompanyName,
    Profession = Profession,
    TaxOffice = TaxOffice,
    CustomerName = CustomerName,
    VatNumber = VatNumber,
    Address = Address,
    CitizenCard = CitizenCard
   });
  }


   /// <summary>
   /// Program Customer
   /// Page 37
   /// </summary>
   /// <param name="c">Customer data</param>
   public void ProgCustomer(CustomerRes c)
   {
    DirectCommand(String.Format(">/{0:000}/{1}/{2}/{3}/{4}/{5}/{6}/{7}",
     c.CustomerNumber,
     fix_len(c.CompanyName, 30),
     fix_len(c.Profession,30),
     fix_len(c.TaxOffice,20),
     fix_len(c.CustomerName, 30),
     fix_len(c.VatNumber,12),
     fix_len(c.Address,30),
     fix_len(c.CitizenCard,19)
     ));
  
   }


  #endregion Programming Customer

  #region Printing Fiscation Receipt

  #region Opening Receipt

  /// <summary>
  /// Opening fiscal receipt
  /// Page 39
  /// </summary>
  public void OpenReceipt()
  {
   DirectCommand("z/0");
  } // 'NON B2B RECEIPT'

  /// <summary>
  /// Opening fiscal receipt with Citizen card number for the buyer
  /// Page 40
  /// </summary>
  public void OpenCitizenCardInvoiceReceipt(string citizenCard)
  {
   DirectCommand(String.Format("z/2/{0}", //Cit card no
    fix_len(citizenCard,19)));
  }  //Cit no for Invoice Recp

  /// <summary>
  /// Opening fiscal receipt
  /// Page 40
  /// </summary>
  public void OpenInvoiceReceipt(CustomerRes clientInfo)
  {
   OpenInvoiceReceipt(clientInfo.CompanyName,
   clientInfo.CustomerName, clientInfo.VatNumber, clientInfo.Address,
   clientInfo.Profession,clientInfo.CitizenCard,clientInfo.TaxOffice);
  }  //INVOICE

  /// <summary>
  /// Opening fiscal receipt
  /// Page 40
  /// </summary>
  public void OpenInvoiceReceipt(
   string CompanyName, string CustomerName, string VatNumber,
   string Address, string Profession, string CitizenCard, string TaxOffice
  )
  {
   DirectCommand(String.Format("z/1/{0}/{1}/{2}/{3}/{4}/{5}/{6}",
    fix_len(CompanyName, 30), 
    fix_len(CustomerName, 30),
    fix_len(VatNumber, 12),
    fix_len(Address, 30),
    fix_len(Profession, 30),
    fix_len(CitizenCard, 19),
    fix_len(TaxOffice, 20)
   ));
  }

  /// <summary>
  /// Opening fiscal receipt in storno manner
  /// Page 42
  /// </summary>
   public void OpenStornoReceipt(OptionStornoType StornoType, int? ReceiptNumber = null)
   {
    // Only Storno_Type_3 may leave out the receipt number. It is sent padded to eight digits.
    if (!ReceiptNumber.HasValue && StornoType != OptionStornoType.Storno_Type_3)
     throw new Exception("ReceiptNumber missing.");

    if (StornoType != OptionStornoType.Storno_Type_3)
    {
     DirectCommand(String.Format("X/{0}/{1:00000000}",
       (char)StornoType, //Storno Type
       ReceiptNumber     //Receipt No.
      ));
    }
    else
     DirectCommand(String.Format("X/{0}", (char)StornoType));
   }

  #endregion Opening Receipt

  #region Selling

  /// <summary>
  /// Sell PLU from internal database
  /// Page 44
  /// </summary>
  /// <param name="PLUNumber"></param>
  /// <param name="Price"></param>
  /// <param name="Quantity"></param>
  public void SellPLUfromInternalDB(int PLUNumber, decimal Price, decimal Quantity)
  {
   // '{{' is an escaped brace, so the command starts with a literal '{'. Quantity is sent with
   // three decimals and price with two, always with '.' as separator.
   DirectCommand(String.Format(new NumberFormatInfo() { NumberDecimalSeparator = "." },
     "{{/S/{0:00000}/{1:0.000}/{2:0.00}",
     PLUNumber,     //PLU Number
     Quantity,      //Quantitty
     Price          //Price - не е задължителен 
   ));
  }

  /// <summary>
  /// Void PLU from internal database
  /// Page 44
  /// </summary>
  public void VoidPLUfromInternalDB(int PLUNumber, decimal Price, decimal Quantity)
  {
   DirectCommand(String.Format(new NumberFormatInfo() { NumberDecimalSeparator = "." },
    "{{/V/{0:00000}/{1:0.000}/{2:0.00}",
    PLUNumber, Quantity, Price));
  }

  /// <summary>
  /// Refund product from internal database / Връща артикул от вътрешна база данни
  /// Page 45
  /// </summary>
  public void RefundPLUfromInternalDB(int PLUNumber, decimal Price, decimal Quantity)
  {
   DirectCommand(String.Format(new NumberFormatInfo() { NumberDecimalSeparator = "." },
    "{{/R/{0:00000}/{1:0.000}/{2:0.00}",
    PLUNumber, Quantity, Price));
  }

  /// <summary>
  /// Продава артикул от външна база данна, където формат на Quantity е: 0[.000], Price е: 0[.00], и downloads programmable vat group(A, B, … F, etc…) and price of operation.
  /// Page 46
  /// </summary>
   public void SellPLUfromExternalDB(string PLUName, decimal Price, decimal Quantity, int DepNo)
   {
    SellPLUfromExternalDB(PLUName, null, Price, Quantity, DepNo);
   }

   /// <summary>
   /// Продава артикул от външна база данна, където формат на Quantity е: 0[.000], Price е: 0[.00], и downloads programmable vat group(A, B, … F, etc…) and price of operation.
   /// Page 46
   /// </summary>
   public void SellPLUfromExternalDB(string PLUName, string PLUDescription, decimal Price, decimal Quantity, int DepNo)
   {
    // Each external sale first queries the department and the VAT table, so one sale costs three
    // device round trips.
    decimal vat = ReadDepVATRate(DepNo);
    DirectCommand(
        String.Format(new NumberFormatInfo() { NumberDecimalSeparator = "." }, /*формат на Price е 0[.00]*/
        "3/S/{0}/{1}/{2:0.000}/{3:0.00}/{4}/{5}",
        fix_len(PLUName, 20),
        String.IsNullOrEmpty(PLUDescription) ? "" : fix_len(PLUDescription, 30),
        Quantity,   /*формат на Quantity е 0[.000]*/
        Price, DepNo, vat)
    );
   }

   /// <summary>
   /// Void product from external database, Quantity format: 0[.000], Price format: 0[.00], downloads programmable vat group(A, B, … F, etc…) and price of operation.
   /// Page 46
   /// </summary>
   public void VoidPLUfromExternalDB(string PLUName, decimal Price, decimal Quantity, int DepNo)
   {
    VoidPLUfromExternalDB(PLUName, null, Price, Quantity, DepNo);
   }

   /// <summary>
   /// Void product from external database, Quantity format: 0[.000], Price format: 0[.00], downloads programmable vat group(A, B, … F, etc…) and price of operation.
   /// Page 46
   /// </summary>
   public void VoidPLUfromExternalDB(string PLUName, string PLUDescription, decimal Price, decimal Quantity, int DepNo)
   {
    decimal vat = ReadDepVATRate(DepNo);
    DirectCommand(
      String.Format(new NumberFormatInfo() { NumberDecimalSeparator = "." }, /*формат на Price е 0[.00]*/
      "3/V/{0}/{1}/{2:0.000}/{3:0.00}/{4}/{5}",
        fix_len(PLUName, 20),
        String.IsNullOrEmpty(PLUDescription) ? "" : fix_len(PLUDescription, 30),
        Quantity,   /*формат на Quantity е 0[.000]*/
        Price, DepNo, vat)
    );
   }

   /// <summary>
   /// Връща артикул от външна база данни, където формат на Quantity е: 0[.000], Price е: 0[.00], и downloads programmable vat group(A, B, … F, etc…) and price of operation.
   /// Page 46
   /// </summary>
   public void RefundPLUfromExternalDB(string PLUName, decimal Price, decimal Quantity, int DepNo)
   {
    RefundPLUfromExternalDB(PLUName, null, Price, Quantity, DepNo);
   }

   /// <summary>
   /// Връща артикул от външна база данни, където формат на Quantity е: 0[.000], Price е: 0[.00], и downloads programmable vat group(A, B, … F, etc…) and price of operation.
   /// Page 46
   /// </summary>
   public void RefundPLUfromExternalDB(string PLUName, string PLUDescription, decimal Price, decimal Quantity, int DepNo)
   {
    decimal vat = ReadDepVATRate(DepNo);

    DirectCommand(String.Format(new NumberFormatInfo() { NumberDecimalSeparator = "." } /*формат на Price е 0[.00]*/,
      "3/R/{0}/{1}/{2:0.000}/{3:0.00}/{4}/{5}",
      fix_len(PLUName,20),
      String.IsNullOrEmpty(PLUDescription) ? "" : fix_len(PLUDescription, 30),
      Quantity, /*формат на Quantity е 0[.000]*/
      Price, DepNo, vat));
   }

  #endregion Selling //Операции

  #region Invoice and Citizen Cards operations

  /// <summary>
  /// Receive from Citizen Card/ Касов/Служебен аванс
  /// </summary>
  public void ReceiveOnAccount(decimal Amount)
  {
   // The "6" mode is selected first, then a cash payment of the amount, then exact payment closes
   // it. The order matters.
   DirectCommand("6/0");
   Payment(OptionPaymentType.Cash, Amount);
   PayExact(OptionPaymentType.Cash);
  }

  /// <summary>
  /// Pay To Citizen Card/ Касов аванс
  /// </summary>
  public void PaidOut(decimal Amount)
  {
   DirectCommand("6/1"); //Pay to citizen card/Касов аванс
   Payment(OptionPaymentType.Cash, Amount);
   PayExact(OptionPaymentType.Cash);
  }

  #endregion Invoice and Citizen Cards operations

  #region Payment

  /// <summary>
  /// The command contains the payment type used for completion payment
  /// Page 52
  /// </summary>
  public void PayExact(OptionPaymentType PaymentType)
  {
   Payment(PaymentType, 0.00m);
  }

  /// <summary>
  /// Execute Payment with change option in follow types: Сash, Card, Bank, Voucher, Exchange rate, Currency
  /// Page 50
  /// </summary>
  public void Payment(OptionPaymentType PaymentType, decimal Amount)
  {
   DirectCommand(
    String.Format(new NumberFormatInfo() { NumberDecimalSeparator = "." },
     "5/{0}/{1}//1/PAY", (char)PaymentType, Amount)); //PAY = 5/card/8.09///PAY
  }

  #endregion Payment

  /// <summary>
  /// Cancels the fiscal receipt, which is in memory /Отменя фискален бон, който е в паметта.
  /// Page 56
  /// </summary>
  public void CancelReceipt()
  {
   DirectCommand("+");
  }//'Clear registration or /Операция: отмяна

  #endregion Printing Fiscation Receipt
  
  #region Reports

  /// <summary>
  /// Daily Financial report with zeroing option
  /// E: Page 57
  /// I: Page 58
  /// </summary>
   public void PrintDailyReport(OptionZeroing rep)
   {
    DirectCommand(String.Format("x/{0}/1/20", (char)rep));
   }

   /// <summary>
   /// Sends report confirmation (Clears a report flag) command 'x/C/C'
   /// Page 32
   /// </summary>
   public void ConfirmReport(ConfirmDailyReport cr)
   {
    DirectCommand(String.Format("x/C/{0}", (char)cr));
   }

  /// <summary>
  /// Duplicate of last daily financial report
  /// Page 58
  /// </summary>
  public void PrintDailyReportDublicate() { DirectCommand("x/7/0/0"); }

  /// <summary>
  /// Fiscal memory daily report by Z-reports (range of Z numbers)
  /// Page 59
  /// </summary>
  public void PrintFmReportByZReportBlock(decimal startNumber, decimal endNumber, OptionFMReport option_report)
  {
   DirectCommand(
   String.Format("x/I/{0:0000}/{1:0000}/{2}", startNumber, endNumber, (char)option_report)
   );
  }

   /// <summary>
   /// Fiscal memory daily report by date (date range)
   /// Page 59
   /// </summary>
   public void PrintFmReportByDate(DateTime startDate, DateTime endDate, OptionFMReport option_report)
   {
    DirectCommand(
      String.Format("x/H/{0:yyyyMMdd}/{1:yyyyMMdd}/{2}",
        startDate, endDate, (char)option_report)
    );
   }

   /// <summary>
   /// Periodical report by department (date range)
   /// Page 59
   /// </summary>
   public void PrintPeriodicalDepReport(DateTime startDate, DateTime endDate, OptionDepartmentReport option_report)
   {
    DirectCommand(
      String.Format("x/G/{0:yyyyMMdd}/{1:yyyyMMdd}/{2}",
        startDate, endDate, (char)option_report)
    );
   }

  #region NORMEVIO NET

  /// <summary>
  /// Report by Z-report stored on SD card
  /// Page 60
  /// </summary>
  public void PrintZReportFromSDCard(decimal reportNumber, decimal year)
  {
   // The year comes first, then the report number padded to four digits, even though the
   // parameters are in the opposite order.
   DirectCommand(String.Format("x/E/{0}/{1:0000}", year.ToString(), reportNumber));
  }

  #endregion NORMEVIO NET

  /// <summary>
  /// Reports for the sold and deleted articles
  /// Page 60
  /// </summary>
  public void PrintArticleReport(OptionZeroingPLU rep)
  {
   if (rep == OptionZeroingPLU.Zeroing)
    DirectCommand("x/3/z");
   else
    DirectCommand("x/3");
  }

  /// <summary>
  ///  Reports for the cashiers
  /// Page 61
  /// </summary>
  public void PrintOperatorReport() { DirectCommand("x/6/1/20"); }

  /// <summary>
  /// Reports for the sections (Department report). Page 61
  /// </summary>
  public void PrintDepartmentReport() { DirectCommand("x/4/"); }

  /// <summary>
  /// Reports for the payments type report (Payment report)
  /// Page 62
  /// </summary>
  public void PrintPaymentReport() { DirectCommand("x/2"); }
  #endregion Reports

  #region NORMEVIO NET

  /// <summary>
  /// Force device to send reports (выв?ри обслужване на НАП)
  /// NORMEVIO NET - page 29
  /// </summary>
  public void ForceSendingReport() { DirectCommand("x/Z"); }

  /// <summary>
  /// Bypass sending reports to NRA
  /// NORMEVIO NET - page 30
  /// </summary>
  public void BypassReport() { DirectCommand("x/Z/201370"); }
  #endregion NORMEVIO NET

  #region Last Receipt Copy

  /// <summary>
  /// Reading of any EKLZ report from first report number to last report number
  /// Page 63
  /// </summary>
   public void PrintDailyEKLreport(decimal startNum, decimal endNum)
   {
    DirectCommand(String.Format("x/J/{0:0000}/{1:0000}", startNum, endNum));
   }

   /// <summary>
   /// Daily EKLZ periodical report
   /// Page 63
   /// </summary>
   public void PrintDailyEKLreport() { DirectCommand("x/J"); }

   /// <summary>
   /// Last Receipt Copy /DUPLIKAT/
   /// Page 64
   /// </summary>
    public void PrintDuplicate()
    {
     DirectCommand("x/D");
    }

   /// <summary>
   /// Repeat line between receipt numbers
   /// Page 64
   /// </summary>
   public void PrintReceiptsFromSD(decimal reportNumber, decimal year, decimal recStartNum, decimal recEndNum)
   {
    DirectCommand(String.Format("x/F/{0}/{1:0000}/{2:0000}/{3:0000}", year, reportNumber, recStartNum, recEndNum));
   }

  #endregion Last Receipt Copy


  #region Matrix Commands

  /// <summary>
  /// Send Direct Matrix Command
  /// </summary>
  public string DirectCommand(params string[] command)
  {
   return DirectCommand(true, command);
  }

  /// <summary>
  /// Send Direct Matrix Command
  /// </summary>
  public string DirectCommand(bool wait, params string[] command)
  {
   String res = SendCommand(command);
   if (wait)
    wait_response();
   return res;
  }

   /// <summary>
   /// Send Matrix Command and Get Data from Fiscal Device
   /// </summary>
   /// <param name="command">command components: /param1/param2...</param>
   /// <returns></returns>
   public string[] SendCommandGetArray(char separator, params string[] command)
   {
    return SendCommandGetArray(separator, true, command);
   }

   /// <summary>
   /// Send Matrix Command and Get Data from Fiscal Device
   /// </summary>
   /// <param name="command">command components: /param1/param2...</param>
   /// <returns></returns>
   public string[] SendCommandGetArray(char separator, bool wait, params string[] command)
   {
    string[] arr = SendCommand(command).Split(separator);
    if (wait)
     wait_response();
    return arr;
   }

  #endregion

  #region help string fn's

  /// <summary>
  /// fix len of string by cut or padding with spaces
  /// </summary>
  public string fix_len(string text, int len)
  {
   // Longer text is cut and shorter text is padded with spaces to exactly len. A null text throws
   // NullReferenceException.
   return text.PadRight(len, ' ').Substring(0, len);
  }

  /// <summary>
  /// fix len of string by cut or padding with myown char
  /// </summary>
  public string fix_len(string text, int len, char padding)
  {
   return text.PadRight(len, padding).Substring(0, len);
  }

  #endregion help string fn's

  #region Wait response fn's

  public void wait_response(int timeout = 60000)
  {
   // A negative timeout makes the loop run until a ping succeeds or a non-busy error is thrown.
   // The default of 60000 ms waits up to one minute.
   DateTime waitUntil = DateTime.Now.AddMilliseconds(timeout);
   do
   {
    try
    {
     Ping(true);
     break;
    }
    catch (ESDException ex)
    {
     // DEVICE_BUSY and timeouts mean the device is still working on the last command, so polling
     // goes on. Any other error is rethrown.
     if ((ESDError)ex.ErrorCode != ESDError.DEVICE_BUSY && (ESDError)ex.ErrorCode != ESDError.TIMEOUT)
     {
      throw ex;
     }
    }
    catch (Exception ex)
    {
     if (!(ex is TimeoutException))
     {
      throw ex;
     }
    }
    Thread.Sleep(10);
   }
   while (timeout < 0 || DateTime.Now.CompareTo(waitUntil) < 0);
  }

  /// <summary>
  /// Set read/receive timeout
  /// </summary>
  private void SetTimeout(int timeout)
  {
   // Assumes the socket or port is open. A null object here throws NullReferenceException.
   if (TCPConnection)
   {
    socket.ReceiveTimeout = timeout;
   }
   else
   {
    port.ReadTimeout = timeout;
   }
  }

  /// <summary>
  /// Создание метода для тестирования связи с ФУ по указанному числу пакетов
  /// Чтение состояния ФУ и установление связи
  /// </summary>
  /// <param name="throw_ex">Logic true/false, add 1 for Exception</param>
  /// <param name="ping_retries">Number of sending ping packets choice on wish.</param>
  /// <returns>0 - Success, 1 - Communication Error, 2 - Port not open, 4 - Time Out</returns>
  public ESDError Ping(bool throw_ex, int ping_retries)
  {
   // Temporarily swaps the instance-wide retry count, and restores it even when Ping(throw_ex)
   // throws.
   int r = retries;
   retries = ping_retries;
   try
   {
    return Ping(throw_ex);
   }
   finally
   {
    retries = r;
   }
  }

   /// <summary>
   /// Создание метода для тестирования связи с ФУ по указанному числу пакетов
   /// Чтение состояния ФУ и установление связи
   /// </summary>
   /// <param name="throw_ex">Logic true/false, add 1 for Exception</param>
   /// <returns>0 - Success, 1 - Communication Error, 2 - Port not open, 4 - Time Out</returns>
   public ESDError Ping(bool throw_ex)
   {
    // Resets the shared last-error state before each ping, so a stale code from an earlier call is
    // not carried over.
    ESDException.last_error = ESDError.SUCCESS;
    if (!TCPConnection && port == null)
    {
     if (throw_ex)
     {
      throw new ESDException(ESDError.PORT_NOT_OPEN);
     }
     return ESDError.PORT_NOT_OPEN;
    }
    else if (TCPConnection && socket == null)
    {
     if (throw_ex)
     {
      throw new ESDException(ESDError.SOCKET_NOT_OPEN);
     }
     return ESDError.SOCKET_NOT_OPEN;
    }

    int defaultTimeout;
    if (TCPConnection)
    {
     defaultTimeout = socket.ReceiveTimeout;
    }
    else
    {
     defaultTimeout = port.ReadTimeout;
    }

    // Each attempt shortens the read timeout to ping_timeout and restores the previous value
    // afterwards. A failed read leaves response at 0, which counts as a miss, and the loop tries
    // again.
    for (int i = 0; i < retries; i++)
    {
     int response = 0;

     SetTimeout(ping_timeout);
     try
     {
      String reqStr = "==>";
      // On serial only, CAN is sent first to abort any half-received frame on the device. The TCP
      // link does not get CAN here.
      if (!TCPConnection)
      {
       DiscardInBuffer();
       Write(new byte[] { CAN }, 0, 1);
       reqStr += String.Format(" {0:X2}", CAN);
      }

      DiscardInBuffer();
      Write(new byte[] { ENQ }, 0, 1);
      reqStr += String.Format(" {0:X2}", ENQ);
      if (useDebugOutput) Console.WriteLine(reqStr);

      response = ReadByte();
      if (useDebugOutput) Console.WriteLine(String.Format("<== {0:X2}", response));
     }
     catch (ESDException ex)
     {
      // Only a closed port or socket ends the retries at once. Every other ESDException during a
      // ping attempt is treated as a miss.
      if ((ESDError)ex.ErrorCode == ESDError.PORT_NOT_OPEN || (ESDError)ex.ErrorCode == ESDError.SOCKET_NOT_OPEN)
      {
       throw ex;
      }
     }
     catch (TimeoutException)
     {
      // The serial port's own read timeout is a miss too.
     }

     SetTimeout(defaultTimeout);

     if ((byte)response == ACK)
     {
      return ESDError.SUCCESS;
     }
    }

    if (throw_ex)
    {
     throw new ESDException(ESDError.TIMEOUT);
    }
    return ESDError.TIMEOUT;
   }

  #endregion

  #region Send/Get Data fn

  /// <summary>
  /// Send Matrix Command
  /// </summary>
  /// <param name="prms">command components: /param1/param2...</param>
  /// <returns>Response string</returns>
  public string SendCommand(params string[] prms)
  {
   string command = String.Empty;

   // 0x2F is '/', the field separator of the protocol. It is built through TextEncoding so that
   // the separator matches the bytes the command is encoded with.
   string command_separator = TextEncoding.GetString(new byte[] { 0x2F });
   for (int i = 0; i < prms.Length; i++)
   {
    command += prms[i] + command_separator;
   }
   if (prms.Length > 0)
   {
    // Removes only the separator appended after the last part. With no parts the command stays
    // empty.
    command = command.Substring(0, command.Length - 1); //remove last '/'
   }

   return TextEncoding.GetString(SendCommand(TextEncoding.GetBytes(command)));
  }

  /// <summary>
  /// Send Matrix Command - Buffer to Buffer
  /// </summary>
  /// <param name="data_cmd">command to send</param>
  /// <returns>Response</returns>
  public byte[] SendCommand(byte[] data_cmd)
  {
   // Frame is STX, command bytes, '/', two CRC digits, ETX, so five bytes are added to the
   // command. Example: a 1-byte command "a" gives a 6-byte packet.
   byte[] packet_cmd = new byte[data_cmd.Length + 5];
   packet_cmd[0] = STX;
   data_cmd.CopyTo(packet_cmd, 1);
   packet_cmd[packet_cmd.Length - 4] = 0x2F;        /* Separator - /(0x2F) */

   // The CRC covers the command bytes plus the trailing '/', from index 1 up to but not including
   // the CRC digits. The sum wraps at 256 and is then taken modulo 100, so "d2" always yields
   // exactly two decimal digits.
   char[] ch_crc = CRC(packet_cmd, 1, packet_cmd.Length - 4).ToString("d2").ToCharArray();
   packet_cmd[packet_cmd.Length - 3] = (byte)ch_crc[0];
   packet_cmd[packet_cmd.Length - 2] = (byte)ch_crc[1];

   packet_cmd[packet_cmd.Length - 1] = ETX;

   // The link is checked with ENQ before every frame. If it fails, an ESDException is thrown
   // before anything is written.
   Ping(true);

   try
   {
    if (useDebugOutput)
    {
     Console.WriteLine("==> " + TextEncoding.GetString(packet_cmd));
     Console.WriteLine("==> " + BitConverter.ToString(packet_cmd).Replace("-", " "));
    }
    port_log(new string(TextEncoding.GetString(packet_cmd).Where(c => !char.IsControl(c)).ToArray()), LogEventType.Write);
    port_log(BitConverter.ToString(packet_cmd).Replace("-", " "), LogEventType.WriteHEX);

    DiscardInBuffer();
    Write(packet_cmd, 0, packet_cmd.Length);
   }
   catch (Exception exc)
   {
    // Every write failure is folded into TIMEOUT or UNKNOWN, so the original exception is not
    // passed to callers.
    if (exc.GetType() == typeof(TimeoutException))
    {
     throw new ESDException(ESDError.TIMEOUT);
    }
    else
    {
     throw new ESDException(ESDError.UNKNOWN);
    }
   }

   // The device first answers a frame with a single ACK or NAK byte, and the response frame
   // follows only after ACK.
   int response = ReadByte();

   if (response == -1)
    throw new ESDException(ESDError.TIMEOUT);

   if (response == NAK)
    throw new ESDException(ESDError.NACK);

   if (response != ACK)
    throw new ESDException(ESDError.UNKNOWN);

   // The ACK in finally is sent even when GetResponse throws (CRC, device error, timeout), so the
   // device always gets a reply to its response frame.
   try
   {
    return GetResponse();
   }
   finally
   {
    if (useDebugOutput)
    {
     Console.WriteLine(String.Format("==> {0:X2}", ACK));
    }
    // Anything left in the input buffer is dropped before the final ACK so it is not read as the
    // next reply.
    DiscardInBuffer();
    Write(new byte[] { ACK }, 0, 1);
   }
  }

  /// <summary>
  /// Get Response
  /// </summary>
  /// <returns></returns>
  public byte[] GetResponse()
  {
   int b = ReadByte();
   List<byte> res = new List<byte>();
   // -1 passes this check and drops to the TIMEOUT at the end. Any other first byte besides STX is
   // rejected at once.
   if (b != -1 && b != STX)
   {
    throw new ESDException(ESDError.BAD_RESPONSE);
   }
   while (b != -1)
   {
    res.Add((byte)b);
    if ((byte)b == ETX)
    {
     byte[] packet = res.ToArray();
     if (useDebugOutput)
     {
      Console.WriteLine("<== " + TextEncoding.GetString(packet));
      Console.WriteLine("<== " + BitConverter.ToString(packet).Replace("-", " "));
     }

     //Log
     port_log(new string(TextEncoding.GetString(packet).Where(c => !char.IsControl(c)).ToArray()), LogEventType.Read);
     port_log(BitConverter.ToString(packet).Replace("-", " "), LogEventType.ReadHEX);

     // Data for control
     int crc = int.Parse(TextEncoding.GetString(packet, packet.Length - 3, 2));
     // Same span as on send: after STX up to the byte before the CRC digits, which includes the
     // '/' separator.
     int calc_crc = CRC(packet, 1, packet.Length - 4);

     if (crc != calc_crc)
     { throw new ESDException(ESDError.CRC); }

     // Device error
     ESDError device_error = (ESDError)Convert.ToByte(TextEncoding.GetString(packet, 1, 2), 16);
     if (device_error != ESDError.SUCCESS)
     {
      throw new ESDException(device_error);
     }

     // Upd printer status
     last_status = new ESDStatus(TextEncoding.GetString(packet, 4, 2), TextEncoding.GetString(packet, 7, 2));

     // A packet of 13 bytes or fewer has header, status and CRC but no payload. Payload starts at
     // offset 10 and leaves out the 4 trailing bytes ('/', two CRC digits, ETX), so a 20-byte
     // packet yields 6 data bytes.
     if (packet.Length > 13)
     {
      byte[] data_ret = new byte[packet.Length - 14];
      Array.Copy(packet, 10, data_ret, 0, data_ret.Length);
      return data_ret;
     }
     return new byte[0];
    }
    b = ReadByte();
   }
   throw new ESDException(ESDError.TIMEOUT);
  }

  /// <summary>
  /// Calculate CRC
  /// </summary>
  /// <param name="packet"></param>
  /// <param name="offset"></param>
  /// <param name="len"></param>
  /// <returns></returns>
  public int CRC(byte[] packet, int offset, int len)
  {
   // The accumulator is a byte, so the sum wraps modulo 256 before the final modulo 100. Example:
   // bytes summing to 300 become 44, and 44 % 100 is 44.
   byte crc = 0;
   for (int i = 0; i < len; i++)
   {
    crc += packet[offset + i];
   }
   return crc % 100;
  }

  /// <summary>
  /// Logger
  /// </summary>
  /// <param name="data">Log Data</param>
  /// <param name="type">Write/Read/WriteHEX/ReadHEX</param>
  private void port_log(string data, LogEventType type)
  {
   if (PortLog != null)
   {
    PortLog(data, type);
   }
  }

  #endregion

  #region HELP CLASSES

  /// <summary>
  /// Status class
  /// </summary>
  public class ESDStatus
  {
   private byte s_dev = 0;  // raw device status value  
   private byte s_func = 0; // raw functional status value  

   #region device status flags

   /// <summary>
   /// Low battery
   /// </summary>
   public bool dev_bat
   {
    get
    {
     return (s_dev & 0x80) != 0;
    }
   }

   /// <summary>
   /// Fiscal memory connected
   /// </summary>
   public bool dev_fcon
   {
    get
    {
     return (s_dev & 0x40) != 0;
    }
   }

   /// <summary>
   /// Communication with the user possible
   /// </summary>
   public bool dev_user
   {
    get
    {
     return (s_dev & 0x20) != 0;
    }
   }

   /// <summary>
   /// Power supply connected
   /// </summary>
   public bool dev_pcon
   {
    get
    {
     return (s_dev & 0x10) != 0;
    }
   }

   /// <summary>
   /// CMOS memory O.K.
   /// </summary>
   public bool dev_cmos
   {
    get
    {
     return (s_dev & 0x8) != 0;
    }
   }

   /// <summary>
   /// Pending reports in the RAM
   /// </summary>
   public bool dev_pend
   {
    get
    {
     return (s_dev & 0x4) != 0;
    }
   }

   /// <summary>
   /// ECR broken down
   /// </summary>
   public bool dev_fatal
   {
    get
    {
     return (s_dev & 0x2) != 0;
    }
   }

   /// <summary>
   /// ECR busy-bit
   /// </summary>
   public bool dev_busy
   {
    get
    {
     return (s_dev & 0x1) != 0;
    }
   }

   #endregion device status flags

   #region functional status flags

   /// <summary>
   /// Fiscal memory full
   /// </summary>
   public bool func_fful
   {
    get
    {
     return (s_func & 0x80) != 0;
    }
   }

   /// <summary>
   /// Fiscal memory almost full
   /// </summary>
   public bool func_dful
   {
    get
    {
     return (s_func & 0x40) != 0;
    }
   }

   /// <summary>
   /// Fiscal memory 30-days warning
   /// </summary>
   public bool func_fwarn
   {
    get
    {
     return (s_func & 0x20) != 0;
    }
   }

   /// <summary>
   /// Receipt or Storno(Disable, Enable)
   /// </summary>
   public bool func_rcvr
   {
    get
    {
     return (s_func & 0x8) != 0;
    }
   }

   /// <summary>
   /// Service input possible
   /// </summary>
   public bool func_sip
   {
    get
    {
     return (s_func & 0x4) != 0;
    }
   }

   /// <summary>
   /// Functional daily report (Z)
   /// </summary>
   public bool func_day
   {
    get
    {
     return (s_func & 0x2) != 0;
    }
   }

   #endregion functional status flags

   /// <summary>
   /// Status class constructor
   /// </summary>
   /// <param name="devStatusHexStr">Device status in HEX string</param>
   /// <param name="funcStatusHexStr">Functional status in HEX string</param>
   public ESDStatus(string devStatusHexStr, string funcStatusHexStr)
   {
    try
    {
     // Each status field is two hex characters. Anything that cannot be parsed becomes
     // INVALID_STATUS.
     s_dev = Convert.ToByte(devStatusHexStr, 16);
     s_func = Convert.ToByte(funcStatusHexStr, 16);
    }
    catch
    {
     throw new ESDException(ESDError.INVALID_STATUS);
    }
   }
  }

  #endregion HELP CLASSES
 }
}

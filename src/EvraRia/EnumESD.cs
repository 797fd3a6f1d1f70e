namespace EvraRia
{
	#region ENUMERATORS
	/// <summary>
	/// Confirmation option of Daily report
	/// </summary>
	public enum ConfirmDailyReport
	{
		/// <summary>
		/// Values are character codes: 48 is '0', 49 is '1'.
		/// </summary>
		No = 48, // 0x30
		Yes = 49, // 0x31
	}

	/// <summary>
	/// Errors list
	/// </summary>
	public enum ESDError
	{
		/// <summary>
		/// Values are not contiguous; PRINTER_PAPER_END sits at 0x92 and several codes are skipped.
		/// </summary>
		SUCCESS = 0x0, //0x0
		WRONG_NUMBER_OF_FIELDS = 0x1, // wrong number of fields
		FIELD_TOO_LONG = 0x2, // field is too long
		FIELD_TOO_SMALL = 0x3, // field is too small
		FIELD_FIXED_SIZE_MISMATCH = 0x4, // field size fixed and does not match requirement
		FIELD_RANGE_OR_TYPE_CHECK_FAIL = 0x5, // command field range/type check fail
		BAD_REQUEST_CODE = 0x6, // bad request code value
		PRINTING_TYPE_BAD = 0x9,
		CANNOT_EXECUTE_WITH_OPEN_DAY = 0xa, // selected command cannot be
		// executed with an open fiscal day
		RTC_PROGRAMMING_REQUIRES_JUMPER = 0xb, // RTC programming is not
		// allowed, jumper is needed
		RTC_INVALID_DATE_TIME = 0xc, // new RTC date/time is invalid
		NO_RECORDS_IN_FISCAL_PERIOD = 0xd, // no fiscal memory records in
		// requested period
		DEVICE_BUSY = 0xe, // device is busy
		NO_MORE_HEADER_RECORDS_ALLOWED = 0xf, // header is fixed to 6 lines
		CANNOT_EXECUTE_WITH_OPEN_BLOCK = 0x10, // selected command cannot be executed with open transaction block
		BLOCK_NOT_OPEN = 0x11, // transaction block is not opened
		BAD_DATA_STREAM = 0x12, // bad data stream field content
		BAD_SIGNATURE_FIELD = 0x13, // signature field is bad
		Z_CLOSURE_TIME_LIMIT = 0x14, // daily closure is prohibited: open time limit is reached
		Z_CLOSURE_NOT_FOUND = 0x15, // daily closure not found
		Z_CLOSURE_RECORD_BAD = 0x16, // daily closure record in
		//fiscal memory is corrupted
		USER_BROWSING_IN_PROGRESS = 0x17, // another user is browsing
		SIGNATURE_DAILY_LIMIT = 0x18, // daily signatures limit is reached
		PRINTER_PAPER_END = 0x92, // printer paper end
		PRINTER_OFFLINE = 0x1a, // printer is offline
		FISCAL_UNIT_OFFLINE = 0x1b, // fiscal unit is offline
		FATAL_HARDWARE_ERROR = 0x1c, // fatal hardware error
		FISCAL_UNIT_FULL = 0x1d, // fiscal unit is full
		NO_DATA_FOR_SIGNATURE = 0x1e, // no data for signature
		SIGNATURE_NOT_EXIST = 0x1f, // signature does not
		//exist in archive
		BATTERY_FAULT = 0x20, // battery fault
		RECOVERY_IN_PROGRESS = 0x21, // recovery is not completed
		RECOVERY_ONLY_AFTER_CMOS_RESET = 0x22, // hardware recovery
		//is required
		RTC_NEEDS_PROGRAMMING = 0x23, // RTC may be set wrong
		Z_CLOSURE_DATE_WARNING = 0x24, // daily closure is allowed, date is old
		BAD_CHARACTER_IN_STREAM = 0x25, // stream character is not allowed
		ACTION_NOT_ALLOWED = 0x6E, // action is not allowed
        RCP_OPEN = 0x73, // Receipt opened
		TIMEOUT = 0x102, // timeout exhausted
		NACK = 0x103, // negative acknowledge is received
		CRC = 0x104, // CRC error
		BAD_RESPONSE = 0x106, // bad response received
		BAD_INPUT_DATA = 0x108, // bad serial input data
		PORT_NOT_OPEN = 0x10f, // serial port is not open
		SOCKET_NOT_OPEN = 0x11f, // Communication socket is not open
		/// <summary>
		/// Same value as DEVICE_BUSY, so both names compare equal and a switch cannot list both.
		/// </summary>
		PRINTER_BUSY = 0x0e, // printer is busy with other operation
		INVALID_STATUS = 0xfff, // invalid status byte
		UNKNOWN = 0xffff, // something wrong has happened
	}

	/// <summary>
	/// Logging option
	/// </summary>
	public enum LogEventType
	{
		Read = 1, // read
		ReadHEX = 2, // read - HEX code
		Write = 3, // write
		WriteHEX = 4 // write - HEX code
	}

	/// <summary>
	/// Department report option
	/// </summary>
	public enum OptionDepartmentReport
	{
		/// <summary>
		/// Character codes '1' and '2'.
		/// </summary>
		Brief = 49, // brief report
		Detailed = 50, // detailed report
	}

	/// <summary>
	/// FM report print option
	/// </summary>
	public enum OptionFMReport
	{
		Brief = 48, // 0x30
		Detailed = 49, // 0x31
		Signatures = 50, // 0x32
	}

	/// <summary>
	/// PLU Quantity option
	/// </summary>
	public enum OptionPLUQuantity
	{
		/// <summary>
		/// No explicit values: 0, 1, 2 follow declaration order, so reordering changes them.
		/// </summary>
		Allow_Negative, // 0x0
		Forbid_Negative, // 0x1
		No_count, // 0x2
	}

	/// <summary>
	/// PLU User Price option
	/// </summary>
	public enum OptionPLUUserPrice
	{
		/// <summary>
		/// Values follow declaration order: 0, 1, 2.
		/// </summary>
		Allowed, // 0x0
		Forbidden, // 0x1
		Limited, // 0x2
	}

	/// <summary>
	/// Payment type
	/// </summary>
	public enum OptionPaymentType
	{
		/// <summary>
		/// Character codes '1' to '4'.
		/// </summary>
		Cash = 49,//0x31
		Card = 50,//0x32
		Check = 51,//0x33
		Currency = 52//0x34
	}

	/// <summary>
	/// Stornotype option
	/// </summary>
	public enum OptionStornoType
	{
		/// <summary>
		/// Character codes '1' to '3'.
		/// </summary>
		Storno_Type_1 = 49, // 0x31
		Storno_Type_2 = 50, // 0x32
		Storno_Type_3 = 51, // 0x33
	}

	/// <summary>
	/// VAT Class
	/// </summary>
	public enum OptionVATClass
	{
		/// <summary>
		/// Character codes '1' to '5' for classes A to E.
		/// </summary>
		VAT_Class_A = 49, // VAT class
		VAT_Class_B = 50, // VAT class
		VAT_Class_C = 51, // VAT class
		VAT_Class_D = 52, // VAT class
		VAT_Class_E = 53, // VAT class
	}

	/// <summary>
	/// Zeroing option
	/// </summary>
	public enum OptionZeroing
	{
		/// <summary>
		/// Character codes '7' and '1'.
		/// </summary>
		Zeroing = 55, // 0x37
		Without_Zeroing = 49, // 0x31
	}

	/// <summary>
	/// Zeroing PLU option
	/// </summary>
	public enum OptionZeroingPLU
	{
		/// <summary>
		/// Character codes 'z' and 'x'.
		/// </summary>
		Zeroing = 122, // 0x7A
		Without_Zeroing = 120, // 0x78
	}

	/// <summary>
	/// Separate from EFTPOS_Config.ECR_Hardware. Shared names have different values, for example
	/// TR_A23 is 2 here and 10 there.
	/// </summary>
	public enum ECR_Hardware
	{
		TR_A13,
		TR_A14,
		TR_A23,
		TR_A25,
		UNKNOWN
	}

	#endregion
}

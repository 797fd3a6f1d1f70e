/*
 * Turns a numeric error from the fiscal device into an exception with a readable message. Each
 * constructor stores the code as an int in ErrorCode and also copies it into the static
 * last_error, which all instances share. Message maps codes that match named ESDError cases to
 * fixed texts. It sends every other code to get_error_message, which looks it up by range in one
 * of two string tables: 1 to 43 in error_001 and 100 to 158 in error_100. An optional inner
 * exception is kept privately and returned only through GetBaseException.
 */
using System;
using System.Linq;

namespace EvraRia
{
    public class ESDException : Exception
    {
        /// <summary>
        /// Static, so every constructor call overwrites it; it reads back the exception created
        /// last, not necessarily the one being handled.
        /// </summary>
        public static ESDError last_error;

        /// <summary>
        /// Not passed to the base Exception constructor, so the inherited InnerException property
        /// stays null and only GetBaseException returns this value.
        /// </summary>
        private Exception base_exception;

        public int ErrorCode;

        /// <summary>
        /// Indexed directly by device code, with an empty placeholder in slot 0, so code 7 reads
        /// index 7, the missing-PLU text. Position is the key, so the entries must stay in code
        /// order.
        /// </summary>
        string[] error_001 = 
        { 
            "",
            "The protocol command expects more fields",
            "A protocol command field is longer than expected",
            "A protocol command filed is smaller than expected",
            "Check the protocol command fields",
            "Check the protocol command fields",
            "The protocol command is not supported",
            "The PLU code doesn’t exist",
            "The DPT Code doesn’t exist",
            "Wrong VAT code",
            "The Clerk’s index number doesn’t exist",
            "Wrong Clerk’s password",
            "The payment code doesn’t exist",
            "The requested Fiscal record doesn’t exist",
            "The requested Fiscal record type doesn’t exist",
            "Printing type error",
            "The day is open, issue a Z- Report first",
            "Disconnect Jumpers first",
            "Wrong TIME, call SERVICE",
            "NOT USED",
            "A transaction is open, close the transaction first",
            "Invalid Payment",
            "CASH IN/OUT transaction in progress",
            "Wrong VAT rate",
            "Price Error",
            "The online communication of the ECR is ON",
            "The ECR is busy, try again later",
            "Invalid sales operation",
            "Invalid Discount/Markup type",
            "No more headers can be programmed",
            "A user’s report is open",
            "A user’s report is open",
            "The Fiscal Memory has no transactions",
            "Discount/Markup index number error",
            "You can’t program any more PLUs",
            "Error in BMP Data",
            "The BMP index number doesn’t exist",
            "The category index number doesn’t exist",
            "NOT USED",
            "Error printing type",
            "NOT USED",
            "No more sales can be performed",
            "Keyboard error-or keyboard disconnected",
            "Battery error-or battery low"
        };


        /// <summary>
        /// Indexed by code minus 100, so its 59 entries cover codes 100 to 158. For example, code
        /// 105 reads index 5, the open CASH IN text. Inserting or removing an entry shifts every
        /// later code.
        /// </summary>
        string[] error_100 = 
        {
            "Larger Quantity Value than the one allowed.",
            "Larger Sales Value than the one allowed.",
            "PLU does not exist.",
            "DPT does not exist.",
            "There is an open receipt",
            "There is an open CASH IN.",
            "There is an open CASH OUT.",
            "Negative VAT amount.",
            "No open receipt.",
            "No transactions in the receipt.",
            "Action is not allowed",
            "The total payment amount must be inserted first ",
            "Negative total is not allowed.",
            "Subtotal must be inserted first",
            "Change are not allowed",
            "There is an open receipt.",
            "There is an open CASH IN/OUT.",
            "There is not an open CASH IN.",
            "There is not an open CASH OUT.",
            "Wrong payment code.",
            "Wrong DPT code.",
            "Ticket’s decimal quantity is not allowed.",
            "No zero Discount/Markup is allowed.",
            "Discount/Markup limit is exceeded.",
            "No zero PLU/DPT sale is allowed.",
            "The DPT/PLU is not active.",
            "The maximum allowed receipt’s total is exceeded. ",
            "The maximum sales total is exceeded.",
            "Coupon discount in subtotal is not allowed.",
            "No more discount/markup is allowed, a sale must occur first.",
            "Wrong DATE-TIME Call Service.",
            "No negative VAT amount is allowed",
            "Subtotal must be pressed first before Discount/Markup.",
            "No Discount/Markup is allowed in Subtotal.",
            "There are no fiscal data for the requested period.",
            "The Discount/Markup is not active.",
            "Fiscal Memory is full",
            "There are no transactions.",
            "Clerk is not allowed to perform ths action",
            "No daily transactions",
            "Wrong DATE, call SERVICE",
            "Wrong TIME, call SERVICE",
            "Fiscal MEMORY disconnected",
            "There daily transactions, issue a Z report first",
            "Access only to SERVICE",
            "Paper End in Journal Station",
            "Paper End in Receipt Station",
            "Printer Head open",
            "Printer Disconnected",
            "Fiscal Memory Error",
            "You cannot program any more PLUs cause the PLU index number is exceeded",
            "You cannot program this Discount/Markup",
            "The Client Code does not exist",
            "You cannot program 2 different VAT rates to have the same value",
            "No sales are allowed after a ticket discount",
            "No more Headers can be programmed",
            "The PLUS must be zeroed first",
            "A Z READ must be issued first",
            "Inactive Payment"
        };

        public ESDException(ESDError error)
        {
            ErrorCode = (int)error;
            last_error = error;
            base_exception = null;
        }

        /// <summary>
        /// Works like the one-argument form but keeps innerException for GetBaseException; it also
        /// overwrites the shared last_error.
        /// </summary>
        public ESDException(ESDError error, Exception innerException)
        {
            ErrorCode = (int)error;
            last_error = error;
            base_exception = innerException;
        }

        /// <summary>
        /// Returns this exception itself when the single-argument constructor was used.
        /// </summary>
        public override System.Exception GetBaseException()
        {
            // Returns the stored inner exception itself without calling its GetBaseException, so a
            // deeper chain is not walked.
            return base_exception ?? this;
        }

        /// <summary>
        /// Returns Undefined for zero, negative codes, 44 to 99 and anything above 158, so no code
        /// can index past either table.
        /// </summary>
        private string get_error_message(int error_code)
        {
            if (error_code > 0 && error_code < 44)
            {
                return error_001[error_code];
            }
            else if (error_code >= 100 && error_code < 159)
            {
                return error_100[error_code - 100];
            }

            else return "Undefined"; 
        }

        /// <summary>
        /// Built fresh from ErrorCode on each read; no message is ever passed to the base class.
        /// </summary>
        public override string Message
        {
            get
            {
                string desc = string.Empty;

                // Named cases are checked before the tables, so a code that matches one of them
                // gets its fixed text and never reaches get_error_message.
                switch ((ESDError)ErrorCode)
                {
                    case ESDError.SUCCESS:
                        desc = "Operation completed successfully.";
                        break;
                    case ESDError.INVALID_STATUS:
                        desc = @"Invalid status bytes received from the device.";
                        break;
                    case ESDError.PORT_NOT_OPEN:
                        desc = "The serial port is not open.";
                        break;
                    case ESDError.SOCKET_NOT_OPEN:
                        desc = "TCP socket is not open.";
                        break;
                    case ESDError.TIMEOUT:
                        desc = "Timeout while waiting for fiscal device response.";
                        break;
                    case ESDError.CRC:
                        desc = "CRC error.";
                        break;
                    case ESDError.BAD_INPUT_DATA:
                        desc = "Incorrect input data.";
                        break;
                    case ESDError.BAD_RESPONSE:
                        desc = "Wrong response content; Communication error.";
                        break;
                    case ESDError.NACK:
                        desc = "Negative response.";
                        break;                    
                    case ESDError.DEVICE_BUSY:
                        desc = @"The device is busy; Try again later.";
                        break;
                    default:
                        // Every other value, including numbers with no ESDError name, is resolved
                        // from the tables or becomes Undefined.
                        desc = get_error_message(ErrorCode);
                        break;
                }

                // Writes the code in decimal and again as uppercase hexadecimal padded to at least
                // two digits. For example, code 105 gives "Error # 105 (0x69)", then a newline and
                // the table text.
                return string.Format("Error # {0} (0x{1:X2})\n{2}", ErrorCode, ErrorCode, desc);
            }
        }
    }
}

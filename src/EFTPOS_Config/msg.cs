/*
 * Builds the English validation messages that name a field and a grid row.
 */
using System;

namespace EFTPOS_Config
{
  public static class msg
  {
    public static String msg_invalid_value(String fieldName, int row)
    {
      return String.Format("Invalid value of field '{0}' (row: {1})", fieldName, row);
    }

    public static String msg_forbidden_char(char forbidden_char, object value, int row)
    {
      // The forbidden character fills slot 1 and the offending value slot 0.
      return String.Format("Character \"{1}\" is not allowed (row {2}): {0}", value, forbidden_char, row);
    }

    public static String msg_required_field(String fieldName, int row)
    {
      return String.Format("Field '{0}' is required field! (row: {1})", fieldName, row);
    }

    public static String msg_required_length(String fieldName, int length, int row)
    {
      // A length of 1 gives "digit" and any other length "digits", as in "should be 8 digits!
      // (row: 3)".
      return String.Format("The '{0}' field should be {2} digit{3}! (row: {1})", fieldName, row, length, length == 1 ? "":"s");
    }
  }
}

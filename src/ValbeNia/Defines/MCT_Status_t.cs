/*
 * Sequential status codes 0x00 to 0x09, not bit flags: Limit_e (3) equals TempOk_e combined with
 * Adjusted_e.
 */
namespace ValbeNia.Defines {
  public enum MCT_Status_t : int {
    None_e = 0x00,
    TempOk_e = 0x01,
    Adjusted_e = 0x02,
    Limit_e = 0x03,
    Aborted_e = 0x04,

    PressureTooLow_e = 0x05,
    PressureTooHigh_e = 0x06,
    OverTemp_e = 0x07,
    OverTempAdjusted_e = 0x08,

    TempTooLowAdjusted_e = 0x09,
  } /* MCT_Status_t */;
}

/*
 * Command codes 0x00 to 0x22, plus Undef_e at 0xFF, stored as bytes so each code fits in a single
 * byte.
 */
namespace ValbeNia.Defines {
  public enum Command_t : byte {
    GetApiVersion_e = 0x00,
    GetStatus_e = 0x01,
    DoProduct_e = 0x02,
    DoRinse_e = 0x03,
    StartCleaning_e = 0x04,
    /// <summary>
    /// The reserved codes fill 0x05 to 0x07 and 0x09 to 0x0A, leaving no gaps from 0x00 to 0x22.
    /// </summary>
    Reserved1_e = 0x05,
    Reserved2_e = 0x06,
    Reserved3_e = 0x07,
    ScreenRinse_e = 0x08,
    Reserved4_e = 0x09,
    Reserved5_e = 0x0A,
    Stop_e = 0x0B,
    GetRequests_e = 0x0C,
    GetInfoMessages_e = 0x0D,
    MilkOutletRinse_e = 0x0E,
    DisplayAction_e = 0x0F,
    GetProductDump_e = 0x10,
    GetSensorValues_e = 0x11,
    DoEtcCalibration_e = 0x12,
    DoProductOfDisplay_e = 0x13,
    GetProductParameters_e = 0x14,
    GetMachineCounters_e = 0x15,
    BlockedScreenMode_e = 0x16,
    GetBlockedScreenState_e = 0x17,
    CustomScreen_e = 0x18,
    CustomScreenState_e = 0x19,
    SendOrder_e = 0x1A,
    GetOrder_e = 0x1B,
    MonitorText_e = 0x1C,
    DoSelectorProduct_e = 0x1D,
    GetSelectorProduct_e = 0x1E,
    GetSerialNumbers_e = 0x1F,
    DateTime_e = 0x20,
    GetRinseDump_e = 0x21,
    DoSteamFlush_e = 0x22,
    Undef_e = 0xFF
  } /* Command_t */;
}

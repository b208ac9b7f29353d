/*
 * Each value is a single bit from 0x01 to 0x80, so one status byte can hold several; test each
 * with a bitwise AND.
 */
namespace ValbeNia.Defines {
  public enum MachineStatus_t : int {
    JustReset_e = 0x01,
    RequestSet_e = 0x02,
    InfoMessageSet_e = 0x04,
    BreakPointsOn_e = 0x08,
    ProductDump_e = 0x10,
    EditMode_e = 0x20,
    SteamBoilerWaterLevel_e = 0x40,
    Standby_e = 0x80
  }
}

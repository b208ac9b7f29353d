/*
 * Flow rate results, where Undef_e (0) and Unknown_e (1) are separate values.
 */
namespace ValbeNia.Defines {
  public enum FlowRateStatus_t : int {
    Undef_e = 0,
    Unknown_e = 1,
    TooLow_e = 2,
    TooHigh_e = 3,
    Nozzle05_e = 4,
    Nozzle07_e = 5,
    SystemOk_e = 6,
  }
}

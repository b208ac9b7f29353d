/*
 * Readiness codes 0 to 3, with undefined at 0x0F, not 0xFF.
 */
namespace ValbeNia.Defines {
  public enum ModuleStatus_t : int {
    notReady_e = 0,
    Ready_e = 1,
    OnlyCoffeeUnitReady = 2,
    OnlyMilkUnitReady = 3,
    Undef_e = 0x0F
  } /* ModuleStatus_t */;
}

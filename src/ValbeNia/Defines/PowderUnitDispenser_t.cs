/*
 * Dispenser codes 0 to 2; Max_e counts them and 0xFF marks undefined.
 */
namespace ValbeNia.Defines {
  /* PowderUnitDispenser_t */
  public enum PowderUnitDispenser_t : int {
    Left_e = 0,
    Right_e = 1,
    BothAlternate_e = 2,
    Max_e = 3,
    Undef_e = 0xFF
  }
}

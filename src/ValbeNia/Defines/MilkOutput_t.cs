/*
 * Milk outlet codes; Max_e counts them and 0xFF marks undefined.
 */
namespace ValbeNia.Defines {
  /* MilkOutput_t */
  public enum MilkOutput_t : int {
    AtCoffee_e = 0,
    AtMilkArm_e = 1,
    Max_e = 2,
    Undef_e = 0xFF
  }
}

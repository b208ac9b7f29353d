/*
 * Water and coffee order codes; Max_e counts them and 0xFF marks undefined.
 */
namespace ValbeNia.Defines {
  public enum AmericanoSequence_t : int {
    WaterThenCof_e = 0,
    CofThenWater_e = 1,
    Max_e = 2,
    Undef_e = 0xFF
  } /* AmericanoSequence_t */;
}

/*
 * Milk temperature codes 0 to 3; MlkTempMax_e counts them and 0xFF marks undefined.
 */
namespace ValbeNia.Defines {
  public enum MilkTemp_t : int {
    MlkTempWarm_e = 0,
    MlkTempCold_e = 1,
    MlkTempWarmCold_e = 2,
    MlkTempColdWarm_e = 3,
    MlkTempMax_e = 4,
    MlkTempUndef_e = 0xFF
  } /* MilkTemp_t */;
}

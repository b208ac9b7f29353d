/*
 * Process codes: plan processes 0 to 3 with Max at 4, learn processes above them, and undefined at
 * 255.
 */
namespace ValbeNia.Defines {
  public enum ProductProcess_t : int {
    /* Plan Processes */
    ProProcCoffee_e = 0,
    ProProcSteam_e = 1,
    ProProcWater_e = 2,
    ProProcPowder_e = 3,
    ProProcMax_e = 4,
    /* Learn Processes */
    ProProcLearnCoffeeWater_e = 16,
    ProProcMilkAdjust_e = 32,
    ProProcLearnHotWater_e = 48,
    ProProcAirAdjust_e = 64,
    ProProcLearnMilk_e = 80,
    ProProcGrinderCal_e = 128,
    ProProcUndef_e = 255
  } /* ProductProcess_t */
}

/*
 * Rinse mode codes 0 to 3, with no undefined or max member.
 */
namespace ValbeNia.Defines {
  /* MilkOutletRinseMode_t */
  public enum MilkOutletRinseMode_t : int {
    OutletAndTubes_e = 0,
    OnlyOutlet_e = 1,
    OnlyTubes_e = 2,
    TubesAndDryOutlet_e = 3,
  }
}

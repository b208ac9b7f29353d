/*
 * Milk phases 1 to 4; Undef_e is 0 and Max_e, at 5, follows the last phase.
 */
namespace ValbeNia.Defines {
  /* ExactMilkAction_t */
  public enum ExactMilkAction_t : int {
    Undef_e = 0,
    WaitForSuction_e = 1,
    SuctionAndDetection_e = 2,
    Dispensing_e = 3,
    RinseAfterDispensing_e = 4,
    Max_e = 5
  }
}

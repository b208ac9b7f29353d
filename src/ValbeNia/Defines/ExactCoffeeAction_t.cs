/*
 * Coffee phases 1 to 6; here Undef_e is 0, not 0xFF, and Max_e is 7.
 */
namespace ValbeNia.Defines {
  /* ExactCoffeeAction_t */
  public enum ExactCoffeeAction_t : int {
    Undef_e = 0,
    Grinding_e = 1,
    WaitAfterGrinding_e = 2,
    TampingAndPreBrew_e = 3,
    Dispensing_e = 4,
    WaitAfterDispensing_e = 5,
    PressAndDropCake_e = 6,
    Max_e = 7,
  }
}

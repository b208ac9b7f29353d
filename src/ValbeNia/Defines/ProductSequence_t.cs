/*
 * Sequence codes 0 to 6: the MilkSequence_t values 0 to 4, then two powder orders.
 */
namespace ValbeNia.Defines {
  public enum ProductSequence_t : int {
    CofThenMilk_e = 0,
    MilkThenCof_e = 1,
    CofPlusMilk_e = 2,
    MilkOnly_e = 3,
    CofDelayedMilk_e = 4,
    MilkPlusPowder_e = 5,
    MilkDelayedPowder_e = 6,
    Max_e = 7,
    Undef_e = 0xFF
  } /* ProductSequence_t */;
}

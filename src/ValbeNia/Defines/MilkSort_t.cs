/*
 * Milk sort codes; NoMilk (0xFE) is distinct from undefined (0xFF).
 */
namespace ValbeNia.Defines {
  public enum MilkSort_t : int {
    MlkSortOne_e = 0,
    MlkSortTwo_e = 1,
    MlkSortThree_e = 2,
    MlkSortMax_e = 3,
    MlkSortNoMilk_e = 0xFE,
    MlkSortUndef_e = 0xFF
  } /* MilkSort_t */
}

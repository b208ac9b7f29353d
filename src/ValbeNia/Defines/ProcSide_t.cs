/*
 * Side codes 0 and 1; Max_e counts them and 0xFF marks undefined.
 */
namespace ValbeNia.Defines {
  public enum ProcSide_t : int {
    Left_e = 0,
    Right_e = 1,
    Max_e = 2,
    Undef_e = 0xFF
  } /* ProcSide_t */;
}

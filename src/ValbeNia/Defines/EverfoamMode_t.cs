/*
 * Foam mode codes 0 to 2; Max_e counts them and 0xFF marks undefined.
 */
namespace ValbeNia.Defines {
  public enum EverfoamMode_t : int {
    NTC_e = 0,
    Time_e = 1,
    Ignored_e = 2,
    Max_e = 3,
    Undef_e = 0xFF
  } /* EverfoamMode_t */;
}

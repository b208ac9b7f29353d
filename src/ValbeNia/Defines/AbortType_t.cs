/*
 * Codes 0 to 3 for how an operation ends, from finished to user abort.
 */
namespace ValbeNia.Defines {
  public enum AbortType_t : int {
    Finished_e = 0,
    Stopped_e = 1,
    AbortMachine_e = 2,
    AbortUser_e = 3
  } /* AbortType_t */;
}

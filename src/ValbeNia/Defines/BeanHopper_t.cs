/*
 * Coffee source codes 0 to 3; Max_e counts them and 0xFF marks undefined.
 */
namespace ValbeNia.Defines {
  public enum BeanHopper_t : int {
    Front_e = 0,
    Rear_e = 1,
    Mix_e = 2,
    PowderChute_e = 3,
    Max_e = 4,
    Undef_e = 0xFF
  } /* BeanHopper_t */;
}

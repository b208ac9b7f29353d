/*
 * Two byte-sized module identifiers, 0x41 and 0x42.
 */
namespace ValbeNia.Defines {
  public enum ModuleId_t : byte {
    Touch_e = 0x41,
    Api_e = 0x42,
  } /* ModuleId_t */;
}

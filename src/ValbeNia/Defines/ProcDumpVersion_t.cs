/*
 * The only member is 1, so default(ProcDumpVersion_t), which is 0, has no name.
 */
namespace ValbeNia.Defines {
  public enum ProcDumpVersion_t : int {
    MilkSequence_e = 1,
  }
}

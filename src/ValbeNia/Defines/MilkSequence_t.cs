/*
 * Milk and coffee order codes 0 to 4, kept only as an obsolete type.
 */
using System;

namespace ValbeNia.Defines {
  /// <summary>
  /// The false argument turns each use into a warning, not an error; the values 0 to 4 match the
  /// same-named ProductSequence_t members.
  /// </summary>
  [Obsolete("This enum has been deprecated and has been replaced with ProductSequence_t. Please remove all references.", false)]
  public enum MilkSequence_t : int {
    MilkSeqCofThenMilk_e = 0,
    MilkSeqMilkThenCof_e = 1,
    MilkSeqCofPlusMilk_e = 2,
    MilkSeqMilkOnly_e = 3,
    MilkSeqCofDelayedMilk_e = 4,
    MilkSeqMax_e = 5,
    MilkSeqUndef_e = 0xFF
  }
}

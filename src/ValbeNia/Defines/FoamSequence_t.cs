/*
 * Foam and milk order codes; FoamSeqMax_e counts them and 0xFF marks undefined.
 */
namespace ValbeNia.Defines {
  public enum FoamSequence_t : int {
    FoamSeqFoamThenMilk_e = 0,
    FoamSeqMilkThenFoam_e = 1,
    FoamSeqMax_e = 2,
    FoamSeqUndef_e = 0xFF
  } /* FoamSequence_t */;
}

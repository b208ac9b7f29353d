/*
 * Extraction time reference codes 0 to 2, with RefExtractTimeMax_e as their count.
 */
namespace ValbeNia.Defines {
  public enum RefExtractTime_t : int {
    RefExtractTimeNone_e = 0,
    RefExtractTimeMaster_e = 1,
    RefExtractTimeSlave_e = 2,
    RefExtractTimeMax_e = 3
  }
}

/*
 * Display action codes 0 to 11, with no undefined or max member.
 */
namespace ValbeNia.Defines {
  public enum DisplayAction_t : int {
    GroundsBinEmptied_e = 0,
    BeanHopperRefilled_e = 1,
    MilkTankCleaned_e = 2,
    SendContinue_e = 3,
    /// <summary>
    /// Codes 4 to 7 combine a tank side with finishing or aborting the product.
    /// </summary>
    MilkTankLeftRefilledAndFinishProduct_e = 4,
    MilkTankLeftRefilledAndAbortProduct_e = 5,
    MilkTankRightRefilledAndFinishProduct_e = 6,
    MilkTankRightRefilledAndAbortProduct_e = 7,
    RebootCpu_e = 8,
    RestartDisplay_e = 9,
    GroundsDrawerEmptiedYes_e = 10,
    GroundsDrawerEmptiedNo_e = 11,
  }
}

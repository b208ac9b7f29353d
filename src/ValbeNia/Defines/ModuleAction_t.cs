/*
 * Byte-backed action codes 0x00 to 0x0C, with no gaps between them.
 */
namespace ValbeNia.Defines {
  public enum ModuleAction_t : byte {
    ActionIdle_e = 0x00,
    ActionQueued_e = 0x01,
    ActionSuspended_e = 0x02,
    ActionEnding_e = 0x03,
    ActionEndCyc_e = 0x04,
    ActionStoped_e = 0x05,
    ActionStarted_e = 0x06,
    ActionPumping_e = 0x07,
    ActionMilkInterrupt_e = 0x08,
    ActionCycleAborted_e = 0x09,
    ActionPwdrChute_e = 0x0A,
    ActionCleanTabs_e = 0x0B,
    ActionPreheat_e = 0x0C,
    /// <summary>
    /// Undefined is 0x0F here rather than 0xFF, so every value fits in the low four bits.
    /// </summary>
    Undef_e = 0x0F
  } /* ModuleAction_t */;
}

/*
 * Error codes in ranges: coffee errors below 100 and steam errors from 100 to 107, with gaps
 * between them and Undef at 0xFF.
 */
namespace ValbeNia.Defines {
  public enum Error_t : int {
    ErrorCoffeeBeanHopperMissRear_e = 0,
    ErrorCoffeeBeanHopperMissFront_e = 1,
    ErrorCoffeeGrdsDrwrMiss_e = 2,
    ErrorCoffeeMotorTimeout_e = 3,
    ErrorCoffeeMotorErrorCoffee_e = 4,
    ErrorCoffeeMotorInit_e = 5,
    ErrorCoffeeBoardType_e = 10,
    ErrorCoffeeHydrUnitConnect_e = 11,
    ErrorCoffeeMilkUnitConnect_e = 12,
    ErrorCoffeeBrewUnitConnect_e = 13,
    ErrorCoffeeGrindUnitConnect_e = 14,
    ErrorCoffeePowerConfigNotDetected_e = 16,
    ErrorCoffeeBoilerOverheatLeft_e = 17,
    ErrorCoffeeBoilerOverheatRight_e = 18,
    InterCpuCommunicationError_e = 50,
    ErrorCoffeeBoilerOverheated_e = 94,
    ErrorCoffeeSoftwareUpdateRunning_e = 95,
    WrongMachineType_e = 96,
    MachineType_e = 97,
    SoftwareVersionControl_e = 98,
    ComTimeout_e = 99,
    ErrorCoffeeMax_e = 100,
    /// <summary>
    /// Shares the value 100 with ErrorCoffeeMax_e, so the steam range begins where the coffee range
    /// ends, and a value of 100 may print as either name.
    /// </summary>
    ErrorSteamPressureSensZero_e = 100,
    ErrorSteamPressureSensTooHigh_e = 101,
    ErrorSteamTimeoutDeprEmptyBoiler_e = 102,
    ErrorSteamTimeoutWaterFill_e = 103,
    ErrorSteamTimeoutSteamHeating_e = 104,
    ErrorSteamBoilerConnector_e = 105,
    ErrorSteamBoilerOverheat_e = 106,
    ErrorSteamPressureSensorFail_e = 107,
    /// <summary>
    /// One past the last steam code, 107.
    /// </summary>
    ErrorSteamMax_e = 108,
    ErrorUndef_e = 0xFF
  } /* Error_t */;
}

/*
 * Request codes numbered without gaps from 0 to 43, with ReqMax_e equal to their count.
 */
namespace ValbeNia.Defines {
  public enum CpuRequest_t : int {
    /// <summary>
    /// Most left and right pairs sit one apart, as 0 and 1 do here, so a right code is usually the
    /// left code plus one.
    /// </summary>
    ReqProcDumpCoffeeLeft_e = 0,
    ReqProcDumpCoffeeRight_e = 1,
    ReqProcDumpSteamLeft_e = 2,
    ReqProcDumpSteamRight_e = 3,
    ReqProcDumpHotWater_e = 4,
    ReqInfoOpenSteamValve_e = 5,
    ReqSteamFlushWarnLeft_e = 6,
    ReqSteamFlushWarnRight_e = 7,
    ReqSteamFlushLockLeft_e = 8,
    ReqSteamFlushLockRight_e = 9,
    ReqOutletRinseLft_e = 10,
    ReqOutletRinseRgt_e = 11,
    ReqRestartMessage_e = 12,
    ReqMachineParameter_e = 13,
    ReqMachineCounter_e = 14,
    ReqControlData_e = 15,
    ReqProcDumpCleaning_e = 16,
    ReqProcDumpServiceLeft_e = 17,
    ReqProcDumpServiceRight_e = 18,
    ReqMachineSerialNumber_e = 19,
    ReqLogData_e = 20,
    ReqCalibrationStatus_e = 21,
    ReqEventData_e = 22,
    ReqProcDumpRinseLeft_e = 23,
    ReqProcDumpRinseRight_e = 24,
    ReqSteamBoilerAirPurge_e = 25,
    ReqCoffeePreheatLeft_e = 26,
    ReqCoffeePreheatRight_e = 27,
    ReqGrinderPurgeProduct_e = 28,
    ReqProcDumpMilkLeft_e = 29,
    ReqProcDumpMilkRight_e = 30,
    ReqGrinderCalibrationLeft_e = 31,
    ReqGrinderCalibrationRight_e = 32,
    ReqPropValveCalDataAmericanoLeft_e = 33,
    ReqPropValveCalDataHotWater_e = 34,
    ReqBackupPropValveCalData_e = 35,
    ReqMonitoringData_e = 36,
    /// <summary>
    /// The right-side Americano request is 37, four above its left partner at 33, which breaks the
    /// plus-one pattern.
    /// </summary>
    ReqPropValveCalDataAmericanoRight_e = 37,
    ReqDateTime_e = 38,
    ReqProductStatus_e = 39,
    ReqMaintenanceControlData_e = 40,
    ReqCoffeeControlData_e = 41,
    ReqMilkControlData_e = 42,
    ReqPowderControlData_e = 43,
    ReqMax_e = 44
  } /* CpuRequest_t */;
}

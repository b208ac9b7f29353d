/*
 * Shared enumerations for special product keys, selector modifiers, rinse kinds, screensaver
 * states, stop requests, stop codes and warning codes. Several sets pin a first value and then
 * number implicitly, so each member's value depends on its position and on the members before it.
 * Inserting or reordering members changes the value of every member that follows. The selector
 * enums reserve 0 for None_e and end in Max_e, one past the last real choice. Several sets put
 * Undef_e at 255, outside their normal range.
 */
using System;

namespace ValbeNia.Defines
{
    public enum SpecialProductKeyID_t
    {
        /// <summary>
        /// NoProduct_e is 0, so default(SpecialProductKeyID_t), such as a freshly zeroed field,
        /// reads as no product.
        /// </summary>
        NoProduct_e = 0,

        /// <summary>
        /// Keys start at 240 and each following member takes the previous value plus one:
        /// ShortCalibrationGrinderLeft_e is 241, ApiProductHotWater_e is 242, and the last member,
        /// MilkCalibrationProductLeft_e, lands on 255, the largest value a byte holds.
        /// </summary>
        ShortCalibrationGrinderRight_e = 240,
        ShortCalibrationGrinderLeft_e,

        ApiProductHotWater_e,
        ApiProductSteamRight_e,
        ApiProductSteamLeft_e,
        ApiProductCoffeeRight_e,
        ApiProductCoffeeLeft_e,
        ApiProductGrinderCalibrationRight_e,
        ApiProductGrinderCalibrationLeft_e,
        MilkSetupAirRegulatorAdjustProductRight_e,
        MilkSetupAirRegulatorAdjustProductLeft_e,
        MilkSetupHotWaterProduct_e,
        MilkfoamCalibrationProductRight_e,
        MilkCalibrationProductRight_e,
        MilkfoamCalibrationProductLeft_e,
        MilkCalibrationProductLeft_e
    }
      
    public enum SelectorBeanHopper_t
    {
        /// <summary>
        /// None_e is 0, the default value; Max_e is one past the last real hopper (PowderChute_e =
        /// 3, Max_e = 4), so real selections run from 1 to Max_e - 1.
        /// </summary>
        None_e = 0,
        FrontRight_e = 1,
        RearLeft_e = 2,
        PowderChute_e = 3,
        Max_e = 4,
    };

    /// Type macro to define different selector modifiers.

    public enum SelectorCakeThickness_t
    {
        /// <summary>
        /// Same layout as the hopper selector: Weak_e, Normal_e and Strong_e are 1 to 3, and Max_e
        /// = 4 bounds them.
        /// </summary>
        None_e = 0,
        Weak_e = 1,
        Normal_e = 2,
        Strong_e = 3,
        Max_e = 4,
    };

    public enum SelectorMilkTemperature_t
    {
        /// <summary>
        /// Only two real temperatures exist here, so Max_e is 3 rather than 4.
        /// </summary>
        None_e = 0,
        Cold_e = 1,
        Warm_e = 2,
        Max_e = 3,
    };

    /// Type macro to define different selector modifiers.
    public enum SelectorLayer_t
    {
        /// <summary>
        /// Layers 1 to 3 map directly to their numeric values, with Max_e = 4 one past Layer3_e.
        /// </summary>
        None_e = 0,
        Layer1_e = 1,
        Layer2_e = 2,
        Layer3_e = 3,
        Max_e = 4,
    };

    public enum SelectorPowderDispenser_t
    {
        /// <summary>
        /// Left_e and Right_e are 1 and 2, and Max_e = 3 marks the end.
        /// </summary>
        None_e = 0,
        Left_e = 1,
        Right_e = 2,
        Max_e = 3,
    };

    public enum SelectorMilkSort_t
    {
        /// <summary>
        /// One_e to Three_e equal 1 to 3, and Max_e = 4 bounds them.
        /// </summary>
        None_e = 0,
        One_e = 1,
        Two_e = 2,
        Three_e = 3,
        Max_e = 4,
    };

    public enum RinseType_t
    {
        /// Full boiler rinse - rinse before all boiler heat actions - just after UI start. 

        InitReboot_e = 0,
        InitWakeup_e = 1,
        WarmLeft_e = 2,
        WarmRight_e = 3,
        AfterClean_e = 4,
        FlowRate_e = 5,
        RequestedEtc_e = 6,
        Max_e = 7,
        /// <summary>
        /// Undef_e sits at 255, outside 0 to Max_e - 1, but default(RinseType_t) is InitReboot_e
        /// (0), so an unset value has to be given Undef_e explicitly.
        /// </summary>
        Undef_e = 255,
    };

    public enum ScreensaverState_t
    {
        /// Screensaver is idle and waits for transition
        /// to Running state
        Idle_e = 0,

        /// Screensaver is running - the most of user 
        /// functions are locked.
        Running_e,

        /// Switch form running state to 
        /// Standard Password state
        Switch_e,

        /// Screensaver state - user has to know a password to release
        /// a screensaver screen.
        Password_e,

        /// <summary>
        /// Members above it count on from Idle_e = 0: Running_e is 1, Switch_e 2 and Password_e 3,
        /// while Undef_e stays pinned at 255.
        /// </summary>
        Undef_e = 255,
    }

    /// <summary>
    /// Only StopAll_e is pinned at 0; the rest count on implicitly, from CoffeeLeft_e = 1 to
    /// MilkRight_e = 7, so inserting a member shifts every later value.
    /// </summary>
    public enum StopProcess_t
    {
        /// Used to send stop signals 
        /// all productions and process
        StopAll_e = 0,

        // used to send only coffee product stops
        CoffeeLeft_e,
        CoffeeRight_e,

        // used to send only steam product stops
        SteamLeft_e,
        SteamRight_e,

        // used to send only hot water (hot steam) stops
        HotWater_e,

        //... used to send only milk product stops
        MilkLeft_e,
        MilkRight_e
    }

    public enum Stop_t
    {
        /// <summary>
        /// The coffee stop codes number implicitly from 0. The 57 members run up to
        /// StopReconnectCoffeeTanks_e = 56, so adding or removing one shifts every code below it.
        /// </summary>
        StopCoffeePowerUp_e = 0,
        StopCoffeeBoilerHeat_e,

        StopCoffeeBeanHopperMissRear_e,
        StopCoffeeBeanHopperMissFront_e,
        StopCoffeeEmptyGrdsDrwrBefCln_e,
        StopCoffeeEmptyGrdsDrwrAftCln_e,
        StopCoffeeGrdsDrwrFull_e,
        StopCoffeeGrdsDrwrTime_e,
        StopCoffeeGrdsDrwrEmpty_e,
        StopCoffeeGrdsDrwrMiss_e,
        StopCoffeeHopperEmptyFront_e,
        StopCoffeeHopperEmptyRear_e,
        StopCoffeeHopperEmpty_e,
        StopCoffeeCofQntyTooHighLft_e,
        StopCoffeePushRinse_e,
        StopCoffeeCleanIfrFail_e,
        StopCoffeeCleanTabsEmpty_e,
        StopCoffeeCleanBrewGroup_e,
        StopCoffeeCleanNotFinish_e,
        StopCoffeePushContinue_e,
        StopCoffeeBrewChamberFail_e,
        StopCoffeeGroundsBinFull_e,
        StopCoffeeCofQntyTooHighRgt_e,

        StopCoffeeCleanWaitAllReady_e,
        StopCoffeeCleanMilkTankAfter_e,

        StopCoffeeGrdsDrwrAlert_e,
        StopCoffeeCleanMilkTankBefore_e,

        StopCoffeeInterfaceNotDetected_e,
        StopCoffeeNoMilkDetergent_e,
        StopCoffeeMilkFridgeDoorOpen_e,
        StopCoffeeSourceWaterTankEmpty_e,
        StopCoffeeWasteWaterTankFull_e,

        StopCoffeeMilkUnitConnect_e,
        StopCoffeeDisplayOpen_e,
        StopCoffeeHopperLevelLeft_e,
        StopCoffeeHopperLevelRight_e,
        StopCoffeeSourceWaterTankRefilled_e,
        StopCoffeeWasteWaterTankEmptied_e,

        StopCoffeeCleanWaterTankBefore_e,
        StopCoffeeReplaceGrdsDrwrBefCln_e,
        StopCoffeeReplaceGrdsDrwrAftCln_e,
        StopCleanPowderUnitBefore_e,
        StopCleanMilkSolidBefore_e,
        StopCleanMilkBallDispEmpty_e,
        StopCleanMilkBallBlocked_e,

        StopDripTrayMiss_e,
        StopCleanMilkPushBackBefore_e,

        StopOpenDispensingTaps_e,
        StopCloseDispensingTaps_e,
        StopRemoveCoffeeTanks_e,
        StopInsertCoffeeTanks_e,
        StopRemoveCleaningTanks_e,
        StopInsertCleaningTanks_e,

        StopFillAndInsertCleaningTanks_e,
        StopAirInDispensingSystem_e,
        StopDisconnectCoffeeTanks_e,
        StopReconnectCoffeeTanks_e,

        /// <summary>
        /// StopCoffeeMax_e is pinned at 57, one past the last coffee code. A coffee stop added just
        /// above it would also get 57 and share that value with StopCoffeeMax_e unless this number
        /// is raised.
        /// </summary>
        StopCoffeeMax_e = 57,

        /// <summary>
        /// Steam stop codes are pinned at 100 to 108, so they keep their values whatever happens to
        /// the coffee list; StopSteamMax_e = 109 is one past the last.
        /// </summary>
        StopSteamTeaBoilerHeat_e = 100,
        StopSteamReBoot_e = 101,
        StopSteamEmptyBoiler_e = 102,
        StopSteamDepressurize_e = 103,
        StopSteamFillBoiler_e = 104,
        StopSteamPressRinse_e = 105,
        StopSteamPowerInit_e = 106,
        StopSteamSecurityProbe_e = 107,
        StopSteamTsDisplayOpen_e = 108,
        StopSteamMax_e = 109,
        /// <summary>
        /// StopUndef_e lies outside both ranges, but default(Stop_t) is StopCoffeePowerUp_e (0),
        /// not StopUndef_e.
        /// </summary>
        StopUndef_e = 255
    }
    public enum Warning_t
    {
        /// <summary>
        /// Coffee warnings number implicitly from 0, so Reserve01 and Reserve02 occupy 0 and 1 and
        /// every later value depends on position.
        /// </summary>
        WarnCoffeeReserve01_e = 0,
        WarnCoffeeReserve02_e,

        WarnCoffeeBoilerHeatLft_e,
        WarnCoffeeBoilerHeatRgt_e,
        WarnCoffeeFlowWaterTooLowLft_e,
        WarnCoffeeFlowWaterTooLowRgt_e,

        WarnCoffeeCleanIfrFail_e,
        WarnCoffeeCleanTabsEmpty_e,
        WarnCoffeeCleanCreditOn_e,
        WarnCoffeeCleanBallDispMiss_e,
        WarnCoffeeProDataInvalid_e,
        WarnCoffeeBrewChInitFailLft_e,
        WarnCoffeeBrewChInitFailRgt_e,
        WarnCoffeeDoService_e,
        WarnCoffeeChangeWaterFilter_e,

        WarnCleanMilkBallBlocked_e, 
        /// <summary>
        /// The obsolete alias takes the same value as WarnCleanMilkBallBlocked_e (15). Because
        /// implicit numbering continues from the alias, WarnWaterPressureSensorFail_e still becomes
        /// 16. Two names on one value cannot both be switch case labels, and ToString for 15 may
        /// print either name.
        /// </summary>
        [Obsolete("This definition has been deprecated and is replaced with WarnCleanMilkBallBlocked_e. Please remove all references .")]
        WarnCoffeeBopHallFailLft_e = WarnCleanMilkBallBlocked_e,

        WarnWaterPressureSensorFail_e,
        /// <summary>
        /// This alias shares 16 with WarnWaterPressureSensorFail_e, so
        /// WarnCoffeeNoGrinderTurnsLft_e that follows is 17.
        /// </summary>
        [Obsolete("This definition has been deprecated and is replaced with WarnWaterPressureSensorFail_e. Please remove all references .")]
        WarnCoffeeBopHallFailRgt_e = WarnWaterPressureSensorFail_e,
        
        WarnCoffeeNoGrinderTurnsLft_e,
        WarnCoffeeMilkTankEmptyLft_e,
        WarnCoffeeStmPressForMlk_e,
        WarnCoffeeTopMotorFailLft_e,
        WarnCoffeeTopMotorFailRgt_e,
        WarnCoffeeBopMotorFailLft_e,
        WarnCoffeeBopMotorFailRgt_e,
        WarnCoffeeMilkTankEmptyRgt_e,
        WarnCoffeeNoGrinderTurnsRgt_e,
        WarnCoffeeMachDataCorrupt_e,
        WarnCoffeeDateTimeIncorrectLeft_e,
        WarnCoffeeDateTimeIncorrectRight_e,
        WarnCoffeeExternEepromFail_e,
        WarnCoffeeExternEepromBackupFail_e,
        WarnCoffeeInternalRinse_e,
        WarnCoffeeMilkShortRinseLft,
        WarnCoffeeMilkShortRinseRgt,
        WarnCoffeeNoPowderInChuteLft_e,
        WarnCoffeeNoPowderInChuteRgt_e,
        WarnCleanMilkBallDispEmpty_e,
        /// <summary>
        /// This alias shares 36 with WarnCleanMilkBallDispEmpty_e, and WarnCoffeeNoMilkDetergent_e
        /// after it is 37.
        /// </summary>
        [Obsolete("This definition has been deprecated and is replaced with WarnCleanMilkBallDispEmpty_e. Please remove all references .")]
        WarnCoffeePushBrewChamberBack_e = WarnCleanMilkBallDispEmpty_e,
        WarnCoffeeNoMilkDetergent_e,

        WarnCoffeeNTCBoilerFailLeft_e,
        WarnCoffeeNTCBoilerFailRight_e,
        WarnCoffeeNTCMilkHeatOutFailLeft_e,
        WarnCoffeeNTCMilkHeatOutFailRight_e,
        WarnCoffeeMachCounterRequested_e,
        WarnCoffeeMemoryUsageTooHigh_e,
        WarnCoffeeBackupOfMachParamsFailed_e,
        WarnCoffeeMilkOverTempLft_e,
        WarnCoffeeMilkOverTempRgt_e,
        WarnCoffeeRestartMessage_e,
        WarnCoffeeCleanWeekendMode_e,
        WarnCoffeeMilkControlFailLeft_e,

        WarnCoffeeFanFront_e,
        WarnCoffeeFanGrinderLeft_e,
        WarnCoffeeFanGrinderRight_e,
        WarnCoffeeMilkControlFailRight_e,
        WarnCoffeeMilkPumpMotorFailLft_e,
        WarnCoffeeMilkPumpMotorFailRgt_e,
        WarnCoffeeNTCMilkInFailLeft_e,
        WarnCoffeeNTCMilkInFailRight_e,
        WarnCoffeeMilkTankTempLft_e,
        WarnCoffeeMilkTankTempRgt_e,

        WarnCoffeeMilkUnitConnect_e,
        WarnCoffeeExtractCtrlErrorLeft_e,
        WarnCoffeeExtractCtrlErrorRight_e,
        WarnCoffeeExtractCtrlLimitLeft_e,
        WarnCoffeeExtractCtrlLimitRight_e,
        WarnCoffeeUpcomingService_e,
        WarnCoffeeUpcomingWaterFilter_e,
        WarnCoffeeExtractCtrlSideDiff_e,

        WarnCoffeeGrinderBlockedLft_e,
        WarnCoffeeGrinderBlockedRgt_e,
        WarnCoffeeMilkTempTooLowLeft_e,
        WarnCoffeeMilkTempTooLowRight_e,
        WarnCoffeeFlowRateSideDiff_e,
        WarnCoffeeRinseFlowRateTooLowLft_e,
        WarnCoffeeRinseFlowRateTooLowRgt_e,
        WarnCoffeeExtractTimeTooHighLft_e,
        WarnCoffeeExtractTimeTooHighRgt_e,
        WarnCoffeeRinseFlowRateTooHighLft_e,
        WarnCoffeeRinseFlowRateTooHighRgt_e,
        WarnCoffeeFlowRateUnkwownNozzle_e,
        WarnCoffeeGrinderDeblockFailLft_e,
        WarnCoffeeGrinderDeblockFailRgt_e,
        WarnCoffeeWaterPumpMotorFail_e,
        WarnCoffeeNTCBoilerOutletFail_e,
        WarnCoffeeHopperLevelLeft_e,
        WarnCoffeeHopperLevelRight_e,
        WarnCoffeeMilkInitRinse_e,

        WarnCoffeeTopNullPosFailLft_e,
        WarnCoffeeTopNullPosFailRgt_e,
        WarnCoffeeLinePressureLow_e,
        WarnFanPowder_e,
        WarnPowderDispenserMotorLeft_e,
        WarnPowderDispenserMotorRight_e,
        WarnPowderPump_e,
        WarnPowderMixerMotor_e,
        WarnMilkUnitNotSupported_e,
        WarnMilkInputTempColdFoamLft_e,
        WarnMilkInputTempColdFoamRgt_e,
        WarnPowderMixerMiss_e,
       
        /// <summary>
        /// Counting from the reserves, this is 99, the last coffee warning. A member added above
        /// WarnCoffeeMax_e would take 100 and collide with both Max markers.
        /// </summary>
        WarnCoffeeSdCardMissing_e, ///< SD card IE

        WarnCoffeeMax_e = 100,
        /// <summary>
        /// WarnSteamPressureMax_e deliberately shares 100 with WarnCoffeeMax_e, and steam warnings
        /// count on from it: WarnSteamPressureTooHigh_e is 101, WarnSteamPurgeLeak_e 102, the wand
        /// sensors 103 and 104, and WarnSteamMax_e 105.
        /// </summary>
        WarnSteamPressureMax_e = 100,

        WarnSteamPressureTooHigh_e,
        WarnSteamPurgeLeak_e,
        WarnSteamNTCSteamWandLeft_e,
        WarnSteamNTCSteamWandRight_e,
        WarnSteamMax_e,
        /// <summary>
        /// WarnUndef_e is pinned at 255, clear of both the coffee and steam ranges.
        /// </summary>
        WarnUndef_e = 255
    }
}

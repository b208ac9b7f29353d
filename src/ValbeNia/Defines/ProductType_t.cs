/*
 * Product codes, with None_e at 0, products 1 to 19, and Undef_e at 0xFF.
 */
namespace ValbeNia.Defines {
  public enum ProductType_t : int {
    None_e = 0,
    Ristretto_e = 1,
    Espresso_e = 2,
    Coffee_e = 3,
    FilterCoffee_e = 4,
    Americano_e = 5,
    CoffeePot_e = 6,
    FilterCoffeePot_e = 7,
    HotWater_e = 8,
    ManualSteam_e = 9,
    AutoSteam_e = 10,
    Everfoam_e = 11,
    MilkCoffee_e = 12,
    Cappuccino_e = 13,
    EspressoMacchiato_e = 14,
    LatteMacchiato_e = 15,
    Milk_e = 16,
    MilkFoam_e = 17,
    Powder_e = 18,
    WhiteAmericano_e = 19,
    /// <summary>
    /// One past the last product, 19, so it equals the count including None_e.
    /// </summary>
    Max_e = 20,
    Undef_e = 0xFF
  } /* ProductType_t */;
}

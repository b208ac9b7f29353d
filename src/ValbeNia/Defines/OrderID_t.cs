/*
 * Sparse order identifiers with None_e at 0; the left and right pairs differ by one, as 146 and
 * 147 or 170 and 171 do.
 */
namespace ValbeNia.Defines {
  public enum OrderID_t : int {
    None_e = 0,
    ProductParameterLeft_ProductName_e = 146,
    ProductParameterRight_ProductName_e = 147,
    ProductParameterLeft_ProductPrice_e = 170,
    ProductParameterRight_ProductPrice_e = 171,
    MachParamsPanel_ApiUseForPaymentSolution_e = 694,
    MachParamsPanel_ShowProductPrices_e = 696
  }
}

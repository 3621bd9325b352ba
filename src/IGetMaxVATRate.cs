/*
 * Yields the maximum VAT rate for a given country.
 */
namespace Quaretix.InShop.BusinessLayer
{
  public interface IGetMaxVATRate
  {
    VATRate GetMaxVATRate(Country country);
  }
}

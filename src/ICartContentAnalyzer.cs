/*
 * Query surface over a cart's contents: totals with and without VAT, in the cart currency and in
 * the default currency, weight, the largest discount, and whether action, personal or amount
 * prices apply. It also reports product kinds, signs, electronic goods, gift items, item sizes and
 * unit prices, extra payments, sales incentives, and named values stored with the cart. Through
 * its parents it also provides the maximum VAT rate lookup and the free-shipping checks; postage
 * modules receive it in EvalFreeShipping, and sales incentives return it from GetForCartContent.
 */
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
  public interface ICartContentAnalyzer : IGetMaxVATRate, IContainsFreeShipping
  {
    Currency Currency { get; }
    bool ContainsActionDiscount();
    bool ContainsPersonalPrice();
    bool ContainsAmountPrice();
    double GetMaxDiscount();
    double Weight { get; }
    double CartPrice { get; }
    double CartPriceWithVat { get; }
    bool IsReverseCharge { get; }
    bool IsInternationalSaleWithVATRequired();
    EnumProductKind[] GetProductKinds();
    bool ContainsGoodsWithSigns(string[] signs);
    bool ContainsElectronicGoods();
    bool ContainsProductKind(EnumProductKind kind);
    bool IsOnlinePaymentDisabled {get;}
    double getCartPriceInDefaultCurrency();
    List<Quaretix.InShop.Modules.PriceModule.ExtraPay> ExtraPay { get; }
    List<ICartItem> GetCartItems();
    bool ContainsGiftProduct(Product product);
    ICartItem GetGiftItem();
    bool ContainsAnyItem(IEnumerable<int> list);
    double GetMaxProductSize(Quaretix.InShop.BusinessLayer.EnumMinMaxSizeType sizeType);
    double GetMaxProductUnitPrice(bool withVat);
    IEnumerable<ISalesIncentive> GetSpSalesIncentives();
    string GetCartDataValue(string name);
    System.DateTime? GetCartDataTime(string name);
    bool IsAllItemsInSizeLimit(double? maxLength, double? maxWidth, double? maxHeight);
    bool HasSpSalesIncentive { get; }
  }
}

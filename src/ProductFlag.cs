/*
 * Product flags numbered by position from Oversized at zero; Sign1 to Sign10 take values 11 to 20.
 */
namespace Quaretix.InShop.BusinessLayer
{
  public enum ProductFlag 
  {
    Oversized,
    Fragile,  
    KeepUpside,
    Action,
    Hidden,
    New,
    NotInStore,
    Preparing,
    PriceHidden,
    Sale,
    SaleForbidden,
    Sign1,Sign2,Sign3,Sign4,Sign5,Sign6,Sign7,Sign8,Sign9,Sign10,
    Tip,
    FreeShipping,
    FreeShippingForOrder,
    Forbidden,
    XmlForbidden,
  }
}

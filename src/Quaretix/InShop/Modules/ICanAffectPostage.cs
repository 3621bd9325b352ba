/*
 * Module that may alter postage and evaluates free shipping against a cart.
 */
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules
{
  public interface ICanAffectPostage
  {
    bool CanAffectPostage { get; }

    void EvalFreeShipping(ICartContentAnalyzer cart);
  }
}

/*
 * Tells whether an object needs its template precompiled.
 */
namespace Quaretix.InShop.BusinessLayer
{
  public interface IConditionalTemplatePrecomileObject
  {
    bool TemplatePrecompileRequired { get; }
  }
}

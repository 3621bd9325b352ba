/*
 * Extends a personal data owner with a second, auxiliary data holder and a check for aux data.
 */
namespace Quaretix.InShop.BusinessLayer.GDPR
{
  public interface IAuxPersonalDataOwner : IPersonalDataOwner
  {
    PersonalDataHolder AuxPersonalDataHolder { get; set; }

    bool HasAuxData();
    void EnsureAuxPersonalDataHolder();
  }
}

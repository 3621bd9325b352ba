/*
 * Pluggable encryption of business object properties, initialized with the core and a shop manager
 * object. NeedEncryption answers per owner and property, EncryptProperty and DecryptProperty
 * convert values with or without a password, and getIsEncrypted inspects a value; accounts are
 * registered and reported on password change.
 */
namespace Quaretix.InShop.BusinessLayer
{
  public interface IInShopCryptoProvider
  {
    void Initialize(BusinessCore core, object shopManager);
    void RegisterAccount(Account account);
    object EncryptProperty(BaseBusinessObject owner, string property, object value, string password);
    object DecryptProperty(BaseBusinessObject owner, string property, object value, string password);
    object EncryptProperty(BaseBusinessObject owner, string property, object value);
    object DecryptProperty(BaseBusinessObject owner, string property, object value);
    void PasswordChanged(Account account);
    bool NeedEncryption(BaseBusinessObject owner, string property);
    bool getIsEncrypted(object value);
  }
}

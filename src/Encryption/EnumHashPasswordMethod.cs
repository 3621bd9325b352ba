/*
 * Names the supported password hashing schemes; MD5 is value zero, the enum default.
 */
namespace Quaretix.InShop.BusinessLayer.Encryption
{
  enum EnumHashPasswordMethod
  {
    MD5 = 0,
    PBKDF2,
    BCRYPT
  }
}

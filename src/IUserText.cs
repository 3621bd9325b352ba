/*
 * Identifies a user text by numeric ID and string identifier.
 */
namespace Quaretix.InShop.BusinessLayer
{
  public interface IUserText
  {
    int IDUserText {get;}
    string UserTextIdentifier {get;}
  }
}

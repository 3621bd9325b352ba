/*
 * When order points are submitted: immediately, the zero default, or once executed.
 */
namespace Quaretix.InShop.BusinessLayer.Loyalty
{
  public enum OrderPointsSubmittingEnum
  {
    IMMEDIATELY = 0,
    WHENEXECUTED
  }
}

/*
 * Comparable delivery point with names and a sort name, a unique ID, a country code, Kraj and
 * Okres, contact info, and decimal longitude and latitude. It also has weekend, free-shipping,
 * card-payment and active flags and an optional point type; getDetail returns a named value, and
 * Match tests a text.
 */
using System;

namespace Quaretix.InShop.Modules
{
  public interface IDeliveryPoint : IInShopItem, IComparable
  {
    string Name { get; }
    string Title { get; }
    string SortName { get; }
    string UniqueID { get; }
    string CountryCode { get; set; }
    String Kraj { get; set; }
    String Okres { get; set; }
    string ContactInfo { get; set; }
    string getDetail(string name);
    bool Active { get; }
    bool Match(string text);
    decimal Longitude { get; set; }
    decimal Latitude { get; set; }
    Boolean WeekendOpen { get; }
    Boolean IsFreeShipping { get; set; }
    PointTypeEnum? PointType { get; set; }
    bool? CardPaymentEnabled { get; set; }
  }
}

/*
 * One change log entry: row ID, time, source and change type, language, account and machine user,
 * message, previous and new values, and optional details; AccountName, Message and Details are
 * read-only.
 */
using System;

namespace Quaretix.InShop.BusinessLayer
{
  public interface IChangeLogItem
  {
    long IDRow { get; set; }
    DateTime ChangedOn { get; set; }
    EnumLogSourceType SourceType { get; set; }
    ChangeTypeEnum ChangeType { get; set; }
    string Lang { get; set; }
    string AccountName { get; }
    string PCUser { get; set; }
    string PCName { get; set; }
    string Message { get; }
    bool InExchange { get; set; }
    string PrevValue { get; set; }
    string NewValue { get; set; }
    string Details { get; }
    bool HasDetails { get; }
  }
}

/*
 * Holds the values of one user request as public fields, derived from ISObjectBaseAttributes, with
 * the long IDUserRequest serving as its primary key. Numeric fields start at int.MinValue, dates
 * at DBEngine.DATETIME_NULL_VALUE, strings empty, shorts 0 and flags false, and an instance keeps
 * these values until something assigns them.
 */
using System;

using System.Data.Sql;
using System.Data.SqlClient;

using System.Data.SqlTypes;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.BusinessConfig;
using Quaretix.InShop.BusinessLayerCompact;

namespace Quaretix.InShop.BusinessLayer
{
  internal class UserRequestAttributes : ISObjectBaseAttributes
  {
    /// <summary>
    /// This works together with GetLongPrimaryKey and SetPrimaryKey below, which both read or write
    /// IDUserRequest, so the key is one 64-bit value.
    /// </summary>
    public override bool IsLongPrimaryKey { get { return true; } }
    public override long GetLongPrimaryKey() { return IDUserRequest; }
    public override void SetPrimaryKey(Int64 Value) { IDUserRequest = Value; }
    /// <summary>
    /// The long fields start at int.MinValue widened to long, which is -2147483648 and not
    /// long.MinValue, so a test for the untouched value has to compare with that number.
    /// </summary>
    public long IDUserRequest = int.MinValue;
    public long RequestNumber = int.MinValue;
    public int IDAccount = int.MinValue;
    public int IDPersonalDataHolder = int.MinValue; //Accounts.IDPDHolder
    public int IDMainAccount = int.MinValue; //Accounts.IDMainAccount
    public int IDAssignedToAccount = int.MinValue; 
    public int IDAssignedAccountGroup = int.MinValue;
    public long IDGroup = int.MinValue; 
    public int IDAddress = int.MinValue; //AccountAddresses.IDAddress
    public int IDOrder = int.MinValue; //Orders.IDOrder
    public int IDCurrency = int.MinValue; //Currencies.IDCurrency
    /// <summary>
    /// RefundSum starts at the same number as a double, -2147483648.0, not at zero.
    /// </summary>
    public double RefundSum = int.MinValue; 
    /// <summary>
    /// The short codes start at 0 and the flags at false, so an untouched field looks the same as a
    /// stored 0 or false.
    /// </summary>
    public short RequestType = 0; 
    public short PeriodType = 0; 
    public short Priority = 0; 
    /// <summary>
    /// Every date field starts at DBEngine.DATETIME_NULL_VALUE.
    /// </summary>
    public DateTime CreatedOn = DBEngine.DATETIME_NULL_VALUE; 
    public short RequestState = 0; 
    public short PrevRequestState = 0; 
    public DateTime StateChangedOn = DBEngine.DATETIME_NULL_VALUE; 
    public DateTime ApprovalStatusChangedOn = DBEngine.DATETIME_NULL_VALUE; 
    public DateTime PostponedTo = DBEngine.DATETIME_NULL_VALUE; 
    public short ApprovalStatus = 0; 
    public short SolutionMethod = 0; 
    public DateTime SolutionMethodChangedOn = DBEngine.DATETIME_NULL_VALUE; 
    public DateTime Term1 = DBEngine.DATETIME_NULL_VALUE; 
    public DateTime Term2 = DBEngine.DATETIME_NULL_VALUE; 
    public DateTime FinalTerm = DBEngine.DATETIME_NULL_VALUE; 
    public short InTermStatus = 0; 
    public DateTime LastSentToUserOn = DBEngine.DATETIME_NULL_VALUE; 
    public DateTime LastSentToAdminOn = DBEngine.DATETIME_NULL_VALUE; 
    public string UserEmail = String.Empty;
    public string Title = String.Empty; 
    public string Message = String.Empty; 
    public string Details = String.Empty; 
    public string InternalComment = String.Empty; 
    public string LangCode = String.Empty; //languageCode (en,cs,...) 
    public string Domain = String.Empty;
    public string VerificationCode = String.Empty;
    public short Class = 0; 
    public bool IsClosed = false; 
    public DateTime ClosedOn = DBEngine.DATETIME_NULL_VALUE; 
    public bool Confirmed = false; 
    public DateTime ConfirmedOn = DBEngine.DATETIME_NULL_VALUE; 
    public bool Sign1 = false; 
    public bool Sign2 = false; 
    public bool Sign3 = false; 
    public bool Sign4 = false; 
    public bool Sign5 = false; 
    public int SendInfo = int.MinValue; 
    
  } // class UserRequestAttributes
  
 

}

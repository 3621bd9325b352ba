/*
 * Checks UserRequest rules and setting objects on plain instances with no core: when approval is
 * required, when a request is ready for automatic closing, and how BusinessLogicSetting copies and
 * renders as text. The text forms are compared as exact strings of name=value parts joined by
 * semicolons. Any change to a property name, its order or a default therefore breaks these tests.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Xunit;
using State = Quaretix.InShop.BusinessLayer.UserRequest.EnumRequestState;
using Approval = Quaretix.InShop.BusinessLayer.UserRequest.EnumApprovalStatus;

namespace BusinessLayer.Tests
{
    /// <summary>
    /// The rules and settings of user requests that need no database.
    /// </summary>
    public class UserRequestSettingsTests
    {
        /// <summary>
        /// Builds a request that has only its state and approval status set, for the auto-close
        /// checks.
        /// </summary>
        private static UserRequest Request(State state, Approval approval)
        {
            UserRequest r = new UserRequest();
            r.RequestState = state;
            r.ApprovalStatus = approval;
            return r;
        }

        [Fact]
        public void ApprovalIsRequiredExceptForAContractWithdrawalInTheStandardPeriod()
        {
            UserRequest r = new UserRequest();
            Assert.True(r.IsApprovalRequired);
            // A contract withdrawal in the standard period is the only case shown to skip
            // approval; the extended period needs it again.
            r.RequestType = UserRequest.EnumRequestType.CONTRACT_WITHDRAWAL;
            r.PeriodType = UserRequest.EnumPeriodType.STANDARD;
            Assert.False(r.IsApprovalRequired);
            r.PeriodType = UserRequest.EnumPeriodType.EXTENDED;
            Assert.True(r.IsApprovalRequired);
        }

        [Fact]
        public void ARequestIsReadyForAutomaticClosingByStateApprovalAndSetting()
        {
            // With only Enabled set, PROCESSING plus APPROVED qualifies, but finished and
            // refunded, undefined approval, postponed and preapproved do not.
            var setting = new UserRequest.AutoCloseSetting { Enabled = true };
            Assert.True(Request(State.PROCESSING, Approval.APPROVED).IsPreparedForAutoclose(setting));
            Assert.False(Request(State.FINISHEDANDREFUNDED, Approval.APPROVED).IsPreparedForAutoclose(setting));
            Assert.False(Request(State.FINISHED, Approval.UNDEFINED).IsPreparedForAutoclose(setting));
            Assert.False(Request(State.POSTPONED, Approval.APPROVED).IsPreparedForAutoclose(setting));
            Assert.False(Request(State.FINISHED, Approval.PREAPPROVED).IsPreparedForAutoclose(setting));
            // The two extra flags admit postponed requests and preapproved ones, but approved with
            // a proviso still does not qualify.
            setting.PostponedEnabled = setting.PreApprovedEnabled = true;
            Assert.True(Request(State.POSTPONED, Approval.APPROVED).IsPreparedForAutoclose(setting));
            Assert.True(Request(State.FINISHED, Approval.PREAPPROVED).IsPreparedForAutoclose(setting));
            Assert.False(Request(State.FINISHED, Approval.APPROVEDWITHPROVISO).IsPreparedForAutoclose(setting));
            // Turning the setting off rejects even PROCESSING plus APPROVED.
            setting.Enabled = false;
            Assert.False(Request(State.PROCESSING, Approval.APPROVED).IsPreparedForAutoclose(setting));
            // A null setting is rejected with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => new UserRequest().IsPreparedForAutoclose(null));
        }

        [Fact]
        public void SettingsAreCopiedDeepAndDescribed()
        {
            var source = new UserRequest.BusinessLogicSetting { Enabled = true, OurCountry = "CZ", MaxPostponeDays = 7 };
            source.Term1Setting.AutoSetDays = 14;
            source.AutoClose.ReasonRequired = true;
            source.Warnings[UserRequest.EnumWarningLevel.TERM1].DaysCount = 2;
            source.Warnings[UserRequest.EnumWarningLevel.TERM1].SendToShopAdmin.HoursDelay = 8;
            var target = new UserRequest.BusinessLogicSetting();
            // CopyTo copies deeply: nested settings arrive with their values and are separate
            // objects.
            source.CopyTo(target);

            Assert.Equal(source.ToString(), target.ToString());
            Assert.Equal(14, target.Term1Setting.AutoSetDays);
            Assert.True(target.AutoClose.ReasonRequired);
            // The warnings dictionary holds seven levels, and the TERM1 entry is a new object with
            // the same delay of 8.
            Assert.Equal(7, target.Warnings.Count);
            Assert.NotSame(source.Warnings[UserRequest.EnumWarningLevel.TERM1], target.Warnings[UserRequest.EnumWarningLevel.TERM1]);
            Assert.Equal(8, target.Warnings[UserRequest.EnumWarningLevel.TERM1].SendToShopAdmin.HoursDelay);
            // A superior-warning setting defaults to NEVER with a four-hour delay, and a term
            // setting defaults to automatic setting off with zero days.
            Assert.Equal("Enabled=NEVER;HoursDelay=4;ViewIsActivity=False", new UserRequest.WarningToSuperiorSetting().ToString());
            Assert.Equal("AutoSetEnabled=False;AutoSetDays=0;WorkingDays=False;PeriodStartSince=STARTOFDAY;ChangeAllowedBy=ALL", new UserRequest.TermSetting().ToString());
            Assert.EndsWith("AutoClose.WaitingForCustomerInfoEnabled=False;", new UserRequest.AutoCloseSetting().ToString());
            Assert.StartsWith("Enabled=True;FinalTermSetting=[", target.ToString());
        }

        [Fact]
        public void CopyingABusinessLogicSettingKeepsWhoMayReopen()
        {
            // ReopenAllowedBy is copied along with the rest.
            var source = new UserRequest.BusinessLogicSetting { ReopenAllowedBy = UserRequest.EnumPersonLevel.SHOPADMIN };
            var target = new UserRequest.BusinessLogicSetting();
            source.CopyTo(target);
            Assert.Equal(UserRequest.EnumPersonLevel.SHOPADMIN, target.ReopenAllowedBy);
        }

        [Fact]
        public void AWarningSettingSeparatesEveryPartWithASemicolon()
        {
            // Nested settings are wrapped in parentheses, with a semicolon between parts and none
            // after the last one.
            Assert.Equal("Enabled=True;DaysCount=3;OnlyWorkingDays=True;SendToMainAccount=(Enabled=NEVER;HoursDelay=4;ViewIsActivity=False);"
                + "SendToShopAdmin=(Enabled=NEVER;HoursDelay=4;ViewIsActivity=False)", new UserRequest.WarningSetting().ToString());
        }
    }
}

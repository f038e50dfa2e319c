/*
 * Drives the Deposit Adjustment window through its handlers as the host would, then checks the
 * component, the page commands the window queues and the sample database. The base class resets
 * the state every test shares: its constructor deletes the database file and signs in E100. Its
 * helpers open the window, read the latest validation message or message box, enter an adjustment
 * in the order the handlers need, and read one number back by SQL. Tests run one at a time because
 * each one deletes the same database file and sets the same signed-in user.
 */
using System;
using System.IO;
using System.Linq;
using Welririx.Billing;
using Welririx.Core.AccessControl;
using Welririx.Core.Data;
using Welririx.Search;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.Billing.Tests
{
    /// <summary>
    /// A test on a fresh sample database, signed in as E100, and what the tests do as a user does.
    /// </summary>
    public abstract class SampleDatabaseTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test.
        /// </summary>
        protected SampleDatabaseTest()
        {
            File.Delete(Database.FilePath);
            // A test that switches the user, as OpenNeedsTheRightAndAKnownAccount does, cannot
            // leak that user into the next test, because the next constructor sets E100 again.
            User.SignedInEmployeeID = "E100";
        }

        internal static AdjustDepositMainApplet Open(int accountKey)
        {
            // The window is created by its full type name and cast back, so a wrong name fails
            // here with a cast or creation error.
            AdjustDepositMainApplet main = (AdjustDepositMainApplet)ChildVisualApplet.Create("Welririx.Billing.AdjustDepositMainApplet");
            // InitView takes the account key and LoadView then fills the window, the same order
            // the host uses; both must report success.
            Assert.True(main.InitView(accountKey).IsSuccess);
            Assert.True(main.LoadView().IsSuccess);
            return main;
        }

        internal static DepositAdjustment Adjustment(ChildVisualApplet applet)
        {
            // The window keeps its adjustment in its component list under the ID
            // DepositAdjustment.
            return (DepositAdjustment)applet.CompList.GetByID("DepositAdjustment");
        }

        internal static string Message(ChildVisualApplet applet, string controlId)
        {
            // Earlier messages stay in Commands, so LastOrDefault takes the newest message for
            // that control; the helper returns null when the control has none.
            CmdSetValidationMsg command = applet.Page.Commands.OfType<CmdSetValidationMsg>().LastOrDefault(c => c.ControlID == controlId);
            return command == null ? null : command.Message;
        }

        internal static string MessageBox(ChildVisualApplet applet)
        {
            // This takes the newest message box of any kind; a test that checks two boxes in a row
            // must clear Commands between them.
            CmdShowMessageBox command = applet.Page.Commands.OfType<CmdShowMessageBox>().LastOrDefault();
            return command == null ? null : command.Message;
        }

        /// <summary>Types a bill type, an adjustment type and an amount.</summary>
        internal static DepositAdjustment Enter(AdjustDepositMainApplet main, string billType, string adjustmentType, decimal amount)
        {
            // The steps run in this order because the adjustment type handler reports an invalid
            // bill type when none is set, and the amount handler signs the amount by the type, as
            // the tests below show.
            DepositAdjustment adjustment = Adjustment(main);
            adjustment.BillType.BillType = billType;
            Assert.True(main.OnBillTypeChange().IsSuccess);
            adjustment.AdjustmentTypeSetup.Code = adjustmentType;
            Assert.True(main.OnAdjustmentTypeChange().IsSuccess);
            adjustment.Amount = amount;
            Assert.True(main.OnChangeAmount().IsSuccess);
            return adjustment;
        }

        internal static decimal Number(string sql)
        {
            // This takes the first column of the first row, so the query must select a single
            // value.
            return Convert.ToDecimal(Database.Query(sql)[0].Values.First());
        }

    }

    /// <summary>
    /// The Deposit Adjustment window's jobs, run as the host runs them on the sample database.
    /// </summary>
    public class AdjustDepositMainAppletTests : SampleDatabaseTest
    {
        [Fact]
        public void OpenLoadsTheAccountAndTheSignedInEmployee()
        {
            AdjustDepositMainApplet main = Open(1001);
            DepositAdjustment adjustment = Adjustment(main);

            Assert.True(main.IsOpen);
            Assert.Equal("A-1001", adjustment.Account.AccountNumber);
            Assert.Equal("E100", adjustment.AdjustedBy.EmployeeID);
            // The employee's name reaches the page as a set-control command for ebAdjustedByName,
            // not through the component.
            Assert.Contains(main.Page.Commands.OfType<CmdSetControlValue>(), c => c.ControlID == "ebAdjustedByName" && "Alice Adams".Equals(c.Value));
            // The one-minute bound allows for the time between opening the window and this check.
            Assert.True((DateTime.Now - adjustment.AdjustmentDateTime).TotalMinutes < 1);
        }

        [Fact]
        public void OpenNeedsTheRightAndAKnownAccount()
        {
            AdjustDepositMainApplet unknown = (AdjustDepositMainApplet)ChildVisualApplet.Create("Welririx.Billing.AdjustDepositMainApplet");
            // The InitView result is not checked here; for an unknown account the failure shows up
            // in LoadView.
            unknown.InitView(9999);
            Assert.False(unknown.LoadView().IsSuccess);

            // E101 is a known employee without the right to open this window.
            User.SignedInEmployeeID = "E101";
            AdjustDepositMainApplet refused = (AdjustDepositMainApplet)ChildVisualApplet.Create("Welririx.Billing.AdjustDepositMainApplet");
            // A refusal still returns success from InitView; the window simply does not open.
            Assert.True(refused.InitView(1001).IsSuccess);
            Assert.False(refused.IsOpen);
        }

        [Fact]
        public void BillTypeIsCopiedOrReportedInvalid()
        {
            AdjustDepositMainApplet main = Open(1001);
            DepositAdjustment adjustment = Adjustment(main);

            adjustment.BillType.BillType = "RES";
            main.OnBillTypeChange();
            Assert.Equal(2, adjustment.BillType.BillTypeKey);
            Assert.Equal("Residential", adjustment.BillType.Description);

            adjustment.BillType.BillType = "XYZ";
            main.OnBillTypeChange();
            // An unknown bill type keeps the typed text, resets the key to 0 and flags the box.
            Assert.Equal("XYZ", adjustment.BillType.BillType);
            Assert.Equal(0, adjustment.BillType.BillTypeKey);
            Assert.Equal("Invalid bill type.", Message(main, "ebBillType"));
        }

        [Fact]
        public void AdjustmentTypeIsCopiedAndSignsTheAmount()
        {
            AdjustDepositMainApplet main = Open(1001);
            DepositAdjustment adjustment = Enter(main, "RES", "DEPDR", 25);
            Assert.Equal(3, adjustment.AdjustmentTypeSetup.LineItemSetupKey);
            // DEPDR turns the typed 25 into -25.
            Assert.Equal(-25, adjustment.Amount);

            adjustment.AdjustmentTypeSetup.Code = "DEPCR";
            main.OnAdjustmentTypeChange();
            // Switching to DEPCR keeps the size and flips the sign back, so the sign follows the
            // type and not the typed value.
            Assert.Equal(25, adjustment.Amount);

            adjustment.AdjustmentTypeSetup.Code = "NOPE";
            main.OnAdjustmentTypeChange();
            // An unknown code clears both the key and the description.
            Assert.Equal(0, adjustment.AdjustmentTypeSetup.LineItemSetupKey);
            Assert.Equal("", adjustment.AdjustmentTypeSetup.Description);
            Assert.Equal("Invalid adjustment type.", Message(main, "ebAdjustmentType"));
        }

        [Fact]
        public void AdjustmentTypeNeedsABillType()
        {
            AdjustDepositMainApplet main = Open(1001);
            Adjustment(main).AdjustmentTypeSetup.Code = "DEPCR";
            // No bill type was entered, so the error lands on the bill type box and not on the
            // adjustment type box.
            main.OnAdjustmentTypeChange();
            Assert.Equal("Invalid bill type.", Message(main, "ebBillType"));
        }

        [Fact]
        public void AdjustedByFindsOneEmployeeOrAsksTheLookup()
        {
            AdjustDepositMainApplet main = Open(1001);
            DepositAdjustment adjustment = Adjustment(main);

            adjustment.AdjustedBy.EmployeeID = "E101";
            main.OnAdjustedByChange();
            // This assumes the name is the last value the handler sets.
            Assert.Equal("Bob Brown", main.Page.Commands.OfType<CmdSetControlValue>().Last().Value);

            adjustment.AdjustedBy.EmployeeID = "X";
            main.OnAdjustedByChange();
            Assert.Equal("Invalid employee ID.", Message(main, "ebAdjustedBy"));

            // E10 matches both E100 and E101, so the handler opens a lookup as the child window
            // instead of failing.
            adjustment.AdjustedBy.EmployeeID = "E10";
            Assert.True(main.OnAdjustedByChange().IsSuccess);
            Assert.IsType<GenericSearchApplet>(main.Child);
        }

        [Fact]
        public void ReasonAndPriorityAreDescribedReportedOrCleared()
        {
            AdjustDepositMainApplet main = Open(1001);
            DepositAdjustment adjustment = Adjustment(main);
            // Reason and priority go through the same three steps in Check, each with its own box,
            // sample code and messages.
            Check(main, main.OnReasonChange, adjustment.Reason, "ebReason", "MOVEIN", "Moved in", "Invalid reason.");
            Check(main, main.OnPriorityChange, adjustment.Priority, "ebPriority", "PR2", "Urgent", "Invalid priority.");
        }

        /// <summary>Types a known code, an unknown one and a blank into a code box.</summary>
        private static void Check(AdjustDepositMainApplet main, Func<Welririx.Core.Result> onChange, CodeDescription item, string box, string code, string description, string invalid)
        {
            // The chained assignment puts the code both in the box and on the component, as typing
            // would.
            main.ControlValues[box] = item.Code = code;
            onChange();
            // The description shows up in the companion box named after the code box with Desc
            // added.
            Assert.Equal(description, main.ControlValues[box + "Desc"]);

            main.ControlValues[box] = item.Code = "X";
            onChange();
            Assert.Equal(invalid, Message(main, box));

            // A single space counts as blank: it clears the description on the component and in
            // the box.
            main.ControlValues[box] = item.Code = " ";
            onChange();
            Assert.Equal("", item.Description);
            Assert.Equal("", main.ControlValues[box + "Desc"]);
        }

        [Fact]
        public void ClearEmptiesTheEntry()
        {
            AdjustDepositMainApplet main = Open(1001);
            DepositAdjustment adjustment = Enter(main, "RES", "DEPCR", 40);
            adjustment.Comments.Text = "note";

            // Clear resets the amount, the adjustment type, the bill type and the comments
            // together.
            Assert.True(main.OnClearAdjustDepositClick().IsSuccess);
            Assert.Equal(0, adjustment.Amount);
            Assert.Equal("", adjustment.AdjustmentTypeSetup.Code);
            Assert.Equal(0, adjustment.BillType.BillTypeKey);
            Assert.Equal("", adjustment.Comments.Text);
        }

        [Fact]
        public void AdjustWithinTheTypesLimitPostsAndAppliesTheCredit()
        {
            AdjustDepositMainApplet main = Open(1001);
            Enter(main, "RES", "DEPCR", 80).Comments.Text = "refund";

            // An amount within DEPCR's limit posts at once and closes the window without opening
            // an approval child.
            Assert.True(main.OnAdjustDepositClick().IsSuccess);
            Assert.False(main.IsOpen);
            // The approval tests show this account's demand stays at 200 while an adjustment is
            // pending, so the 80 credit brings it to 120.
            Assert.Equal(120, Number("SELECT DepositDemand FROM Account WHERE AccountKey = 1001"));
            Assert.Equal(0, Number("SELECT UnpaidDepositDemand FROM Account WHERE AccountKey = 1001"));
            Assert.Equal(30, Number("SELECT Credit FROM Account WHERE AccountKey = 1001"));
            var saved = Database.Query("SELECT * FROM DepositAdjustment")[0];
            Assert.Equal("POSTED", saved["Status"]);
            Assert.Equal("refund", saved["Comments"]);
        }

        [Fact]
        public void AdjustRefusesWhatItCannotPost()
        {
            AdjustDepositMainApplet main = Open(1001);
            // DEPXFR exists as an adjustment type, but it is not set up for RES, so it is refused
            // on the adjustment type box.
            Enter(main, "RES", "DEPXFR", 10);
            main.OnAdjustDepositClick();
            Assert.Equal("The adjustment type is not set up for this bill type.", Message(main, "ebAdjustmentType"));

            // The same window is reused, and each Enter overwrites the previous entry.
            Enter(main, "RES", "DEPCR", 250);
            main.OnAdjustDepositClick();
            // A 250 credit on this account is refused outright, unlike the 150 that ApprovalTests
            // sends for approval.
            Assert.Equal("The amount is not valid for this adjustment.", MessageBox(main));

            // The expected text is the same as before, so clearing Commands keeps the next check
            // from passing on the earlier box.
            main.Page.Commands.Clear();
            Enter(main, "RES", "DEPDR", 3000);
            main.OnAdjustDepositClick();
            Assert.Equal("The amount is not valid for this adjustment.", MessageBox(main));

            // None of the refusals close the window or save a row.
            Assert.True(main.IsOpen);
            Assert.Empty(Database.Query("SELECT * FROM DepositAdjustment"));
        }

        [Fact]
        public void AdjustOnAnAdvancedApprovalAccountPostsWhatTheUserCovers()
        {
            // Account 1002 is the advanced-approval account; here the user's own level covers 300,
            // so the adjustment posts directly.
            AdjustDepositMainApplet main = Open(1002);
            Enter(main, "RES", "DEPCR", 300);

            Assert.True(main.OnAdjustDepositClick().IsSuccess);
            Assert.False(main.IsOpen);
            // The approval test shows this demand at 2000 while an adjustment is pending, so the
            // 300 credit brings it to 1700.
            Assert.Equal(1700, Number("SELECT DepositDemand FROM Account WHERE AccountKey = 1002"));
        }
    }
}

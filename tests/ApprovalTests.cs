/*
 * Checks the adjustments that go to approval instead of posting. The Adjust helper enters a RES
 * DEPCR credit and expects the main window to open the approval window as its child. It gives that
 * window a bare view with a description label, loads it, and reads the label the load fills.
 * AssertSubmitted then submits, expects both windows closed and one pending row saved at the given
 * approval level, and checks that the account's deposit demand is unchanged.
 */
using System.Web.UI;
using Welririx.Core.Data;
using Xunit;

namespace Welririx.Billing.Tests
{
    /// <summary>
    /// Adjustments that need someone else's approval, submitted through the approval window.
    /// </summary>
    public class ApprovalTests : SampleDatabaseTest
    {
        /// <summary>Adjusts, then opens the approval window the adjustment was handed to.</summary>
        private static AdjustDepositAdjustmentApprovalApplet Adjust(AdjustDepositMainApplet main, decimal amount, out Welririx.UI.Web.Controls.Label description)
        {
            Enter(main, "RES", "DEPCR", amount).Comments.Text = "please approve";
            Assert.True(main.OnAdjustDepositClick().IsSuccess);
            AdjustDepositAdjustmentApprovalApplet approval = Assert.IsType<AdjustDepositAdjustmentApprovalApplet>(main.Child);
            // LoadView writes the description into a control with ID lblDescription, so the test
            // builds a bare view holding one and hands the label back through the out parameter.
            description = new Welririx.UI.Web.Controls.Label { ID = "lblDescription" };
            approval.View = new Control();
            approval.View.Controls.Add(description);
            Assert.True(approval.LoadView().IsSuccess);
            return approval;
        }

        private static void AssertSubmitted(AdjustDepositMainApplet main, AdjustDepositAdjustmentApprovalApplet approval, int accountKey, decimal depositDemand, int approvalLevelKey)
        {
            Assert.True(approval.OnAdjustmentApprovalSubmitClick().IsSuccess);
            Assert.False(approval.IsOpen);
            Assert.False(main.IsOpen);
            var saved = Database.Query("SELECT * FROM DepositAdjustment")[0];
            // A submitted adjustment is saved as PENDING and does not touch the account's deposit
            // demand.
            Assert.Equal("PENDING", saved["Status"]);
            Assert.Equal("please approve", saved["Comments"]);
            // The stored level comes back as a long, hence the cast before comparing.
            Assert.Equal(approvalLevelKey, (long)saved["ApprovalLevelKey"]);
            Assert.Equal(depositDemand, Number("SELECT DepositDemand FROM Account WHERE AccountKey = " + accountKey));
        }

        [Fact]
        public void AnAmountBeyondTheTypesLimitIsSubmittedToTheLowestCoveringLevel()
        {
            AdjustDepositMainApplet main = Open(1001);
            Welririx.UI.Web.Controls.Label description;
            AdjustDepositAdjustmentApprovalApplet approval = Adjust(main, 150, out description);

            // The amount is formatted with the current culture's currency, as the window formats
            // it; 150 is beyond DEPCR's limit, unlike the 80 that posts, so the lowest covering
            // level, Supervisor, is named.
            Assert.Equal("This " + 150m.ToString("C") + " credit deposit adjustment of type DEPCR - Deposit credit needs Supervisor approval.", description.Text);
            AssertSubmitted(main, approval, 1001, 200, 2);
        }

        [Fact]
        public void AnAdvancedApprovalBeyondTheUsersLevelIsSubmittedWithTheSubmittingLevel()
        {
            AdjustDepositMainApplet main = Open(1002);
            Welririx.UI.Web.Controls.Label description;
            AdjustDepositAdjustmentApprovalApplet approval = Adjust(main, 1000, out description);

            // On the advanced-approval account the wording differs and names no level, yet the row
            // is still saved with level 2.
            Assert.Equal("This " + 1000m.ToString("C") + " deposit adjustment of type DEPCR Deposit credit needs advanced approval.", description.Text);
            AssertSubmitted(main, approval, 1002, 2000, 2);
        }
    }
}

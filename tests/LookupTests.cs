/*
 * Opens each lookup the Deposit Adjustment window offers, loads it, picks a row and checks what
 * the pick copies back into the adjustment. The lookups are opened from the popup buttons, and
 * also from a code box when a partial code matches several rows. The last test drives the
 * adjustment type search window directly, through its filter controls.
 */
using System.Linq;
using Welririx.Core.Data;
using Welririx.Search;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.Billing.Tests
{
    /// <summary>
    /// The lookups the Deposit Adjustment window opens, and the adjustment type search on its own.
    /// </summary>
    public class LookupTests : SampleDatabaseTest
    {
        /// <summary>Loads the lookup the window opened and picks the row whose column holds the value.</summary>
        private static void Pick(ChildVisualApplet window, string commonId, object value)
        {
            // The lookup is the window's child; loading it runs the first search and fills Rows.
            SearchApplet lookup = (SearchApplet)window.Child;
            Assert.True(lookup.LoadView().IsSuccess);
            // FindIndex gives -1 when no row holds the value, and Rows[-1] then throws inside
            // Select, so a missing value fails the test.
            int row = lookup.Rows.FindIndex(r => value.Equals(r.Cells[commonId].Value));
            Assert.True(lookup.Select(row).IsSuccess);
            // Closing with a pick also clears the parent's child window.
            Assert.Null(window.Child);
        }

        private static string[] Codes(SearchApplet search)
        {
            // Sorting the codes keeps the assertions independent of the order the database returns
            // rows in.
            return search.Rows.Select(r => (string)r.Cells["LineItemSetup.Code"].Value).OrderBy(c => c).ToArray();
        }

        [Fact]
        public void BillTypeLookupFillsTheBillType()
        {
            AdjustDepositMainApplet main = Open(1001);
            Assert.True(main.OnBillTypePopupSelect().IsSuccess);
            Pick(main, "BillType.BillType", "RES");

            IBillType billType = Adjustment(main).BillType;
            Assert.Equal(2, billType.BillTypeKey);
            Assert.Equal("RES", billType.BillType);
            Assert.Equal("Residential", billType.Description);
        }

        [Fact]
        public void AdjustmentTypeLookupListsTheBillTypesDepositAdjustmentTypes()
        {
            AdjustDepositMainApplet main = Open(1001);
            DepositAdjustment adjustment = Enter(main, "RES", "DEPCR", 30);
            // The typed code is blanked before the popup opens.
            adjustment.AdjustmentTypeSetup.Code = "";

            Assert.True(main.OnAdjustmentTypePopupSelect().IsSuccess);
            ((SearchApplet)main.Child).LoadView();
            // DEPXFR is left out because it is not set up for RES.
            Assert.Equal(new[] { "DEPCR", "DEPDR" }, Codes((SearchApplet)main.Child));
            Pick(main, "LineItemSetup.Code", "DEPDR");

            Assert.Equal(3, adjustment.AdjustmentTypeSetup.LineItemSetupKey);
            Assert.Equal("Deposit debit", adjustment.AdjustmentTypeSetup.Description);
            // Picking the debit type re-signs the amount entered as 30.
            Assert.Equal(-30, adjustment.Amount);
        }

        [Fact]
        public void AdjustmentTypeLookupNeedsABillTypeWithDepositAdjustmentTypes()
        {
            AdjustDepositMainApplet main = Open(1001);
            main.OnAdjustmentTypePopupSelect();
            Assert.Equal("Invalid bill type.", Message(main, "ebBillType"));

            Adjustment(main).BillType.BillType = "COM";
            main.OnBillTypeChange();
            main.OnAdjustmentTypePopupSelect();
            Assert.Equal("No deposit adjustment type is set up for this bill type.", Message(main, "ebBillType"));
            // When no deposit type exists for the bill type, no lookup is opened.
            Assert.Null(main.Child);
        }

        [Fact]
        public void ReasonAndPriorityLookupsFillCodeAndDescription()
        {
            AdjustDepositMainApplet main = Open(1001);
            DepositAdjustment adjustment = Adjustment(main);

            // The binding that raised the event is set before each popup handler, as the host
            // would set it.
            main.RaisingBinding = "DepositAdjustment.Reason.Code";
            Assert.True(main.OnClickReasonPopup().IsSuccess);
            Pick(main, "Reason.Code", "MOVEOUT");
            Assert.Equal("Moved out", adjustment.Reason.Description);

            main.RaisingBinding = "DepositAdjustment.Priority.Code";
            Assert.True(main.OnClickPriorityPopup().IsSuccess);
            Assert.Equal("Approval Priority", main.Child.Title);
            Pick(main, "Priority.Code", "PR1");
            Assert.Equal("PR1", adjustment.Priority.Code);
            Assert.Equal("Normal", adjustment.Priority.Description);
        }

        [Fact]
        public void SeveralMatchesOpenTheLookupAndThePickFillsTheField()
        {
            AdjustDepositMainApplet main = Open(1001);
            DepositAdjustment adjustment = Adjustment(main);

            // A partial code that matches several rows makes the change handler open the lookup
            // instead of reporting it invalid.
            main.ControlValues["ebReason"] = adjustment.Reason.Code = "MOVE";
            Assert.True(main.OnReasonChange().IsSuccess);
            Pick(main, "Reason.Code", "MOVEIN");
            Assert.Equal("Moved in", adjustment.Reason.Description);

            main.ControlValues["ebPriority"] = adjustment.Priority.Code = "PR";
            Assert.True(main.OnPriorityChange().IsSuccess);
            Pick(main, "Priority.Code", "PR2");
            Assert.Equal("Urgent", adjustment.Priority.Description);

            adjustment.AdjustedBy.EmployeeID = "E10";
            main.OnAdjustedByChange();
            Pick(main, "Employee.EmployeeID", "E101");
            Assert.Equal("Bob Brown", adjustment.AdjustedBy.Name);
        }

        [Fact]
        public void AdjustmentTypeSearchListsWhatItsFiltersName()
        {
            AdjustDepositAdjustmentTypePopupApplet search = (AdjustDepositAdjustmentTypePopupApplet)ChildVisualApplet.Create("Welririx.Billing.AdjustDepositAdjustmentTypePopupApplet");
            Assert.True(search.InitView("DEP").IsSuccess);
            Assert.True(search.LoadView().IsSuccess);
            Assert.Equal(new[] { "DEPCR", "DEPDR", "DEPXFR" }, Codes(search));

            // Unchecking effective-only and choosing All adds DEPOLD, so DEPOLD is the only listed
            // type that is not effective.
            search.ControlValues["ckEffectiveOnly"] = false;
            search.ControlValues["ddDesignation"] = "All";
            search.PerformSearch();
            Assert.Equal(new[] { "DEPCR", "DEPDR", "DEPOLD", "DEPXFR" }, Codes(search));

            search.ControlValues["ddDesignation"] = "CR";
            search.PerformSearch();
            Assert.Equal(new[] { "DEPCR", "DEPOLD" }, Codes(search));

            search.ControlValues["ckEffectiveOnly"] = true;
            search.PerformSearch();
            Assert.Equal(new[] { "DEPCR" }, Codes(search));

            // None keeps only DEPXFR, the type without a credit or debit designation.
            search.ControlValues["ddDesignation"] = "None";
            search.PerformSearch();
            Assert.Equal(new[] { "DEPXFR" }, Codes(search));

            search = (AdjustDepositAdjustmentTypePopupApplet)ChildVisualApplet.Create("Welririx.Billing.AdjustDepositAdjustmentTypePopupApplet");
            // A null filter lists the same three effective types as DEP does.
            Assert.True(search.InitView(null).IsSuccess);
            Assert.True(search.LoadView().IsSuccess);
            Assert.Equal(new[] { "DEPCR", "DEPDR", "DEPXFR" }, Codes(search));
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Billing
{
    /// <summary>
    /// The account a deposit adjustment is made on.
    /// </summary>
    public class Account : Component
    {
        public Account() : base("Account", "AccountKey", "AccountNumber") { }

        public int AccountKey { get; set; }
        public string AccountNumber { get; set; }
        public string Name { get; set; }
        public decimal DepositDemand { get; set; }
        public decimal UnpaidDepositDemand { get; set; }
        public decimal Credit { get; set; }
        public bool AdvancedApproval { get; set; }
    }

    /// <summary>
    /// A row of a code table such as Reason or Priority.
    /// </summary>
    public class CodeDescription : Component
    {
        public CodeDescription(string table) : base(table, "Code", "Code") { }

        public string Code { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// The comments entered with an adjustment.
    /// </summary>
    public class Comments : Component
    {
        public Comments() : base(null, null, null) { }

        public string Text { get; set; }
    }

    /// <summary>
    /// A level of approval; keys of 1 or less mean none.
    /// </summary>
    public class ApprovalLevel : Component
    {
        public ApprovalLevel() : base("ApprovalLevel", "ApprovalLevelKey", "Name") { }

        public int ApprovalLevelKey { get; set; }
        public string Name { get; set; }
        public string ApprovalLevelName { get { return Name; } }
    }

    /// <summary>
    /// A line item setup; a deposit adjustment type is one with the DAJ type indicator.
    /// </summary>
    public class LineItemSetup : Component, ILineItemSetup
    {
        public LineItemSetup() : base("LineItemSetup", "LineItemSetupKey", "Code") { }

        public int LineItemSetupKey { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string Designation { get; set; }
        public string TypeIndicator { get; set; }

        /// <summary>
        /// The largest amount the type posts without approval.
        /// </summary>
        public decimal ApprovalLimit { get; set; }

        /// <summary>
        /// Signs the amount by the designation: a debit negative, a credit positive.
        /// </summary>
        public Result SetAmountSign(ref decimal amount)
        {
            if (Designation == AdjustmentDesignation.Debit)
                amount = -Math.Abs(amount);
            else if (Designation == AdjustmentDesignation.Credit)
                amount = Math.Abs(amount);
            return Result.Success;
        }

        /// <summary>
        /// Approved when the type's own limit covers the amount.
        /// </summary>
        public Result CheckForApproval(decimal amount, ref bool isApproved)
        {
            isApproved = ApprovalLimit >= Math.Abs(amount);
            return Result.Success;
        }
    }

    /// <summary>
    /// A bill type and the line item setups linked to it.
    /// </summary>
    public class BillTypeSetup : Component, IBillType
    {
        public BillTypeSetup() : base("BillType", "BillTypeKey", "BillType") { }

        public int BillTypeKey { get; set; }
        public string BillType { get; set; }
        public string Description { get; set; }
        public string BillingFamily { get; set; }
        public string Status { get; set; }

        /// <summary>
        /// The setups linked to the bill type's key, read on each call.
        /// </summary>
        public IEnumerable BillTypeLineItemSetups
        {
            get
            {
                List<BillTypeLineItemSetup> links = new List<BillTypeLineItemSetup>();
                foreach (Dictionary<string, object> row in Database.Query("SELECT LineItemSetup.* FROM BillTypeLineItemSetup JOIN LineItemSetup ON LineItemSetup.LineItemSetupKey = BillTypeLineItemSetup.LineItemSetupKey WHERE BillTypeLineItemSetup.BillTypeKey = @p0", BillTypeKey))
                {
                    LineItemSetup setup = new LineItemSetup();
                    setup.Fill(row);
                    links.Add(new BillTypeLineItemSetup(setup));
                }
                return links;
            }
        }
    }

    public class BillTypeLineItemSetup : IBillTypeLineItemSetup
    {
        public BillTypeLineItemSetup(ILineItemSetup setup)
        {
            LineItemSetup = setup;
        }

        public ILineItemSetup LineItemSetup { get; private set; }
    }

    public class LineItemSetupCollection : ComponentCollection<LineItemSetup>, ILineItemSetupCollection
    {
        public Result GetLineItemSetup(string code, string status, string typeIndicator)
        {
            DBOperativeCollection where = new DBOperativeCollection();
            where.Add(new IDOperativeByCommonID("Billing", "LineItemSetup.Code", ComparisonOperator.Equal, code));
            where.Add(new IDOperativeByCommonID("Billing", "LineItemSetup.Status", ComparisonOperator.Equal, status));
            where.Add(new IDOperativeByCommonID("Billing", "LineItemSetup.TypeIndicator", ComparisonOperator.Equal, typeIndicator));
            return Load(where);
        }
    }

    public class BillTypeCollection : ComponentCollection<BillTypeSetup>, IBillTypeCollection
    {
        public Result LoadBillTypes(string billType, string status)
        {
            DBOperativeCollection where = new DBOperativeCollection();
            where.Add(new IDOperativeByCommonID("Billing", "BillType.BillType", ComparisonOperator.Equal, billType));
            where.Add(new IDOperativeByCommonID("Billing", "BillType.Status", ComparisonOperator.Equal, status));
            return Load(where);
        }
    }

    /// <summary>
    /// The largest amount an approval level may approve for a line item setup.
    /// </summary>
    public class ApprovalLink : Component, IApprovalLink
    {
        public ApprovalLink() : base("ApprovalLink", "ApprovalLinkKey", "ApprovalLinkKey") { }

        public int ApprovalLinkKey { get; set; }
        public int LineItemSetupKey { get; set; }
        public int ApprovalLevelKey { get; set; }
        public decimal Amount { get; set; }

        public ApprovalLevel ApprovalLevel
        {
            get
            {
                ApprovalLevel level = new ApprovalLevel { ApprovalLevelKey = ApprovalLevelKey };
                level.LoadByKey();
                return level;
            }
        }
    }

    public class ApprovalLinkCollection : ComponentCollection<ApprovalLink>, IApprovalLinkCollection
    {
        /// <summary>
        /// The key of the line item setup whose links are loaded.
        /// </summary>
        public int LineItemSetup { get; set; }

        public Result Load()
        {
            DBOperativeCollection where = new DBOperativeCollection();
            where.Add(new IDOperativeByCommonID("Billing", "ApprovalLink.LineItemSetupKey", ComparisonOperator.Equal, LineItemSetup));
            return Load(where);
        }

        /// <summary>
        /// Some link of the setup covers the amount.
        /// </summary>
        public Result CheckMaxAmount(decimal amount, ref bool isApprovalRequired)
        {
            ApprovalLink link;
            Result result = GetLowestCoveringLink(amount, out link);
            isApprovalRequired = link != null;
            return result;
        }

        /// <summary>
        /// The link of the setup with the lowest amount that covers the amount, or null.
        /// </summary>
        public Result GetLowestCoveringLink(decimal amount, out ApprovalLink link)
        {
            link = null;
            Result result = SetOrderBy("Amount", OrderByDirection.Ascending);
            result += Load();
            foreach (ApprovalLink candidate in Items)
            {
                if (candidate.Amount >= Math.Abs(amount))
                {
                    link = candidate;
                    break;
                }
            }
            return result;
        }
    }
}

using Welririx.Core.Business;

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
}

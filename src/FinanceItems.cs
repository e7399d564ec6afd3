using System.Xml;

namespace DebtManager
{
    // The entries that the allocation and chart code sorts and totals. They are value types, so a
    // copy taken from a list or table is written back by adding it again.

    /// <summary>A card's charged expenses: what is charged (value) and what is paid down.</summary>
    public struct ccExpense
    {
        public string id;
        public float value;
        public float paydown;
    }

    /// <summary>A savings account with the withdrawal and contribution planned for it.</summary>
    public struct savingsAccount
    {
        public string id;
        public string name;
        public float value;
        public float apr;
        public float withdrawal;
        public float contribution;
    }

    /// <summary>A card item with one month's interest on it.</summary>
    public struct Payment
    {
        public float interest;
        public XmlNode item;
    }

    /// <summary>An expense with its payment this month.</summary>
    public struct Expense
    {
        public float payment;
        public XmlNode item;
    }

    /// <summary>A debt with its minimum payment.</summary>
    public struct Debt
    {
        public float minPayment;
        public XmlNode item;
    }
}

/*
 * Three event argument types that reuse NewDebtArgs unchanged, one per dialog.
 */
namespace DebtManager
{
    public class NewCreditArgs : NewDebtArgs
    {
    }

    public class NewExpenseArgs : NewDebtArgs
    {
    }

    public class NewAssetArgs : NewDebtArgs
    {
    }
}
